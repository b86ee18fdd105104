/*
 * Drives the farm game from text commands. The constructor resets the engine, opens the prefs
 * file, builds the scene through FarmScene.Build, loads it and runs six frames. Run splits a
 * command and sends it to a handler. The handler finds a map object, pop-up item or button, turns
 * world positions into screen points through the main camera, and feeds presses and releases to
 * Engine.Pointer one frame at a time. Most commands then run six more frames. Ended is set when
 * the game asks to quit or on the quit command, and from then on no frame runs and every command
 * returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the host's part: builds and loads the scene, runs frames (30 a second of game time) and
/// turns each command into the input a player would give, then prints what the game shows.
/// </summary>
public class FarmHost
{
    /// <summary>
    /// The built scene. Its button map, panels, picture set and map list are what Click, Shows and
    /// State look things up in.
    /// </summary>
    public readonly FarmScene scene;
    public bool Ended { get; private set; }
    /// <summary>
    /// The last screen point given to Frame. The quit command releases the pointer here.
    /// </summary>
    Vector3 pointer;

    /// <summary>
    /// The engine is reset and the prefs at prefsPath are opened before the scene is built. The
    /// scene is loaded afterwards, and six frames run so start-up work is done before the first
    /// command.
    /// </summary>
    public FarmHost(string prefsPath)
    {
        Engine.Reset();
        Engine.OpenPrefs(prefsPath);
        scene = FarmScene.Build();
        Engine.LoadScene();
        Frames(6);
    }

    /// <summary>
    /// Runs up to count frames and stops early once Ended is set, so a count of 0 or less runs
    /// nothing. A quit request seen after a frame makes it call Engine.Quit once and set Ended, so
    /// no later frame runs.
    /// </summary>
    void Frames(int count)
    {
        for (int i = 0; i < count && !Ended; i++)
        {
            Engine.Frame();
            if (Engine.quitRequested)
            {
                Engine.Quit();
                Ended = true;
            }
        }
    }

    /// <summary>
    /// One input frame. It records and sets the pointer, then invokes handler through Engine.Call
    /// before that frame runs. Because it ends with Frames(1), nothing happens once Ended is set.
    /// </summary>
    void Frame(Vector3 screen, bool pressed, Action handler = null)
    {
        pointer = screen;
        Engine.Pointer(screen, pressed);
        if (handler != null)
        {
            Engine.Call(handler);
        }
        Frames(1);
    }

    /// <summary>Runs one command line and returns what it prints.</summary>
    public string Run(string line)
    {
        // Empty entries are dropped, so "  tap   Store " gives ["tap", "Store"].
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || Ended)
        {
            return string.Empty;
        }
        // rest is everything after the command word, spaces kept. Only tap uses it, so a tap name
        // may contain spaces, while the other commands read single words.
        string rest = line.Trim().Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "state":
                return State();
            case "tap":
                return Tap(rest);
            case "drag":
                // The words after the item name are the targets. With no targets, the item is
                // pressed and released where it stands.
                return words.Length > 1 ? Drag(words[1], words.Skip(2).ToList()) : "no such item\n";
            case "move":
                // Both FROM and TO are needed, and any further words are ignored.
                return words.Length > 2 ? Move(words[1], words[2]) : "no such place\n";
            case "click":
                // The optional third word becomes the click argument, and anything after it is
                // ignored.
                return words.Length > 1 ? Click(words[1], words.Length > 2 ? words[2] : null) : "no such button\n";
            case "wait":
                // Seconds become frames at 30 per second, rounded. "wait 0.5" runs 15 frames, and
                // a bare "wait" runs 30.
                Frames((int)Math.Round(float.Parse(words.Length > 1 ? words[1] : "1", CultureInfo.InvariantCulture) * 30));
                return string.Empty;
            case "pause":
                Engine.Pause();
                Frames(1);
                return string.Empty;
            case "quit":
                // Sends one more pointer event at the last pointer point with the extra flag set,
                // then runs a frame. If the game did not quit during that frame, the host quits
                // the engine itself.
                Engine.Pointer(pointer, false, true);
                Frames(1);
                if (!Ended)
                {
                    Engine.Quit();
                    Ended = true;
                }
                return string.Empty;
            default:
                // An unknown command echoes its own word, for example "no such jump".
                return "no such " + words[0] + "\n";
        }
    }

    /// <summary>A map object by name: a live object with a tap collider outside the UI layer.</summary>
    static GameObject MapObject(string name) =>
        Engine.SceneObjects.FirstOrDefault(g => g.name == name && g.layer != FarmScene.UILayer && g.GetComponent<BoxCollider2D>() != null);

    /// <summary>A map object's name or X,Y in world units, as a point on the screen now.</summary>
    static Vector3? Place(string place)
    {
        // A map object name is tried first, so it wins over coordinates. The point used is the
        // collider centre: the position plus the BoxCollider2D offset.
        GameObject g = MapObject(place);
        if (g != null)
        {
            return Camera.main.WorldToScreenPoint(g.transform.position + (Vector3)g.GetComponent<BoxCollider2D>().offset);
        }
        // Otherwise exactly two invariant-culture numbers are expected. "3,-1.5" becomes world (3,
        // -1.5, 0). Three parts, or a part that is not a number, give null.
        string[] xy = place.Split(',');
        if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
            && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
        {
            return Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
        }
        return null;
    }

    /// <summary>
    /// Tap needs a real map object, so it rejects plain X,Y coordinates even though Place accepts
    /// them.
    /// </summary>
    string Tap(string name)
    {
        Vector3? at = Place(name);
        if (MapObject(name) == null || at == null)
        {
            return "no such " + name + "\n";
        }
        // A press frame and a release frame at the same point, then six frames for the game to
        // react.
        Frame(at.Value, true);
        Frame(at.Value, false);
        Frames(6);
        return string.Empty;
    }

    /// <summary>
    /// Presses a showing pop-up or shop item, moves over each target for a frame and releases on the
    /// last, calling the item's handlers as Unity's event triggers would, before that frame's Updates.
    /// </summary>
    string Drag(string name, List<string> targets)
    {
        // The first object with this name that is showing and has a DraggingItem or a ShopItem.
        GameObject item = Engine.SceneObjects.FirstOrDefault(g => g.name == name && Showing(g)
            && (g.GetComponent<DraggingItem>() != null || g.GetComponent<ShopItem>() != null));
        if (item == null)
        {
            return "no such " + name + "\n";
        }
        // Every target is checked before any input is sent, so an unknown target leaves the game
        // untouched.
        string unknown = targets.FirstOrDefault(t => Place(t) == null);
        if (unknown != null)
        {
            return "no such " + unknown + "\n";
        }
        // When both components are present, the DraggingItem handlers are used.
        DraggingItem dragging = item.GetComponent<DraggingItem>();
        ShopItem shop = item.GetComponent<ShopItem>();
        Action down = dragging != null ? dragging.MouseDownObject : shop.MouseDownObject;
        Action drag = dragging != null ? dragging.DragGameObject : shop.DragGameObject;
        Action up = dragging != null ? dragging.MouseUpObject : shop.MouseUpObject;
        // The press starts at the item's transform position, not at its collider centre.
        Vector3 at = Camera.main.WorldToScreenPoint(item.transform.position);
        Frame(at, true, down);
        foreach (string target in targets)
        {
            // Each target's point is recomputed just before its frame, because the camera may have
            // moved since.
            at = Place(target).Value;
            Frame(at, true, drag);
        }
        // Releases at the last target, or where the item stood if there were no targets.
        Frame(at, false, up);
        Frames(6);
        return string.Empty;
    }

    /// <summary>
    /// Presses at FROM and drags to TO over a few frames. An object picked up follows the world
    /// point; otherwise the pointer moves across the screen, which pans the map.
    /// </summary>
    string Move(string from, string to)
    {
        Vector3? a = Place(from), b = Place(to);
        if (a == null || b == null)
        {
            return "no such " + (a == null ? from : to) + "\n";
        }
        // Both ends are fixed in world space before pressing, so a pan during the move does not
        // shift them.
        Vector3 worldA = Camera.main.ScreenToWorldPoint(a.Value), worldB = Camera.main.ScreenToWorldPoint(b.Value);
        Frame(a.Value, true);
        // Read after the press frame. A non-null TargetMove means the press picked an object up.
        bool picked = GameController.TargetMove != null;
        // The pointer moves over seven frames with t from 1/6 to 6/6; for example, i=3 gives
        // t=0.5. i=7 is clamped to t=1 and is the release frame, because pressed is i < 7.
        for (int i = 1; i <= 7; i++)
        {
            float t = Math.Min(i, 6) / 6f;
            // A picked-up object follows the world line, re-projected through the current camera.
            // Otherwise the pointer moves in a straight screen line.
            Frame(picked ? Camera.main.WorldToScreenPoint(Vector3.Lerp(worldA, worldB, t)) : Vector3.Lerp(a.Value, b.Value, t), i < 7);
        }
        Frames(6);
        return string.Empty;
    }

    string Click(string name, string arg)
    {
        // "name arg" is used as the key when such a button exists. "click quest 2" finds the
        // button "quest 2"; otherwise the name is looked up and arg is passed to the handler.
        string key = arg != null && scene.buttons.ContainsKey(name + " " + arg) ? name + " " + arg : name;
        if (!scene.buttons.TryGetValue(key, out List<(GameObject obj, Action<string> handler)> list))
        {
            return "no such " + key + "\n";
        }
        (GameObject obj, Action<string> handler) button = list.FirstOrDefault(b => b.obj.activeInHierarchy);
        // When no entry is active, FirstOrDefault returns a default tuple whose obj is null.
        if (button.obj == null)
        {
            return key + " is not showing\n";
        }
        // Runs through Engine.Call with arg, which is null when the command gave none.
        Engine.Call(() => button.handler(arg));
        Frames(6);
        return string.Empty;
    }

    /// <summary>
    /// A shop item counts as showing only while the menu's animator is in state "MenuAnimOpen".
    /// Every other object only needs to be active in the hierarchy.
    /// </summary>
    bool Showing(GameObject g) =>
        g.activeInHierarchy && (g.GetComponent<ShopItem>() == null || MenuController.mc.anim.state == "MenuAnimOpen");

    /// <summary>
    /// Prints at most two decimals in invariant culture: 3.456 gives "3.46" and 2 gives "2".
    /// </summary>
    static string P(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);

    public string State()
    {
        GameController gc = scene.gc;
        StringBuilder s = new StringBuilder();
        // Gold, diamond, level and the store and barn totals come from PlayerPrefs. Experience and
        // current store and barn use come from GameController statics.
        s.AppendLine($"gold {PlayerPrefs.GetInt("gold")} diamond {PlayerPrefs.GetInt("diamond")} level {PlayerPrefs.GetInt("level")} "
            + $"exp {GameController.currentExp}/{GameController.totalExp} store {GameController.currentStore}/{PlayerPrefs.GetInt("totalStore")} "
            + $"barn {GameController.currentBarn}/{PlayerPrefs.GetInt("totalBarn")}");
        Vector3 cam = Camera.main.transform.position;
        // Any stage other than playing is printed as "tutorial".
        s.AppendLine($"mode {(GameController.gs == GameController.GameStage.playing ? "playing" : "tutorial")} step {GameController.step} "
            + $"hand {HandName()} camera {P(cam.x)},{P(cam.y)}");
        IEnumerable<Transform> rows = gc.storeGUI.GetComponent<DisplayStore>().Content.transform.Cast<Transform>()
            .Concat(gc.barnGUI.GetComponent<DisplayStore>().Content.transform.Cast<Transform>());
        // Row names are also the PlayerPrefs keys, and only positive counts are printed, for
        // example "items wheat=3 egg=1".
        s.AppendLine("items" + string.Concat(rows.Where(r => PlayerPrefs.GetInt(r.name) > 0).Select(r => " " + r.name + "=" + PlayerPrefs.GetInt(r.name))));
        // Lists are read in this order, with scene.mapObjects near the end. ToList takes a copy
        // before iterating, and null or inactive entries are skipped.
        foreach (GameObject g in gc.fieldsList.Concat(gc.cagesList).Concat(gc.petsList).Concat(gc.factorysList).Concat(gc.treesList)
            .Concat(gc.decoresList).Concat(gc.watermachineList).Concat(scene.mapObjects).Concat(gc.productList).ToList())
        {
            if (g != null && g.activeInHierarchy)
            {
                s.AppendLine(Describe(g));
            }
        }
        s.Append("open");
        // The menu is appended to the panels and listed only while its open animation state is
        // current.
        foreach (GameObject panel in scene.panels.Append(scene.menu).Where(p => p.activeInHierarchy
            && (p != scene.menu || MenuController.mc.anim.state == "MenuAnimOpen")))
        {
            s.Append(" " + panel.name + "[" + string.Join(" ", Shows(panel)) + "]");
        }
        s.AppendLine();
        // Only objects whose child 0 carries a Text qualify. The pooled warning text does; the
        // tool animation, whose child is "anim", does not.
        foreach (GameObject g in Engine.SceneObjects.Where(g => g.GetComponent<DestroyUnit>() != null && g.transform.GetChild(0).GetComponent<Text>() != null))
        {
            s.AppendLine("warn " + g.transform.GetChild(0).GetComponent<Text>().text);
        }
        return s.ToString();
    }

    /// <summary>
    /// The items and buttons a panel shows, the pictures of what it lists, its counts and texts ("!"
    /// where red).
    /// </summary>
    IEnumerable<string> Shows(GameObject g)
    {
        // Walks active children depth first and returns each entry before the entries of its own
        // children.
        foreach (Transform child in g.transform)
        {
            if (!child.gameObject.activeInHierarchy)
            {
                continue;
            }
            GameObject c = child.gameObject;
            // A store row prints as name=count and is not descended into.
            if (c.GetComponent<ItemInStore>() != null)
            {
                yield return c.name + "=" + c.GetComponent<ItemInStore>().number.text;
                continue;
            }
            if (c.GetComponent<ShopItem>() != null)
            {
                ShopItem shop = c.GetComponent<ShopItem>();
                // A shop item prints as, for example, "field:10gold:level1", then its children
                // follow.
                yield return $"{c.name}:{shop.price}{shop.currency}:level{shop.level}";
            }
            else if (c.GetComponent<DraggingItem>() != null || scene.buttons.ContainsKey(c.name))
            {
                yield return c.name;
            }
            else if (scene.pictures.Contains(c))
            {
                // Prints the sprite name, or the object's name when there is no Image or sprite.
                yield return c.GetComponent<Image>()?.sprite?.name ?? c.name;
            }
            else if (c.GetComponent<Text>() != null && c.GetComponent<Text>().text != string.Empty)
            {
                Text t = c.GetComponent<Text>();
                // Empty texts are skipped. "!" is added only when the colour equals Color.red
                // exactly.
                yield return "\"" + t.text + "\"" + (t.color == Color.red ? "!" : string.Empty);
            }
            // Every entry except a store row also lists what its children show.
            foreach (string shown in Shows(c))
            {
                yield return shown;
            }
        }
    }

    string HandName()
    {
        // "-" means the hand is hidden.
        if (!scene.hand.activeSelf)
        {
            return "-";
        }
        // NextTut puts the hand 0.1, 0.3 or 1 to the right of what it points at.
        Vector3 h = scene.hand.transform.position;
        // The first object other than the hand at the same height (within 0.001) and at one of the
        // three offsets. It must either have a collider off the footprint layer or be a named
        // button.
        GameObject target = Engine.SceneObjects.FirstOrDefault(g => g != scene.hand
            && (g.GetComponent<Collider2D>() != null && g.layer != FarmScene.FootprintLayer || scene.buttons.ContainsKey(g.name))
            && Math.Abs(h.y - g.transform.position.y) < 0.001f
            && new[] { 0.1f, 0.3f, 1f }.Any(d => Math.Abs(h.x - g.transform.position.x - d) < 0.001f));
        // "?" means the hand is showing but no object matches those offsets.
        return target == null ? "?" : target.name;
    }

    /// <summary>
    /// Builds one line per object: the name, then details chosen by the first component found in
    /// this else-if order, an optional time left, and the position. Only the object kinds marked
    /// with timer look up a remaining time.
    /// </summary>
    static string Describe(GameObject g)
    {
        string s = g.name;
        bool timer = false;
        Animator anim = g.GetComponent<Animator>();
        if (g.GetComponent<Field>() != null)
        {
            Field f = g.GetComponent<Field>();
            // The product and the animator state are printed only past stage 1.
            s += $" stage {f.stage}" + (f.stage > 1 ? " " + f.nameProduct : string.Empty) + (f.stage > 1 ? " frame " + anim.state : string.Empty) + (f.isEffect ? " watered" : string.Empty)
                + (f.sp.color == Color.green ? " green" : string.Empty);
            timer = f.stage == 2;
        }
        else if (g.GetComponent<PetController>() != null)
        {
            PetController p = g.GetComponent<PetController>();
            s += $" stage {p.stage} {p.nameOfProduct} in {p.myHouse?.name}";
            timer = p.stage == 2;
        }
        else if (g.GetComponent<CageController>() != null)
        {
            s += $" stage {g.GetComponent<CageController>().stage} pets {g.GetComponent<CageController>().myPet.Count}";
        }
        else if (g.GetComponent<FactoryController>() != null)
        {
            FactoryController f = g.GetComponent<FactoryController>();
            s += " makes " + (f.lstProductName.Count > 0 ? string.Join(",", f.lstProductName) : "-");
            timer = f.lstProductName.Count > 0;
        }
        else if (g.GetComponent<TreeController>() != null)
        {
            TreeController t = g.GetComponent<TreeController>();
            s += $" stage {t.stage} harvests {t.numberCollect}/{t.totalNumberCollect} frame {anim.state}";
            timer = t.stage == 1;
        }
        else if (g.GetComponent<DecoreController>() != null)
        {
            s += " xoay " + g.GetComponent<DecoreController>().xoay;
        }
        else if (g.GetComponent<WaterMachineController>() != null)
        {
            s += " waters " + string.Join(",", g.GetComponent<WaterMachineController>().objEffect.Where(f => f != null).Select(f => f.name).DefaultIfEmpty("-"));
        }
        else if (g.GetComponent<WoodController>() != null)
        {
            s += " " + g.GetComponent<WoodController>().toolName;
        }
        else if (g.GetComponent<BayController>() != null)
        {
            s += g.GetComponent<BayController>().nameBoat != string.Empty ? " builds " + g.GetComponent<BayController>().nameBoat : string.Empty;
            timer = true;
        }
        else if (g.GetComponent<FishingController>() != null)
        {
            s += g.GetComponent<FishingController>().nameBoat != string.Empty ? " boat " + g.GetComponent<FishingController>().nameBoat : string.Empty;
            timer = true;
        }
        else if (g.GetComponent<CaveController>() != null)
        {
            timer = true;
        }
        else if (g.GetComponent<CarController>() != null)
        {
            CarController car = g.GetComponent<CarController>();
            s += car.haveGift ? $" gift {car.gold} gold {car.exp} exp" : string.Empty;
        }
        else if (g.GetComponent<ItemDrop>() != null)
        {
            s += $" drop {g.GetComponent<ItemDrop>().nameOfproduct} from {g.GetComponent<ItemDrop>().MyParent?.name}";
        }
        // Remaining minutes come from DateTimeUtils, reading the PlayerPrefs string stored under
        // the object's name. Kinds without a timer get 0.
        float left = timer ? DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString(g.name)) : 0;
        if (left > 0)
        {
            // Minutes are rounded up, so 2.1 prints "3m left". Zero or less prints nothing.
            s += " " + (int)Math.Ceiling(left) + "m left";
        }
        return s + $" at {P(g.transform.position.x)},{P(g.transform.position.y)}";
    }
}
