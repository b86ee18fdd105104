using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The queue panel of the factory in MyObject: one slot for each place in its queue, showing the
/// queued products in order.
/// </summary>
public class ShowQuery : DisplayCanvas
{
    public List<GameObject> khung;

    public void DisPlayKhung()
    {
        for (int i = 0; i < khung.Count; i++)
        {
            khung[i].SetActive(i < MyObject.GetComponent<FactoryController>().numberQuerry);
        }
    }

    public void DisplayQuerry()
    {
        List<string> products = MyObject.GetComponent<FactoryController>().lstProductName;
        for (int i = 0; i < khung.Count; i++)
        {
            GameObject product = khung[i].transform.GetChild(0).gameObject;
            product.SetActive(i < products.Count);
            if (i < products.Count)
            {
                product.name = products[i];
                product.GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/AllItem/" + products[i].Replace("product", string.Empty));
            }
        }
    }
}
