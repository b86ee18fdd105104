/*
 * Shows the storage contents and fill count, with k choosing which: 1 for the store, anything else
 * for the barn.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class DisplayStore : MonoBehaviour
{
    public List<GameObject> itemDisplay;
    public Text numberStore;
    public int k;
    public GameObject Content;
    void OnEnable()
    {
        // The slot list is filled once from Content's children when it starts empty, then each
        // slot refreshes itself.
        if (itemDisplay.Count == 0)
        {

            foreach (GameObject go in Content.GetChildren())
            {
                itemDisplay.Add(go);
            }
        }
            for (int i = 0; i < itemDisplay.Count; i++)
            {
                itemDisplay[i].GetComponent<ItemInStore>().CheckDisplay();
            }
        

        if (k==1)
        {
            // Shown as current over capacity, such as 40/50.
            numberStore.text = GameController.currentStore + "/" + PlayerPrefs.GetInt("totalStore");
        }
        else
        {
            numberStore.text = GameController.currentBarn + "/" + PlayerPrefs.GetInt("totalBarn");
        }
    }

    public void Close()
    {
        SoundController.PlaySound(soundGame.btnclick);
        gameObject.SetActive(false);
    }
    public void UpgradeStoreBtn()
    {
        // Hands k to the upgrade panel so it upgrades the same storage.
        GameController.gc.upgradeStoreGUI.GetComponent<UpgradeStore>().ShowMe(k);
        gameObject.SetActive(false);
    }

    
}
