/*
 * Picks localized strings and a font from the system language in a lazily created singleton.
 * Simplified and Traditional Chinese get the Chinese dictionary and the kuaile font; every other
 * language gets English and comicbd. setInfo then applies that font to UI Text or TextMesh
 * objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JGTextLoc
{
    private static JGTextLoc instant = null;
    public bool isCN;

    public Dictionary<string, string> dic;
    public Font font;
    public static JGTextLoc getInstant()
    {
        if (instant == null)
        {
            instant = new JGTextLoc();
            // init writes through the static instant, so it must run after instant is assigned, as
            // it does here.
            instant.init();
        }
        return instant;
    }
    void init()
    {
        Dictionary<string, string> dic_cn = new Dictionary<string, string>();
        Dictionary<string, string> dic_other = new Dictionary<string, string>();
        dic_other.Add("Rate", "Rate us");
        dic_other.Add("Share", "Share");
        // Keys are case-sensitive: "Share" is a button label, while "share" is the message that
        // toShare sends.
        dic_other.Add("share", "Small Wings Can Also Fly Very High");
        dic_other.Add("earn", "Get");
        dic_other.Add("android_quit", "Click again to quit");
        dic_cn.Add("Rate", "评论");
        dic_cn.Add("Share", "分享");
        dic_cn.Add("share", "小翅膀也能飞很高");
        dic_cn.Add("earn", "获取");
        dic_cn.Add("android_quit", "再按一次退出");

        SystemLanguage language = Application.systemLanguage;
        if (language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional)
        {
            instant.isCN = true;
            instant.font = Resources.Load<Font>("fonts/kuaile");
            instant.dic = dic_cn;
        }
        else
        {
            instant.isCN = false;
            instant.font = Resources.Load<Font>("fonts/comicbd");
            instant.dic = dic_other;
        }
    }

    public void setInfo(ref Text src)
    {
        // Under the Chinese font, fontSize grows by 10 only when the font actually changes, so a
        // second call on the same Text does not enlarge it again.
        if (instant.isCN && src.font != instant.font)
        {
            src.fontSize += 10;
        }

        src.font = instant.font;
    }
    public TextMesh setInfo(TextMesh src)
    {
        src.font = instant.font;
        // Returns the same TextMesh so the call can be chained.
        return src;
    }






}
