/*
 * Builds and drives the game's scenes the way Unity would, so the scripts can run from typed
 * commands. The constructor resets the engine and the scripts' static flags, registers a builder
 * for each scene name, creates GlobalManager and loads Intro. Each builder puts in place the
 * objects, prefabs and button listeners that the scene's script finds by name. Execute turns a
 * line into a load, click, key, wait, login or push, then runs one frame that adds no time. Panels
 * record their starting positions in placed, and Show compares against those positions to report
 * what moved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the game's scripts: starts the server stand-in, keeps GlobalManager,
/// builds each scene's objects as the scene would, and carries out the typed commands.
/// </summary>
public class Host : IDisposable
{
    /// <summary>
    /// Started when the Host is built; Common hands its Url to each scene's RestManager, and
    /// Dispose closes it.
    /// </summary>
    public readonly GameServer server = new GameServer();
    /// <summary>
    /// Starting anchored position of each object made by Panel, keyed by its RectTransform. Show
    /// reports movement only for objects with an entry here whose position now differs. Nothing
    /// removes entries, so panels from earlier scenes stay listed.
    /// </summary>
    readonly Dictionary<RectTransform, Vector2> placed = new Dictionary<RectTransform, Vector2>();

    public Host()
    {
        Engine.Reset();
        // A fresh start of the game, as a new process would have: the scripts' statics are unset.
        typeof(myOneSignalManager).GetField("isOSInitialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        // Static fields outlive any one Host in the same process, so the shop's SoomlaManager
        // flags are set back to a first launch's values here, as isOSInitialized is above.
        SoomlaManager.initSoomla = false;
        SoomlaManager.optionSelected = 0;
        Engine.RegisterScene("Intro", Intro);
        Engine.RegisterScene("Principal", Principal);
        Engine.RegisterScene("Game01", Game01);
        Engine.RegisterScene("Game02", Game02);
        Engine.RegisterScene("Shop", Shop);
        Engine.RegisterScene("Perfil", Perfil);
        // Win and Lose have no scene script of their own here: both return to Principal with back
        // type 1, and Win adds a WinScene object named Win under its camera.
        Engine.RegisterScene("Win", () => Add<WinScene>(Common("Principal", 1), "Win"));
        Engine.RegisterScene("Lose", () => Common("Principal", 1));
        // GlobalManager is made once, outside every scene builder, and before Intro loads, because
        // Intro_lvl.Start reads conFacebook from it and GlobalVariables.Awake keeps it across
        // loads.
        new GameObject("GlobalManager").AddComponent<GlobalVariables>();
        Engine.Load("Intro");
        // A 0.1 s frame after loading Intro lets Intro_lvl run before the first command; offline
        // it marks the profile checked in Start and goes to Principal in Update.
        Engine.Frame(0.1f);
    }

    /// <summary>
    /// Looked up by name on each read, so callers get whatever the current GlobalManager holds.
    /// </summary>
    public GlobalVariables Globals { get { return GameObject.Find("GlobalManager").GetComponent<GlobalVariables>(); } }

    public void Dispose()
    {
        server.Dispose();
    }

    /// <summary>Carries out one typed command (text after # is a comment), then runs a frame; answers what it has to show.</summary>
    public string Execute(string line)
    {
        // Everything after the first # is dropped before splitting, so "click Btn_Nueva # start"
        // is just "click Btn_Nueva". A line that is only a comment yields no words and returns
        // without running a frame.
        line = line.Split('#')[0].Trim();
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        string output = "";
        // A command missing its argument (load with no scene) throws IndexOutOfRangeException, and
        // an unreadable number throws FormatException; Program prints either as an error line.
        switch (words[0])
        {
            case "load": Engine.Load(words[1]); break;
            // With a third word, the button is sought on the child at that index of the named
            // object, counted from 0.
            case "click": output = words.Length > 2 ? Click(words[1], int.Parse(words[2])) : Click(words[1]); break;
            // Any word after key presses Escape; the second word is not read.
            case "key": Engine.PressKey(KeyCode.Escape); break;
            case "wait": Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            // show returns before the frame runs, so it only reports and changes nothing.
            case "show": return Show();
            // words[3..] is every word after the name and may be empty; the name itself is one
            // word, since words are split on spaces.
            case "login": Login(words[1], words[2], words[3..]); break;
            // The message is taken from the trimmed line after "push " rather than from words, so
            // it keeps its inner spacing.
            case "push": OneSignal.Deliver(line.Substring(5)); break;
            // quit returns without running a frame.
            case "quit": Application.Quit(); return "";
            default: return "unknown command: " + words[0] + "\n";
        }
        // A zero-second frame after each command lets the scripts' per-frame code react to the
        // command without advancing time.
        Engine.Frame(0);
        return output;
    }

    /// <summary>
    /// Answers "no button ..." when the object, the child or its Button is missing. A button that
    /// is not interactable is left alone and gives an empty answer, the same as a successful click,
    /// so only show tells the two apart.
    /// </summary>
    public string Click(string name, int child = -1)
    {
        GameObject go = GameObject.Find(name);
        // A child index past the last child leaves no object, which is reported as no button.
        if (go != null && child >= 0)
            go = child < go.transform.childCount ? go.transform.GetChild(child).gameObject : null;
        Button button = go == null ? null : go.GetComponent<Button>();
        if (button == null)
            return "no button " + name + (child >= 0 ? " " + child : "") + "\n";
        if (button.interactable)
            button.onClick.Invoke();
        return "";
    }

    /// <summary>Frames of 0.1 s: Update and the invokes that fall due.</summary>
    public void Wait(float seconds)
    {
        // Steps of 0.1 s run until the total is within a thousandth of a second of the request:
        // wait 0.5 runs five frames, wait 0.05 runs one, and wait 0 runs none. The slack keeps
        // float rounding in the 0.1 sums from adding a sixth frame.
        for (float passed = 0; passed < seconds - 0.001f; passed += 0.1f)
            Engine.Frame(0.1f);
    }

    /// <summary>Stands in for the Facebook sign-in this code lacks.</summary>
    public void Login(string facebookId, string name, string[] friends)
    {
        // The server is not contacted here. It finds or creates the player when Intro is loaded
        // again with conFacebook true.
        PlayerPrefs.SetString("playerFacebookId", facebookId);
        GlobalVariables globals = Globals;
        globals.conFacebook = true;
        globals.FB_name = name;
        // Both friend lists are replaced rather than extended, so a second login drops the first
        // login's friends.
        globals.amigos = new List<Player>();
        Facebook.Unity.FB.friends = new List<string>();
        foreach (string friend in friends)
        {
            // Each friend is FACEBOOK_ID:NAME. Without a colon the id doubles as the name, so "42"
            // gives a friend named 42; anything after a second colon is ignored.
            string[] parts = friend.Split(':');
            Player player = new Player();
            player.setFaceId(parts[0]);
            player.setName(parts.Length > 1 ? parts[1] : parts[0]);
            globals.amigos.Add(player);
            Facebook.Unity.FB.friends.Add(parts[0]);
        }
    }

    /// <summary>Each object of the scene and what it shows.</summary>
    public string Show()
    {
        // Objects come in Engine.Objects order, each named by its path of parents; an object with
        // nothing to report is left out.
        StringBuilder text = new StringBuilder("scene " + Application.loadedLevelName + "\n");
        foreach (GameObject go in Engine.Objects())
        {
            List<string> parts = new List<string>();
            Text label = go.GetComponent<Text>();
            // A label with empty text counts as nothing to show.
            if (label != null && label.text != "")
                parts.Add("\"" + label.text + "\"");
            Button button = go.GetComponent<Button>();
            if (button != null && !button.interactable)
                parts.Add("not interactable");
            Animator animator = go.GetComponent<Animator>();
            if (animator != null && animator.lastTrigger != null)
                parts.Add("animation " + animator.lastTrigger);
            RectTransform rect = go.GetComponent<RectTransform>();
            Vector2 start;
            // Only Panel objects are in placed, so only they can be reported as moved; a panel
            // built at -1000 and slid to 0 shows "moved to (0, 0)".
            if (placed.TryGetValue(rect, out start) && (start.x != rect.anchoredPosition.x || start.y != rect.anchoredPosition.y))
                parts.Add("moved to (" + rect.anchoredPosition.x + ", " + rect.anchoredPosition.y + ")");
            Image image = go.GetComponent<Image>();
            if (image != null && image.sprite != null)
                parts.Add("sprite " + image.sprite.name);
            SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
            if (renderer != null && renderer.sprite != null)
                parts.Add("sprite " + renderer.sprite.name);
            if (parts.Count > 0)
                text.Append("  " + PathOf(go.transform) + ": " + string.Join(", ", parts) + "\n");
        }
        // The banner line follows all objects and appears only once GlobalVariables holds a
        // BannerView.
        if (Globals.bannerView != null)
            text.Append("  banner: " + (Globals.bannerView.visible ? "shown" : "hidden") + "\n");
        return text.ToString();
    }

    /// <summary>
    /// Recurses up to the root: the Text under Btn_Life gives "Btn_Life/Text".
    /// </summary>
    static string PathOf(Transform t)
    {
        return t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;
    }

    // ---- scene building ----

    static GameObject Obj(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        // false keeps the child's local position rather than its world position, so a child is
        // placed relative to its parent.
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// The component goes on a new object of the given name, under parent when one is given.
    /// </summary>
    static T Add<T>(GameObject parent, string name) where T : Component, new()
    {
        return Obj(name, parent).AddComponent<T>();
    }

    static Text Label(string name, GameObject parent = null)
    {
        return Add<Text>(parent, name);
    }

    /// <summary>
    /// A null click gives a button with no listener, for buttons whose listener is added
    /// afterwards, such as Btn_Juego.
    /// </summary>
    static Button Btn(string name, UnityAction click, GameObject parent = null)
    {
        Button button = Add<Button>(parent, name);
        if (click != null)
            button.onClick.AddListener(click);
        return button;
    }

    /// <summary>
    /// A Sprite with only a name, enough for Show to print which art an Image or SpriteRenderer
    /// holds.
    /// </summary>
    static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }

    /// <summary>
    /// x is the starting horizontal offset, recorded in placed so Show can notice when the scene's
    /// script moves the panel.
    /// </summary>
    GameObject Panel(string name, float x, GameObject parent = null)
    {
        GameObject go = Obj(name, parent);
        RectTransform rect = go.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(x, 0);
        placed[rect] = rect.anchoredPosition;
        return go;
    }

    /// <summary>What every scene holds: camera, RestManager, FadeMaster and the back key.</summary>
    GameObject Common(string next, int typeOfBack)
    {
        // next becomes FadeMaster's nextScene, which goFuther() with no name loads. typeOfBack is
        // passed to the back-key script as given: 0 in Intro and Principal, 1 in every other
        // scene.
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        new GameObject("RestManager").AddComponent<myRestManager>().urlBase = server.Url;
        new GameObject("FadeMaster").AddComponent<ChangeScene>().nextScene = next;
        new GameObject("Back").AddComponent<backButtonScript>().typeOfBack = typeOfBack;
        // The camera is returned so the builder can put the scene's script on it.
        return camera;
    }

    void Intro()
    {
        Common("Principal", 0).AddComponent<Intro_lvl>();
    }

    void Principal()
    {
        ScenePrincipal scene = Common("Game01", 0).AddComponent<ScenePrincipal>();
        scene.cosa = Engine.Prefab("cosa");
        scene.cosa.AddComponent<Button>();
        foreach (string label in new[] { "Lbl_Round", "Lbl_Restan", "Lbl_Tu", "Lbl_Rival", "Lbl_Nombre" })
            Label(label, scene.cosa);
        scene.lbl_TT = Engine.Prefab("lbl_TT");
        Btn("Btn_Refresh", null, scene.lbl_TT);
        scene.lbl_ST = Engine.Prefab("lbl_ST");
        scene.lbl_PT = Engine.Prefab("lbl_PT");
        scene.cosaAmigo = Engine.Prefab("cosaAmigo");
        scene.cosaAmigo.AddComponent<Button>();
        Label("Lbl_Nombre", scene.cosaAmigo);
        Add<Image>(scene.cosaAmigo, "Img_Avatar");

        // The ad components share one object named Ads; Btn_Video calls the AdsManager on it
        // directly.
        GameObject ads = new GameObject("Ads");
        ads.AddComponent<AdmobNormal>();
        AdsManager video = ads.AddComponent<AdsManager>();
        ads.AddComponent<myOneSignalManager>();
        new GameObject("GridChilo");
        Label("Lbl_Coins");
        Label("Lbl_Ads");
        // Img_AddLife carries an Animator, so a trigger set on it appears in show.
        GameObject life = Btn("Btn_Life", scene.addLife).gameObject;
        Label("Text", life);
        Add<Image>(life, "Img_AddLife").gameObject.AddComponent<Animator>();
        // The friends panel starts at x -1000 and the next-life panel at 1100; Show reports them
        // once the script moves them.
        GameObject friends = Panel("Img_AmigoPrin", -1000);
        Obj("GridChilo2", friends);
        // goNew receives 2 from Btn_Cerrar, 0 from Btn_Nueva, 1 from Btn_Amigos and -1 from
        // Btn_Perfil.
        Btn("Btn_Cerrar", () => scene.goNew(2), friends);
        Label("Text", Panel("Img_NextLife", 1100));
        Btn("Btn_Nueva", () => scene.goNew(0));
        Btn("Btn_Amigos", () => scene.goNew(1));
        Btn("Btn_Perfil", () => scene.goNew(-1));
        Btn("Btn_Invitar", scene.testInvite);
        Btn("Btn_Monedas", scene.moreMoney);
        Btn("Btn_Salir", scene.testLogout);
        Btn("Btn_Video", video.click);
        // The shop button names its scene, because goFuther() with no name would load Principal's
        // next scene, Game01.
        Btn("Btn_Tienda", () => GameObject.Find("FadeMaster").GetComponent<ChangeScene>().goFuther("Shop"));
        // Btn_Juego is made with no listener and gets GameInfo.GoGame once the GameInfo with
        // position 0 is on it.
        GameInfo info = Btn("Btn_Juego", null).gameObject.AddComponent<GameInfo>();
        info.position = 0;
        info.GetComponent<Button>().onClick.AddListener(info.GoGame);
    }

    void Game01()
    {
        CategoryScene categories = Common("Game02", 1).AddComponent<CategoryScene>();
        for (int i = 1; i <= 6; i++)
        {
            // The loop variable is copied so each lambda keeps its own category; capturing i would
            // give every button 7, its value after the loop.
            int category = i;
            Btn("Btn_Cat" + i, () => categories.choose(category));
        }
    }

    void Game02()
    {
        // FadeMaster's next scene here is Game01, the category choice.
        demo_game02 game = Common("Game01", 1).AddComponent<demo_game02>();
        game.rojo = new Color(1, 0, 0, 1);
        game.verde = new Color(0, 1, 0, 1);
        game.disabledC = new Color(0.5f, 0.5f, 0.5f, 1);
        game.good = Art("good");
        game.bad = Art("bad");
        game.correct = Art("correct");
        game.incorrect = Art("incorrect");
        game.lbl_Esp = Art("lbl_Esp");
        game.lbl_Eng = Art("lbl_Eng");
        game.answerCosa = Engine.Prefab("answerCosa");
        game.answerCosa.AddComponent<SpriteRenderer>();
        game.gol = new AudioClip { name = "gol" };
        game.gol2 = new AudioClip { name = "gol2" };
        game.gol3 = new AudioClip { name = "gol3" };
        Label("txt_question");
        for (int i = 0; i < 4; i++)
        {
            // option is copied on each pass, so btn_op1 to btn_op4 and btn_item1 to btn_item4 pass
            // 0 to 3.
            int option = i;
            Button answer = Btn("btn_op" + (i + 1), () => game.validateOption(option));
            answer.gameObject.AddComponent<Animator>();
            Label("Text", answer.gameObject);
            GameObject item = Btn("btn_item" + (i + 1), () => game.chooseItems(option)).gameObject;
            Label("Lbl_Price", item);
            Label("Lbl_Info", item);
            Add<Image>(item, "Img_Icon");
            Add<Image>(item, "Img_Coin");
        }
        Btn("btn_continue", game.goFuther).gameObject.AddComponent<Animator>();
        Label("Lbl_Coins");
        Label("Lbl_Title");
        Label("Lbl_Time");
        Add<Image>(null, "Img_Cuadro2");
        Btn("Btn_Esp", () => game.changeLenguage(0));
        Btn("Btn_Eng", () => game.changeLenguage(1));
    }

    void Shop()
    {
        Shop shop = Common("Principal", 1).AddComponent<Shop>();
        shop.item1 = Art("item1");
        shop.item2 = Art("item2");
        shop.item3 = Art("item3");
        shop.item4 = Art("item4");
        new GameObject("SoomlaCosa").AddComponent<SoomlaManager>();
        Label("Lbl_Items");
        GameObject header = new GameObject("Header");
        Label("Txt_Coins", header);
        Label("Txt_Life", header);
        Add<Image>(Panel("PopUp", 1100), "Img_item");
        Label("Lbl_PopHeader", Panel("PopUp2", -1100));
        // Five buttons, Btn_Item0 to Btn_Item4, pass 0 to 4 to openPopUp.
        for (int i = 0; i <= 4; i++)
        {
            int item = i;
            Btn("Btn_Item" + i, () => shop.openPopUp(item));
        }
        // answer receives 1 from Btn_Si and 0 from Btn_No.
        Btn("Btn_Si", () => shop.answer(1));
        Btn("Btn_No", () => shop.answer(0));
    }

    void Perfil()
    {
        PerfilScene perfil = Common("Principal", 1).AddComponent<PerfilScene>();
        // cosaRecord gets the three labels createRecord fills on each copy it makes under
        // GridRecord.
        perfil.cosaRecord = Engine.Prefab("cosaRecord");
        foreach (string label in new[] { "Lbl_Rank", "Lbl_Nombre", "Lbl_JG" })
            Label(label, perfil.cosaRecord);
        new GameObject("GridRecord");
        // These are the labels updateInfo writes: the three game counts, then Lbl_Cat1 to Lbl_Cat6
        // for categories 1 to 6.
        foreach (string label in new[] { "Lbl_Ganados", "Lbl_Perdidos", "Lbl_Abandonados" })
            Label(label);
        for (int i = 1; i <= 6; i++)
            Label("Lbl_Cat" + i);
    }
}

/// <summary>
/// Stands in for the category scene's script, which is not part of this code: a category asks
/// RestManager for its questions, and the scene moves on after the half second its fade would take,
/// so the second question ("another question") arrives too.
/// </summary>
public class CategoryScene : MonoBehaviour
{
    /// <summary>
    /// The question request goes out at once, but the scene change waits 0.5 s, so a wait of at
    /// least half a second is needed after a click before Game02 loads.
    /// </summary>
    public void choose(int category)
    {
        GameObject.Find("RestManager").GetComponent<myRestManager>().getQuestion(category);
        Invoke("next", 0.5f);
    }

    void next()
    {
        GameObject.Find("FadeMaster").GetComponent<ChangeScene>().goFuther();
    }
}
