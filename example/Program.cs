// The start: a console host that does the engine's part. It registers blank placeholder assets and
// builds the three scenes as the scene files would, wiring every public field the scripts read,
// then runs frames and takes typed commands (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Obberel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// The first argument, if given, is the scene index to start in, else scene 0. After each typed
    /// line the screen is printed again. End of input or a line reading quit leaves the loop, and
    /// then OnApplicationQuit goes to every active object before Main returns 0.
    /// </summary>
    public static int Main(string[] args)
    {
        Start(args.Length > 0 ? int.Parse(args[0]) : 0);
        Show();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Command(line);
            Show();
        }
        SendAll("OnApplicationQuit");
        return 0;
    }

    /// <summary>Registers the assets and scenes and loads scene index.</summary>
    public static void Start(int scene)
    {
        // Register has to come before the load, because the frame that carries out a pending load
        // looks the scene's builder up by index and only prints "scene N is not registered" if
        // none was added.
        Register();
        SceneManager.LoadScene(scene);
        // The load happens at the end of a frame; the scene's first frame runs before any input.
        Engine.Frame();
        // The first Frame ends by building the scene and waking its objects. Start and the first
        // Update of those behaviours only run in this second Frame.
        Engine.Frame();
    }

    public static void Register()
    {
        // Screen size is in pixels. A tap without coordinates presses the centre, (540, 960), and
        // the button rects below are placed in this 1080 by 1920 space.
        Screen.width = 1080;
        Screen.height = 1920;
        Resources.Add("drawable/cloud1", new Sprite("cloud1", new Vector2(4, 2)));
        Resources.Add("drawable/cloud2", new Sprite("cloud2", new Vector2(4, 2)));
        Resources.Add("drawable/earn_icon_retry", new Sprite("earn_icon_retry", new Vector2(1, 1)));
        // Show prints a number by joining the sprite names of its digit slots. These ten sprites
        // are named "0" to "9", so a score of 42 prints as 42.
        Resources.Add("drawable/nums", Enumerable.Range(0, 10).Select(i => new Sprite(i.ToString(), new Vector2(1, 1))).ToArray());
        Resources.Add("drawable/nums_black", Enumerable.Range(0, 10).Select(i => new Sprite(i.ToString(), new Vector2(1, 1))).ToArray());
        Resources.Add("fonts/kuaile", new Font { name = "kuaile" });
        Resources.Add("fonts/comicbd", new Font { name = "comicbd" });

        // Prefab objects are registered under "prefabs/" plus their name. Show groups active
        // objects that were copied from a prefab as pools, so copies of these print by prefab
        // name.
        GameObject cloud = Prefab("cloud");
        Render(cloud, 4, 2).sprite = Resources.Load<Sprite>("drawable/cloud1");
        cloud.AddComponent<Rigidbody2D>().gravityScale = 0;
        foreach (string name in new[] { "propMoney", "propWings", "propMax", "propKnives" })
        {
            GameObject prop = Prefab(name);
            prop.AddComponent<Prop>();
            Render(prop, 1, 1);
            // Of the four props, only propKnives gets a Rigidbody2D and a collider that is not a
            // trigger. The other three get trigger colliders.
            if (name == "propKnives") prop.AddComponent<Rigidbody2D>();
            prop.AddComponent<Collider2D>().isTrigger = name != "propKnives";
        }
        GameObject feather = Prefab("feather");
        feather.AddComponent<Feather>();
        Render(feather, 1, 1);
        feather.AddComponent<Rigidbody2D>();
        Render(Prefab("fly_follow"), 1, 1);
        Prefab("endMoneyLizi");
        Prefab("earnLizi");
        GameObject tag = Prefab("wings_tag");
        tag.AddComponent<WingsTag>();
        tag.AddComponent<Image>();

        // Each builder runs while the engine is building a scene, so the objects it makes stay
        // pending. Their Awake and OnEnable run only after the builder returns, so the scripts can
        // be wired after AddComponent and still see every field set.
        Engine.AddScene(0, Round);
        Engine.AddScene(1, Results);
        Engine.AddScene(2, () =>
        {
            MainCamera();
            new GameObject("CombineEdit").AddComponent<CombineEdit>();
        });
    }

    static void Round()
    {
        // Scene 0 is the play round. Every public field the scripts read is assigned before the
        // builder returns.
        MainCamera().gameObject.AddComponent<JGScreenShot>();
        var logic = new GameObject("GameLogic");
        Game game = logic.AddComponent<Game>();
        JGCommonFuc common = logic.AddComponent<JGCommonFuc>();
        // Sounds returns the sources in the order the names are given, so indexes 0, 1 and 2 are
        // emptyWings, warnWings and click.
        AudioSource[] sounds = Sounds(logic, "emptyWings", "warnWings", "click");
        game.wav_emptyWings = sounds[0];
        game.wav_warnWings = sounds[1];
        common.wav_click = sounds[2];

        var bird = new GameObject("birdg");
        // The camera sits at y 0 with orthographic size 20, so it shows y from -20 to 20. The bird
        // starts inside that view at y -12, and the rocket, at y -60, starts below it.
        bird.transform.position = new Vector2(0, -12);
        Bird b = bird.AddComponent<Bird>();
        Animator birdAnim = bird.AddComponent<Animator>();
        // Two events on the enter clip: sound_step at 0.5 s and enter_end at 1 s into the clip.
        birdAnim.AddEvent("enter", "sound_step", 0.5f);
        birdAnim.AddEvent("enter", "enter_end", 1f);
        Render(bird, 2, 2);
        bird.AddComponent<Rigidbody2D>().gravityScale = 0;
        bird.AddComponent<Collider2D>().size = new Vector2(2, 2);
        // These sources are added but assigned to no field, so any script that plays them has to
        // find them among the bird's own components. The same holds for the rocket's sounds.
        Sounds(bird, "pickup", "fly", "die", "enterEnd", "step");

        var rocket = new GameObject("rocket");
        rocket.transform.position = new Vector2(0, -60);
        Rocket r = rocket.AddComponent<Rocket>();
        rocket.AddComponent<Animator>();
        rocket.AddComponent<Rigidbody2D>().gravityScale = 0;
        rocket.AddComponent<Collider2D>().size = new Vector2(3, 5);
        Sounds(rocket, "rocketLaunch", "rocketEmpty");

        new GameObject("SceneFade").AddComponent<SceneLoad>();
        new GameObject("ADVungle").AddComponent<ADVungleInit>();
        new GameObject("AppLogger").AddComponent<AppLoggerBehaviour>();

        Transform canvas = Canvas();
        // One canvas Animator is shared: Game and Rocket both get it as animtor_ui.
        Animator ui = canvas.GetComponent<Animator>();
        // Each score display is a NumCustom object with nine digit slots (see Num).
        game.go_text_best = Num(canvas, "best");
        game.go_text_score = Num(canvas, "score");
        game.go_text_times = Num(canvas, "times");
        game.text_propWingsNum = Label(canvas, "wingsNum", "0");
        game.text_propWingsNum.gameObject.AddComponent<RollingText>();
        game.text_propWingsNum.gameObject.AddComponent<Animator>();
        game.text_propMoneyNum = Label(canvas, "moneyNum", "0");
        game.img_wingsRing = Child(canvas, "wingsRing").AddComponent<Image>();
        game.img_wingsRing.gameObject.AddComponent<RollingImg>();
        r.text_rocketsNum = Label(canvas, "rocketsNum", "");
        // Rect is x, y, width, height in screen pixels. btnRank covers x 700 to 860 and btnRate x
        // 880 to 1040, both from y 1720 to 1880.
        game.go_btn_rank = Button(canvas, "btnRank", new Rect(700, 1720, 160, 160));
        game.go_btn_rate = Button(canvas, "btnRate", new Rect(880, 1720, 160, 160));
        Button(canvas, "btnRocket", new Rect(40, 40, 200, 200));
        Label(canvas, "story", "").gameObject.AddComponent<StoryText>();
        GameObject tags = Child(canvas, "wingsTags");
        // The container is made as a child of wingsTags after wingsTags is already under the
        // canvas, so the whole tag tree hangs from the canvas.
        tags.AddComponent<WingsTags>().go_container = Child(tags.transform, "container");

        // These cross references are set last, once the bird, the rocket and the canvas all exist.
        game.go_bird = bird;
        game.animtor_bird = birdAnim;
        game.animtor_ui = ui;
        b.go_rocket = rocket;
        b.animtor_bird = birdAnim;
        r.go_bird = bird;
        r.animtor_ui = ui;
    }

    static void Results()
    {
        // Scene 1 is the results screen. It has no bird or rocket, so Show prints neither here.
        MainCamera();
        var logic = new GameObject("EndLogic");
        End end = logic.AddComponent<End>();
        JGCommonFuc common = logic.AddComponent<JGCommonFuc>();
        AudioSource[] sounds = Sounds(logic, "propMoneyGet", "moneyEarn", "click", "success", "fail");
        end.wav_propMoneyGet = sounds[0];
        end.wav_moneyEarn = sounds[1];
        // A single click source is shared by End and JGCommonFuc.
        end.wav_click = common.wav_click = sounds[2];
        end.wav_success = sounds[3];
        end.wav_fail = sounds[4];
        new GameObject("SceneFade").AddComponent<SceneLoad>();

        Transform canvas = Canvas();
        end.go_canvas = canvas.gameObject;
        end.go_text_score = Num(canvas, "score");
        end.go_text_best = Num(canvas, "best");
        end.go_anim = Child(canvas, "anim");
        end.go_earn = Child(canvas, "earn");
        end.text_earn_num = Label(canvas, "earnNum", "0");
        end.text_earn_num.gameObject.AddComponent<RollingText>();
        end.text_earn_time = Label(canvas, "earnTime", "");
        end.text_earn_btn1 = Label(canvas, "earnBtn1", "");
        end.text_earn_btn2 = Label(canvas, "earnBtn2", "");
        end.img_earn_btn2 = Child(canvas, "earnBtn2Icon").AddComponent<Image>();
        end.text_account = Label(canvas, "account", "0");
        end.text_account.gameObject.AddComponent<RollingText>();
        end.text_account.gameObject.AddComponent<Animator>();
        end.text_shop_content_wing = Label(canvas, "shopWing", "");
        end.text_shop_content_rocket = Label(canvas, "shopRocket", "");
        end.text_shop_content_money = Label(canvas, "shopMoney", "");
        end.text_shop_upmoney_wing = Label(canvas, "upWing", "");
        end.text_shop_upmoney_rocket = Label(canvas, "upRocket", "");
        end.text_shop_upmoney_money = Label(canvas, "upMoney", "");
        end.text_propMoneyNum = Label(canvas, "propMoneyNum", "0");
        end.text_propMoneyNum.gameObject.AddComponent<RollingText>();
        end.text_moneyScale = Label(canvas, "moneyScale", "");
    }

    static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        Resources.Add("prefabs/" + name, go);
        return go;
    }

    static SpriteRenderer Render(GameObject go, float w, float h)
    {
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = new Sprite(go.name, new Vector2(w, h));
        return sr;
    }

    /// <summary>
    /// One AudioSource per name, with the name itself as the clip. ToArray adds the components
    /// once, at call time. Without it, Select is lazy: nothing would be added until the sequence
    /// was read, and each read would add another set.
    /// </summary>
    static AudioSource[] Sounds(GameObject go, params string[] clips) =>
        clips.Select(c => { AudioSource s = go.AddComponent<AudioSource>(); s.clip = c; return s; }).ToArray();

    static Camera MainCamera()
    {
        // The MainCamera tag is what Camera.main looks for, and Show reads the camera position
        // through it. Z -10 puts the camera in front of the z-0 scene.
        var go = new GameObject("Main Camera") { tag = "MainCamera" };
        go.transform.position = new Vector3(0, 0, -10);
        Camera cam = go.AddComponent<Camera>();
        cam.orthographicSize = 20;
        return cam;
    }

    static Transform Canvas()
    {
        // The tag "canvas" lets the scripts find the canvas with a tag search instead of through a
        // field.
        var go = new GameObject("Canvas") { tag = "canvas" };
        go.AddComponent<BaseRaycaster>();
        go.AddComponent<Animator>();
        return go.transform;
    }

    static GameObject Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    static Text Label(Transform parent, string name, string text)
    {
        Text t = Child(parent, name).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static GameObject Num(Transform parent, string name)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<NumCustom>();
        // Nine slots named name0 to name8, each with an Image. Show reads them from slot 8 down to
        // slot 0.
        for (int i = 0; i < 9; i++) Child(go.transform, name + i).AddComponent<Image>();
        return go;
    }

    static GameObject Button(Transform parent, string name, Rect rect)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<Image>().rect = rect;
        return go;
    }

    static void SendAll(string message, params object[] arg)
    {
        // The active objects are copied with ToArray before sending, so handlers that make or
        // remove objects do not change the list being looped over. Only the first extra argument
        // is ever passed.
        foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy).ToArray())
            if (arg.Length == 0) go.SendMessage(message); else go.SendMessage(message, arg[0]);
    }

    /// <summary>Runs one typed command; an unknown command, object, method or field prints one line.</summary>
    public static void Command(string line)
    {
        // The line is split into at most four words, so the last word keeps its spaces. In "send
        // birdg Say hello there", the argument is "hello there".
        string[] w = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        // Invariant culture makes "540.5" parse with a dot whatever the machine's locale.
        float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
        try
        {
            switch (w[0])
            {
                case "tap":
                    // The press is followed by exactly one frame, so it is seen by that frame's
                    // Update. Frame clears the input at its end.
                    Input.Press(w.Length >= 3 ? new Vector2(F(w[1]), F(w[2])) : new Vector2(Screen.width / 2f, Screen.height / 2f));
                    Engine.Frame();
                    break;
                case "key":
                    if (!Enum.TryParse(w[1], out KeyCode key)) { Console.WriteLine("unknown key " + w[1]); break; }
                    Input.Press(key);
                    Engine.Frame();
                    break;
                case "wait":
                    // Engine.Run rounds seconds times 60 to whole frames: "wait 0.5" runs 30
                    // frames, and "wait 0.01" runs 1.
                    Engine.Run(double.Parse(w[1], CultureInfo.InvariantCulture));
                    break;
                case "pause":
                case "resume":
                    // pause sends OnApplicationPause(true), and resume sends it with false.
                    SendAll("OnApplicationPause", w[0] == "pause");
                    break;
                case "send":
                case "set":
                    // Find matches only live objects, so an inactive or pending object can't be
                    // the target of send or set.
                    GameObject go = GameObject.Find(w[1]);
                    if (go == null) { Console.WriteLine("no active object " + w[1]); break; }
                    if (w[0] == "send") Send(go, w[2], w.Length > 3 ? w[3] : null);
                    else Set(go, w[2], w[3]);
                    break;
                default:
                    Console.WriteLine("unknown command " + w[0]);
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            Console.WriteLine("cannot read: " + line);
        }
    }

    static void Send(GameObject go, string method, string arg)
    {
        const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        // The method check looks at instance methods of any visibility on each MonoBehaviour's own
        // type. An argument that parses as an int is sent as an int, so "send birdg Add 3" passes
        // the number 3, while "send birdg Add x" passes the string "x".
        if (!go.GetComponents<MonoBehaviour>().Any(b => b.GetType().GetMethods(any).Any(m => m.Name == method)))
            Console.WriteLine($"no method {method} on {go.name}");
        else if (arg == null) go.SendMessage(method);
        else go.SendMessage(method, int.TryParse(arg, out int n) ? n : (object)arg);
    }

    static void Set(GameObject go, string field, string value)
    {
        foreach (Component c in go.GetComponents<Component>())
        {
            // GetField without flags finds only public instance fields. The first component that
            // has one of that name wins, and the loop stops there even when the field's type can't
            // be set.
            FieldInfo f = c.GetType().GetField(field);
            if (f == null) continue;
            if (f.FieldType == typeof(string)) f.SetValue(c, value);
            else if (f.FieldType == typeof(int)) f.SetValue(c, int.Parse(value));
            else if (f.FieldType == typeof(float)) f.SetValue(c, float.Parse(value, CultureInfo.InvariantCulture));
            else Console.WriteLine($"field {field} is not a string, int or float");
            return;
        }
        Console.WriteLine($"no field {field} on {go.name}");
    }

    /// <summary>The screen as text.</summary>
    public static void Show()
    {
        // With no main camera, the position prints as 0.0 0.0.
        Vector3 cam = Camera.main == null ? new Vector3() : Camera.main.transform.position;
        Console.WriteLine(FormattableString.Invariant($"scene {Engine.Scene} camera {cam.x:F1} {cam.y:F1}"));
        GameObject bird = GameObject.Find("birdg"), rocket = GameObject.Find("rocket");
        if (bird != null)
            Console.WriteLine(FormattableString.Invariant($"bird {bird.transform.position.x:F1} {bird.transform.position.y:F1} angle {(int)Math.Round(bird.transform.eulerAngles.z) % 360} status {bird.GetComponent<Bird>().status}"));
        if (rocket != null) Console.WriteLine("rocket status " + rocket.GetComponent<Rocket>().status);
        // Objects copied from a prefab are left out here and printed as pools below.
        GameObject[] shown = Engine.Objects.Where(g => g.activeInHierarchy && g.prefab == null).ToArray();
        var digits = new HashSet<GameObject>();
        foreach (GameObject go in shown)
        {
            if (go.GetComponent<NumCustom>() is NumCustom num)
            {
                // Slot 8 comes first, so slot 0 is the last character printed. If only slots 1 and
                // 0 are active, with sprites "5" and "2", this prints 52.
                IEnumerable<GameObject> slots = Enumerable.Range(0, 9).Select(i => num.transform.GetChild(8 - i).gameObject);
                // The slots are collected so their Images are not printed again as plain images.
                // This works because a number object is made before its slots and so is reached
                // first in world order.
                digits.UnionWith(slots);
                Console.WriteLine(go.name + ": " + string.Concat(slots.Where(s => s.activeInHierarchy).Select(s => s.GetComponent<Image>().sprite?.name)));
            }
            else if (go.GetComponent<Text>() is Text text) Console.WriteLine(go.name + ": " + text.text);
            else if (go.GetComponent<Image>() is Image img && !digits.Contains(go))
                Console.WriteLine(FormattableString.Invariant($"{go.name}: {img.sprite?.name ?? "-"} fill {img.fillAmount:F2}"));
        }
        // Active prefab copies are grouped by prefab name, with a count and each copy's position
        // to one decimal.
        foreach (var pool in Engine.Objects.Where(g => g.activeInHierarchy && g.prefab != null).GroupBy(g => g.prefab.name))
            Console.WriteLine($"pool {pool.Key}: {pool.Count()} at " +
                string.Join(" ", pool.Select(g => FormattableString.Invariant($"{g.transform.position.x:F1},{g.transform.position.y:F1}"))));
    }
}
