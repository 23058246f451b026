/*
 * Lazily created shared holder of an app ID and three placement ID strings; getInstant creates it
 * on the first call and returns that same object afterwards.
 */
using UnityEngine;

public class ADVungleValue  {

    //广告ID
    public string appID = "YOUR_VUNGLE_APP_ID";
    public string BanID = "YOUR_BANNER_PLACEMENT_ID";
    public string EndID = "YOUR_DEFAULT_PLACEMENT_ID";
    public string ContinueID = "YOUR_REWARDED_PLACEMENT_ID";
    private static ADVungleValue instant = null;
    public ADVungleValue()
    {

    }
    public static ADVungleValue getInstant()
    {
        if (instant == null)
        {
            instant = new ADVungleValue();
        }
        return instant;
    }
}
