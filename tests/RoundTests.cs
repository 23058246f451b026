/*
 * Tests for the playing round in scene 0. They cover the round start, flapping and its wing cost,
 * cloud and camera movement, edge wrapping, prop batches and pickups, knives, the rocket ride, and
 * the hand-off to the results scene. Most tests start the round through the GameTest helpers, then
 * tap, send rocket clicks, move objects or drop prop copies, and run frames before checking Game
 * fields, physics bodies, texts and log lines. The last two tests check the CombineData singleton
 * on its own: it shows every group once before repeating, and group levels are sorted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests : GameTest
{
    static Game Game => Get<Game>("GameLogic");
    static GameObject Bird => GameObject.Find("birdg");
    static Rigidbody2D BirdBody => Bird.GetComponent<Rigidbody2D>();
    static float CameraY => Camera.main.transform.position.y;

    static GameObject[] Copies(string prefab) =>
        Engine.Objects.Where(g => g.activeInHierarchy && g.prefab?.name == prefab).ToArray();

    /// <summary>A prop copy dropped onto the bird, as if it had flown into it.</summary>
    static GameObject Drop(string prefab, Vector2 at)
    {
        // The copy is made from the same Resources path the game loads, so it collides like a
        // spawned prop.
        var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefabs/" + prefab));
        go.transform.position = at;
        return go;
    }

    [Fact]
    public void RoundStartShowsTheSavedValuesAndLetsTheBirdFlapAfterEnter()
    {
        PlayerPrefs.SetInt("Best", 42);
        // Best 42 is shown, the score is 0, and wings and rockets show their level-1 values of 10
        // and 1.
        Start(0);
        Assert.Equal("42", Digits("best"));
        Assert.Equal("0", Digits("score"));
        Assert.Equal("1", Digits("times"));
        Assert.Equal("10", Text("wingsNum"));
        Assert.Equal(1f, Get<UnityEngine.UI.Image>("wingsRing").fillAmount);
        Assert.Equal(20, Copies("cloud").Length);
        Assert.Null(GameObject.Find("btnRank"));
        Assert.NotNull(GameObject.Find("btnRate"));
        Assert.Equal("1", Text("rocketsNum"));
        Assert.True(Logged("anim birdg: enter") && Logged("sound enterEnd") && Logged("applogger start"));
        Assert.True(Game.startJump);
        Assert.Equal(1, PlayerPrefs.GetInt("StoryText"));
        // The round start also loads the Vungle continue ad that the results screen may use later.
        Assert.True(Vungle.isAdvertAvailable(ADVungleValue.getInstant().ContinueID));
    }

    [Fact]
    public void NoFlapBeforeTheEnterAnimationEnds()
    {
        // Unlike the other tests, this calls Program.Start directly before tapping; that tap must
        // give no fly sound.
        Program.Start(0);
        Cmd("tap");
        Assert.False(Logged("sound fly"));
    }

    [Fact]
    public void FirstFlapIsFreeAndLaterOnesCostAWing()
    {
        Start(0);
        Cmd("tap");
        Assert.True(Logged("anim Canvas: toGame") && Logged("sound fly") && Logged("anim birdg: fly"));
        // The first flap sets a fixed launch: velocity (0, 50), spin -550 and gravity scale 4.
        Assert.Equal(new Vector2(0, 50), BirdBody.velocity);
        Assert.Equal(-550, BirdBody.angularVelocity);
        Assert.Equal(4, BirdBody.gravityScale);
        Assert.Single(Copies("feather"));
        Run(0.3);
        Assert.NotEmpty(Copies("fly_follow"));
        // The first flap leaves all 10 wings, and the next one costs one.
        Assert.Equal(10, Field<int>(Game, "propWingsNum"));
        Cmd("tap");
        Assert.Equal(9, Field<int>(Game, "propWingsNum"));
        // After the spin, the second launch has a sideways part, so its x is positive.
        Assert.True(BirdBody.velocity.x > 0, "the launch follows the tilt");
        Run(0.5);
        // The wing count text updates after the flap, so the test waits half a second.
        Assert.Equal("9", Text("wingsNum"));
    }

    [Fact]
    public void NoWingsNoFlapAndTheWarningOnlyOnADropToTwo()
    {
        Start(0);
        Game.updatePropWingsNum(3);
        // The first flap is free, so the wings stay at 3 and no warning plays.
        Cmd("tap");
        Assert.False(Logged("sound warnWings"));
        Cmd("tap");
        // The second flap drops the wings from 3 to 2, which plays the warning.
        Assert.True(Logged("sound warnWings"));
        Engine.Log.Clear();
        // Rising to 3 gives no warning, so the warning fires only when the count falls to 2.
        Game.updatePropWingsNumAdd(1);
        Assert.False(Logged("sound warnWings"));
        Game.updatePropWingsNum(0);
        Engine.Log.Clear();
        Cmd("tap");
        Assert.True(Logged("sound emptyWings"));
        Assert.False(Logged("sound fly"));
        // A value above the limit is clamped to the current maximum of 10.
        Game.updatePropWingsNum(99);
        Assert.Equal(10, Field<int>(Game, "propWingsNum"));
    }

    [Fact]
    public void ATapOnAButtonIsNoFlap()
    {
        Start(0);
        // This screen point falls on a button, so the tap neither flaps nor turns on gravity,
        // which stays 0.
        Cmd("tap 900 1750");
        Assert.False(Logged("sound fly"));
        Assert.Equal(0, BirdBody.gravityScale);
    }

    [Fact]
    public void CloudsDriftTurnBackAtTheEdgesAndComeBackAbove()
    {
        Start(0);
        GameObject cloud = Copies("cloud")[0];
        Vector2 before = cloud.transform.position;
        Run(0.5);
        Assert.NotEqual(before.x, cloud.transform.position.x);
        float halfWidth = JGUtil.getInstant().getBoundSize(cloud).x / 2;
        // At x = 30 the cloud is past the right edge. One frame clamps it to 11.25 plus half its
        // width, turns its velocity left and sets the sprite to cloud1.
        cloud.transform.position = new Vector2(30, 5);
        Run(1 / 60.0);
        Assert.Equal(11.25f + halfWidth, cloud.transform.position.x, 1);
        Assert.True(cloud.GetComponent<Rigidbody2D>().velocity.x < 0);
        Assert.Equal("cloud1", cloud.GetComponent<SpriteRenderer>().sprite.name);
        // A cloud far below the camera is moved above the view, more than 20 units over the
        // camera, at an x within 20 of the centre.
        cloud.transform.position = new Vector2(0, -100);
        Run(2 / 60.0);
        Assert.True(cloud.transform.position.y > CameraY + 20);
        Assert.True(Math.Abs(cloud.transform.position.x) < 20);
    }

    [Fact]
    public void CameraFollowsUpNeverDownAndTheScoreNeverDrops()
    {
        Start(0);
        Cmd("tap");
        Run(1.3);
        float top = CameraY;
        Assert.True(top > 20);
        // The score is the ceiling of the bird's height, integer-divided by 10; for example, 55
        // gives 5.
        int score = Mathf.CeilToInt(Bird.transform.position.y) / 10;
        Assert.Equal(score.ToString(), Digits("score"));
        Run(1.2);
        // The bird has fallen more than 10 below the camera's top, but the camera stays put and
        // the score keeps its best.
        Assert.True(Bird.transform.position.y < top - 10);
        Assert.True(CameraY >= top);
        Assert.Equal(score.ToString(), Digits("score"));
    }

    [Fact]
    public void BirdWrapsOnlyWhenPastTheEdgeAndMovingOut()
    {
        Start(0);
        Bird.transform.position = new Vector2(12.5f, 0);
        // Past the edge but moving back in, the bird is left alone.
        BirdBody.velocity = new Vector2(-1, 0);
        Run(1 / 60.0);
        Assert.True(Bird.transform.position.x > 12);
        BirdBody.velocity = new Vector2(1, 0);
        Run(1 / 60.0);
        // Moving outward past the edge wraps the bird to the opposite side at -12.25.
        Assert.Equal(-12.25f, Bird.transform.position.x);
    }

    [Fact]
    public void BatchesSpawnAheadCatchUpAndAreRecycledBelowTheView()
    {
        Start(0);
        Assert.Equal(1, Field<int>(Game, "combineCreatIndex"));
        // The first batch is placed within 25 units of height 50.
        Assert.All(Copies("propMoney").Concat(Copies("propWings")), p => Assert.InRange(p.transform.position.y, 50 - 25, 50 + 25));
        Bird.transform.position = new Vector2(0, 165);
        Camera.main.transform.position = new Vector3(0, 160, -10);
        // Moving the camera to 160 makes the spawner catch up to batch 4 in one frame, and props
        // more than 40 below the camera are gone.
        Run(1 / 60.0);
        Assert.Equal(4, Field<int>(Game, "combineCreatIndex"));
        Assert.All(Copies("propMoney").Concat(Copies("propWings")).Concat(Copies("propKnives")).Concat(Copies("propMax")),
            p => Assert.True(p.transform.position.y >= CameraY - 40));
    }

    [Fact]
    public void PickupsAddCoinsAndWingsAndRefillAndEachPropCountsOnce()
    {
        Start(0);
        GameObject.Find("rocket").transform.position = Bird.transform.position;
        GameObject coin = Drop("propMoney", Bird.transform.position);
        Run(0.05);
        // A coin adds 1 to the round coins, plays the pickup sound and is inactive within half a
        // second.
        Assert.Equal("1", Text("moneyNum"));
        Assert.True(Logged("sound pickup"));
        Run(0.5);
        Assert.False(coin.activeSelf);
        Game.updatePropWingsNum(5);
        Drop("propWings", Bird.transform.position);
        Run(0.05);
        // A wing prop adds one wing, 5 to 6, and a max prop refills to the limit of 10.
        Assert.Equal(6, Field<int>(Game, "propWingsNum"));
        Drop("propMax", Bird.transform.position);
        Run(0.05);
        Assert.Equal(10, Field<int>(Game, "propWingsNum"));
    }

    [Fact]
    public void ADeadBirdScoresNothing()
    {
        Start(0);
        // After end(), the bird takes no pickups: the coin keeps status 1 and the coin count stays
        // 0.
        Game.end();
        Engine.Log.Clear();
        GameObject coin = Drop("propMoney", Bird.transform.position);
        Run(0.05);
        Assert.Equal(1, coin.GetComponent<Prop>().status);
        Assert.Equal("0", Text("moneyNum"));
        Assert.False(Logged("sound pickup"));
    }

    [Fact]
    public void AKnifeEndsTheRound()
    {
        Start(0);
        Drop("propKnives", Bird.transform.position);
        Run(0.05);
        Assert.True(Logged("anim birdg: die"));
        // Touching a knife kills the bird, leaving it in status 5.
        Assert.Equal(5, Bird.GetComponent<Bird>().status);
    }

    [Fact]
    public void TheRocketKnocksAKnifeAside()
    {
        Start(0);
        // A knife at (1, -60) is hit by the rocket before it can reach the bird. It is pushed
        // sideways at x velocity 100 with gravity scale 6, and the bird does not die.
        GameObject knife = Drop("propKnives", new Vector2(1, -60));
        Run(0.05);
        Assert.Equal(100, knife.GetComponent<Rigidbody2D>().velocity.x);
        Assert.Equal(6, knife.GetComponent<Rigidbody2D>().gravityScale);
        Assert.False(Logged("anim birdg: die"));
    }

    [Fact]
    public void RocketRideClimbsFallsAwayAndFreesTheBird()
    {
        Start(0);
        float startY = Bird.transform.position.y;
        Cmd("send rocket click_rocket");
        Assert.True(Logged("sound rocketLaunch"));
        Assert.Equal("0", Text("rocketsNum"));
        // Launching spends the only rocket and puts the bird in status 1.
        Assert.Equal(1, Bird.GetComponent<Bird>().status);
        Run(1);
        Assert.True(Logged("anim birdg: rocketOn"));
        // During the ride, the bird is held upright to within one degree.
        Assert.Equal(0, Quaternion.Angle(Bird.transform.rotation, Quaternion.identity), 1);
        var statuses = new List<int>();
        // Steps up to 600 frames until the bird is back in status 0, recording each status on the
        // way; status 4 must be seen among them.
        for (int i = 0; i < 600 && Bird.GetComponent<Bird>().status != 0; i++)
        {
            Run(1 / 60.0);
            statuses.Add(Bird.GetComponent<Bird>().status);
        }
        Assert.Contains(4, statuses);
        Assert.Equal(0, Bird.GetComponent<Bird>().status);
        Assert.True(Logged("anim rocket: fall"));
        // The ride lifts the bird more than 100 above where it started.
        Assert.True(Bird.transform.position.y > startY + 100);
        Run(5);
        Assert.Equal(0, Get<Rocket>("rocket").status);
        // With no rocket left, a further click plays the empty animation and sound.
        Cmd("send rocket click_rocket");
        Assert.True(Logged("anim Canvas: emptyRockets") && Logged("sound rocketEmpty"));
    }

    [Fact]
    public void RoundEndSavesAndBringsTheResults()
    {
        Start(0);
        Bird.transform.position = new Vector2(0, 55);
        // Height 55 gives a score of 5, and the 3 round coins are saved to Constants when the
        // round ends.
        Game.updatePropMoneyNum(3);
        Run(1);
        // More than 20 below the camera, the bird dies, dropping 5 feathers and ignoring taps.
        Bird.transform.position = new Vector2(0, CameraY - 21);
        Run(1 / 60.0);
        Assert.True(Logged("anim birdg: die") && Logged("sound die"));
        Assert.Equal(5, Copies("feather").Length);
        Cmd("tap");
        Assert.False(Logged("sound fly"));
        Run(1.25);
        // The score is saved between 1.25 and 1.35 seconds after death.
        Assert.Equal(0, PlayerPrefs.GetInt("Score"));
        Run(0.1);
        Assert.Equal(5, PlayerPrefs.GetInt("Score"));
        Assert.Equal(3, Constants.getInstant().propMoneyNum);
        // The results scene, scene 1, loads a second later and shows the saved score.
        Assert.Equal(0, Engine.Scene);
        Run(1);
        Assert.Equal(1, Engine.Scene);
        Assert.Equal("5", Digits("score"));
    }

    [Fact]
    public void CombineDataShowsEveryGroupOnceBeforeRepeats()
    {
        CombineData data = CombineData.getInstant();
        data.start();
        int count = Field<List<CombineData.Combine>>(data, "list_combines").Count;
        var shown = new HashSet<int>();
        // Each getData call moves nowShowIndex, and as many calls as there are groups must reach
        // every group exactly once.
        for (int i = 0; i < count; i++)
        {
            data.getData();
            shown.Add(Field<int>(data, "nowShowIndex"));
        }
        Assert.Equal(count, shown.Count);
        data.start();
    }

    [Fact]
    public void CombineLevelsAreSortedAndWeighted()
    {
        List<CombineData.Combine> list = Field<List<CombineData.Combine>>(CombineData.getInstant(), "list_combines");
        // Groups are kept in ascending order of level.
        Assert.Equal(list.Select(c => c.level).OrderBy(l => l), list.Select(c => c.level));
        Assert.Equal(-6, new CombineData.Combine(new[] { "2,8,8", "1,0,8", "2,-8,8", "1,8,0", "3,0,0", "1,-8,0", "2,8,-8", "1,0,-8", "2,-8,-8" }).level);
        // Each entry must parse as three comma-separated numbers; a non-number throws
        // FormatException.
        Assert.Equal(int.MinValue / 2 - 1, new CombineData.Combine(new[] { "-1,0,0", "1,0,0" }).level);
        Assert.Throws<FormatException>(() => new CombineData.Combine(new[] { "x,0,0" }));
    }
}
