/*
 * Checks single parts of the game one test at a time, through scene loads, host commands and
 * frames run by the GameTest base, then looks at the engine log, PlayerPrefs, object names, UI
 * texts and private fields. The small helpers read results: a PNG file check, a scan of the log
 * for exceptions, a count of exact log lines and the active copies of one prefab. Tests that write
 * files into the working or persistent folder delete them in finally blocks, so a failed run
 * leaves nothing behind for the next test.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PartsTests : GameTest
{
    /// <summary>
    /// Compared with the first eight bytes of a written file; only the file start is checked, not
    /// the image inside.
    /// </summary>
    static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

    static bool IsPng(string path) => File.ReadAllBytes(path).Take(8).SequenceEqual(PngSignature);
    /// <summary>
    /// Any log line starting with "exception" counts as a thrown error; null entries are skipped so
    /// the StartsWith call is never made on them.
    /// </summary>
    static bool NoExceptions() => !Engine.Log.Any(l => l != null && l.StartsWith("exception"));
    static int Count(string line) => Engine.Log.Count(l => l == line);
    /// <summary>
    /// Only active objects whose prefab has the given name count, so pooled copies that were
    /// switched off are left out.
    /// </summary>
    static GameObject[] Copies(string prefab) =>
        Engine.Objects.Where(g => g.activeInHierarchy && g.prefab?.name == prefab).ToArray();

    [Fact]
    public void RateRemembersTheTimeAndBackCallbackIsHarmless()
    {
        Start(0);
        Cmd("send GameLogic toComment");
        Assert.True(Logged("sound click"));
        // toComment must leave a positive start time in the script's private long field.
        Assert.True(Field<long>(Get<JGCommonFuc>("GameLogic"), "timeSecond_toCommentStart") > 0);
        // The back callback only has to run without throwing.
        Cmd("send GameLogic _IOSCallback back");
        Assert.True(NoExceptions());
    }

    [Fact]
    public void AutoCommentCountsEveryLaunch()
    {
        Start(0);
        // The base constructor cleared PlayerPrefs, and loading the scene does not count here, so
        // after the i-th call the stored count must be exactly i.
        for (int i = 1; i <= 10; i++)
        {
            Cmd("send GameLogic autoComment");
            Assert.Equal(i, PlayerPrefs.GetInt("JGGameLauchCount"));
        }
        Assert.True(NoExceptions());
    }

    [Fact]
    public void ShareWritesAPngAtTheEndOfTheFrameThenShares()
    {
        string path = Path.Combine(Application.persistentDataPath, "JGScreenShot.png");
        File.Delete(path);
        try
        {
            Start(0);
            Cmd("send GameLogic toShare");
            Assert.True(Logged("sound click"));
            // Nothing is written while the command runs; the file only appears once a frame has
            // ended.
            Assert.False(File.Exists(path));
            // One frame at 60 frames per second is enough for the capture to be saved.
            Run(1 / 60.0);
            Assert.True(IsPng(path));
            Run(0.4);
            Assert.True(NoExceptions());
        }
        finally { File.Delete(path); }
    }

    [Fact]
    public void RankCallsDoNothingOffIPhone()
    {
        Start(0);
        Cmd("send GameLogic initRank");
        Cmd("send GameLogic toRank");
        // Called straight on the static class rather than through a command.
        JGIOSConnect.GC_Best(5);
        Assert.True(Logged("sound click"));
        Assert.True(NoExceptions());
    }

    [Fact]
    public void OnlineConfigStoresOnlyANonEmptyNT()
    {
        try
        {
            Start(0);
            // An empty value for the key must leave NT unset, so the default "none" comes back.
            File.WriteAllText("onlineconfig.txt", "NT00A=\n");
            Cmd("send GameLogic getNT");
            Assert.Equal("none", PlayerPrefs.GetString("NT", "none"));
            File.WriteAllText("onlineconfig.txt", "NT00A=abc\n");
            Cmd("send GameLogic getNT");
            Assert.Equal("abc", PlayerPrefs.GetString("NT"));
        }
        finally { File.Delete("onlineconfig.txt"); }
    }

    [Fact]
    public void AdSdkIsInitialisedAndHearsPauseAndResume()
    {
        Start(0);
        var ids = ADVungleValue.getInstant();
        // Both the continue and end ids must be ready once the scene has started.
        Assert.True(Vungle.isAdvertAvailable(ids.ContinueID));
        Assert.True(Vungle.isAdvertAvailable(ids.EndID));
        Cmd("pause");
        // The test expects exactly two pause lines for one pause command, and below two resume
        // lines for one resume.
        Assert.Equal(2, Count("vungle pause"));
        Cmd("resume");
        Assert.Equal(2, Count("vungle resume"));
    }

    [Fact]
    public void AnalyticsSessionFollowsPauseResumeQuitAndSceneChange()
    {
        Start(0);
        Assert.Equal(1, Count("applogger start"));
        Cmd("pause");
        Assert.True(Logged("applogger end"));
        Cmd("resume");
        // Resuming starts the session again, so a second start line appears.
        Assert.Equal(2, Count("applogger start"));
        Cmd("resume");
        // A second resume in a row must not start another session; the count stays at 2.
        Assert.Equal(2, Count("applogger start"));
        // Quit is sent straight to the object, as no command stands for it.
        GameObject.Find("AppLogger").SendMessage("OnApplicationQuit");
        Assert.True(Logged("applogger exit"));
        SceneManager.LoadScene(1);
        // The load only happens after a frame runs; afterwards the AppLogger object must still
        // exist in scene 1.
        Run(1 / 60.0);
        Assert.Equal(1, Engine.Scene);
        Assert.NotNull(GameObject.Find("AppLogger"));
    }

    [Fact]
    public void KeyPSavesScreenshotInWorkingDir()
    {
        File.Delete("Screenshot.png");
        try
        {
            Start(0);
            Cmd("key P");
            // No frame is run, so the key press must write the file during the command itself.
            Assert.True(IsPng("Screenshot.png"));
        }
        finally { File.Delete("Screenshot.png"); }
    }

    [Fact]
    public void LayoutEditorShowsPastedRowsAndLogsThemAsCode()
    {
        Start(2);
        Run(0.1);
        // Five quoted rows; the fourth has an empty middle field and the fifth a dash, which test
        // how odd rows are treated.
        string input = "\"1,0,0\",\"2,4,4\",\"3,-4,4\",\"2,,1\",\"1,-,0\"";
        Cmd("set CombineEdit inputData " + input);
        Cmd("send CombineEdit inputDo");
        // The pasted text is stored unchanged, bad rows included.
        Assert.Equal(input, PlayerPrefs.GetString("inputData"));
        Run(0.1);
        // Rows 1, 2 and 3 with their x and y give one prop each, for example "3,-4,4" puts a
        // propKnives at (-4, 4).
        foreach (var (name, x, y) in new[] { ("propMoney", 0f, 0f), ("propWings", 4f, 4f), ("propKnives", -4f, 4f) })
        {
            GameObject prop = Assert.Single(Copies(name));
            Assert.Equal((x, y), (prop.transform.position.x, prop.transform.position.y));
        }
        Cmd("send CombineEdit outputData");
        // The logged rows drop "2,,1" but keep "1,-,0"; two blocks are expected, one with an extra
        // "-1,0,0" row at the end and one without.
        string rows = "list.Add (new string[] {\n\"1,0,0\",\n\"2,4,4\",\n\"3,-4,4\",\n\"1,-,0\",\n";
        Assert.True(Logged(rows + "\"-1,0,0\",\n});"));
        Assert.True(Logged(rows + "});"));
    }

    [Fact]
    public void WingTagsSlideInTwoRowsAndDropPastN()
    {
        Start(0);
        Cmd("send wingsTags set 12");
        Assert.Equal(12, Copies("wings_tag").Length);
        Run(2);
        // After two seconds every tag must have reached status 2, and their local y values fall
        // into just two rows.
        Assert.All(Copies("wings_tag"), t => Assert.Equal(2, t.GetComponent<WingsTag>().status));
        Assert.Equal(2, Copies("wings_tag").Select(t => t.transform.localPosition.y).Distinct().Count());
        Cmd("send wingsTags set 5");
        Run(2);
        GameObject[] left = Copies("wings_tag");
        // Setting 5 must leave only the first five tags, by name, active.
        Assert.Equal(new[] { "wingtag0", "wingtag1", "wingtag2", "wingtag3", "wingtag4" }, left.Select(t => t.name).OrderBy(n => n));
    }

    [Fact]
    public void StoryShowsTheSavedLineAndWraps()
    {
        // A saved index of 6 must show the two-line story text with a line break, and the saved
        // index then goes back to 0.
        PlayerPrefs.SetInt("StoryText", 6);
        Start(0);
        Assert.Equal("因为我是一只鸟\n我属于天空", Text("story"));
        Assert.Equal(0, PlayerPrefs.GetInt("StoryText", -1));
    }

    static void SetLanguage(CultureInfo culture)
    {
        CultureInfo.CurrentUICulture = culture;
        // Clears the private static instance so that the next getInstant builds the table again
        // for the new culture.
        typeof(JGTextLoc).GetField("instant", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    [Fact]
    public void TextLocPicksTableAndFontBySystemLanguage()
    {
        CultureInfo before = CultureInfo.CurrentUICulture;
        try
        {
            Program.Register();
            foreach (var (culture, font, share, grow) in new[] { ("zh-CN", "kuaile", "小翅膀也能飞很高", 10), ("en-US", "comicbd", "Small Wings Can Also Fly Very High", 0) })
            {
                SetLanguage(new CultureInfo(culture));
                JGTextLoc loc = JGTextLoc.getInstant();
                Assert.Equal(share, loc.dic["share"]);
                Text text = new GameObject("t").AddComponent<Text>();
                // Called twice to check that the size grows only once: Chinese gives 14 + 10 = 24,
                // English stays at 14.
                loc.setInfo(ref text);
                loc.setInfo(ref text);
                Assert.Equal((font, 14 + grow), (text.font.name, text.fontSize));
                Assert.Equal(font, loc.setInfo(new GameObject("m").AddComponent<TextMesh>()).font.name);
            }
        }
        finally
        {
            SetLanguage(before);
        }
    }

    [Fact]
    public void SqlBoolsAndNumbers()
    {
        JGSQL sql = JGSQL.getInstant();
        sql.SwitchBool("b", false);
        // SwitchBool flips the stored value: with nothing stored and a default of false it becomes
        // true, and the second call makes it false again.
        Assert.True(sql.GetBool("b", false));
        sql.SwitchBool("b", false);
        Assert.False(sql.GetBool("b", true));
        sql.SetInt("i", 5, 2);
        sql.SetInt("i", 5, 3);
        // The test expects 10, which matches starting from 5, adding 2 and then adding 3.
        Assert.Equal(10, PlayerPrefs.GetInt("i"));
        sql.SetFloat("f", 1.5f, 0.25f);
        sql.SetFloat("f", 1.5f, 0.25f);
        // Likewise 1.5 + 0.25 + 0.25 = 2.
        Assert.Equal(2f, PlayerPrefs.GetFloat("f"));
        sql.SetLong("l", 5000000000L);
        // Five billion does not fit in an int, so this checks that longs keep all their bits; a
        // missing key gives back the default.
        Assert.Equal(5000000000L, sql.GetLong("l", 0));
        Assert.Equal(3L, sql.GetLong("none", 3));
    }

    [Fact]
    public void SqlStringArrays()
    {
        JGSQL sql = JGSQL.getInstant();
        Assert.Equal(0, sql.GetStringArrayLen("a"));
        sql.StringArrayAddAItem("a", "x");
        Assert.Equal(new[] { "x" }, sql.GetStringArray("a"));
        sql.StringArrayAddAItem("a", "y");
        Assert.Equal(new[] { "x", "y" }, sql.GetStringArray("a"));
        sql.SetStringArray("b", new[] { "p", "q", "r" });
        Assert.Equal(new[] { "p", "q", "r" }, sql.GetStringArray("b"));
        Assert.Equal("q", sql.GetStringInArray("b", 1));
        // Index 3 is past the end of a three-item array and must give an empty string rather than
        // throw.
        Assert.Equal("", sql.GetStringInArray("b", 3));
        Assert.True(sql.IsStringInArray("b", "r"));
        Assert.False(sql.IsStringInArray("b", "s"));
        sql.SetStringArray("c", new string[0]);
        // An empty array must read back as empty, not as one empty item.
        Assert.Empty(sql.GetStringArray("c"));
    }

    [Fact]
    public void ObjectManagerReusesInactiveBeforeMakingNew()
    {
        Start(2);
        var pool = new ObjectManager("propMoney");
        GameObject first = pool.getOne();
        first.SetActive(false);
        // The switched-off object is given back first and switched on again before any new one is
        // made.
        Assert.Same(first, pool.getOne());
        GameObject second = pool.getOne();
        // Copies are named after the prefab with a running index.
        Assert.Equal(("propMoney0", "propMoney1"), (first.name, second.name));
        Assert.True(first.activeSelf && second.activeSelf);
        Assert.Equal(2, pool.getActivesNum());
    }

    [Fact]
    public void NumCustomShowsOneToFiveDigits()
    {
        Start(0);
        // Ends with 3 after 89012 to check that digits left over from a longer number are hidden,
        // since Digits reads only active children.
        foreach (int n in new[] { 7, 42, 123, 4567, 89012, 3 })
        {
            Get<NumCustom>("best").set(n);
            Assert.Equal(n.ToString(), Digits("best"));
        }
    }

    [Fact]
    public void RollingCountersReachTheirTarget()
    {
        Start(0);
        Assert.Equal("10", Text("wingsNum"));
        Get<RollingText>("wingsNum").set(3);
        Run(1 / 60.0);
        // One frame after set(3) the text must read 6, on its way down from 10.
        Assert.Equal("6", Text("wingsNum"));
        Get<RollingImg>("wingsRing").set(0.3f);
        Run(0.5);
        Assert.Equal("3", Text("wingsNum"));
        // After half a second more both counters must have reached their targets exactly.
        Assert.Equal(0.3f, Get<Image>("wingsRing").fillAmount);
    }

    [Fact]
    public void UtilPureHelpers()
    {
        JGUtil u = JGUtil.getInstant();
        // A point outside the given bounds is pulled inside, (10, -10) becomes (4, -4), while a
        // point already inside stays where it is.
        Assert.Equal((4f, -4f), Xy(u.forceInRect(new Vector2(10, -10), 2, 2, 10, 10)));
        Assert.Equal((1f, -2f), Xy(u.forceInRect(new Vector2(1, -2), 2, 2, 10, 10)));
        Assert.Equal((1f, 2f), Xy(u.getMidP(new Vector2(-1, 0), new Vector2(3, 4))));
        // Asking for five values from 3 to 7 must return every value once, so both ends are
        // included and none repeat.
        Assert.Equal(new[] { 3, 4, 5, 6, 7 }, u.getSomeRandInt(5, 3, 7).OrderBy(i => i));
        int[] some = u.getSomeRandInt(4, 10, 30);
        Assert.True(some.Distinct().Count() == 4 && some.All(i => i >= 10 && i <= 30));
        var go = new GameObject("s");
        go.AddComponent<SpriteRenderer>();
        // A white renderer starts at alpha 1, so taking 0.4 leaves 0.6, and taking 2 stops at 0
        // instead of going negative.
        Assert.Equal(0.6f, u.getColorReduceA(go, 0.4f).a, 5);
        Assert.Equal(0f, u.getColorReduceA(go, 2f).a);
        // 90 gives (0, 1), so the angle is read in degrees.
        Vector2 up = u.onUnitCircle(90);
        Assert.Equal(0f, up.x, 5);
        Assert.Equal(1f, up.y, 5);
    }

    static (float, float) Xy(Vector2 v) => (v.x, v.y);

    [Fact]
    public void UtilSceneHelpers()
    {
        Start(0);
        JGUtil u = JGUtil.getInstant();
        // Half the visible world is 11.25 by 20 units; (540, 960) below is taken as the centre of
        // the screen.
        Assert.Equal((11.25f, 20f), Xy(u.getWorldWHHalf()));
        GameObject bird = GameObject.Find("birdg");
        Assert.Equal((2f, 2f), Xy(u.getBoundSize(bird)));
        Vector3 cam = Camera.main.transform.position, b = bird.transform.position;
        // Turns the bird's offset from the camera into pixels, e.g. one world unit to the right
        // adds 540 / 11.25 = 48 pixels.
        var birdPoint = new Vector2(540 + (b.x - cam.x) / 11.25f * 540, 960 + (b.y - cam.y) / 20f * 960);
        Assert.Equal("birdg", u.touchHitObject(birdPoint));
        // A point near the corner hits no object and gives an empty name.
        Assert.Equal("", u.touchHitObject(new Vector2(1, 1)));
        // A press near the top of the screen must land on a UI element, while the centre must not.
        Input.Press(new Vector2(900, 1750));
        Assert.True(u.isHitUI(Input.mousePosition));
        Input.Press(new Vector2(540, 960));
        Assert.False(u.isHitUI(Input.mousePosition));
    }
}
