/*
 * Lists the components a product needs when its panel opens, and passes each requirement and each
 * shortfall to the object in MyObject. For an object named Bay the lists go to BayController.bc;
 * for any other object, to its FactoryController.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DisplayComponentProduct : DisplayCanvas
{
    public List<GameObject> disPlayItem;
    public List<string> listComponent;
    public List<int> listNumber;
   
    void OnEnable()
    {
        
        // listComponent and listNumber are parallel lists, and disPlayItem needs at least as many
        // slots; child 0 shows the needed count, child 1 the held count.
        for (int i=0;i< listComponent.Count;i++)
        {
            disPlayItem[i].SetActive(true);
            disPlayItem[i].transform.GetChild(0).GetComponent<Text>().text = listNumber[i].ToString();
            disPlayItem[i].transform.GetChild(1).GetComponent<Text>().text = "/" + PlayerPrefs.GetInt(listComponent[i]).ToString();
            disPlayItem[i].GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/AllItem/" + listComponent[i]);
            if (MyObject.name!="Bay")
            {
                // Each enable appends to these lists.
                MyObject.GetComponent<FactoryController>().numberComponent.Add(listNumber[i]);
                MyObject.GetComponent<FactoryController>().nameComponent.Add(listComponent[i]);
            }
            else
            {
                BayController.bc.numberComponent.Add(listNumber[i]);
                BayController.bc.nameComponent.Add(listComponent[i]);
            }
            // A shortfall is needed minus held: need 4, hold 1 records 3 and colors the count red.
            if (listNumber[i]>PlayerPrefs.GetInt(listComponent[i]))
            {
                if (MyObject.name != "Bay")
                {
                    disPlayItem[i].transform.GetChild(0).GetComponent<Text>().color = Color.red;
                    MyObject.GetComponent<FactoryController>().nameComponentNotEnough.Add(listComponent[i]);
                    MyObject.GetComponent<FactoryController>().numberComponentNotEnough.Add(-PlayerPrefs.GetInt(listComponent[i])+listNumber[i]);
                }
                else
                {
                    disPlayItem[i].transform.GetChild(0).GetComponent<Text>().color = Color.red;
                    BayController.bc.nameComponentNotEnough.Add(listComponent[i]);
                    BayController.bc.numberComponentNotEnough.Add(listNumber[i] - PlayerPrefs.GetInt(listComponent[i]));
                }
            }
        }
    }
    /// <summary>
    /// Restores the white count color before hiding each shown slot, so the next opening starts
    /// uncolored.
    /// </summary>
    void OnDisable()
    {
        foreach(GameObject i in disPlayItem)
        {
            if (i.activeSelf)
            {
                i.transform.GetChild(0).GetComponent<Text>().color = Color.white;
                i.SetActive(false);
            }
        }
    }
}
