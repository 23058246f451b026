/*
 * Holds one lazily created shared instance with game settings, stored-value key names and the shop
 * upgrade rules. Reads go straight to PlayerPrefs with a default, while writes go through
 * JGSQL.SetInt or SetFloat as a default plus a delta. handleShop ties these together. It prices an
 * upgrade from the stored level, and if the account covers the price it deducts it. It then raises
 * the level and increases the matching stat by its per-level step.
 */
using UnityEngine;

public class Constants
{
	public bool isDebug = false;
	public int score = 0;
	public int account = 0;
	public int propMoneyNum = 0;

	public string PREF_Score = "Score";
	public string PREF_Best = "Best";
	public string PREF_Times = "Times";
	public string PREF_Account = "Account";

	private int defaultMaxWings = 10;
	private string PREF_maxWings = "maxWings";

	private int defaultMaxRockets = 1;
	private string PREF_maxRockets = "maxRockets";

	private float defaultMoneyScale = 1f;
	private string PREF_moneyScale = "moneyScale";

	private string PREF_level_wing = "level_wing";
	private string PREF_level_rocket = "level_rocket";
	/// <summary>
	/// The key's spelling is what stored levels are saved under, so changing it would drop existing
	/// money-scale levels.
	/// </summary>
	private string PREF_level_moenyScale = "level_moenyScale";

	private int upPerLevelWing = 1;
	private int upPerLevelRocket = 1;
	private float upPerLevelMoneyScale = 0.1f;


	public int earnMultiple = 3;

	public string PREF_money = "money";

	public string PREF_isRated="isRated";
	public string PREF_isFirstShare = "isFirstShare";
	public string PREF_LastShareTime = "LastShareTime";
	public string PREF_isShareNeedReward = "isShareNeedReward";
	public string PREF_everPay = "everPay";
	public string PREF_isGuide_ = "isGuide_";

	public bool isPC;

	public Color Color_Red = new Color (1, 0.4f, 0.6f);
	public Color Color_Blue = new Color (0.4f, 0.6f, 1);
	public Color Color_Empty = new Color (1, 1, 1);

	public string PREF_SETTING_MUSIC="MUSIC_SWITCH";
	public string PREF_SETTING_SOUND="SOUND_SWITCH";
	private static Constants instant=null;
	/// <summary>
	/// The first call creates the instance and runs init, and every later call returns that same
	/// object.
	/// </summary>
	public static Constants getInstant(){
		if (instant == null) {
			instant = new Constants ();
			instant.init ();
		}
		return instant;
	}

	private void init(){
		// The enum name is compared as text, so only Desktop sets isPC, and every other device
		// type clears it.
		if (SystemInfo.deviceType.ToString () == "Desktop") {
			instant.isPC = true;
		} else {
			instant.isPC = false;
		}
	}

	public int getAccount(){
		return PlayerPrefs.GetInt (PREF_Account, 0);
	}

	public void addAccount(int earn){
		JGSQL.getInstant ().SetInt (PREF_Account, 0, earn);
	}

	/// <summary>
	/// These defaults apply until the first upgrade is bought: 10 wings, 1 rocket and a money scale
	/// of 1.
	/// </summary>
	public int getMaxWingsNum(){
		return PlayerPrefs.GetInt (PREF_maxWings, defaultMaxWings);
	}

	public int getMaxRocketsNum(){
		return PlayerPrefs.GetInt (PREF_maxRockets, defaultMaxRockets);
	}

	public float getMoneyScale(){
		return PlayerPrefs.GetFloat (PREF_moneyScale, defaultMoneyScale);
	}

	private int getLevelWing(){
		return PlayerPrefs.GetInt (PREF_level_wing, 1);
	}

	private int getLevelRocket(){
		return PlayerPrefs.GetInt (PREF_level_rocket, 1);
	}

	private int getLevelMoneyScale(){
		return PlayerPrefs.GetInt (PREF_level_moenyScale, 1);
	}

	public int getUpLevelMoney_Wing(){
		return getUpLevelMoney (1, getLevelWing());
	}

	public int getUpLevelMoney_Rocket(){
		return getUpLevelMoney (2, getLevelRocket ());
	}

	public int getUpLevelMoney_MoneyScale(){
		return getUpLevelMoney (3, getLevelMoneyScale());
	}

	/// <summary>
	/// Both branches use the same formula, so the price is 100 × level whatever the tab. Level 1
	/// costs 100, and level 3 costs 300.
	/// </summary>
	private int getUpLevelMoney(int tabIndex,int level){
		switch (tabIndex) {
		case 3:
			return 100 + (level - 1) * 100;
		default:
			return 100 + (level - 1) * 100;
		}
	}

	/// <summary>
	/// Tab 1 upgrades wings, tab 2 upgrades rockets, and any other value upgrades money scale. When
	/// the balance is short, it returns false and changes nothing.
	/// </summary>
	public bool handleShop(int tabIndex){
		if (tabIndex == 1) {
			int needMoney = getUpLevelMoney_Wing ();
			// An equal balance is enough. For example, an account of 100 buys the first level and
			// drops to 0.
			if (getAccount () >= needMoney) {
				JGSQL.getInstant ().SetInt (PREF_Account, 0, -needMoney);
				// SetInt takes key, default and delta; level starts at 1 and rises by 1
				// per purchase.
				JGSQL.getInstant ().SetInt (PREF_level_wing, 1, 1);
				JGSQL.getInstant ().SetInt (PREF_maxWings, defaultMaxWings, upPerLevelWing);
				return true;
			}
		} else if (tabIndex == 2) {
			int needMoney = getUpLevelMoney_Rocket ();
			if (getAccount () >= needMoney) {
				JGSQL.getInstant ().SetInt (PREF_Account, 0, -needMoney);
				JGSQL.getInstant ().SetInt (PREF_level_rocket, 1, 1);
				JGSQL.getInstant ().SetInt (PREF_maxRockets, defaultMaxRockets, upPerLevelRocket);
				return true;
			}
		} else {
			int needMoney = getUpLevelMoney_MoneyScale ();
			if (getAccount () >= needMoney) {
				JGSQL.getInstant ().SetInt (PREF_Account, 0, -needMoney);
				JGSQL.getInstant ().SetInt (PREF_level_moenyScale, 1, 1);
				// The money scale rises by 0.1 per purchase in the same default-and-delta form, so
				// the first buy takes it from 1 to 1.1.
				JGSQL.getInstant ().SetFloat (PREF_moneyScale, defaultMoneyScale, upPerLevelMoneyScale);
				return true;
			}
		}
		return false;
	}

}
