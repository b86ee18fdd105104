/*
 * Drives the menu toggle and shop purchases. MenuBtn answers only while playing or in tutorial 3,
 * where it also moves the tutorial on. A ShopItem drag runs in three steps: MouseDownObject makes
 * the object and marks it as dragged, and DragGameObject snaps it to the grid or checks the pen
 * under the pointer. MouseUpObject then either destroys the object, or charges the price, names it
 * and adds it to the GameController list for its kind.
 */
using UnityEngine;

/// <summary>
/// The menu with the shop, opened and closed by the ShowMenu button ("MenuAnimOpen" and
/// "MenuAnimClose"). During the tutorials it answers only in tutorial 3, which buys the feed mill.
/// </summary>
public class MenuController : MonoBehaviour
{
    public static MenuController mc;
    public bool menuShow;
    public Animator anim;

    void Awake()
    {
        mc = this;
    }

    public static bool Tutorial3()
    {
        // True only after tutorials 1 and 2 are done and before tutorial 3 is; MouseUpObject sets
        // tut3 to 1, which ends it.
        return PlayerPrefs.GetInt("tut1") == 1 && PlayerPrefs.GetInt("tut2") == 1 && PlayerPrefs.GetInt("tut3") == 0;
    }

    public void MenuBtn()
    {
        SoundController.PlaySound(soundGame.btnclick);
        if (GameController.gs == GameController.GameStage.playing || Tutorial3())
        {
            if (menuShow)
            {
                GameController.gc.DontShowTable();
                if (Tutorial3())
                {
                    GameController.gc.NextTut("ShowMenu", 1, 0, 0, true, 60);
                }
            }
            else
            {
                GameController.gc.DontShowCQ();
                menuShow = true;
                GameController.inTable = true;
                anim.Play("MenuAnimOpen");
                // Points the tutorial at the feed mill, the only shop item MouseDownObject lets
                // through in tutorial 3.
                if (Tutorial3())
                {
                    GameController.gc.NextTut("feedmillFactory", 0.1f, 0, 0, true, 60);
                }
            }
        }
    }
}

/// <summary>
/// One item of the shop. Dragged onto the map it makes a new object of its prefab that follows the
/// pointer (on the diamond grid; a pet over a pen). Released where it may stand, with the money and
/// the level, it is bought and joins the farm; otherwise it is taken away again.
/// </summary>
public class ShopItem : MonoBehaviour
{
    public GameObject prefab;
    public int price;
    public string currency;
    public int level;
    public int priceSell;
    public string nameSell;
    GameObject obj;

    public void MouseDownObject()
    {
        // && binds tighter than ||, so outside play only the feed mill can be dragged, and only in
        // tutorial 3; the level check applies in both cases.
        if (PlayerPrefs.GetInt("level") >= level
            && (GameController.gs == GameController.GameStage.playing || MenuController.Tutorial3() && prefab.name == "feedmillFactory"))
        {
            obj = Instantiate(prefab);
            // Set before its Start, which then skips loading saved data.
            obj.GetComponent<FarmObject>().isDrag = true;
            GameController.TargetMove = obj;
            // The pet's collider is off while it is dragged, since the pet sits under the pointer
            // where Pen casts its ray. Other objects turn off their child collider instead, which
            // MouseUpObject turns back on after a purchase.
            if (obj.GetComponent<PetController>() != null)
            {
                obj.GetComponent<Collider2D>().enabled = false;
            }
            else
            {
                obj.transform.GetChild(0).GetComponent<PolygonCollider2D>().enabled = false;
            }
            DragGameObject();
        }
    }

    public void DragGameObject()
    {
        if (obj == null)
        {
            return;
        }
        Vector2 x = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (obj.GetComponent<PetController>() != null)
        {
            obj.transform.position = new Vector3(x.x, x.y, 0);
            // isCan tells MouseUpObject whether to buy; for a pet it means a matching pen with a
            // free slot is under the pointer.
            obj.GetComponent<FarmObject>().isCan = Pen() != null;
            return;
        }
        // The same diamond grid as the move scripts; FarmObject checks where it may stand.
        int a = x.x / 2 - x.y > 0 ? (int)(x.x / 2 - x.y + 0.5f) : (int)(x.x / 2 - x.y - 0.5f);
        int b = x.x / 2 + x.y > 0 ? (int)(x.x / 2 + x.y + 0.5f) : (int)(x.x / 2 + x.y - 0.5f);
        float yy = b - a;
        // Rounds half away from zero: at (3, 0.4), x/2 - y = 1.1 gives a = 1 and x/2 + y = 1.9
        // gives b = 2, so the object sits at (3, 0.5) with z 0.01, and higher rows get a larger z.
        obj.transform.position = new Vector3((2 * a + 2 * b) / 2f, yy / 2, yy * 0.01f);
    }

