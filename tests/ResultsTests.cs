/*
 * Tests for the end-of-round results screen in scene 1. Each test seeds PlayerPrefs and Constants,
 * opens the screen with Results, then sends EndLogic clicks or lets time run. It then checks the
 * saved coins, shop levels, log lines and which ad was shown. Tests set any prefs the screen
 * should read before calling Results. Ads depend on two flags, Advertisement.noneReady and
 * Vungle.loadNothing, and on the JG_NEXT_AD_TYPE turn; the tests show the turn moving from 0 to 1
 * after a Unity ad and back to 0 after a Vungle one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class ResultsTests : GameTest
{
    static ADVungleValue V => ADVungleValue.getInstant();
    static int Account => Constants.getInstant().getAccount();
    /// <summary>
    /// Ad turn saved between rounds; in these tests 0 leads to a Unity ad and 1 to a Vungle ad.
    /// </summary>
    static int Turn => PlayerPrefs.GetInt("JG_NEXT_AD_TYPE");
    /// <summary>
    /// Counts exact matches only, so "sound success" does not also count longer lines that start
    /// with it.
    /// </summary>
    static int Count(string line) => Engine.Log.Count(l => l == line);
    /// <summary>
    /// True for any logged ad from any network, which lets a test check that no ad was shown at
    /// all.
    /// </summary>
    static bool AnyAd => Engine.Log.Any(l => l.StartsWith("ad "));

    /// <summary>The results of a round; Vungle was initialised by the round, with ads only when asked.</summary>
    static void Results(int score = 10, int coins = 7, int turn = 0, bool vungle = false, bool noUnity = false)
    {
        PlayerPrefs.SetInt("Score", score);
        PlayerPrefs.SetInt("JG_NEXT_AD_TYPE", turn);
        Constants.getInstant().propMoneyNum = coins;
        // Setting noneReady makes Unity report no ad ready, which sends the rewarded click down
        // the retry path.
        Advertisement.noneReady = noUnity;
        // Vungle loads nothing unless asked, so the default shows no Vungle ad either.
        Vungle.loadNothing = !vungle;
        Vungle.init(V.appID, new[] { V.ContinueID, V.EndID });
        Start(1);
        // A tenth of a second lets the screen start before the test reads or clicks anything.
        Run(0.1);
    }

    [Fact]
    public void ResultsShowScoreBestTimesPayoutCoinsAndCountDownToAPlainCollect()
    {
        PlayerPrefs.SetInt("Best", 10);
        PlayerPrefs.SetInt("Times", 4);
        PlayerPrefs.SetInt("Account", 100);
        PlayerPrefs.SetFloat("moneyScale", 2f);
        // Best 10 is beaten by 25, so both the display and the pref become 25, and Times goes from
        // 4 to 5.
        Results(score: 25);
        Assert.Equal("25", Digits("score"));
        Assert.Equal("25", Digits("best"));
        Assert.Equal(25, PlayerPrefs.GetInt("Best"));
        Assert.Equal(5, PlayerPrefs.GetInt("Times"));
        // The payout is 7 coins times moneyScale 2, which is 14; it must not show yet, because it
        // counts up during the countdown.
        Assert.NotEqual("14", Text("earnNum"));
        var times = new System.Collections.Generic.List<string> { Text("earnTime") };
        // Samples the countdown once per second: 5 at open, then down to 0 after five seconds.
        for (int i = 0; i < 5; i++) { Run(1); times.Add(Text("earnTime")); }
        Assert.Equal(new[] { "5", "4", "3", "2", "1", "0" }, times);
        Assert.Equal("14", Text("earnNum"));
        Assert.Equal(5, Engine.Objects.Count(g => g.activeInHierarchy && g.prefab?.name == "endMoneyLizi"));
        // At 1.3 seconds past the countdown the account is still at its opening 100; by 1.5
        // seconds it has risen to 100 + 14 = 114.
        Run(1.3);
        Assert.Equal(100, Account);
        Run(0.2);
        Assert.Equal(114, Account);
        Assert.True(Logged("ad unity video"));
        // The account text catches up only after a further second.
        Run(1);
        Assert.Equal("114", Text("account"));
    }

    [Fact]
    public void CollectShowsAnEndAdMovesTheTurnPaysAndHidesThePanel()
    {
        // Score 25 is at least 20 and no lastEndAdTime is saved, so collecting shows the plain end
        // ad and moves the turn to 1.
        Results(score: 25);
        Cmd("send EndLogic click_earn 1");
        Assert.True(Logged("ad unity video"));
        Assert.Equal(1, Turn);
        Run(1.2);
        // No moneyScale is saved, so the payout is just the 7 round coins.
        Assert.Equal(7, Account);
        Assert.True(Logged("anim Canvas: earn_hide"));
    }

    [Fact]
    public void CollectTimesThreePaysThreeTimesAfterAFinishedRewardedAd()
    {
        Results();
        // The times-three button shows a rewarded ad even at the default score 10, and a finished
        // ad pays 7 × 3 = 21.
        Cmd("send EndLogic click_earn 2");
        Assert.True(Logged("ad unity rewardedVideo"));
        Assert.Equal(1, Turn);
        Run(1);
        Assert.Equal(21, Account);
    }

    [Fact]
    public void ShopBuysEachUpgradeAndTheNextRoundUsesIt()
    {
        PlayerPrefs.SetInt("Account", 1000);
        Results();
        // Each tab costs 100 at level 1 and raises its level to 2, so 1000 drops to 900, 800 and
        // 700, and each next price reads 200.
        Cmd("send EndLogic click_shop 1");
        Assert.Equal(900, Account);
        Assert.Equal(2, PlayerPrefs.GetInt("level_wing"));
        // One wing level adds one wing to the default 10.
        Assert.Equal(11, Constants.getInstant().getMaxWingsNum());
        Assert.Equal(("11", "200"), (Text("shopWing"), Text("upWing")));
        Cmd("send EndLogic click_shop 2");
        Assert.Equal(800, Account);
        Assert.Equal(2, PlayerPrefs.GetInt("level_rocket"));
        Assert.Equal(("2", "200"), (Text("shopRocket"), Text("upRocket")));
        Cmd("send EndLogic click_shop 3");
        Assert.Equal(700, Account);
        Assert.Equal(2, PlayerPrefs.GetInt("level_moenyScale"));
        // Money scale goes from 1 to 1.1 at level 2; the shop shows it prefixed with the × sign.
        Assert.Equal(1.1f, Constants.getInstant().getMoneyScale(), 4);
        Assert.Equal(("×" + 1.1f, "200"), (Text("shopMoney"), Text("upMoney")));
        Assert.Equal(3, Count("sound success"));
        Run(1);
        Assert.Equal("700", Text("account"));
        // Opening a new round shows that the bought wing and rocket levels carried over.
        Start(0);
        Assert.Equal("11", Text("wingsNum"));
        Assert.Equal("2", Text("rocketsNum"));
    }

    [Fact]
    public void RestartLoadsANewRoundAfterOneSecond()
    {
        Results();
        Cmd("send EndLogic click_restart");
        // The scene is still the results screen at 0.9 seconds and has switched to the round by
        // 1.1 seconds.
        Run(0.9);
        Assert.Equal(1, Engine.Scene);
        Run(0.2);
        Assert.Equal(0, Engine.Scene);
        Assert.True(Logged("scene 0 loaded"));
    }

    [Fact]
    public void BestIsKeptWhenNotBeaten()
    {
        PlayerPrefs.SetInt("Best", 50);
        // A best of 50 is not beaten by 25, so both the display and the pref keep 50.
        Results(score: 25);
        Assert.Equal("50", Digits("best"));
        Assert.Equal(50, PlayerPrefs.GetInt("Best"));
    }

    [Fact]
    public void FractionalMoneyScaleTruncatesThePayout()
    {
        PlayerPrefs.SetFloat("moneyScale", 1.5f);
        Results();
        Run(1);
        // 7 × 1.5 is 10.5, which shows and pays as 10.
        Assert.Equal("10", Text("earnNum"));
        Cmd("send EndLogic click_earn 1");
        Run(1);
        Assert.Equal(10, Account);
    }

    [Fact]
    public void CountdownCollectsOnlyOnce()
    {
        Results();
        // Twenty seconds covers the five-second countdown many times over, yet the countdown
        // collects just once.
        Run(20);
        Assert.Equal(7, Account);
        Assert.Equal(1, Count("sound moneyEarn"));
    }

    [Fact]
    public void OnlyOneCollectAtATime()
    {
        Results();
        // Only the first click counts. At the default score 10 the plain collect shows no ad, and
        // the later times-three click would have logged a rewarded ad had it run.
        Cmd("send EndLogic click_earn 1");
        Cmd("send EndLogic click_earn 2");
        Cmd("send EndLogic click_earn 1");
        Run(2);
        Assert.Equal(7, Account);
        Assert.False(AnyAd);
    }

    [Fact]
    public void SkippedRewardedAdPaysNothing()
    {
        Results();
        // A skipped rewarded ad pays nothing, and the countdown no longer pays either, even after
        // eight seconds.
        Advertisement.result = ShowResult.Skipped;
        Cmd("send EndLogic click_earn 2");
        Assert.True(Logged("ad unity rewardedVideo"));
        Run(8);
        Assert.Equal(0, Account);
    }

    [Fact]
    public void NoNetworkReadyShowsRetryAndTakesASecondClick()
    {
        Results(noUnity: true);
        // With neither network ready, the button turns into a retry icon, no ad is shown, the turn
        // stays put, and nothing is paid.
        Cmd("send EndLogic click_earn 2");
        Assert.Equal("earn_icon_retry", Get<Image>("earnBtn2Icon").sprite?.name);
        Assert.False(AnyAd);
        Assert.Equal(0, Turn);
        Run(2);
        Assert.Equal(0, Account);
        Vungle.loadNothing = false;
        Vungle.loadAd(V.ContinueID);
        // The second click finds the Vungle continue ad and uses it even though the turn is 0; the
        // turn stays 0 and a finished ad pays 21.
        Cmd("send EndLogic click_earn 2");
        Assert.True(Logged("ad vungle " + V.ContinueID));
        Assert.Equal(0, Turn);
        Run(1);
        Assert.Equal(21, Account);
    }

    [Fact]
    public void TimesThreeWithoutAdThenCollectPaysTheRightAmount()
    {
        Results(noUnity: true);
        // After a retry, a second times-three click with Unity ready pays 21.
        Cmd("send EndLogic click_earn 2");
        Advertisement.noneReady = false;
        Cmd("send EndLogic click_earn 2");
        Run(1);
        Assert.Equal(21, Account);

        PlayerPrefs.DeleteAll();
        Results(noUnity: true);
        // After a retry, a plain collect still pays 7, not three times as much.
        Cmd("send EndLogic click_earn 2");
        Cmd("send EndLogic click_earn 1");
        Run(1);
        Assert.Equal(7, Account);
    }

    [Fact]
    public void EndAdIsSkippedUnderScore20AndWithin108Seconds()
    {
        // Score 19 is under 20, so no end ad is shown.
        Results(score: 19);
        Cmd("send EndLogic click_earn 1");
        Run(1);
        Assert.False(AnyAd);
        Assert.Equal(7, Account);

        PlayerPrefs.DeleteAll();
        // A saved end-ad time 100 seconds ago also suppresses the ad at score 25, and the turn
        // stays 0.
        PlayerPrefs.SetString("lastEndAdTime", (JGUtil.getInstant().getTimeSecondNow() - 100).ToString());
        Results(score: 25);
        Cmd("send EndLogic click_earn 1");
        Run(1);
        Assert.False(AnyAd);
        Assert.Equal(7, Account);
        Assert.Equal(0, Turn);
    }

    [Fact]
    public void VungleTurnShowsVungleAndHandsTheTurnBack()
    {
        // Turn 1 with Vungle loaded shows the Vungle end ad instead of Unity and hands the turn
        // back to 0.
        Results(score: 25, turn: 1, vungle: true);
        Cmd("send EndLogic click_earn 1");
        Assert.True(Logged("ad vungle " + V.EndID));
        Assert.False(Logged("ad unity video"));
        Assert.Equal(0, Turn);
        Run(1);
        Assert.Equal(7, Account);

        PlayerPrefs.DeleteAll();
        // The rewarded path does the same with the Vungle continue ad and pays 21.
        Results(turn: 1, vungle: true);
        Cmd("send EndLogic click_earn 2");
        Assert.True(Logged("ad vungle " + V.ContinueID));
        Assert.False(Logged("ad unity rewardedVideo"));
        Assert.Equal(0, Turn);
        Run(1);
        Assert.Equal(21, Account);
    }

    [Fact]
    public void UpgradePriceRisesWithLevel()
    {
        PlayerPrefs.SetInt("Account", 1000);
        PlayerPrefs.SetInt("level_wing", 3);
        Results();
        // The price is 100 per current level: level 3 costs 300, leaving 700, and the next level
        // costs 400.
        Assert.Equal("300", Text("upWing"));
        Cmd("send EndLogic click_shop 1");
        Assert.Equal(700, Account);
        Assert.Equal("400", Text("upWing"));
    }

    [Fact]
    public void ShortOfCoinsBuysNothing()
    {
        PlayerPrefs.SetInt("Account", 99);
        Results();
        // Each tab costs 100 and the account holds 99, so every tab fails.
        for (int tab = 1; tab <= 3; tab++) Cmd("send EndLogic click_shop " + tab);
        Assert.Equal(99, Account);
        // Levels, limits and the shop texts all stay at their level-1 values.
        Assert.Equal((1, 1, 1), (PlayerPrefs.GetInt("level_wing", 1), PlayerPrefs.GetInt("level_rocket", 1), PlayerPrefs.GetInt("level_moenyScale", 1)));
        Assert.Equal((10, 1, 1f), (Constants.getInstant().getMaxWingsNum(), Constants.getInstant().getMaxRocketsNum(), Constants.getInstant().getMoneyScale()));
        Assert.Equal(3, Count("anim account: needMoney"));
        Assert.Equal(3, Count("sound fail"));
        Assert.False(Logged("sound success"));
        Assert.Equal(("10", "100"), (Text("shopWing"), Text("upWing")));
    }
}
