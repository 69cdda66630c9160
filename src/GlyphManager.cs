/*
 * Sells, equips and applies six purchasable player bonuses. Start loads the unlock flags and the
 * equipped choice from saved data. The Button methods are menu handlers that go through SetGlyph,
 * which either spends currency to unlock or, once unlocked, equips. After that the unlock flag is
 * saved, the all-unlocked achievement is checked and GlyphMenuActive redraws every menu entry.
 * During play the bonus methods check IsGlyphActive against activeGlyph and return or apply an
 * effect, while the bounty threshold and the fortuna bonus are per-run state that CharacterDied
 * puts back to their starting values.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlyphManager : MonoBehaviour
{
	/// <summary>
	/// Cached by the Instance getter; it stays null until the first access finds a scene object.
	/// </summary>
	private static GlyphManager instance;
	public Glyph activeGlyph;

	//menu glyph objects
	public GameObject lucky;
	public GameObject flamboyant;
	public GameObject bountyHunter;
	public GameObject comboFiend;
	public GameObject chronos;
	public GameObject fortuna;

	//glyph image sprites
	public Sprite luckySpr;
	public Sprite flamboyantSpr;
	public Sprite bountyHunterSpr;
	public Sprite comboFiendSpr;
	public Sprite chronosSpr;
	public Sprite fortunaSpr;

	//glyph data
	bool isLuckyUnlocked;
	bool isFlamboyantUnlocked;
	bool isBountyHunterUnlocked;
	bool isComboFiendUnlocked;
	bool isChronosUnlocked;
	bool isFortunaUnlocked;

	/// <summary>
	/// Score the next bounty payout waits for; it starts at bountyHunterScoreLimitStart and rises
	/// by that same step after each payout.
	/// </summary>
	int bountyHunterScoreLimit;
	/// <summary>
	/// Value the next FortunaBonus call returns while Fortuna is equipped; it grows by
	/// baseFortunaBonus per call up to maxAttainableFortuneBonus.
	/// </summary>
	float fortunaBonus;
	bool isRuneForgerAchievementUnlocked;

	//glyph prices
	int luckyPrice = 9000;
	int flamboyantPrice = 9000;
	int bountyHunterPrice = 9000;
	int comboFiendPrice = 9000;
	int chronosPrice = 9000;
	int fortunaPrice = 9000;

	//bounty hunter glyph limit
	int bountyHunterScoreLimitStart = 250;

	//fortuna bonus start
	float baseFortunaBonus = 0.5f;
	float maxAttainableFortuneBonus = 2.5f;

	//status colors
	string colorGreen = "<color=#20FF7EFF>";
	string colorRed = "<color=#FF2024FF>";

	//glyph util values
	int luckyChance = 25;
	int flamboyantBonus = 50;
	int bountyHunterBonus = 70;
	int chronosChance = 10;

	/// <summary>
	/// Stored in save data as its int value, so reordering or inserting members changes which glyph
	/// a saved number loads as.
	/// </summary>
	public enum Glyph
	{
		None,
		Lucky,
		Flamboyant,
		BountyHunter,
		ComboFiend,
		Chronos,
		Fortuna
	}

	public static GlyphManager Instance
	{
		get
		{
			// FindObjectOfType returns null when no GlyphManager exists in the scene, so callers
			// get null and the search repeats on the next access.
			if (instance == null)   //instance is not set
				instance = FindObjectOfType(typeof(GlyphManager)) as GlyphManager;  //lets find our GlyphManager object

			return instance;
		}
	}

	private GlyphManager()
	{

	}

	void Start()
	{
		// Per-run values start from their base before saved data is read; CharacterDied restores
		// the same values.
		bountyHunterScoreLimit = bountyHunterScoreLimitStart;
		fortunaBonus = baseFortunaBonus;

		isRuneForgerAchievementUnlocked = Save.ArrangeBool("isRuneForgerAchievementUnlocked", false);
		isLuckyUnlocked = Save.ArrangeBool("isLuckyUnlocked", false);
		isFlamboyantUnlocked = Save.ArrangeBool("isFlamboyantUnlocked", false);
		isBountyHunterUnlocked = Save.ArrangeBool("isBountyHunterUnlocked", false);
		isComboFiendUnlocked = Save.ArrangeBool("isComboFiendUnlocked", false);
		isChronosUnlocked = Save.ArrangeBool("isChronosUnlocked", false);
		isFortunaUnlocked = Save.ArrangeBool("isFortunaUnlocked", false);

		// SetGlyph saves this as an int through PlayerPrefs; it defaults to None when nothing was
		// saved.
		activeGlyph = (Glyph)Save.ArrangeInt("activeGlyph", (int)Glyph.None);
	}

	/// <summary>
	/// A single press either buys or equips, never both, so a glyph that has just been bought stays
	/// unequipped until the next press. Example with price 9000: currency 10000 unlocks it, leaves
	/// 1000 and returns true, while currency 8000 only plays the unavailable sound and returns
	/// false. The result is the new unlock flag, which the caller stores and saves, because setting
	/// the parameter here does not change the field.
	/// </summary>
	bool SetGlyph(bool isGlyphUnlocked, int glyphPrice, Glyph _glyph)
	{
		if (!isGlyphUnlocked)
		{
			if (StartupSetup.Instance.currency >= glyphPrice)
			{
				isGlyphUnlocked = true;
				StartupSetup.Instance.ModifyCurreny(-glyphPrice);
				// Currency is written straight after the deduction, so the purchase is saved
				// together with the unlock.
				PlayerPrefs.SetInt("currency", StartupSetup.Instance.currency);
				SoundManager.Instance.PlayMenuUpgrade();
			}
			else
			{
				SoundManager.Instance.PlayUnavailableSomething();
			}
		}
		else
		{
			activeGlyph = _glyph;

			PlayerPrefs.SetInt("activeGlyph", (int)activeGlyph);
			SoundManager.Instance.PlayBtnClick();
		}

		return isGlyphUnlocked;
	}

	public void GlyphMenuActive()
	{
		SetGlyphMenuItem(Glyph.Lucky, luckyPrice, isLuckyUnlocked);
		SetGlyphMenuItem(Glyph.Flamboyant, flamboyantPrice, isFlamboyantUnlocked);
		SetGlyphMenuItem(Glyph.BountyHunter, bountyHunterPrice, isBountyHunterUnlocked);
		SetGlyphMenuItem(Glyph.ComboFiend, comboFiendPrice, isComboFiendUnlocked);
		SetGlyphMenuItem(Glyph.Chronos, chronosPrice, isChronosUnlocked);
		SetGlyphMenuItem(Glyph.Fortuna, fortunaPrice, isFortunaUnlocked);
	}

	/// <summary>
	/// Changes the passed Image in place and returns it. With None, or any value outside the
	/// switch, the image keeps its current sprite and color. The RGB triples are the same ones
	/// SetGlyphMenuItem uses for each glyph.
	/// </summary>
	public Image GetGlyphImage(Image glyphImg)
	{
		if (activeGlyph != Glyph.None)
		{
			switch (activeGlyph)
			{
				case Glyph.Lucky:
					glyphImg.sprite = luckySpr;
					glyphImg.color = Color255(108, 188, 115);
					break;
				case Glyph.Flamboyant:
					glyphImg.sprite = flamboyantSpr;
					glyphImg.color = Color255(172, 112, 193);
					break;
				case Glyph.BountyHunter:
					glyphImg.sprite = bountyHunterSpr;
					glyphImg.color = Color255(161, 163, 93);
					break;
				case Glyph.ComboFiend:
					glyphImg.sprite = comboFiendSpr;
					glyphImg.color = Color255(79, 56, 171);
					break;
				case Glyph.Chronos:
					glyphImg.sprite = chronosSpr;
					glyphImg.color = Color255(101, 177, 255);
					break;
				case Glyph.Fortuna:
					glyphImg.sprite = fortunaSpr;
					glyphImg.color = Color255(133, 36, 36);
					break;
			}
		}
		return glyphImg;
	}

	/// <summary>
	/// Fills one menu entry by child position. GetComponentsInChildren returns components in
	/// hierarchy order, and the code treats Text 0 as name and price, Text 1 as description, Text 2
	/// as status and Image 1 as the tinted icon. Reordering the children of a menu object therefore
	/// changes what gets written where.
	/// </summary>
	void SetGlyphMenuItem(Glyph glyph, int glyphPrice, bool isGlyphUnlocked)
	{
		string glyphName = string.Empty;
		string glyphDescription = string.Empty;
		Text[] glyphTexts = new Text[1];
		Image[] glyphImages = new Image[1];
		Color glyphColor = Color.white;

		switch (glyph)
		{
			case Glyph.Lucky:
				glyphTexts = lucky.GetComponentsInChildren<Text>();
				glyphImages = lucky.GetComponentsInChildren<Image>();

				glyphName = SetLanguage("Fortunate", "Şanslı");
				glyphDescription = SetLanguage("Increases combo multiplier by <color='#FF5050FF'>2</color> with <color='#FF5050FF'>" + luckyChance + "%" + "</color> chance", "<color='#FF5050FF'>%" + luckyChance + "</color> şansla kombo çarpanını <color='#FF5050FF'>2</color> arttırır");
				glyphColor = Color255(108, 188, 115);
				break;
			case Glyph.Flamboyant:
				glyphTexts = flamboyant.GetComponentsInChildren<Text>();
				glyphImages = flamboyant.GetComponentsInChildren<Image>();

				glyphName = SetLanguage("Glorius", "Gösterişli");
				glyphDescription = SetLanguage("Gives <color='#FF5050FF'>" + flamboyantBonus + "</color> score on advancing next wave", "Bir sonraki seviyeye geçildiğinde <color='#FF5050FF'>" + flamboyantBonus + "</color> skor verir");
				glyphColor = Color255(172, 112, 193);
				break;
			case Glyph.BountyHunter:
				glyphTexts = bountyHunter.GetComponentsInChildren<Text>();
				glyphImages = bountyHunter.GetComponentsInChildren<Image>();

				glyphName = SetLanguage("Bounty Hunter", "Ödül Avcısı");
				glyphDescription = SetLanguage("Gives <color='#FF5050FF'>" + bountyHunterBonus + "</color> coins on every <color='#FF5050FF'>" + bountyHunterScoreLimitStart + "</color> score achieved", "Her <color='#FF5050FF'>" + bountyHunterScoreLimitStart + "</color> skorda <color='#FF5050FF'>" + bountyHunterBonus + "</color> para verir");
				glyphColor = Color255(161, 163, 93);
				break;
			case Glyph.ComboFiend:
				glyphTexts = comboFiend.GetComponentsInChildren<Text>();
				glyphImages = comboFiend.GetComponentsInChildren<Image>();

				glyphName = SetLanguage("Combo Expert", "Kombo Uzmanı");
				glyphDescription = SetLanguage("After reaching Rank 3, gain <color='#FF5050FF'>double</color> coins from passing obstacles", "Rütbe 3'e erişildikten sonra geçilen her engel <color='#FF5050FF'>iki katı</color> para verir");
				glyphColor = Color255(79, 56, 171);
				break;
			case Glyph.Chronos:
				glyphTexts = chronos.GetComponentsInChildren<Text>();
				glyphImages = chronos.GetComponentsInChildren<Image>();

				glyphName = SetLanguage("Chronos", "Kronos");
				glyphDescription = SetLanguage("Passing obstacles has <color='#FF5050FF'>" + chronosChance + "%" + "</color> chance to give mini slow-time effect", "Her engel geçildiğinde <color='#FF5050FF'>%" + chronosChance + "</color> şansla zamanı yavaşlatır");
				glyphColor = Color255(101, 177, 255);
				break;
			case Glyph.Fortuna:
				glyphTexts = fortuna.GetComponentsInChildren<Text>();
				glyphImages = fortuna.GetComponentsInChildren<Image>();

				glyphName = SetLanguage("Opportunist", "Fırsatçı");
				glyphDescription = SetLanguage("After combo is maxed, increases bonus drop chance up to <color='#FF5050FF'>" + maxAttainableFortuneBonus + "%" + "</color>", "Maksimum kombodayken bonus düşme oranını <color='#FF5050FF'>%" + maxAttainableFortuneBonus + "'a</color> kadar arttırır");
				glyphColor = Color255(133, 36, 36);
				break;
		}

		glyphTexts[1].text = glyphDescription;

		if (isGlyphUnlocked)
		{
			glyphTexts[0].text = glyphName;

			if (activeGlyph == glyph)
			{
				glyphImages[1].color = glyphColor;
				glyphTexts[2].text = SetLanguage("ACTIVE", "AKTİF");
				glyphTexts[2].color = Color255(101, 177, 255);
			}
			else
			{
				glyphImages[1].color = Color.white;
				glyphTexts[2].text = SetLanguage("INACTIVE", "İNAKTİF");
				glyphTexts[2].color = Color255(112, 112, 113);
			}
		}
		else
		{
			// This is the same comparison SetGlyph uses, so the price shows in colorGreen exactly
			// when a press would buy; for example, currency 9000 against price 9000 is enough.
			if (StartupSetup.Instance.currency >= glyphPrice)
			{
				glyphTexts[0].text = glyphName + colorGreen + "(" + glyphPrice + ")</color>";
			}
			else
			{
				glyphTexts[0].text = glyphName + colorRed + "(" + glyphPrice + ")</color>";
			}

			glyphTexts[2].text = SetLanguage("LOCKED", "KİLİTLİ");
			glyphTexts[2].color = Color255(133, 36, 36);
		}
	}

	/// <summary>
	/// Returns an empty string when the current language is neither En nor Tr.
	/// </summary>
	string SetLanguage(string en, string tr)
	{
		string newLang = string.Empty;

		if (GUIManager.Instance.currentLang == GUIManager.Lang.En)
		{
			newLang = en;
		}
		else if (GUIManager.Instance.currentLang == GUIManager.Lang.Tr)
		{
			newLang = tr;
		}

		return newLang;
	}

	/// <summary>
	/// Takes channels in the 0–255 range and divides each by 255 for Unity's 0–1 Color; for
	/// example, 108 becomes about 0.42 and the default alpha of 255 becomes 1.
	/// </summary>
	Color Color255(float r, float g, float b, float a = 255)
	{
		r /= 255;
		g /= 255;
		b /= 255;
		a /= 255;

		Color color = new Color(r, g, b, a);
		return color;
	}

	/// <summary>
	/// Runs after every glyph button press, so once all six flags are true, each later press
	/// repeats the achievement call and the save.
	/// </summary>
	void IsAllGlyphsUnlocked()
	{
		if (isLuckyUnlocked && isFlamboyantUnlocked && isBountyHunterUnlocked && isComboFiendUnlocked && isChronosUnlocked && isFortunaUnlocked)
		{
			GPGSSettings.Instance.UnlockAchievement(Achievements.runeForger);
			isRuneForgerAchievementUnlocked = true;
			Save.SetBool("isRuneForgerAchievementUnlocked", isRuneForgerAchievementUnlocked);
		}
	}

	public void ButtonLucky()
	{
		// Only a true result is saved, so these handlers never clear an unlock flag in save data.
		isLuckyUnlocked = SetGlyph(isLuckyUnlocked, luckyPrice, Glyph.Lucky);
		if (isLuckyUnlocked) { Save.SetBool("isLuckyUnlocked", true); }

		IsAllGlyphsUnlocked();
		GlyphMenuActive();
	}
	public void ButtonFlamboyant()
	{
		isFlamboyantUnlocked = SetGlyph(isFlamboyantUnlocked, flamboyantPrice, Glyph.Flamboyant);
		if (isFlamboyantUnlocked) { Save.SetBool("isFlamboyantUnlocked", true); }

		IsAllGlyphsUnlocked();
		GlyphMenuActive();
	}
	public void ButtonBountyHunter()
	{
		isBountyHunterUnlocked = SetGlyph(isBountyHunterUnlocked, bountyHunterPrice, Glyph.BountyHunter);
		if (isBountyHunterUnlocked) { Save.SetBool("isBountyHunterUnlocked", true); }

		IsAllGlyphsUnlocked();
		GlyphMenuActive();
	}
	public void ButtonComboFiend()
	{
		isComboFiendUnlocked = SetGlyph(isComboFiendUnlocked, comboFiendPrice, Glyph.ComboFiend);
		if (isComboFiendUnlocked) { Save.SetBool("isComboFiendUnlocked", true); }

		IsAllGlyphsUnlocked();
		GlyphMenuActive();
	}
	public void ButtonChronos()
	{
		isChronosUnlocked = SetGlyph(isChronosUnlocked, chronosPrice, Glyph.Chronos);
		if (isChronosUnlocked) { Save.SetBool("isChronosUnlocked", true); }

		IsAllGlyphsUnlocked();
		GlyphMenuActive();
	}
	public void ButtonFortuna()
	{
		isFortunaUnlocked = SetGlyph(isFortunaUnlocked, fortunaPrice, Glyph.Fortuna);
		if (isFortunaUnlocked) { Save.SetBool("isFortunaUnlocked", true); }

		IsAllGlyphsUnlocked();
		GlyphMenuActive();
	}

	public bool LuckyRoll()
	{
		bool isLucky = false;

		if (IsGlyphActive(Glyph.Lucky))
		{
			// Random.Range with int arguments excludes the upper bound, so the roll is 1–100.
			// A chance of 25 passes on 1–25, which is 25 out of 100.
			if (Random.Range(1, 101) <= luckyChance)
			{
				isLucky = true;
			}
		}

		return isLucky;
	}

	public void FlamboyantBonus()
	{
		if (IsGlyphActive(Glyph.Flamboyant))
		{
			StartupSetup.Instance.score += flamboyantBonus;
		}
	}

	public int ComboFiendBonus()
	{
		int fiendBonus = 1;

		// Wave Three and later is the condition checked here; the menu text calls this "Rank 3".
		if (IsGlyphActive(Glyph.ComboFiend) && StartupSetup.Instance.wave > StartupSetup.Wave.Two)
		{
			fiendBonus = 2;
		}
		return fiendBonus;
	}

	/// <summary>
	/// Pays at most once per call. Example: with the limit at 250, a score of 600 pays 70 coins and
	/// moves the limit to 500. The next call with 600 pays again and moves it to 750, so the limit
	/// catches up one step per call.
	/// </summary>
	public void BountyHunterBonus()
	{
		if (IsGlyphActive(Glyph.BountyHunter))
		{
			if (StartupSetup.Instance.score >= bountyHunterScoreLimit)
			{
				SoundManager.Instance.PlayPointCollect();
				StartupSetup.Instance.ModifyCurreny(bountyHunterBonus);
				bountyHunterScoreLimit += bountyHunterScoreLimitStart;
			}
		}
	}

	public bool ChronosBonus()
	{
		bool toSettle = false;

		if (IsGlyphActive(Glyph.Chronos))
		{
			// Same exclusive range as LuckyRoll: a chance of 10 passes on 1–10.
			if (Random.Range(1, 101) <= chronosChance)
			{
				toSettle = true;
			}
		}
		return toSettle;
	}

	/// <summary>
	/// Returns the current value and then raises it for the next call, so successive calls give
	/// 0.5, 1.0, 1.5, 2.0, 2.5 and then 2.5 again, since 2.5 is no longer below the cap. While
	/// another glyph is active it returns 0 and leaves the value unchanged.
	/// </summary>
	public float FortunaBonus()
	{
		float bonus = 0f;

		if (IsGlyphActive(Glyph.Fortuna))
		{
			bonus = fortunaBonus;

			if (fortunaBonus < maxAttainableFortuneBonus)
			{
				fortunaBonus += baseFortunaBonus;
			}
		}
		return bonus;
	}

	public void ResetFortunaBonus()
	{
		// Back to the base value used at startup, so the first call after this returns 0.5 and
		// the values then climb 0.5 at a time up to 2.5.
		fortunaBonus = baseFortunaBonus;
	}

	bool IsGlyphActive(Glyph _glyph)
	{
		bool isGlyphActive = false;

		if (_glyph == activeGlyph) { isGlyphActive = true; }

		return isGlyphActive;
	}

	string Log(bool glyphStatus)
	{
		string toLog = glyphStatus ? "Bought" : "Locked";
		return toLog;
	}

	/// <summary>
	/// Returns the English display name for activeGlyph; None, or any value outside the listed
	/// cases, gives "None".
	/// </summary>
	string GetActiveGlyph()
	{
		string toLog = string.Empty;

		switch (activeGlyph)
		{
			case Glyph.Lucky:
				toLog = "Fortunate";
				break;
			case Glyph.Flamboyant:
				toLog = "Glorius";
				break;
			case Glyph.BountyHunter:
				toLog = "Bounty Hunter";
				break;
			case Glyph.ComboFiend:
				toLog = "Combo Fiend";
				break;
			case Glyph.Chronos:
				toLog = "Chronos";
				break;
			case Glyph.Fortuna:
				toLog = "Opportunist";
				break;
			default:
				toLog = "None";
				break;
		}
		return toLog;
	}

	/// <summary>
	/// Resets only per-run state; unlocks, currency and the equipped glyph stay as they are.
	/// </summary>
	public void CharacterDied()
	{
		bountyHunterScoreLimit = bountyHunterScoreLimitStart;
		ResetFortunaBonus();
	}
}
