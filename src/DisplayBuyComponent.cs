/*
 * Offers to buy a set of items for diamonds. Init fills one slot per item, remembers both lists
 * and prices the lot. OK reads the price back from diamondText, charges it, adds each item to its
 * PlayerPrefs count and to the store or barn total, then closes. Closing by either button runs
 * OnDisable, which hides the slots for the next Init.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DisplayBuyComponent : MonoBehaviour
{
    public List<GameObject> itemDisplay;
    public Text diamondText;
    List<string> namess;
    List<int> numberss;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// names and numbers must be the same length and no longer than itemDisplay; each slot is
    /// renamed name@count.
    /// </summary>
    public void Init(List<string> names, List<int> numbers)
    {
        gameObject.SetActive(true);
        int sum = 0;
        for (int i=0;i<names.Count;i++)
        {
            itemDisplay[i].transform.GetChild(0).GetComponent<Text>().text = numbers[i].ToString();
            itemDisplay[i].GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/AllItem/" + names[i]);
            itemDisplay[i].SetActive(true);
            itemDisplay[i].name = names[i] + "@" + numbers[i];
            sum += numbers[i];
        }
        namess = names;
        numberss = numbers;
        // Each item costs 2 diamonds: 3 wheat and 2 wood sum to 5 and cost 10.
        diamondText.text = (sum * 2).ToString();
    }
    public void OK()
    {
        SoundController.PlaySound(soundGame.btnclick);
        // The price comes from the shown text, so Init must run before OK.
        if (PlayerPrefs.GetInt("diamond")>=int.Parse(diamondText.text))
        {
            PlayerPrefs.SetInt("diamond", PlayerPrefs.GetInt("diamond") - int.Parse(diamondText.text));
            if (PlayerPrefs.GetInt("level")>=25)
            {
                // Spending only counts toward diamondspend from level 25 up.
                PlayerPrefs.SetInt("diamondspend", PlayerPrefs.GetInt("diamondspend") + int.Parse(diamondText.text));
            }
            for (int i = 0; i < namess.Count; i++)
            {
                PlayerPrefs.SetInt(namess[i], PlayerPrefs.GetInt(namess[i]) + numberss[i]);
                // These crop and fruit names count toward the store total; any other item counts
                // toward the barn.
                if (namess[i] == "wheat" || namess[i] == "weed" || namess[i] == "rice"
                    || namess[i] == "corn" || namess[i] == "carrot" || namess[i] == "soybean"
                    || namess[i] == "sugarcane" || namess[i] == "lavender" || namess[i] == "pumpkin"
                    || namess[i] == "apple" || namess[i] == "cacao" || namess[i] == "cafe"
                    || namess[i] == "cherry" || namess[i] == "potato" || namess[i] == "raspberry"
                    || namess[i] == "strawberry")
                {
                    GameController.currentStore += numberss[i];
                }
                else
                {
                    GameController.currentBarn += numberss[i];

                }
            }
            gameObject.SetActive(false);

        }
        else
        {
            print("thieu");
            GameController.gc.DisplayWarningText("Not Enough Diamond", Camera.main.gameObject, 0, 0);
        }
    }
    public void Close()
    {
        SoundController.PlaySound(soundGame.btnclick);
        gameObject.SetActive(false);
    }
    void OnDisable()
    {
        foreach(GameObject i in itemDisplay)
        {
            if (i.activeSelf)
            {
                i.SetActive(false);
            }
        }
    }
}
