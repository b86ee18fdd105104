/*
 * One store slot that shows itself only once the saved level reaches levelDisplay, with its count
 * read from PlayerPrefs under the GameObject's own name.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemInStore : MonoBehaviour
{

    public Text number;
    public int levelDisplay;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void CheckDisplay()
    {
        if (PlayerPrefs.GetInt("level")>= levelDisplay)
        {
            gameObject.SetActive(true);
            number.text = PlayerPrefs.GetInt(gameObject.name).ToString();
        }
        else
        {
            gameObject.SetActive(false);
        }

    }

}
