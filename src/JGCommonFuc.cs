/*
 * Runs the game's ad, review, share and leaderboard actions from one Unity component. End-of-game
 * and reward requests rotate between Unity Ads (index 0) and Vungle (index 1). The index to try
 * first is kept in PlayerPrefs, and the time of the last end ad is kept through JGSQL. Start
 * preloads the Vungle continue placement, and OnEnable/OnDisable attach and detach the Vungle
 * finish handler. Every finished or skipped ad path ends in the End component on the same
 * GameObject, through afterAD or noRewardAD.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using Obberel;

public class JGCommonFuc : MonoBehaviour
{


    /// <summary>
    /// Set by toComment and read in _IOSCallback when the native side reports "back".
    /// </summary>
    bool FLAG_toComment;
    /// <summary>
    /// Unix seconds at the last toComment call, where 0 means no review was opened yet.
    /// </summary>
    long timeSecond_toCommentStart;

    // Start is called before the first frame update
    void Start()
    {
        FLAG_toComment = false;
        timeSecond_toCommentStart = 0;
        // Preloads the continue placement so the first AD_reward call can find a ready Vungle ad.
        loadVungleAD();
        
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Only a non-empty online value overwrites the "NT" pref, so a null or empty result keeps
    /// whatever was stored before.
    /// </summary>
    public void getNT(){

        AppLogger.init("YOUR_APPLOGGER_APP_KEY", "AppStore");
        AppLogger.enableOnlineConfig();
        String value = AppLogger.getOnlineConfig("NT00A", string.Empty);
        if (value != null && value.Length != 0) {
            PlayerPrefs.SetString("NT", value);
        }
    }



    /// <summary>
    /// Paired with OnDisable so each enable adds the handler once and each disable removes it, and
    /// handlers do not pile up.
    /// </summary>
    private void OnEnable()
    {
        addHandleVungle();
    }

    private void OnDisable()
    {
        removeHandleVungle();
    }

    /// <summary>
    /// Passes the app's pause and resume state on to the Vungle SDK.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Vungle.onPause();
        }
        else
        {
            Vungle.onResume();
        }
        
    }



    /// <summary>
    /// Shows an end-of-game ad, or skips straight to AfterEndAD when the stored score is below 20
    /// or under 108 seconds have passed. For example, last ad at 1000 and now 1050 gives 50 &lt;
    /// 108, so no ad.
    /// </summary>
    public void AD_End()
    {
        long now = JGUtil.getInstant().getTimeSecondNow();
        long lastEndAD = JGSQL.getInstant().GetLong(FREF_lastEndAdTime,0);


        if ( PlayerPrefs.GetInt(Constants.getInstant().PREF_Score, 0) < 20 || now-lastEndAD<108 )//分数不够或距上次广告时间过短
        {
            AfterEndAD();
            return;
        }

        // The time is stamped before any network is tried, so the cooldown restarts even when no
        // ad turns out to be ready.
        JGSQL.getInstant().SetLong(FREF_lastEndAdTime, now);


        // Tries the stored network first and then the other. Example: stored 1 and Vungle not
        // ready gives (1+1)%2=0, so Unity Ads is tried. If that also fails, the index wraps back
        // to 1 and the loop ends.
        int now_ad_type = PlayerPrefs.GetInt(PREF_NEXT_AD_TYPE, 0);
        while (true) {
            if (now_ad_type == 0)
            {
                if (showVideoAd()) {
                    // Stores the following index so the next request starts on the other network.
                    addADType(now_ad_type);
                    return;
                }
            }
            else{
                if (showEndVungleAD())
                {
                    addADType(now_ad_type);
                    return;
                }
            }
            now_ad_type = (now_ad_type + 1) % ADTYPE_COUNT;
            // Nothing writes the pref inside the loop, so this ends the loop after at most
            // ADTYPE_COUNT attempts.
            if (now_ad_type == PlayerPrefs.GetInt(PREF_NEXT_AD_TYPE, 0))
            {
                AfterEndAD();
                break;
            }
        }





        

    }

    /// <summary>
    /// Stamping lastEndAdTime here also delays the next end-of-game ad by the same 108-second
    /// cooldown. The rotation matches AD_End, but uses the rewarded placements and falls back to
    /// noRewardAD.
    /// </summary>
    public void AD_reward()
    {
        JGSQL.getInstant().SetLong(FREF_lastEndAdTime, JGUtil.getInstant().getTimeSecondNow());
        int now_ad_type = PlayerPrefs.GetInt(PREF_NEXT_AD_TYPE, 0);
        while (true)
        {
            if (now_ad_type == 0)
            {
                if (showRewardedAd())
                {
                    addADType(now_ad_type);
                    return;
                }
            }
            else
            {
                if (showContinueVungleAD())
                {
                    addADType(now_ad_type);
                    return;
                }
                
            }
            now_ad_type = (now_ad_type + 1) % ADTYPE_COUNT;

            if (now_ad_type == PlayerPrefs.GetInt(PREF_NEXT_AD_TYPE, 0))
            {
                noRewardAD();
                break;
            }
        }





    }

    private string PREF_NEXT_AD_TYPE = "JG_NEXT_AD_TYPE";
    private string FREF_lastEndAdTime = "lastEndAdTime";
    /// <summary>
    /// Index 0 picks Unity Ads and any other index picks Vungle, so indices 0 and 1 cover both
    /// networks.
    /// </summary>
    private int ADTYPE_COUNT = 2;

    /// <summary>
    /// Example: a shown index 1 stores (1+1)%2 = 0.
    /// </summary>
    void addADType(int now_ad_type) {
        PlayerPrefs.SetInt(PREF_NEXT_AD_TYPE, (now_ad_type+1)%(ADTYPE_COUNT));
    }

    /// <summary>
    /// Calls AfterEndAD as soon as the native side reports the ad as shown, without waiting for it
    /// to close.
    /// </summary>
    bool showPicAd()
    {
        if (JGIOSConnect.ShowPicAD())
        {
            AfterEndAD();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true once Show is started, and the game resumes later in HandleVideoAd.
    /// </summary>
    bool showVideoAd()
    {
        if (Advertisement.IsReady("video"))
        {
            var options = new ShowOptions { resultCallback = HandleVideoAd };
            Advertisement.Show("video", options);
            return true;
        }
        return false;
    }

    public bool showRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleRewardedAd };
            Advertisement.Show("rewardedVideo", options);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Every result, whether finished, skipped or failed, continues through AfterEndAD.
    /// </summary>
    private void HandleVideoAd(ShowResult result)
    {
        AfterEndAD();
    }

    /// <summary>
    /// Only Finished reaches AfterRewardAD; Skipped and Failed make no call to End.
    /// </summary>
    private void HandleRewardedAd(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                AfterRewardAD();
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }


    public bool showEndVungleAD()
    {
        return showVungleAD(ADVungleValue.getInstant().EndID);
    }

    bool showContinueVungleAD() {
        return showVungleAD(ADVungleValue.getInstant().ContinueID);
    }

    /// <summary>
    /// An unavailable placement triggers a load and returns false so the caller moves to the next
    /// network. Playing an ad hides the native banner.
    /// </summary>
    bool showVungleAD(string ADID) {
        if (!Vungle.isAdvertAvailable(ADID))
        {
            loadVungleAD();
            return false;
        }
        Vungle.playAd(ADID);
        JGIOSConnect.HideBanAD();
        return true;
    }
    

    /// <summary>
    /// Requests only the continue placement, and only when it is not already available.
    /// </summary>
    public void loadVungleAD() {
        if (!Vungle.isAdvertAvailable(ADVungleValue.getInstant().ContinueID))
        {
            Vungle.loadAd(ADVungleValue.getInstant().ContinueID);
        }        
    }

    /// <summary>
    /// A finished continue placement takes the reward path, and any other placement takes the end
    /// path. Both paths then reload the continue ad for the next request.
    /// </summary>
    void onAdFinishedEvent(string placementID, AdFinishedEventArgs arg)
    {
        if (placementID == ADVungleValue.getInstant().ContinueID)
        {
            AfterRewardAD();
        }
        else
        {
            AfterEndAD();
        }
        
        loadVungleAD();
    }

    void addHandleVungle()
    {
        Vungle.onAdFinishedEvent += onAdFinishedEvent;
    }

    void removeHandleVungle()
    {
        Vungle.onAdFinishedEvent -= onAdFinishedEvent;
    }

    /// <summary>
    /// Records the flag and time before opening the native review page, so _IOSCallback can measure
    /// time away.
    /// </summary>
    public void toComment() {
        JGUtil.getInstant().sound(wav_click);
        FLAG_toComment = true;
        timeSecond_toCommentStart = JGUtil.getInstant().getTimeSecondNow();
        JGIOSConnect.ToComment();
    }

    /// <summary>
    /// Counts calls in PlayerPrefs and shows the native review prompt when count % 7 == 3, that is
    /// on calls 3, 10, 17 and so on.
    /// </summary>
    public void autoComment() {
        string PREF_GAMELAUCHCOUNT = "JGGameLauchCount";
        int gameLauchCount = PlayerPrefs.GetInt(PREF_GAMELAUCHCOUNT, 0);
        gameLauchCount += 1;
        PlayerPrefs.SetInt(PREF_GAMELAUCHCOUNT, gameLauchCount);
        if (gameLauchCount % 7 == 3) {
            JGIOSConnect.AutoComment();
        }
    }

    public AudioSource wav_click;


    /// <summary>
    /// Writes a full-screen capture under persistentDataPath and then opens the native share sheet
    /// with it.
    /// </summary>
    public void toShare()
    {
        JGUtil.getInstant().sound(wav_click);
        string screenShotName = "JGScreenShot.png";
        string imgPath = Application.persistentDataPath + "/" + screenShotName;
        StartCoroutine(CaptureByRect(imgPath, new Rect(0, 0, Screen.width, Screen.height), screenShotName));
    }

    IEnumerator CaptureByRect(string imgPath, Rect mRect, string mFileName)
    {
        // Waiting until the frame has finished rendering lets ReadPixels read a complete frame.
        yield return new WaitForEndOfFrame();

        Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);
        mTexture.ReadPixels(mRect, 0, 0);
        mTexture.Apply();
        byte[] bytes = mTexture.EncodeToPNG();
        // The texture is destroyed once its bytes are encoded, so only the PNG file remains.
        Destroy(mTexture);
        System.IO.File.WriteAllBytes(imgPath, bytes);
        // Uses real time, so the pause before sharing ignores Time.timeScale.
        yield return new WaitForSecondsRealtime(0.3f);

        JGIOSConnect.ToShare(imgPath, JGTextLoc.getInstant().dic["share"]);
    }






    /// <summary>
    /// Dispatches string messages sent from the native side. On "back" it tests whether a review
    /// was opened at least 10 seconds earlier.
    /// </summary>
    public void _IOSCallback(string msg){
        if (msg == "back")
        {
            if (FLAG_toComment && timeSecond_toCommentStart != 0 && JGUtil.getInstant().getTimeSecondNow() - timeSecond_toCommentStart >= 10)
            {
            }
        }
        else if (msg == "enterBackground")
        {
        }
        else if (msg == "shareSuccess")
        {
            
        }
    }





    public void initRank() {
        JGIOSConnect.InitRank();
    }

    public void toRank() {
        JGUtil.getInstant().sound(wav_click);
        JGIOSConnect.ToRank();
    }

    void AfterRewardAD() {
        // GetComponent needs an End component on this same GameObject.
        GetComponent<End>().afterAD();
    }

    void AfterEndAD() {
        // End-of-game and reward completions both lead to End.afterAD.
        AfterRewardAD();
    }

    void noRewardAD() {
        GetComponent<End>().noRewardAD();
    }

}