    /// <summary>
    /// The pen under the pointer that feeds this pet and has a free slot, or null.
    /// </summary>
    GameObject Pen()
    {
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 100, GameController.gc.layerMask);
        if (hit.collider == null)
        {
            return null;
        }
        // A hit on a pet counts as a hit on its house, so pointing at an animal in a pen selects
        // that pen.
        GameObject house = hit.collider.GetComponent<PetController>() != null ? hit.collider.GetComponent<PetController>().myHouse : hit.collider.gameObject;
        CageController cage = house.GetComponent<CageController>();
        return cage != null && cage.slot.Count > 0 && cage.nameOfFeed == obj.GetComponent<PetController>().nameOfFeed ? house : null;
    }

    public void MouseUpObject()
    {
        if (obj == null)
        {
            return;
        }
        FarmObject farmObject = obj.GetComponent<FarmObject>();
        GameObject house = obj.GetComponent<PetController>() != null ? Pen() : null;
        GameController.TargetMove = null;
        // A bad spot fails quietly; only a good spot without the money shows a warning. In both
        // cases the object is destroyed and nothing is charged.
        if (!farmObject.isCan || PlayerPrefs.GetInt(currency) < price)
        {
            if (farmObject.isCan)
            {
                GameController.gc.DisplayWarningText(currency == "gold" ? "Not Enough Gold" : "Not Enough Diamond", obj, 0, 0);
            }
            Destroy(obj);
            obj = null;
            return;
        }
        PlayerPrefs.SetInt(currency, PlayerPrefs.GetInt(currency) - price);
        // Takes the lowest free suffix: with field1 and field3 present, the new one is field2.
        int index = 1;
        while (GameObject.Find(prefab.name + index) != null)
        {
            index++;
        }
        obj.name = prefab.name + index;
        farmObject.Index = index;
        farmObject.priceSell = priceSell;
        farmObject.nameSell = nameSell;
        farmObject.isDrag = false;
        farmObject.isCan = false;
        farmObject.currentPos = obj.transform.position;
        if (obj.GetComponent<Field>() != null)
        {
            farmObject.stage = 1;
            GameController.gc.fieldsList.Add(obj);
        }
        else if (obj.GetComponent<TreeController>() != null)
        {
            farmObject.stage = 1;
            // A new tree starts growing at once, with its finish time saved under its new name.
            DateTimeUtils.GetInstance().PutDateTime(System.DateTime.Now.AddMinutes(farmObject.timeComplete), obj.name);
            GameController.gc.treesList.Add(obj);
        }
        else if (obj.GetComponent<FactoryController>() != null)
        {
            obj.GetComponent<FactoryController>().keyTotalTime = "totaltime" + obj.name;
            GameController.gc.factorysList.Add(obj);
        }
        else if (obj.GetComponent<CageController>() != null)
        {
            GameController.gc.cagesList.Add(obj);
        }
        else if (obj.GetComponent<PetController>() != null)
        {
            PetController pet = obj.GetComponent<PetController>();
            CageController cage = house.GetComponent<CageController>();
            pet.stage = 1;
            pet.myHouse = house;
            // The first free slot is taken out of the pen's list, so a pen with no slots left
            // fails the check in Pen.
            pet.myslot = cage.slot[0];
            cage.slot.RemoveAt(0);
            cage.myPet.Add(obj);
            cage.numPet++;
            obj.transform.parent = house.transform;
            obj.transform.position = pet.myslot.position;
            obj.GetComponent<Collider2D>().enabled = true;
            GameController.gc.petsList.Add(obj);
        }
        else if (obj.GetComponent<DecoreController>() != null)
        {
            GameController.gc.decoresList.Add(obj);
        }
        else
        {
            // Any kind not matched above is listed as a water machine.
            GameController.gc.watermachineList.Add(obj);
        }
        if (obj.GetComponent<PetController>() == null)
        {
            obj.transform.GetChild(0).GetComponent<PolygonCollider2D>().enabled = true;
        }
        GameController.gc.DontShowTable();
        if (MenuController.Tutorial3())
        {
            // Marks tutorial 3 done before the next step, so Tutorial3 is false from here on.
            PlayerPrefs.SetInt("tut3", 1);
            GameController.gc.NextTut(obj.name, 1, 0, 0, true, 22);
        }
        // Cleared so a later DragGameObject or MouseUpObject call returns at once.
        obj = null;
    }
}
