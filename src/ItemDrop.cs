using UnityEngine;

/// <summary>
/// A finished product waiting beside what made it (a factory, the cave, the bay or a fishing spot).
/// Tapping it puts it in the barn: one of nameOfproduct, or for a fish catch as many as nameBoat
/// brings. It saves itself under its own name, and InitCake restores it on the next start.
/// </summary>
public class ItemDrop : MonoBehaviour
{
    public GameObject MyParent;
    public string nameOfproduct;
    public string nameBoat;

    void Start()
    {
        Transform point = MyParent.GetComponent<FactoryController>() != null ? MyParent.GetComponent<FactoryController>().pointCake
            : MyParent.GetComponent<CaveController>() != null ? MyParent.GetComponent<CaveController>().pointCake
            : MyParent.GetComponent<FishingController>() != null ? MyParent.GetComponent<FishingController>().pointCake
            : MyParent.GetComponent<BayController>().pointCake;
        if (MyParent.GetComponent<FactoryController>() != null)
        {
            MyParent.GetComponent<FactoryController>().myproduct.Add(gameObject);
        }
        // Drops of the same parent wait side by side, in the order they came out.
        int place = 0;
        foreach (GameObject g in GameController.gc.productList)
        {
            if (g == gameObject)
            {
                break;
            }
            if (g.GetComponent<ItemDrop>().MyParent == MyParent)
            {
                place++;
            }
        }
        transform.position = new Vector3(point.position.x + 0.6f * place, point.position.y, point.position.z);
    }

    /// <summary>
    /// A boat's catch: small 1, normal 2, big 4; anything else is one item.
    /// </summary>
    int Number()
    {
        switch (nameBoat)
        {
            case "boatnormal":
                return 2;
            case "boatbig":
                return 4;
            default:
                return 1;
        }
    }

    public void OnMouseDown()
    {
        if (GameController.gs == GameController.GameStage.playing && !GameController.moveObj)
        {
            GameController.gc.DontShowCQ();
            GameController.gc.DontShowTable();
        }
    }

    public void OnMouseUp()
    {
        if (GameController.gs == GameController.GameStage.playing && !GameController.moveObj)
        {
            if (GameController.currentBarn <= PlayerPrefs.GetInt("totalBarn") - Number())
            {
                PlayerPrefs.SetInt(nameOfproduct, PlayerPrefs.GetInt(nameOfproduct) + Number());
                GameController.currentBarn += Number();
                GameController.gc.InitItemFly(gameObject, GetComponent<SpriteRenderer>().sprite, Number(), 1);
                GameController.gc.productList.Remove(gameObject);
                if (MyParent.GetComponent<FactoryController>() != null)
                {
                    MyParent.GetComponent<FactoryController>().myproduct.Remove(gameObject);
                }
                PlayerPrefs.DeleteKey(gameObject.name);
                Destroy(gameObject);
            }
            else
            {
                GameController.gc.DisplayWarningText("Barn Full", gameObject, 0f, 0f);
            }
        }
    }

    public void InitCake()
    {
        // Saved as parent@product@boat by OnApplicationQuit.
        string[] a = PlayerPrefs.GetString(gameObject.name).Split('@');
        MyParent = GameObject.Find(a[0]);
        nameOfproduct = a[1];
        nameBoat = a[2];
        GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/AllItem/" + nameOfproduct);
    }

    public void OnApplicationQuit()
    {
        PlayerPrefs.SetString(gameObject.name, MyParent.name + "@" + nameOfproduct + "@" + nameBoat);
    }

    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            OnApplicationQuit();
        }
    }
}
