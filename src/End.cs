/*
 * Runs the end-of-round screen: it shows the saved score, raises the stored best when beaten, and
 * offers a coin payout equal to the coins collected times the money scale. A one-second countdown
 * started in Start calls click_earn(1) when it runs out, and either payout button goes through
 * click_earn, which sets isClick_earn and hands off to JGCommonFuc for an ad. afterAD and
 * noRewardAD are the public entry points for the ad's outcome: the first credits earn_num to the
 * account after half a second and plays coin effects, the second restores the plain payout. Shop
 * buttons go through Constants.handleShop and then refresh every shop label.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class End : MonoBehaviour
{

    private ObjectManager endMoneyLizimanager;
    private ObjectManager earnLizimanager;
    public GameObject go_canvas;
    public GameObject go_anim;
    public GameObject go_text_score;
    public GameObject go_text_best;
    public GameObject go_earn;

    public Text text_earn_num;
    public Text text_earn_time;
    public Text text_earn_btn1;
    public Text text_earn_btn2;
    public Image img_earn_btn2;

    public Text text_account;

    public Text text_shop_content_wing;
    public Text text_shop_content_rocket;
    public Text text_shop_content_money;


    public Text text_shop_upmoney_wing;
    public Text text_shop_upmoney_rocket;
    public Text text_shop_upmoney_money;

    public Text text_propMoneyNum;
    public Text text_moneyScale;
    private int propMoneyNum;
    private int earn_num;
    /// <summary>
    /// Countdown in seconds. The first tick runs at once and shows 5, the label reaches 0 five
    /// seconds later, and the tick after that triggers the plain payout.
    /// </summary>
    private int earn_time = 6;
    /// <summary>
    /// Blocks a second payout request. Only noRewardAD clears it.
    /// </summary>
    private bool isClick_earn;

    public AudioSource wav_propMoneyGet;
    public AudioSource wav_moneyEarn;
    public AudioSource wav_click;
    public AudioSource wav_success;
    public AudioSource wav_fail;
    
    // Use this for initialization
    void Start()
    {

        int score = PlayerPrefs.GetInt(Constants.getInstant().PREF_Score);

        go_text_score.GetComponent<NumCustom>().set(score);

        int best = PlayerPrefs.GetInt(Constants.getInstant().PREF_Best);

        // A new best is written back at once, so the stored best never falls below the last score.
        if (score > best)
        {
            best = score;
            PlayerPrefs.SetInt(Constants.getInstant().PREF_Best,best);
        }

        go_text_best.GetComponent<NumCustom>().set(best);

        JGSQL.getInstant().SetInt(Constants.getInstant().PREF_Times, 1, 1);
        text_earn_btn1.text = JGTextLoc.getInstant().dic["earn"];
        text_earn_btn2.text = JGTextLoc.getInstant().dic["earn"] + "×"+Constants.getInstant().earnMultiple;
        // Starts the countdown with no delay. click_earn cancels it.
        InvokeRepeating("update_earn_time",0,1);


        updateShopCotent();

        endMoneyLizimanager = new ObjectManager("endMoneyLizi");
        earnLizimanager = new ObjectManager("earnLizi");

        JGUtil.getInstant().sound(wav_propMoneyGet);

        // Five coin effects, spawned at 0, 0.2, 0.4, 0.6 and 0.8 seconds.
        for (int i = 0; i < 5; i++)
        {
            Invoke("endMoneyAnim",0.2f*i);
        }

        text_account.text = Constants.getInstant().getAccount().ToString();

        propMoneyNum = Constants.getInstant().propMoneyNum;

        text_propMoneyNum.text = propMoneyNum.ToString();

        text_moneyScale.text = "×"+Constants.getInstant().getMoneyScale().ToString();

        // The result is truncated toward zero. A scale of 1.5 with 7 coins gives 10, not 10.5.
        earn_num = (int)(Constants.getInstant().getMoneyScale()*propMoneyNum);

        // Sets the collected-coin counter's target to 0 and the payout label's target to earn_num.
        text_propMoneyNum.gameObject.GetComponent<RollingText>().set(0);
        text_earn_num.gameObject.GetComponent<RollingText>().set(earn_num);
    }

    private void endMoneyAnim()
    {
        GameObject thecoin= endMoneyLizimanager.getOne();
        thecoin.transform.SetParent(go_anim.transform);
    }
    
    // Update is called once per frame
    void Update()
    {

    }

    public void click_restart()
    {
        JGUtil.getInstant().sound(wav_click);
        GameObject.Find("SceneFade").GetComponent<SceneLoad>().StartSplash(0,1);
    }

    private void update_earn_time()
    {
        // At zero the plain payout path runs instead of decrementing further.
        if (earn_time == 0)
        {
            click_earn(1);
            return;
        }
        earn_time--;
        text_earn_time.text = earn_time.ToString();
    }

    public void click_earn(int type)
    {
        JGUtil.getInstant().sound(wav_click);
        // Cancelling before the guard means any click stops the countdown, even one that is then
        // ignored.
        CancelInvoke("update_earn_time");
        if (isClick_earn)
        {
            return;
        }

        isClick_earn = true;
        // Type 1 is the plain payout. Any other type multiplies earn_num before the ad request,
        // for example 10 becomes 30 with a multiple of 3.
        if (type == 1)
        {
            GetComponent<JGCommonFuc>().AD_End();
        }
        else
        {
            earn_num *= Constants.getInstant().earnMultiple;
            GetComponent<JGCommonFuc>().AD_reward();
        }
    }

    public void afterAD()
    {
        Invoke("afterADDelay",0.5f);
    }

    /// <summary>
    /// Resets the payout label, adds earn_num to the account and sends the account label to the new
    /// total. It then spawns five coins 0.1 seconds apart and hides the earn panel at 0.5 seconds.
    /// </summary>
    private void afterADDelay()
    {
        JGUtil.getInstant().sound(wav_moneyEarn);
        text_earn_num.gameObject.GetComponent<RollingText>().set(0);
        Constants.getInstant().addAccount(earn_num);
        text_account.gameObject.GetComponent<RollingText>().set(Constants.getInstant().getAccount());

        for (int i = 0; i < 5; i++)
        {
            Invoke("earnAnim", 0.1f * i);
        }

        Invoke("hide_earn",0.5f);

    }

    public void noRewardAD()
    {
        // Lets either button be pressed again. The countdown was already cancelled, so it does not
        // resume.
        isClick_earn = false;
        // click_earn(2) multiplied the payout before asking for the ad; no ad was shown, so the
        // plain payout is restored.
        earn_num /= Constants.getInstant().earnMultiple;

        // Swaps the multiplied-payout button to the retry icon.
        img_earn_btn2.sprite = Resources.Load<Sprite>("drawable/earn_icon_retry");
    }

    private void hide_earn()
    {
        go_canvas.GetComponent<Animator>().Play("earn_hide");
    }

    private void earnAnim()
    {
        GameObject thecoin= earnLizimanager.getOne();
        thecoin.transform.SetParent(go_anim.transform);
    }

    public void click_shop(int tabIndex)
    {
        JGUtil.getInstant().sound(wav_click);
        // tabIndex picks what handleShop tries to upgrade. A false result means the purchase did
        // not go through.
        bool isSuccess = Constants.getInstant().handleShop(tabIndex);
        if (!isSuccess)
        {
            // A failed purchase plays the needMoney animation on the account label.
            text_account.GetComponent<Animator>().Play("needMoney");
            JGUtil.getInstant().sound(wav_fail);
        }
        else
        {
            JGUtil.getInstant().sound(wav_success);
        }
        // Refreshes the labels whatever the outcome, so prices and levels match the account after
        // a purchase.
        updateShopCotent();
    }

    /// <summary>
    /// Rereads every shop value from Constants: the account, maximum wings and rockets, money
    /// scale, and the three upgrade prices.
    /// </summary>
    private void updateShopCotent()
    {
        text_account.gameObject.GetComponent<RollingText>().set(Constants.getInstant().getAccount());
        text_shop_content_wing.text = Constants.getInstant().getMaxWingsNum().ToString();
        text_shop_content_rocket.text = Constants.getInstant().getMaxRocketsNum().ToString();
        text_shop_content_money.text = "×" + Constants.getInstant().getMoneyScale().ToString();
        text_shop_upmoney_wing.text = Constants.getInstant().getUpLevelMoney_Wing().ToString();
        text_shop_upmoney_rocket.text = Constants.getInstant().getUpLevelMoney_Rocket().ToString();
        text_shop_upmoney_money.text = Constants.getInstant().getUpLevelMoney_MoneyScale().ToString();
    }
   
}
