/*
 * Runs one production building as a queue of product names and durations in minutes, where only
 * the head item has a live timer stored under the object's name. AddListWaitMake spends the
 * recipe's components and appends to the queue, up to numberQuerry entries. Update calls MakeCake
 * every frame while the queue is non-empty, and MakeCake turns each expired head item into a
 * collectable drop and starts the next item's timer. Queue, position and sale data are written as
 * one '@'-separated PlayerPrefs string on quit or pause and read back by InitFactory, and Start
 * then pays out whatever finished while the game was closed. Tapping opens the factory's panels,
 * and in move mode dragging snaps the building to an isometric grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public class FactoryController : FarmObject
{
    /// <summary>
    /// The sale button is offered only while this list and the queue are both empty.
    /// </summary>
    public List<GameObject> myproduct;
    /// <summary>
    /// Shortage lists: while either has entries, AddListWaitMake opens the buy dialog instead of
    /// producing.
    /// </summary>
    public List<string> nameComponentNotEnough;
    public List<int> numberComponentNotEnough;
    /// <summary>
    /// Recipe of the selected product: nameComponent[i] pairs with numberComponent[i], so the count
    /// list must be at least as long as the name list.
    /// </summary>
    public List<string> nameComponent;
    public List<int> numberComponent;
    public SpriteRenderer sp, sp2;
    public Animator anim;
    Camera mainCamera;
    /// <summary>
    /// A tap leaves isChosen true only on the tapped factory in factorysList. readyToProduct is
    /// cleared on a tap and whenever AddListWaitMake finds room in the queue.
    /// </summary>
    public bool isChosen, readyToProduct;
    public int index;
    /// <summary>
    /// Queue capacity: AddListWaitMake neither enqueues nor opens the buy dialog once
    /// lstTimeProduct.Count reaches this.
    /// </summary>
    public int numberQuerry;
    /// <summary>
    /// Parallel queue: lstProductName[i] takes lstTimeProduct[i] minutes. Index 0 is the item in
    /// progress, and the two lists are added to and removed from together.
    /// </summary>
    public List<string> lstProductName;
    public List<float> lstTimeProduct;
    public string nameProduct;
    /// <summary>
    /// Set and consumed within a single MakeCake call, so it never carries over between frames.
    /// </summary>
    bool finishOneProduct;
    public Transform pointCake;
    /// <summary>
    /// PlayerPrefs key that OnApplicationQuit sets to now plus the whole queue's minutes, so Start
    /// can work out how much finished offline.
    /// </summary>
    public string keyTotalTime;
    /// <summary>
    /// Minutes of queued work that Start treats as already done; the catch-up loop spends it item
    /// by item.
    /// </summary>
    float total;
    void Start()
    {
        anim = GetComponent<Animator>();
        mainCamera = Camera.main;

        // Needs keyTotalTime and the queue already filled, which InitFactory does from the saved
        // string. With 10 and 20 minutes queued, a is 30; if the saved key reads back 12, total
        // becomes 30 - 12 = 18.
        if (PlayerPrefs.HasKey(keyTotalTime))
        {
            float a = 0;
            for (int i = 0; i < lstTimeProduct.Count; i++)
            {
                a += lstTimeProduct[i];
            }
            total = -DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString(keyTotalTime)) + a;
        }
        else
        {
            // With no saved key, total 0 pays out only items whose time is zero.
            total = 0;
        }
        // Pays out, in queue order, every product whose full time fits inside total. In the
        // example 18 covers the 10-minute item but not the 20-minute one, so one drop is made and
        // the 8 minutes left count toward the next item, which gets its timer with 12 to go.
        while (lstTimeProduct.Count > 0 && lstProductName.Count > 0)
        {
            if (total - lstTimeProduct[0] >= 0)
            {
                total -= lstTimeProduct[0];
                GameObject a = Instantiate(GameController.gc.itemDropCollect);
                // The sprite file is the product name with "product" removed, so an entry named
                // breadproduct loads Image/AllItem/bread.
                a.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/AllItem/" + lstProductName[0].Replace("product", string.Empty));
                a.name = lstProductName[0] + gameObject.name + DateTime.Now;
                a.GetComponent<ItemDrop>().MyParent = gameObject;
                a.GetComponent<ItemDrop>().nameOfproduct = lstProductName[0].Replace("product", string.Empty);
                // Registering the drop in productList hands it to GameController; the factory
                // keeps no reference to it.
                GameController.gc.productList.Add(a);

                // Both lists shrink together so names and times stay aligned.
                lstTimeProduct.RemoveAt(0);
                lstProductName.RemoveAt(0);
                if (lstProductName.Count > 0)
                {
                    // The carried-over minutes are taken off the next item's duration, so its
                    // timer, which MakeCake polls, runs out that much sooner.
                    DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddMinutes(lstTimeProduct[0] - total), gameObject.name);
                }
            }
            else
            {
                break;
            }
        }
    }
    /// <summary>
    /// While dragged, the building is drawn above the map (layer Canvas, order 52) and tinted red
    /// when FarmObject reports the spot as blocked. sp2 is an optional second sprite handled the
    /// same way.
    /// </summary>
    void Update()
    {
        if (isDrag)
        {
            sp.sortingLayerName = "Canvas";
            sp.sortingOrder = 52;
            if(sp2 != null)
            {
                sp2.sortingLayerName = "Canvas";
                sp2.sortingOrder = 52;
            }
            
            if (isCan)
            {
                sp.color = Color.white;
                if (sp2 != null)
                {
                    sp2.color = Color.white;
                }

            }
            else
            {
                sp.color = Color.red;
                if (sp2 != null)
                {
                    sp2.color = Color.red;
                }
            }

        }
        else
        {
            // The animator is restored here, but the queue check below decides its final state for
            // the frame.
            if (anim.enabled == false)
            {
                anim.enabled = true;
            }
            sp.color = Color.white;
            sp.sortingLayerName = "Unit";
            sp.sortingOrder = 2;
            if (sp2 != null)
            {
                sp2.color = Color.white;
                sp2.sortingLayerName = "Unit";
                sp2.sortingOrder = 2;
            }

        }
        // The animator runs only while something is queued, and MakeCake polls the head item's
        // timer every frame.
        if (lstProductName.Count > 0)
        {
            anim.enabled = true;
            MakeCake();
        }
        else
        {
            anim.enabled = false;
        }
    }

    /// <summary>
    /// Reads the string OnApplicationQuit writes: [0] timeComplete, [1] stage, [2] numberQuerry,
    /// [3] names joined by '#', [4] minutes joined by '#', [5] keyTotalTime, [6..8] position, [9]
    /// Index. A missing or empty string splits into one piece and changes nothing.
    /// </summary>
    public void InitFactory()
    {
        para = PlayerPrefs.GetString(gameObject.name + "para");
        priceSell = PlayerPrefs.GetInt(gameObject.name + "sell");
        nameSell = PlayerPrefs.GetString(gameObject.name + "namesell");
        string[] a = para.Trim().Split('@');
        if (a.Length > 1)
        {
            timeComplete = float.Parse(a[0]);
            stage = int.Parse(a[1]);
            numberQuerry = int.Parse(a[2]);
            string[] tempNameProduct = a[3].Trim().Split('#');
            string[] tempTimeProduct = a[4].Trim().Split('#');

            keyTotalTime = a[5];

            // Each entry is saved with a trailing '#', so the last split piece is empty and
            // skipped: bread#cake# gives bread, cake and an empty piece. An empty queue saves as
            // nothing and adds no entries.
            for (int i = 0; i < tempNameProduct.Length - 1; i++)
            {
                lstProductName.Add(tempNameProduct[i]);
                lstTimeProduct.Add(float.Parse(tempTimeProduct[i]));
            }
            transform.position = new Vector3(float.Parse(a[6]), float.Parse(a[7]), float.Parse(a[8]));
            // currentPos is the spot a rejected drag snaps back to.
            currentPos = transform.position;
            Index = int.Parse(a[9]);
        }


    }
    /// <summary>
    /// Queues nameProduct with timeComplete minutes. With no shortage and room below numberQuerry,
    /// it enqueues the item and spends the recipe. With a shortage and room, it opens the buy
    /// dialog instead. With a full queue, neither happens. The tutorial check at the end runs in
    /// every case.
    /// </summary>
    public void AddListWaitMake()
    {
        if (numberComponentNotEnough.Count == 0 && nameComponentNotEnough.Count == 0)
        {

            if (lstTimeProduct.Count < numberQuerry)
            {
                lstProductName.Add(nameProduct);
                lstTimeProduct.Add(timeComplete);

                GameController.gc.querryFactory.GetComponent<ShowQuery>().DisplayQuerry();
                // Only a newly started queue gets its timer here; later items get theirs from
                // MakeCake when the item before them finishes.
                if (lstProductName.Count == 1)
                {
                    DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddMinutes(lstTimeProduct[0]), gameObject.name);
                    GameController.gc.ShowCQ(GameController.gc.timeBar, gameObject, -2f, 2f);
                }
                for (int i = 0; i < nameComponent.Count; i++)
                {
                    print(nameComponent[i] + ":" + numberComponent[i]);
                    // Each component's stock count is stored in PlayerPrefs under the component's
                    // own name.
                    PlayerPrefs.SetInt(nameComponent[i], PlayerPrefs.GetInt(nameComponent[i]) - numberComponent[i]);
                    GameController.gc.Inititemflydown(gameObject, nameComponent[i], numberComponent[i], i + 1, 2f, 1.5f);
                    // The listed crops count against the store's capacity (currentStore); every
                    // other component counts against the barn's (currentBarn).
                    if (nameComponent[i] == "wheat" || nameComponent[i] == "weed" || nameComponent[i] == "rice" || nameComponent[i] == "corn" || nameComponent[i] == "carrot" ||
                        nameComponent[i] == "soybean" || nameComponent[i] == "sugarcane" || nameComponent[i] == "lavender" || nameComponent[i] == "pumpkin" || nameComponent[i] == "apple" ||
                        nameComponent[i] == "cacao" || nameComponent[i] == "cafe" || nameComponent[i] == "cherry" || nameComponent[i] == "potato" || nameComponent[i] == "raspberry" ||
                        nameComponent[i] == "strawberry")
                    {
                        GameController.currentStore -= numberComponent[i];
                    }
                    else
                    {
                        GameController.currentBarn -= numberComponent[i];
                    }
                }
                readyToProduct = false;
                GameController.gc.btnSale.SetActive(false);
            }
        }
        else
        {
            if (lstTimeProduct.Count < numberQuerry)
            {
                GameController.gc.displayBuyComponent.GetComponent<DisplayBuyComponent>().Init(nameComponentNotEnough, numberComponentNotEnough);
                readyToProduct = false;
            }
        }
        // Tutorial step 4 starts only at step 1 and after steps 1 to 3 are done. tut4 is set just
        // before the inner check, so that check depends only on finishprogressProduct.
        if (PlayerPrefs.GetInt("tut4") == 0 && PlayerPrefs.GetInt("tut1") == 1 && PlayerPrefs.GetInt("tut2") == 1 && PlayerPrefs.GetInt("tut3") == 1 && GameController.step == 1)
        {
            GameController.gc.NextTut(null, 0, 0, 0, false, 22);
            PlayerPrefs.SetInt("tut4", 1);
            GameController.gs = GameController.GameStage.playing;
            if (PlayerPrefs.GetInt("finishprogressProduct") == 0 && PlayerPrefs.GetInt("tut4") == 1)
            {
                GameController.gc.NextTut("finishProgress", 0.1f, 0f, 0, true, 22);
            }
        }
    }
    /// <summary>
    /// Finishes the head item once its timer under the object's name reads 0 or less. It spawns the
    /// item's drop, dequeues it and starts the next item's full timer from now. The query panel is
    /// redrawn only when it is open for this factory, and the shared time bar is hidden when the
    /// queue empties. It expects a non-empty queue, which Update checks first.
    /// </summary>
    public void MakeCake()
    {

        if (DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString(gameObject.name)) <= 0 && finishOneProduct == false)
        {
            finishOneProduct = true;
        }
        if (finishOneProduct)
        {
            GameObject a = Instantiate(GameController.gc.itemDropCollect);
            a.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/AllItem/" + lstProductName[0].Replace("product", string.Empty));
            a.name = lstProductName[0] + gameObject.name + DateTime.Now;
            a.GetComponent<ItemDrop>().MyParent = gameObject;
            a.GetComponent<ItemDrop>().nameOfproduct = lstProductName[0].Replace("product", string.Empty);
            GameController.gc.productList.Add(a);

            lstProductName.RemoveAt(0);
            lstTimeProduct.RemoveAt(0);
            if (GameController.gc.querryFactory.activeSelf && GameController.gc.querryFactory.GetComponent<ShowQuery>().MyObject == gameObject)
            {
                GameController.gc.querryFactory.GetComponent<ShowQuery>().DisplayQuerry();
            }

            if (lstProductName.Count > 0)
            {
                // Unlike Start's catch-up loop, no carried-over time is subtracted here.
                DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddMinutes(lstTimeProduct[0]), gameObject.name);
            }
            if (lstProductName.Count == 0)
            {
                GameController.gc.timeBar.SetActive(false);
            }
            finishOneProduct = false;
        }

    }
    public void OnApplicationQuit()
    {
        string tempNameProduct = string.Empty, tempTimeProduct = string.Empty;
        for (int i = 0; i < lstProductName.Count; i++)
        {
            // Every entry gets a trailing '#', which InitFactory drops when splitting the string
            // back.
            tempNameProduct += lstProductName[i] + "#";
            tempTimeProduct += lstTimeProduct[i] + "#";
        }
        // Only a non-empty queue rewrites keyTotalTime, to now plus the sum of all queued minutes;
        // with 10 and 20 queued, that is now + 30.
        if (lstProductName.Count > 0)
        {
            float a = 0;
            for (int i = 0; i < lstTimeProduct.Count; i++)
            {
                a += lstTimeProduct[i];
            }
            DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddMinutes(a), keyTotalTime);
        }

        // Same '@' layout InitFactory reads. currentPos is saved instead of transform.position, so
        // a factory caught mid-drag keeps its last accepted spot.
        string saveData = timeComplete + "@" + stage + "@" + numberQuerry + "@" + tempNameProduct + "@" + tempTimeProduct + "@" + keyTotalTime + "@" + currentPos.x + "@" + currentPos.y + "@" + currentPos.z + "@" + Index;
        PlayerPrefs.SetString(gameObject.name + "para", saveData);
        PlayerPrefs.SetInt(gameObject.name + "sell", priceSell);
        PlayerPrefs.SetString(gameObject.name + "namesell", nameSell);
        print(gameObject.name + ":" + transform.position.x + "," + transform.position.y + "," + transform.position.z);
    }
    /// <summary>
    /// Saves on every pause as well as on quit.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            OnApplicationQuit();
        }
    }
    /// <summary>
    /// Closes open panels and, in move mode, claims TargetMove only if no object holds it, so one
    /// object at a time can be dragged.
    /// </summary>
    public void OnMouseDown()
    {
        if (GameController.gs == GameController.GameStage.playing)
        {
            GameController.gc.DontShowCQ();
            GameController.gc.DontShowTable();
            if (GameController.moveObj)
            {
                if (GameController.TargetMove == null)
                {
                    GameController.TargetMove = gameObject;
                }
            }
        }
    }

    /// <summary>
    /// A release without a drag counts as a tap and opens this factory's panels; after a drag, it
    /// settles placement. Outside the playing stage, only the tutorial tap is handled.
    /// </summary>
    public void OnMouseUp()
    {
        if (GameController.gs == GameController.GameStage.playing)
        {
            if (!isDrag)
            {
                GameController.TargetMove = null;
                isChosen = true;
                readyToProduct = false;
                // Every other entry in factorysList must carry a FactoryController.
                foreach (var item in GameController.gc.factorysList)
                {
                    if (item != gameObject)
                    {
                        item.GetComponent<FactoryController>().isChosen = false;
                    }
                }
                // index selects which panel in cqFactory belongs to this building.
                GameController.gc.ShowCQ(GameController.gc.cqFactory[index], gameObject, 1, 2);
                GameController.gc.ShowCQ(GameController.gc.querryFactory, gameObject, -1f, -1.5f);
                GameController.gc.querryFactory.GetComponent<ShowQuery>().DisPlayKhung();
                GameController.gc.querryFactory.GetComponent<ShowQuery>().DisplayQuerry();

                if (lstProductName.Count > 0)
                {
                    GameController.gc.ShowCQ(GameController.gc.timeBar, gameObject, -2f, 2);
                    if (PlayerPrefs.GetInt("finishprogressProduct") == 0)
                    {
                        GameController.gc.NextTut("finishProgress", 0.1f, 0f, 0, true, 22);
                    }
                }
                // The sale button appears only for an idle factory with nothing queued and nothing
                // in myproduct.
                if (lstProductName.Count == 0 && myproduct.Count == 0)
                {
                    GameController.gc.ShowCQ(GameController.gc.btnSale, gameObject, -2.5f, 0f);
                    GameController.gc.btnSale.GetComponent<SaleController>().Check(sp, priceSell, nameSell);
                }
            }
            else
            {
                // The footprint collider switched off in OnMouseDrag comes back on, so the
                // building blocks others again.
                gameObject.transform.GetChild(0).GetComponent<PolygonCollider2D>().enabled = true;
                // isCan is set by FarmObject while placement is allowed. Dropping on a valid spot
                // keeps the new position; otherwise the object snaps back to currentPos.
                if (isCan)
                {
                    isCan = false;
                    currentPos = gameObject.transform.position;
                }
                else
                {
                    gameObject.transform.position = currentPos;
                }

                GameController.TargetMove = null;
                isDrag = false;
            }
        }
        else
        {
            // Tutorial tap: needs steps 1 to 3 done and step 4 not done; the panels open only at
            // step 0.
            if (PlayerPrefs.GetInt("tut4") == 0 && PlayerPrefs.GetInt("tut1") == 1 && PlayerPrefs.GetInt("tut2") == 1 && PlayerPrefs.GetInt("tut3") == 1)
            {
                isChosen = true;
                readyToProduct = false;
                if (GameController.step == 0)
                {
                    GameController.gc.ShowCQ(GameController.gc.cqFactory[index], gameObject, 1, 2);
                    GameController.gc.ShowCQ(GameController.gc.querryFactory, gameObject, -1f, -1.5f);
                    GameController.gc.querryFactory.GetComponent<ShowQuery>().DisPlayKhung();
                    GameController.gc.querryFactory.GetComponent<ShowQuery>().DisplayQuerry();
                    GameController.gc.NextTut("chickenfeedproduct", 0.1f, 0f, 1, true, 22);
                }
            }
        }

    }

    public void OnMouseDrag()
    {
        if (GameController.gs == GameController.GameStage.playing)
        {
            if (GameController.moveObj)
            {
                if (GameController.TargetMove == gameObject)
                {
                    // The building's own footprint is switched off so FarmObject's overlap test
                    // does not count it against itself.
                    if (gameObject.transform.GetChild(0).GetComponent<PolygonCollider2D>().enabled)
                    {
                        gameObject.transform.GetChild(0).GetComponent<PolygonCollider2D>().enabled = false;
                    }
                    isDrag = true;
                    int a, b;
                    Vector2 x = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                    // a and b are grid coordinates along the two diagonals, u = x/2 - y and v =
                    // x/2 + y, rounded half away from zero because the int cast truncates toward
                    // zero: u = -1.2 gives (int)(-1.7) = -1.
                    if (x.x / 2 - x.y > 0)
                    {
                        a = (int)(x.x / 2 - x.y + 0.5f);
                    }
                    else
                    {
                        a = (int)(x.x / 2 - x.y - 0.5f);
                    }
                    if (x.x / 2 + x.y > 0)
                    {
                        b = (int)(x.x / 2 + x.y + 0.5f);
                    }
                    else
                    {
                        b = (int)(x.x / 2 + x.y - 0.5f);
                    }

                    // Converts back to world space: x = a + b and y = (b - a)/2, so one grid step
                    // is 1 in x and 0.5 in y. A pointer at (3, 0.4) gives u = 1.1 and v = 1.9, so
                    // a = 1, b = 2, and the building lands at (3, 0.5).
                    float xx = (2 * a + 2 * b);
                    float yy = (b - a);
                   

                    // z is tied to the grid row, 0.01 per unit of b - a, so placed objects are
                    // ordered in depth by their height on the map.
                    gameObject.transform.position = new Vector3(xx / 2, yy / 2, yy * 0.01f);
                    TouchManager.instance.UpdateCamWhenDragObj(transform.position);
                }
            }
        }
    }
}
