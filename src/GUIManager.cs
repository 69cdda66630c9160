using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hub of the menus: loads the saved progress, starts a run and brings the game back to the
/// main menu after a death, shows ranks and titles and holds the settings the other scripts read.
/// </summary>
public class GUIManager : MonoBehaviour {

	private static GUIManager instance;

	public enum Lang {
		En,
		Tr
	}
	public Lang currentLang;

	public bool isSoundsEnabled;
	public bool isIndicatorsEnabled;
	public bool isUpgradeMenuOn;
	public bool isSettingsMenuOn;
	// Set by the rank clip's FadeOutWord event; Update then fades the rank word and title out.
	public bool hideRank;

	public Text scoreText;
	public Text currencyText;
	public Image IndicatorHor;
	public Image IndicatorVer;

	//menu panels
	public GameObject mainMenu;
	public GameObject upgradeMenu;
	public GameObject settingsMenu;
	public GameObject spiritMenu;

	//rank popup and title, each a Text with an Animator whose "isActivated" DisableRankAnim clears
	public Text rankText;
	public Text titleText;
	public Text adsInfoText;
	public Text gpgButtonText;

	private ObstacleBehaviour obsBehScript;
	private float menuObstacleLinesStart;
	// The highest rank shown in this run, -1 before any.
	private int rankIndex = -1;

	private GUIManager() {
	}

	public static GUIManager Instance {
		get {
			if(instance==null){
				instance = FindObjectOfType(typeof(GUIManager)) as GUIManager;
			}
			return instance;
		}
	}

	void Awake () {
		currentLang = (Lang)Save.ArrangeInt("currentLang");
		isSoundsEnabled = Save.ArrangeBool("isSoundsEnabled", true);
		isIndicatorsEnabled = Save.ArrangeBool("isIndicatorsEnabled", false);
		// Every script saves "currency"; it is read back only here, before any Start shows it.
		StartupSetup.Instance.currency = Save.ArrangeInt("currency");
		StartupSetup.Instance.hScore = Save.ArrangeInt("hScore");
		StartupSetup.Instance.hRank = Save.ArrangeInt("hRank");
	}

	void Start () {
		obsBehScript = StartupSetup.Instance.player.GetComponent<ObstacleBehaviour>();
		menuObstacleLinesStart = StartupSetup.Instance.startingPointOfObstacleLines;
		IndicatorHor.enabled = isIndicatorsEnabled;
		IndicatorVer.enabled = isIndicatorsEnabled;
	}

	void Update () {
		if(hideRank){
			rankText.color = Color.Lerp(rankText.color, new Color(rankText.color.r, rankText.color.g, rankText.color.b, 0f), Time.deltaTime * 2f);
			titleText.color = Color.Lerp(titleText.color, new Color(titleText.color.r, titleText.color.g, titleText.color.b, 0f), Time.deltaTime * 2f);
		}
	}

	public void ButtonPlay () {
		if(!StartupSetup.Instance.IsInMenu()){
			return;
		}
		SoundManager.Instance.PlayBtnPlay();
		mainMenu.SetActive(false);
		// A menu pass may still be closing a line; it must not close the run's line after the reset.
		obsBehScript.StopAllCoroutines();
		// Playing must be set before the reset, so the lines take the play colours and not the menu's.
		StartupSetup.Instance.currentGameState = StartupSetup.GameState.Playing;
		StartupSetup.Instance.ResetTheGame(true);
		StartupSetup.Instance.score = 0;
		obsBehScript.EnablePlayer();
		// The player still wears a menu colour.
		StartCoroutine(StartupSetup.Instance.AssignNewColorToPlayer());
		if(StartupSetup.Instance.tutorialEnabled){
			obsBehScript.PauseTutorial("tutorial_start");
		}
		else{
			obsBehScript.EnablePlayingButtons(true);
		}
	}

	public void CharacterDied () {
		obsBehScript.DisablePlayer();
		StartupSetup.Instance.navButtonsScript.FinishDash();
		if(StartupSetup.Instance.score > StartupSetup.Instance.hScore){
			StartupSetup.Instance.hScore = StartupSetup.Instance.score;
			PlayerPrefs.SetInt("hScore", StartupSetup.Instance.hScore);
			SoundManager.Instance.PlayHighScoreAchieved();
			GPGSSettings.Instance.PushHighScore(StartupSetup.Instance.hScore);
		}
		PlayerPrefs.SetInt("currency", StartupSetup.Instance.currency);
		// Before the reset, because its rule reads the wave reached.
		AdManager.Instance.RequestAd();
		SpiritManager.Instance.UnlockMrRobotAchievement();
		StartCoroutine(BackToMainMenu());
	}

