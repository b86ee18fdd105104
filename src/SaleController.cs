using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The sell button shown beside an object: Check shows its picture and price; Sale pays the price
/// in gold or diamond as nameSell says and removes the object for good.
/// </summary>
public class SaleController : DisplayCanvas
{
    public Image image;
    public Image currency;
    public Text priceText;

    public void Check(SpriteRenderer sp, int priceSell, string nameSell)
    {
        image.sprite = sp.sprite;
        priceText.text = priceSell.ToString();
        currency.sprite = nameSell == "diamond" ? GameController.gc.diamondSprite : GameController.gc.goldSprite;
    }

    public void Sale()
    {
        SoundController.PlaySound(soundGame.collectcoin);
        FarmObject farmObject = MyObject.GetComponent<FarmObject>();
        PlayerPrefs.SetInt(farmObject.nameSell, PlayerPrefs.GetInt(farmObject.nameSell) + farmObject.priceSell);
        GameController.gc.fieldsList.Remove(MyObject);
        GameController.gc.cagesList.Remove(MyObject);
        GameController.gc.petsList.Remove(MyObject);
        GameController.gc.factorysList.Remove(MyObject);
        GameController.gc.treesList.Remove(MyObject);
        GameController.gc.decoresList.Remove(MyObject);
        GameController.gc.watermachineList.Remove(MyObject);
        PetController pet = MyObject.GetComponent<PetController>();
        if (pet != null)
        {
            // The pen frees the slot the pet held.
            pet.myHouse.GetComponent<CageController>().myPet.Remove(MyObject);
            pet.myHouse.GetComponent<CageController>().slot.Add(pet.myslot);
            pet.myHouse.GetComponent<CageController>().numPet--;
        }
        PlayerPrefs.DeleteKey(MyObject.name + "para");
        PlayerPrefs.DeleteKey(MyObject.name + "sell");
        PlayerPrefs.DeleteKey(MyObject.name + "namesell");
        PlayerPrefs.DeleteKey(MyObject.name);
        Destroy(MyObject);
        GameController.gc.DontShowCQ();
    }
}
