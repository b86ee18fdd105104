/*
 * Builds the scene entirely in code. Build creates a FarmScene whose BuildScene adds
 * GameController first, then sound, the camera with its TouchManager, and then, in order, the HUD,
 * pools, prefabs, pop-ups, screens, menu and map, before setting GameController's sprites. The
 * order matters: BuildHud needs the camera's TouchManager and creates the fly targets BuildPools
 * reads. BuildPrefabs also runs before BuildMenu, whose shop loads prefabs by the same path
 * strings BuildPrefabs registers. While building, it records for FarmHost every button with its
 * click handler, the panels state lists, the pictures it names and the fixed map objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's one scene, built in code as the editor would have held it (the engine's scene and
/// prefab files are not written): the camera, GameController with everything it uses wired, sound,
/// pools, the menu with its shop, the pop-ups and screens, the map objects and the prefabs. Map
/// objects have a tap collider on the Unit layer and a footprint (child 0) on layer 2; pop-up items
/// and buttons have colliders on the UI layer, nearer the camera than the map.
/// </summary>
public class FarmScene
{
    /// <summary>
    /// Layer numbers. Masks shift 1 by a layer, so (1 &lt;&lt; UnitLayer) | (1 &lt;&lt; UILayer) is
    /// 256 + 32 = 288.
    /// </summary>
    public const int FootprintLayer = 2, UILayer = 5, UnitLayer = 8;
    /// <summary>Each button by name: its object and what a click does (with the command's ARG).</summary>
    public readonly Dictionary<string, List<(GameObject obj, Action<string> handler)>> buttons = new Dictionary<string, List<(GameObject, Action<string>)>>();
    /// <summary>The pop-ups and screens that `state` lists when they show.</summary>
    public readonly List<GameObject> panels = new List<GameObject>();
    /// <summary>
    /// Built first in BuildScene and wired to most of what the later steps create.
    /// </summary>
    public GameController gc;
    /// <summary>
    /// menu is the shop's root, whose animator state decides whether it counts as open. hand is the
    /// object FarmHost.HandName inspects, and its Canvas is GameController's hand.
    /// </summary>
    public GameObject menu, hand;
    /// <summary>
    /// The fixed objects and the obstacles, in the order state prints them after GameController's
    /// own lists.
    /// </summary>
    public readonly List<GameObject> mapObjects = new List<GameObject>();
    /// <summary>Pictures that stand for an item (a queued product, a component, a requirement).</summary>
    public readonly HashSet<GameObject> pictures = new HashSet<GameObject>();
    /// <summary>
    /// The camera's TouchManager. It must exist before BuildHud sets its canvas.
    /// </summary>
    TouchManager touch;
    /// <summary>
    /// Four HUD points in the order store, level, gold, diamond. BuildHud creates them and
    /// BuildPools hands them to the fly prefab in that order.
    /// </summary>
    Transform[] flyTargets;

    /// <summary>
    /// The parent is set before localPosition, so x, y, z are relative to the parent, or world
    /// coordinates at the root. A child under an inactive parent stays inactive in the hierarchy
    /// even when active is true.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        GameObject g = new GameObject(name);
        if (parent != null)
        {
            g.transform.parent = parent.transform;
        }
        g.transform.localPosition = new Vector3(x, y, z);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Loads the sprite under "Image/" plus the name. Resources.Load gives null when nothing is
    /// there.
    /// </summary>
    static Sprite Art(string name) => Resources.Load<Sprite>("Image/" + name);

    /// <summary>
    /// The text is empty by default, and Shows skips empty texts, so a label only appears in state
    /// once something sets it.
    /// </summary>
    static Text Label(string name, GameObject parent, string text = "")
    {
        Text t = Make(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// The sprite is loaded by the object's own name, so a picture called "wheat" gets Image/wheat.
    /// </summary>
    static Image Picture(string name, GameObject parent, float x = 0, float y = 0, bool active = true)
    {
        Image i = Make(name, parent, x, y, 0, active).AddComponent<Image>();
        i.sprite = Art(name);
        return i;
    }

    /// <summary>
    /// Sets the size and puts the whole object on the given layer and tag. Every collider on one
    /// object therefore shares its layer.
    /// </summary>
    static T Collider<T>(GameObject g, float w, float h, int layer, string tag = "Untagged") where T : Collider2D, new()
    {
        T c = g.AddComponent<T>();
        c.size = new Vector2(w, h);
        g.layer = layer;
        g.tag = tag;
        return c;
    }

    /// <summary>
    /// The optional collider is 0.4 by 0.4 on the UI layer. The same name may be registered more
    /// than once: each store screen adds an "upgrade" button, and Click uses the first one that is
    /// active.
    /// </summary>
    GameObject Button(string name, GameObject parent, Action<string> handler, float x = 0, float y = 0, bool collider = false, bool active = true)
    {
        GameObject g = Picture(name, parent, x, y, active).gameObject;
        if (collider)
        {
            Collider<BoxCollider2D>(g, 0.4f, 0.4f, UILayer);
        }
        if (!buttons.ContainsKey(name))
        {
            buttons[name] = new List<(GameObject, Action<string>)>();
        }
        buttons[name].Add((g, handler));
        return g;
    }

    /// <summary>
    /// Panels start inactive at the root and are recorded so state can list them when they show.
    /// </summary>
    GameObject Panel(string name, float x = 0, float y = 0, float z = 0)
    {
        GameObject g = Make(name, null, x, y, z, false);
        panels.Add(g);
        return g;
    }

    /// <summary>A map object: its tap collider and sprite on the root, its footprint as child 0.</summary>
    static GameObject MapObject(string name, float x, float y, float w, float h, string tag = "Unit")
    {
        // Depth follows height: y=-4 gives z=-0.04 and y=5 gives z=0.05, so objects lower on the
        // map are nearer the camera at z=-10.
        GameObject g = Make(name, null, x, y, y * 0.01f);
        Collider<BoxCollider2D>(g, w, h, UnitLayer, tag);
        g.AddComponent<SpriteRenderer>().sprite = Art(name);
        // The footprint is child 0 and 90% of the tap size, so a 2 by 1 object gets a 1.8 by 0.9
        // footprint on layer 2.
        Collider<PolygonCollider2D>(Make("footprint", g), w * 0.9f, h * 0.9f, FootprintLayer);
        return g;
    }

    /// <summary>A pop-up's draggable item, named by the PlayerPrefs key it stands for.</summary>
    static DraggingItem Item(string name, GameObject popup, GameObject parent, float x, int level, bool badge,
        float time = 0, string[] components = null, int[] numbers = null)
    {
        // Sits at (x, 0.5) under parent with a 0.4 by 0.4 UI collider. MyObject is always the
        // pop-up, even when parent is one of its sub-lists.
        GameObject g = Picture(name, parent, x, 0.5f).gameObject;
        Collider<BoxCollider2D>(g, 0.4f, 0.4f, UILayer);
        DraggingItem item = g.AddComponent<DraggingItem>();
        item.MyObject = popup;
        item.level = level;
        item.timeForField = time;
        if (badge)
        {
            // A badge is an "sl" picture holding a "number" label.
            item.sl = Picture("sl", g);
            item.number = Label("number", item.sl.gameObject);
        }
        // Components and numbers pair up by index, so chickenfeedproduct needs 2 wheat and 1 corn.
        // Null gives empty lists.
        item.nameComponent.AddRange(components ?? new string[0]);
        item.numberComponent.AddRange(numbers ?? new int[0]);
        return item;
    }

    CQController Popup(string name)
    {
        // A pop-up is a hidden panel at z=-1 carrying a CQController.
        return Panel(name, 0, 0, -1).AddComponent<CQController>();
    }

    public static FarmScene Build()
    {
        FarmScene scene = new FarmScene();
        scene.BuildScene();
        return scene;
    }

    void BuildScene()
    {
        // GameController comes first, so its Awake seeds the farm before the others wake.
        gc = Make("GameController").AddComponent<GameController>();
        // The AudioSource on SoundController is the one GameController plays through. Music gets
        // its own source.
        GameObject sound = Make("SoundController");
        gc.soundController = sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundController>();
        gc.bgMusic = Make("Music").AddComponent<AudioSource>();

        // Starts at (3, -1), and an orthographic size of 5 shows 5 world units above and below the
        // centre.
        GameObject cam = Make("Main Camera", null, 3, -1, -10);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().orthographicSize = 5;
        cam.AddComponent<Rigidbody2D>();
        touch = cam.AddComponent<TouchManager>();
        // Taps test the unit and UI layers only (mask 288), so footprints on layer 2 are not hit.
        touch.mask = (1 << UnitLayer) | (1 << UILayer);
        // Pan limits: x from -20 to 25 and y from -12 to 12.
        touch.leftBound = -20;
        touch.rightBound = 25;
        touch.lowerBound = -12;
        touch.upperBound = 12;
        gc.layerMask = (1 << UnitLayer) | (1 << UILayer);

        BuildHud();
        BuildPools();
        BuildPrefabs();
        BuildPopups();
        BuildScreens();
        BuildMenu();
        BuildMap();

        // Sprites are set last, after every build step has run.
        gc.diamondSprite = Art("diamond");
        gc.goldSprite = Art("gold");
        gc.starSprite = Art("star");
        gc.move = Art("move");
        gc.notmove = Art("notmove");
        gc.destroyBigTreeSprite = Art("destroyBigTree");
        gc.destroySmallTreeSprite = Art("destroySmallTree");
        gc.destroyBigRockSprite = Art("destroyBigRock");
        gc.destroySmallRockSprite = Art("destroySmallRock");
        gc.destroyHole = Art("destroyHole");
        gc.collectTree = Art("collectTree");
        gc.collectField = Art("collectField");
        gc.collectCave = Art("collectCave");
    }

    void BuildHud()
    {
        // The HUD sits at y=20, away from the map, and its children are placed relative to it.
        GameObject hud = Make("HUD", null, 0, 20);
        gc.levelText = Label("levelText", hud);
        gc.expText = Label("expText", hud);
        gc.goldText = Label("goldText", hud);
        gc.diamondText = Label("diamondText", hud);
        gc.expBar = Picture("expBar", hud);
        // HUD buttons get no collider, so FarmHost reaches them only by name through Click.
        gc.btnMove = Button("MoveBtn", hud, a => gc.MoveBtn(), -4, -2).GetComponent<Image>();
        gc.btnShop = Button("ShowMenu", hud, a => MenuController.mc.MenuBtn(), -2, -2).GetComponent<Image>();
        Button("SettingBtn", hud, a => gc.SettingBtn(), 0, -2);
        Button("board", hud, a => gc.boardGUI.SetActive(true), 2, -2);
        Button("mailbox", hud, a => gc.mailboxGUI.SetActive(true), 4, -2);
        // Hidden at first and listed in panels, so state shows it only when opened.
        gc.Setting = Make("Setting", hud, 0, -4, 0, false);
        panels.Add(gc.Setting);
        // soundOff and musicOff sit under their buttons and have no Image. Shows therefore prints
        // their names, and only while they are active.
        gc.soundOff = Make("soundOff", Button("SoundBtn", gc.Setting, a => gc.SoundBtn(), -1, 0));
        gc.musicOff = Make("musicOff", Button("MusicBtn", gc.Setting, a => gc.MusicBtn(), 0, 0));
        pictures.Add(gc.soundOff);
        pictures.Add(gc.musicOff);
        Button("Rate", gc.Setting, a => gc.Rate(), 1, 0);
        Button("Share", gc.Setting, a => gc.Share(), 2, 0);
        // At z=-2, in front of the map and pop-ups, and hidden at first.
        hand = Make("hand", null, 0, 0, -2, false);
        gc.hand = hand.AddComponent<Canvas>();
        touch.canvas = new Canvas[] { gc.hand };
        // Four points along the HUD at x -8, -6, -4 and -2.
        flyTargets = new Transform[] { Make("flyStore", hud, -8).transform, Make("flyLevel", hud, -6).transform,
            Make("flyGold", hud, -4).transform, Make("flyDiamond", hud, -2).transform };
    }

    GameObject Prefab(string path, GameObject root)
    {
        // Registers root as a prefab under path and returns it, so a call can wrap the object it
        // registers.
        Engine.AddPrefab(path, root);
        return root;
    }

    void BuildPools()
    {
        // Each pool repeats one pattern: a prefab at z=-3, its component wired, and a pooler child
        // whose pooledObject is that prefab.
        ObjectPoolerManager pools = Make("ObjectPoolerManager").AddComponent<ObjectPoolerManager>();

        GameObject warning = Prefab("Prefab/Pool/warningText", Make("warningText", null, 0, 0, -3));
        // Lives 2 seconds. Its "text" child is child 0, which state's warn lines read.
        warning.AddComponent<DestroyUnit>().time = 2f;
        Label("text", warning);
        pools.warningTextPooler = Make("warningTextPooler", pools.gameObject).AddComponent<ObjectPooler>();
        pools.warningTextPooler.pooledObject = warning;

        GameObject fly = Prefab("Prefab/Pool/objectFly", Make("objectFly", null, 0, 0, -3));
        itemFly f = fly.AddComponent<itemFly>();
        // The fly prefab's targets come from the HUD points made in BuildHud.
        f.store = flyTargets[0];
        f.level = flyTargets[1];
        f.gold = flyTargets[2];
        f.diamond = flyTargets[3];
        f.image = Picture("image", fly);
        f.text = Label("text", fly);
        pools.objectFlyPooler = Make("objectFlyPooler", pools.gameObject).AddComponent<ObjectPooler>();
        pools.objectFlyPooler.pooledObject = fly;

        GameObject down = Prefab("Prefab/Pool/itemFlyDown", Make("itemFlyDown", null, 0, 0, -3));
        itemFlyDown d = down.AddComponent<itemFlyDown>();
        d.sp = Picture("sp", down);
        d.text = Label("text", down);
        pools.itemFlyDownPooler = Make("itemFlyDownPooler", pools.gameObject).AddComponent<ObjectPooler>();
        pools.itemFlyDownPooler.pooledObject = down;

        GameObject tool = Prefab("Prefab/Pool/animDestroyTool", Make("animDestroyTool", null, 0, 0, -3));
        // Lives 1.2 seconds. Its child is "anim", with no Text, so it never shows as a warn line.
        tool.AddComponent<DestroyUnit>().time = 1.2f;
        Make("anim", tool).AddComponent<Animator>();
        pools.animDestroyToolPooler = Make("animDestroyToolPooler", pools.gameObject).AddComponent<ObjectPooler>();
        pools.animDestroyToolPooler.pooledObject = tool;
    }

    void BuildPrefabs()
    {
        // Each prefab here is built as a map object at the origin and registered under its path.
        GameObject field = Prefab("Prefab/Field/field", MapObject("field", 0, 0, 1f, 0.5f));
        Field fieldScript = field.AddComponent<Field>();
        fieldScript.sp = field.GetComponent<SpriteRenderer>();
        fieldScript.stageObject = Make("stage", field).AddComponent<SpriteRenderer>();
        fieldScript.anim = field.AddComponent<Animator>();
        fieldScript.detecedEffect = Make("effect", field);

        GameObject water = Prefab("Prefab/Field/WaterMachine", MapObject("WaterMachine", 0, 0, 1f, 0.5f));
        WaterMachineController machine = water.AddComponent<WaterMachineController>();
        machine.voi = water.GetComponent<SpriteRenderer>();
        machine.de = Make("de", water).AddComponent<SpriteRenderer>();
        machine.particleSystem = Make("particle", water);
        machine.detectedEffect = Make("DetectedEffectWaterMachine", water);
        // A 4.2 by 2.1 trigger on the footprint layer, linked back to its machine.
        Collider<BoxCollider2D>(machine.detectedEffect, 4.2f, 2.1f, FootprintLayer).isTrigger = true;
        machine.detectedEffect.AddComponent<DetectedEffectOfWaterMachine>().MyBuild = machine;

        GameObject cage = Prefab("Prefab/Cage/chickenCage", MapObject("chickenCage", 0, 0, 2.8f, 1.4f));
        CageController pen = cage.AddComponent<CageController>();
        pen.sp = cage.GetComponent<SpriteRenderer>();
        pen.sp1 = Make("fence", cage).AddComponent<SpriteRenderer>();
        pen.nameOfFeed = "chickenfeed";
        // Eight slot offsets relative to the cage, as x, y pairs.
        float[,] slots = { { -1.1f, 0.3f }, { -0.5f, 0.45f }, { 0.5f, 0.45f }, { 1.11f, -0.03f }, { -1.1f, -0.3f }, { -0.5f, -0.45f }, { 0.6f, -0.45f }, { 0.16f, -0.27f } };
        for (int i = 0; i < 8; i++)
        {
            // Slots are named sl1 to sl8 and sit at z=-0.001, just in front of the cage.
            pen.slot.Add(Make("sl" + (i + 1), cage, slots[i, 0], slots[i, 1], -0.001f).transform);
        }

        // Not built with MapObject, so it has no footprint and no sprite from art. It does have a
        // 0.4 by 0.4 collider on the unit layer.
        GameObject chicken = Prefab("Prefab/Pet/chickenpet", Make("chickenpet"));
        Collider<BoxCollider2D>(chicken, 0.4f, 0.4f, UnitLayer, "Unit");
        PetController pet = chicken.AddComponent<PetController>();
        pet.sp = chicken.AddComponent<SpriteRenderer>();
        chicken.AddComponent<Animator>();
        pet.Full = Make("Full", chicken);
        pet.Hungry = Make("Hungry", chicken);
        pet.nameOfFeed = "chickenfeed";
        pet.nameOfProduct = "egg";
        pet.exp = 3;

        GameObject mill = Prefab("Prefab/Factory/feedmillFactory", MapObject("feedmillFactory", 0, 0, 2f, 1f));
        FactoryController factory = mill.AddComponent<FactoryController>();
        factory.sp = mill.GetComponent<SpriteRenderer>();
        factory.sp2 = Make("roof", mill).AddComponent<SpriteRenderer>();
        mill.AddComponent<Animator>();
        factory.index = 0;
        factory.numberQuerry = 3;
        factory.pointCake = Make("pointCake", mill, 1.6f, -0.8f).transform;

        GameObject apple = Prefab("Prefab/Tree/appletree", MapObject("appletree", 0, 0, 1f, 0.5f));
        TreeController tree = apple.AddComponent<TreeController>();
        tree.sp = apple.GetComponent<SpriteRenderer>();
        tree.anim = apple.AddComponent<Animator>();
        tree.box = apple.GetComponent<BoxCollider2D>();
        // State prints this as the second number in "harvests n/3".
        tree.totalNumberCollect = 3;

        GameObject bench = Prefab("Prefab/Decore/bench", MapObject("bench", 0, 0, 1f, 0.5f));
        bench.AddComponent<DecoreController>().sp = Make("sprite", bench).AddComponent<SpriteRenderer>();

        // The dropped item sits at z=-0.5 with a unit-layer collider and is handed to
        // GameController.
        GameObject drop = Prefab("Prefab/itemDrop", Make("itemDrop", null, 0, 0, -0.5f));
        drop.AddComponent<SpriteRenderer>();
        Collider<BoxCollider2D>(drop, 0.4f, 0.4f, UnitLayer);
        drop.AddComponent<ItemDrop>();
        gc.itemDropCollect = drop;
    }

    void BuildPopups()
    {
        CQController cqField = Popup("cqField");
        gc.cqField = cqField.gameObject;
        // Two item lists; list2 starts hidden.
        cqField.list1 = Make("list1", cqField.gameObject);
        cqField.list2 = Make("list2", cqField.gameObject, 0, 0, 0, false);
        // list1 items step left by 0.5 each, with times 2, 5, 10 and 20. Carrot, level 7, sits
        // alone in list2.
        Item("wheat", gc.cqField, cqField.list1, 0, 1, true, 2);
        Item("corn", gc.cqField, cqField.list1, -0.5f, 1, true, 5);
        Item("weed", gc.cqField, cqField.list1, -1f, 1, true, 10);
        Item("rice", gc.cqField, cqField.list1, -1.5f, 2, true, 20);
        Item("carrot", gc.cqField, cqField.list2, 0, 7, true, 30);
        cqField.levelCompare = 7;
        // The next button starts hidden and has a collider.
        cqField.next = Button("next", gc.cqField, a => cqField.BtnNext(), 0.5f, 0.5f, true, false);

        gc.cqCollect = Popup("cqCollect").gameObject;
        // In these pop-ups the pop-up itself is the parent of each item.
        Item("thuhoachRuong", gc.cqCollect, gc.cqCollect, 0, 0, false);
        gc.cqCage = Popup("cqCage").gameObject;
        Item("thuhoachPet", gc.cqCage, gc.cqCage, 0, 0, false);
        Item("chickenfeed", gc.cqCage, gc.cqCage, -0.5f, 0, true);
        gc.cqDestroy = Popup("cqDestroy").gameObject;
        Item("saw", gc.cqDestroy, gc.cqDestroy, 0, 0, true);
        GameObject feedmill = Popup("cqFeedmill").gameObject;
        Item("chickenfeedproduct", feedmill, feedmill, 0, 1, false, 5, new[] { "wheat", "corn" }, new[] { 2, 1 });
        // The feedmill pop-up goes into GameController's cqFactory list rather than a field of its
        // own.
        gc.cqFactory.Add(feedmill);
        gc.boatGUI = Popup("boatGUI").gameObject;
        Item("boatsmall", gc.boatGUI, gc.boatGUI, 0, 0, true, 30, new[] { "wood", "plank" }, new[] { 2, 2 });
        Item("boatnormal", gc.boatGUI, gc.boatGUI, -0.5f, 0, true, 60, new[] { "wood", "plank", "nail" }, new[] { 3, 3, 2 });
        Item("boatbig", gc.boatGUI, gc.boatGUI, -1f, 0, true, 120, new[] { "wood", "plank", "nail", "screw" }, new[] { 4, 4, 3, 3 });

        gc.timeBar = Panel("timeBar", 0, 0, -1);
        TimeBar timer = gc.timeBar.AddComponent<TimeBar>();
        timer.timeText = Label("time", gc.timeBar);
        Button("finishProgress", gc.timeBar, a => timer.FinishProgress(), 0.6f, 0, true);

        gc.querryFactory = Panel("querryFactory", 0, 0, -1);
        ShowQuery query = gc.querryFactory.AddComponent<ShowQuery>();
        // Six khung frames 0.5 apart, each holding a hidden "product" Image. These are registered
        // as pictures, so state prints a queued product's sprite name once it shows.
        for (int i = 0; i < 6; i++)
        {
            GameObject khung = Make("khung" + (i + 1), gc.querryFactory, 0.5f * i, 0);
            GameObject queued = Make("product", khung, 0, 0, 0, false);
            queued.AddComponent<Image>();
            pictures.Add(queued);
            query.khung.Add(khung);
        }

        // The sale and xoay buttons are hidden root objects at z=-1 and are listed in panels.
        // Their handlers look up the controller when clicked, after AddComponent has run.
        gc.btnSale = Button("sale", null, a => gc.btnSale.GetComponent<SaleController>().Sale(), 0, 0, true, false);
        gc.btnSale.transform.localPosition = new Vector3(0, 0, -1);
        panels.Add(gc.btnSale);
        SaleController sale = gc.btnSale.AddComponent<SaleController>();
        sale.image = Picture("image", gc.btnSale);
        sale.currency = Picture("currency", gc.btnSale);
        sale.priceText = Label("price", gc.btnSale);
        gc.btnXoay = Button("xoay", null, a => gc.btnXoay.GetComponent<XoayController>().Xoay(), 0, 0, true, false);
        gc.btnXoay.transform.localPosition = new Vector3(0, 0, -1);
        panels.Add(gc.btnXoay);
        gc.btnXoay.AddComponent<XoayController>();

        gc.displayComponent = Panel("displayComponent", 0, 0, -1);
        DisplayComponentProduct product = gc.displayComponent.AddComponent<DisplayComponentProduct>();
        // Four hidden component pictures, 0.6 apart, each with "need" and "stock" labels.
        for (int i = 0; i < 4; i++)
        {
            GameObject component = Picture("component" + (i + 1), gc.displayComponent, 0.6f * i, 0, false).gameObject;
            pictures.Add(component);
            Label("need", component);
            Label("stock", component);
            product.disPlayItem.Add(component);
        }

        gc.displayBuyComponent = Panel("displayBuyComponent");
        DisplayBuyComponent buy = gc.displayBuyComponent.AddComponent<DisplayBuyComponent>();
        for (int i = 0; i < 4; i++)
        {
            // Four hidden pictures with a "number" label each, all at the panel's origin.
            GameObject item = Picture("buy" + (i + 1), gc.displayBuyComponent, 0, 0, false).gameObject;
            pictures.Add(item);
            Label("number", item);
            buy.itemDisplay.Add(item);
        }
        buy.diamondText = Label("price", gc.displayBuyComponent);
        Button("buyOK", gc.displayBuyComponent, a => buy.OK());
        Button("buyClose", gc.displayBuyComponent, a => buy.Close());

        gc.fishingGUI = Panel("fishingGUI", 0, 0, -1);
        BoatGUI boats = gc.fishingGUI.AddComponent<BoatGUI>();
        string[] boatNames = { "boatsmall", "boatnormal", "boatbig" };
        for (int i = 0; i < 3; i++)
        {
            // A copy per pass, so each lambda captures its own boat name instead of the shared
            // loop counter, which is 3 when the loop ends.
            string boat = boatNames[i];
            // Boat buttons step left by 0.5 and have colliders. Each one's number label goes to
            // the BoatGUI.
            GameObject b = Button(boat, gc.fishingGUI, a => boats.SelectBoat(boat), -0.5f * i, 0.5f, true);
            boats.numbers.Add(Label("number", b));
        }
    }

    void BuildScreens()
    {
        // crops and cropLevels pair by index, so carrot is level 7. Barn items all get level 0.
        string[] crops = { "wheat", "corn", "weed", "rice", "carrot", "apple" };
        int[] cropLevels = { 1, 1, 1, 2, 7, 2 };
        string[] barnItems = { "egg", "chickenfeed", "saw", "axe", "tnt", "boom", "shovel", "wood", "plank", "nail", "screw",
            "screwdriver", "tape", "boatsmall", "boatnormal", "boatbig", "fishmeat", "halo" };
        // k is 1 for the store and 2 for the barn; StoreScreen also uses it to name the close
        // button.
        gc.storeGUI = StoreScreen("storeGUI", 1, crops, cropLevels);
        gc.barnGUI = StoreScreen("barnGUI", 2, barnItems, new int[barnItems.Length]);

        gc.upgradeStoreGUI = Panel("upgradeStoreGUI");
        UpgradeStore upgrade = gc.upgradeStoreGUI.AddComponent<UpgradeStore>();
        // Three need pictures, each with a "number" label.
        for (int i = 0; i < 3; i++)
        {
            upgrade.images.Add(Picture("need" + (i + 1), gc.upgradeStoreGUI));
            pictures.Add(upgrade.images[i].gameObject);
            upgrade.numbers.Add(Label("number", upgrade.images[i].gameObject));
        }
        Button("upgradeStore", gc.upgradeStoreGUI, a => upgrade.UpgradeBtn());
        Button("upgradeClose", gc.upgradeStoreGUI, a => upgrade.Close());

        gc.boardGUI = Panel("boardGUI");
        QuestBoardController board = gc.boardGUI.AddComponent<QuestBoardController>();
        // Six quest rows. Each button is named "quest i" with a space, which lets "click quest 3"
        // find it through the name-and-argument key.
        for (int i = 0; i < 6; i++)
        {
            ItemImBoardQuest row = Make("quest" + i, gc.boardGUI).AddComponent<ItemImBoardQuest>();
            Button("quest " + i, row.gameObject, a => row.SelectQuest());
            row.i = i;
            row.nameQuest = Label("name", row.gameObject);
            row.goldText = Label("gold", row.gameObject);
            row.expText = Label("exp", row.gameObject);
            row.star = Make("star", row.gameObject);
            row.gold = Make("goldIcon", row.gameObject);
            row.doneImg = Make("done", row.gameObject, 0, 0, 0, false);
            // The diamond button of each row starts hidden.
            row.btnDiamond = Button("questDiamond " + i, row.gameObject, a => row.DiamondBtn(), 0, 0, false, false);
            board.itemQuests.Add(row);
        }
        GameObject detail = Make("detail", gc.boardGUI);
        DisplayComponentBoardQuestController panel = detail.AddComponent<DisplayComponentBoardQuestController>();
        for (int i = 0; i < 4; i++)
        {
            // Four requirement pictures, each with "need" and "stock" labels.
            DisplayComponentBoardQuest need = Make("require" + (i + 1), detail).AddComponent<DisplayComponentBoardQuest>();
            need.requireText = Label("need", need.gameObject);
            need.instoreText = Label("stock", need.gameObject);
            need.image = need.gameObject.AddComponent<Image>();
            pictures.Add(need.gameObject);
            panel.dcq.Add(need);
        }
        // The countdown starts hidden and holds the time bar image and its text.
        panel.BoudertimeBar = Make("countdown", detail, 0, 0, 0, false);
        panel.timeBar = panel.BoudertimeBar.AddComponent<Image>();
        panel.timeText = Label("time", panel.BoudertimeBar);
        panel.nameQuest = Label("name", detail);
        panel.goldText = Label("gold", detail);
        panel.expText = Label("exp", detail);
        Button("deliver", gc.boardGUI, a => board.Deliver());
        Button("removeQuest", gc.boardGUI, a => board.RemoveQuest());
        Button("boardClose", gc.boardGUI, a => gc.boardGUI.SetActive(false));

        gc.notenoughfieldandpetGUI = Panel("notenoughfieldandpetGUI");
        NotEnoughFieldAndPet notEnough = gc.notenoughfieldandpetGUI.AddComponent<NotEnoughFieldAndPet>();
        notEnough.displayImg = Picture("picture", gc.notenoughfieldandpetGUI);
        pictures.Add(notEnough.displayImg.gameObject);
        Button("notEnoughClose", gc.notenoughfieldandpetGUI, a => notEnough.Close());

        gc.gift5dayGUI = Panel("gift5dayGUI");
        Gift5Day gift = gc.gift5dayGUI.AddComponent<Gift5Day>();
        gift.dayText = Label("day", gc.gift5dayGUI);
        // Five day pictures, each with a "gift" child and a hidden "check" child.
        for (int i = 0; i < 5; i++)
        {
            GameObject day = Picture("day" + (i + 1), gc.gift5dayGUI).gameObject;
            Make("gift", day);
            Make("check", day, 0, 0, 0, false);
            gift.Days.Add(day);
        }
        Button("giftClose", gc.gift5dayGUI, a => gift.Close());

        gc.mailboxGUI = Panel("mailboxGUI");
        MailBoxGUI mail = gc.mailboxGUI.AddComponent<MailBoxGUI>();
        mail.btnViewAds = Button("mailboxAd", gc.mailboxGUI, a => mail.ShowAd());
        mail.warning = Label("warning", gc.mailboxGUI);
        Button("mailboxClose", gc.mailboxGUI, a => mail.Close());

        gc.levelUp = Panel("levelUp");
        Button("levelUpClose", gc.levelUp, a => gc.levelUp.SetActive(false));
    }

    GameObject StoreScreen(string name, int k, string[] items, int[] levels)
    {
        // Each row is named by its item, and state uses that name as the PlayerPrefs key.
        GameObject screen = Panel(name);
        DisplayStore store = screen.AddComponent<DisplayStore>();
        store.k = k;
        store.Content = Make("Content", screen);
        for (int i = 0; i < items.Length; i++)
        {
            ItemInStore item = Make(items[i], store.Content).AddComponent<ItemInStore>();
            item.number = Label("number", item.gameObject);
            item.levelDisplay = levels[i];
        }
        store.numberStore = Label("used", screen);
        Button("upgrade", screen, a => store.UpgradeStoreBtn());
        // The close button is "storeClose" when k is 1 and "barnClose" otherwise.
        Button(k == 1 ? "storeClose" : "barnClose", screen, a => store.Close());
        return screen;
    }

    void BuildMenu()
    {
        // The menu sits at (0, -30, -1), away from the map, and its animator state decides whether
        // it counts as open.
        menu = Make("Menu", null, 0, -30, -1);
        MenuController mc = menu.AddComponent<MenuController>();
        mc.anim = menu.AddComponent<Animator>();
        // The trailing number is the slot, which places the item at x = slot * 1.2, so x runs from
        // 0 to 7.2.
        Shop("field", "Prefab/Field/field", 10, "gold", 1, 1, "gold", 0);
        Shop("chickenCage", "Prefab/Cage/chickenCage", 150, "gold", 1, 50, "gold", 1);
        Shop("chickenpet", "Prefab/Pet/chickenpet", 50, "gold", 1, 70, "gold", 2);
        Shop("feedmillFactory", "Prefab/Factory/feedmillFactory", 100, "gold", 1, 50, "gold", 3);
        Shop("appletree", "Prefab/Tree/appletree", 80, "gold", 2, 20, "gold", 4);
        Shop("bench", "Prefab/Decore/bench", 5, "diamond", 1, 1, "diamond", 5);
        Shop("WaterMachine", "Prefab/Field/WaterMachine", 20, "diamond", 3, 5, "diamond", 6);
    }

    void Shop(string name, string path, int price, string currency, int level, int priceSell, string nameSell, int place)
    {
        // Each shop item is a picture with a 1 by 1 UI collider.
        GameObject g = Picture(name, menu, place * 1.2f, 0).gameObject;
        Collider<BoxCollider2D>(g, 1f, 1f, UILayer);
        ShopItem item = g.AddComponent<ShopItem>();
        // Loaded here at build time from the same path string BuildPrefabs registered.
        item.prefab = Resources.Load<GameObject>(path);
        item.price = price;
        item.currency = currency;
        item.level = level;
        item.priceSell = priceSell;
        item.nameSell = nameSell;
    }

    void BuildMap()
    {
        // Store and Barn both stand at the origin and share StoreController, told apart by i = 1
        // and i = 2.
        GameObject store = MapObject("Store", 0, 0, 2f, 1f);
        store.AddComponent<StoreController>().i = 1;
        store.GetComponent<StoreController>().sp = store.GetComponent<SpriteRenderer>();
        GameObject barn = MapObject("Barn", 0, 0, 2f, 1f);
        barn.AddComponent<StoreController>().i = 2;
        barn.GetComponent<StoreController>().sp = barn.GetComponent<SpriteRenderer>();

        // Bay, Cave and FishingSpot each have a pointCake child offset from their origin.
        gc.Bay = MapObject("Bay", -9, -4, 3f, 1.5f);
        gc.Bay.AddComponent<BayController>().pointCake = Make("pointCake", gc.Bay, 2f, -0.5f).transform;

        GameObject caveObj = MapObject("Cave", 13, -1, 2f, 1f);
        CaveController cave = caveObj.AddComponent<CaveController>();
        cave.open = Art("caveOpen");
        cave.close = Art("caveClose");
        cave.pointCake = Make("pointCake", caveObj, 1.4f, -0.7f).transform;

        GameObject spot = MapObject("FishingSpot", -12, 0, 2f, 1f);
        FishingController fishing = spot.AddComponent<FishingController>();
        fishing.boat = Make("boat", spot).AddComponent<SpriteRenderer>();
        fishing.boatSprites.AddRange(new[] { Art("boatsmall"), Art("boatnormal"), Art("boatbig") });
        fishing.pointCake = Make("pointCake", spot, 1.4f, -0.7f).transform;

        // The car is not built with MapObject, so it has no footprint. It has a 1 by 0.5 collider
        // on the unit layer.
        GameObject carObj = Make("Car", null, 10, -5, -0.05f);
        Collider<BoxCollider2D>(carObj, 1f, 0.5f, UnitLayer, "Unit");
        carObj.AddComponent<SpriteRenderer>();
        carObj.AddComponent<Animator>();
        CarController car = carObj.AddComponent<CarController>();
        car.audi = carObj.AddComponent<AudioSource>();
        car.speed = 3;
        car.position = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            // Four waypoints at (10,-5), (12,-6), (14,-7) and (16,-8).
            car.position[i] = Make("carWaypoint" + i, null, 10 + 2 * i, -5 - i, -0.05f).transform;
        }

        GameObject mother = Make("GiftBox");
        MotherBox spawner = mother.AddComponent<MotherBox>();
        // Three spots, all at z=-0.1.
        foreach (Vector3 p in new[] { new Vector3(-3, 3, -0.1f), new Vector3(7, -3, -0.1f), new Vector3(0, -4, -0.1f) })
        {
            spawner.spots.Add(Make("spot", mother, p.x, p.y, p.z).transform);
        }
        // The gift box starts hidden and keeps a 0.5 by 0.5 unit-layer collider.
        spawner.box = Make("giftbox", mother, 0, 0, 0, false);
        Collider<BoxCollider2D>(spawner.box, 0.5f, 0.5f, UnitLayer, "Unit");
        Box box = spawner.box.AddComponent<Box>();
        box.sp1 = spawner.box.AddComponent<SpriteRenderer>();
        box.dong = Art("boxClosed");
        box.mo = Art("boxOpen");
        box.MyMother = mother;
        gc.boxGUI = Panel("boxGUI");
        gc.boxGUI.AddComponent<BoxGUI>().sp = Picture("item", gc.boxGUI);
        // The box GUI's item picture is registered, so state prints its sprite name.
        pictures.Add(gc.boxGUI.GetComponent<BoxGUI>().sp.gameObject);
        Button("boxAd", gc.boxGUI, a => box.ShowAd());
        Button("boxDiamond", gc.boxGUI, a => box.FuncBtn());
        Button("boxClose", gc.boxGUI, a => box.Exit());

        // Each obstacle name pairs by index with a tool name and a place, so wood1 at (-2, 4)
        // takes the saw. All obstacles are tagged "wood".
        string[,] obstacles = { { "wood1", "saw" }, { "wood2", "axe" }, { "rock1", "tnt" }, { "rock2", "boom" }, { "hole1", "shovel" } };
        float[,] places = { { -2, 4 }, { 1, 5 }, { -3, -2 }, { 8, 0 }, { 6, -4 } };
        for (int i = 0; i < 5; i++)
        {
            GameObject g = MapObject(obstacles[i, 0], places[i, 0], places[i, 1], 1.5f, 0.75f, "wood");
            g.AddComponent<WoodController>().toolName = obstacles[i, 1];
            mapObjects.Add(g);
        }
        // The fixed objects go before the obstacles, so state lists Store, Barn, Bay, Cave,
        // FishingSpot, Car and giftbox first, then wood1 to hole1.
        mapObjects.InsertRange(0, new[] { store, barn, gc.Bay, caveObj, spot, carObj, spawner.box });
    }
}