	/// <summary>
	/// Everything runs in one frame, so no debuff state of the last run is read after the reset.
	/// </summary>
	IEnumerator BackToMainMenu () {
		yield return new WaitForSeconds(1.5f);
		StartupSetup.Instance.currentGameState = StartupSetup.GameState.MainMenu;
		// ResetTheGame(true) moved the lines' start ahead of the screen; the menu starts from the scene's value.
		StartupSetup.Instance.startingPointOfObstacleLines = menuObstacleLinesStart;
		StartupSetup.Instance.ResetTheGame();
		obsBehScript.DoDeathStuff();
		obsBehScript.isDead = false;
		obsBehScript.EnablePlayer();
		obsBehScript.EnablePlayingButtons(false);
		SpiritManager.Instance.CharacterResurrect();
		StartupSetup.Instance.navButtonsScript.ResetPos();
		obsBehScript.syncBgWithScreen.BgBlocksReset();
		StartupSetup.Instance.score = 0;
		rankIndex = -1;
		mainMenu.SetActive(true);
		StartCoroutine(StartupSetup.Instance.AssignNewColorToPlayer());
		StartupSetup.Instance.GameStateTransitionFinish();
	}

	public int RankIndex () {
		return rankIndex;
	}

	/// <summary>
	/// Shows a rank once per run. Regular ranks above the best one become the new best; challenge
	/// ranks are only shown, since hRank gates the Fiend skins and the wave bar.
	/// </summary>
	public void ShowRank (int _rankIndex, bool isChallenge) {
		if(_rankIndex > rankIndex){
			rankIndex = _rankIndex;
			ShowWord(rankText, SetLanguage("Rank ", "Rütbe ") + (_rankIndex + 1));
			SoundManager.Instance.PlayRankUnlocked();
			if(!isChallenge && _rankIndex + 1 > StartupSetup.Instance.hRank){
				StartupSetup.Instance.hRank = _rankIndex + 1;
				PlayerPrefs.SetInt("hRank", StartupSetup.Instance.hRank);
			}
		}
	}

	public void ShowTitle (int titleIndex) {
		ShowWord(titleText, SetLanguage("Title ", "Ünvan ") + titleIndex);
	}

	void ShowWord (Text word, string text) {
		word.text = text;
		word.color = new Color(word.color.r, word.color.g, word.color.b, 1f);
		word.GetComponent<Animator>().SetBool("isActivated", true);
		hideRank = false;
	}

	public void UpdateAdsInfoText () {
		if(AdManager.Instance.showAds){
			adsInfoText.text = SetLanguage("Any coin pack removes the ads.", "Herhangi bir para paketi reklamları kaldırır.");
		}
		else{
			adsInfoText.text = SetLanguage("Ads are removed.", "Reklamlar kaldırıldı.");
		}
	}

	public void SetGPGButton () {
		if(GPGSSettings.Instance.isAuthenticated){
			gpgButtonText.text = SetLanguage("Signed in", "Giriş yapıldı");
		}
		else{
			gpgButtonText.text = SetLanguage("Sign in", "Giriş yap");
		}
	}

	/// <summary>
	/// The upgrade menu is the store: it holds the upgrades, the glyphs and the coin packs.
	/// </summary>
	public void ButtonUpgrade () {
		upgradeMenu.SetActive(true);
		isUpgradeMenuOn = true;
		SoundManager.Instance.PlayBtnClick();
		GlyphManager.Instance.GlyphMenuActive();
		UpdateAdsInfoText();
	}

	public void ButtonUpgradeBack () {
		upgradeMenu.SetActive(false);
		isUpgradeMenuOn = false;
		SoundManager.Instance.PlayBtnClick();
	}

	public void ButtonSettings () {
		settingsMenu.SetActive(true);
		isSettingsMenuOn = true;
		SoundManager.Instance.PlayBtnClick();
	}

	public void ButtonSettingsBack () {
		settingsMenu.SetActive(false);
		isSettingsMenuOn = false;
		SoundManager.Instance.PlayBtnClick();
	}

	public void ButtonSounds () {
		isSoundsEnabled = !isSoundsEnabled;
		Save.SetBool("isSoundsEnabled", isSoundsEnabled);
	}

	public void ButtonLanguage () {
		currentLang = currentLang == Lang.En ? Lang.Tr : Lang.En;
		PlayerPrefs.SetInt("currentLang", (int)currentLang);
		SetGPGButton();
		UpdateAdsInfoText();
	}

	public void ButtonIndicators () {
		isIndicatorsEnabled = !isIndicatorsEnabled;
		Save.SetBool("isIndicatorsEnabled", isIndicatorsEnabled);
		IndicatorHor.enabled = isIndicatorsEnabled;
		IndicatorVer.enabled = isIndicatorsEnabled;
	}

	/// <summary>
	/// Returns an empty string for any language other than En or Tr.
	/// </summary>
	string SetLanguage (string en, string tr) {
		string newLang = string.Empty;
		if(currentLang == Lang.En){
			newLang = en;
		}
		else if(currentLang == Lang.Tr){
			newLang = tr;
		}
		return newLang;
	}
}
