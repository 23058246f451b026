using UnityEngine;
using Xunit;

public class RoundTests : GameTest
{
    [Fact]
    public void RoundStartShowsTheSavedValuesAndLetsTheBirdFlapAfterEnter()
    {
        PlayerPrefs.SetInt("Best", 42);
        Start(0);
        Assert.Equal("42", Digits("best"));
        Assert.Equal("0", Digits("score"));
        Assert.Equal("1", Digits("times"));
        Assert.Equal("10", Text("wingsNum"));
        Assert.Equal(1f, Get<UnityEngine.UI.Image>("wingsRing").fillAmount);
        Assert.Null(GameObject.Find("btnRank"));
        Assert.NotNull(GameObject.Find("btnRate"));
        Assert.Equal("1", Text("rocketsNum"));
        Assert.True(Logged("anim birdg: enter") && Logged("applogger start"));
        Assert.True(Get<Game>("GameLogic").startJump);
        Assert.Equal(1, PlayerPrefs.GetInt("StoryText"));
        Assert.True(Vungle.isAdvertAvailable(ADVungleValue.getInstant().ContinueID));
    }
}
