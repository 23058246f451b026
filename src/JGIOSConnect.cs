/*
 * Bridges C# calls to native functions linked into the iOS app for review prompts, sharing,
 * interstitial and banner ads, and leaderboards. Each public method calls its native counterpart
 * only on RuntimePlatform.IPhonePlayer and does nothing elsewhere. ShowPicAD is the one exception,
 * returning true off iOS.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class JGIOSConnect
{
    /// <summary>
    /// "__Internal" binds these externs to functions compiled into the app binary itself, so they
    /// resolve only in an iOS build.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _ToJGG(string appid);//跳转其他自己的App

    [DllImport("__Internal")]
    private static extern void _AutoComment();//自动跳出评论回调

    [DllImport("__Internal")]
    private static extern void _ToComment();//跳出评论

    [DllImport("__Internal")]
    private static extern void _ToShare(string imgPath, string text);//分享

    [DllImport("__Internal")]
    private static extern bool _ShowPicAD();//显示插屏广告

    [DllImport("__Internal")]
    private static extern void _ShowBanAD();//显示横幅广告

    [DllImport("__Internal")]
    private static extern void _HideBanAD();//关闭横幅广告

    [DllImport("__Internal")]
    private static extern void _InitRank();//初始化排行
    [DllImport("__Internal")]
    private static extern void _ToRank();//跳转排行


    [DllImport("__Internal")]
    private static extern void _GC_Best(int score, string rankId);//GameCenter上传最高成绩


    /// <summary>
    /// Every wrapper below uses this platform check, so callers in the editor or on Android need no
    /// guard of their own.
    /// </summary>
    public static void ToJGG(string appid)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _ToJGG(appid);
        }
    }

    public static void AutoComment()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _AutoComment();
        }
    }


    public static void ToComment()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _ToComment();
        }
    }

    /// <summary>
    /// The file at imgPath must already exist, and CaptureByRect writes it before calling here.
    /// </summary>
    public static void ToShare(string imgPath, string text)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
           _ToShare(imgPath,text);
        }
    }


    /// <summary>
    /// Off iOS this reports success, so showPicAD goes straight on to AfterEndAD.
    /// </summary>
    public static bool ShowPicAD() {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return _ShowPicAD();
        }
        return true;
    }


    public static void ShowBanAD() {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _ShowBanAD();
        }
    }

    public static void HideBanAD() {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _HideBanAD();
        }
    }





    public static void InitRank() {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _InitRank();
        }
    }

    public static void ToRank() {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _ToRank();
        }
    }


    /// <summary>
    /// Every score goes to the one fixed leaderboard id "best_00A".
    /// </summary>
    public static void GC_Best(int score) {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _GC_Best(score,"best_00A");
        }
    }


}
