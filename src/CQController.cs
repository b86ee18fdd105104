/*
 * Switches a panel between two lists with a next button, and starts on the first list each time it
 * opens.
 */
using UnityEngine;

public class CQController : DisplayCanvas
{
    public bool showList1 = true;
    public GameObject next;
    public GameObject list1;
    public GameObject list2;
    public int levelCompare;
    public string nameOfPet;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
  
    /// <summary>
    /// Flips showList1 and shows the matching list; list2 may be unset, and then each press only
    /// hides or shows list1.
    /// </summary>
    public void BtnNext()
    {
        if (showList1)
        {
            showList1 = false;

            list1.SetActive(false);
            if (list2!=null)
            {
                list2.SetActive(true);
            }
            
        }
        else
        {
            showList1 = true;
           
            list1.SetActive(true);
            if (list2 != null)
            {
                list2.SetActive(false);
            }
        }
    }
    void OnEnable()
    {
        showList1 = true;
        if (list1 != null)
        {
            list1.SetActive(true);
        }
        if (list2 != null)
        {
            list2.SetActive(false);
        }
        // next appears once the saved level reaches levelCompare; a lower level leaves it as it
        // was.
        if (PlayerPrefs.GetInt("level")>=levelCompare&&next!=null)
        {
            next.SetActive(true);
        }
    }
}
