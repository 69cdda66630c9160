/*
 * Runs the per-obstacle game loop for the player sprite and drives the string-keyed tutorial. When
 * the player enters an obstacle, OnTriggerEnter2D compares the player colour with the obstacle
 * colour and dash state. A mismatch kills the player, or retries the tutorial step; a match
 * updates combo, chain, currency, score, wave countdown, ranks and bonus drops, takes a new colour
 * from the next line and starts CloseObstacles. While the player rests on a road, OnTriggerStay2D
 * raycasts upward to highlight the coming obstacle, and OnTriggerExit2D closes that highlight.
 * Update eases the shown score, currency, background and bonus effects toward their targets. Run
 * state such as speed, score, wave and currency lives in StartupSetup.Instance, and the Upgrade
 * methods write values that Start loads back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ObstacleBehaviour : MonoBehaviour
{

	/// <summary>
	/// Highlight objects indexed by curRoadIndex in OnTriggerStay2D, CloseObstacleSelection and
	/// OnTriggerExit2D; WhenDied parks each one at y -20.
	/// </summary>
	public GameObject[] obstacleSelections = new GameObject[5];
	//localde 5 tane olmali
	SpriteRenderer playerSpriteRenderer;
	/// <summary>
	/// Set only by AdjustIndexOfCurrentRoad, from the road collider the player currently touches.
	/// </summary>
	Transform curRoadTransform;
	float curAlphaValue;
	/// <summary>
	/// Lane index of the player. It selects the highlight, the SeekNDestroyMode window and the lane
	/// CloseObstacles starts from.
	/// </summary>
	int curRoadIndex;
	/// <summary>
	/// Road transforms are matched to colliders by name, so names should be unique; the matching
	/// array position becomes curRoadIndex.
	/// </summary>
	public Transform[] roads = new Transform[9];
	public Text txtCombo;
	public NavigationButtons navButtonsScript;
	public LayerMask layerMaskForObstacles;
	public LayerMask layerMaskForObstacleLines;
	public SpriteRenderer selectionSpr;
	public Animator selectionAnim;
	/// <summary>
	/// Captured in Start; Update multiplies it by the wave speed, or by 2.5 in the tutorial, so the
	/// selection animation keeps pace with the game.
	/// </summary>
	float initialAnimSpeed;

	public GameObject[] bonuses = new GameObject[2];
	/// <summary>
	/// Particles emitted per pass at max combo; grows by one per such pass up to 60 and returns to
	/// 1 when the combo breaks.
	/// </summary>
	int comboParticleCount = 1;

	/// <summary>
	/// Last upward hit against the obstacle layer, taken in OnTriggerStay2D when a new obstacle is
	/// highlighted.
	/// </summary>
	RaycastHit2D ray;

	public SpriteRenderer[] deathWallIndicators = new SpriteRenderer[5];
	/// <summary>
	/// Next coin child to reuse. It starts at 1 because GetComponentsInChildren also returns the
	/// parent at index 0, and it wraps from 67 back to 1.
	/// </summary>
	int bonusPtsIndex = 1;
	/// <summary>
	/// True once OnTriggerStay2D has highlighted the coming obstacle. Clearing it on a pass or a
	/// road exit lets the next stay callback pick the next one.
	/// </summary>
	bool isNextObsFound;
	/// <summary>
	/// Set when countToNextWave reaches 1; the next pass then sets isLastObsPassed, runs the
	/// wave-up block and clears both flags.
	/// </summary>
	bool isLastObsLeftBeforeWave;
	bool isLastObsPassed;
	public bool isDead;
	public Animator comboTextAnim;
	public ForwardObstacles forwardObstScript;
	int comboCount;
	public bool isBonusActive;
	public bool isInvulActive;
	public EqualizeWithScreen syncBgWithScreen;
	/// <summary>
	/// Obstacles still covered by invulnerability: 5 on pickup, minus one per pass.
	/// </summary>
	int invulCount;
	/// <summary>
	/// Marks that invulCount was just decremented, so the end-of-invulnerability block runs once,
	/// on the pass that brings the count to 0.
	/// </summary>
	bool invulJustFinished;
	List<int> curObsIndexes = new List<int>();
	/// <summary>
	/// Lets the max-combo sound play once until the combo breaks.
	/// </summary>
	bool x10FirstTime = true;
	float bottomOfScreen;

	/// <summary>
	/// These defaults are replaced in Start by saved values and raised or lowered by the Upgrade
	/// methods.
	/// </summary>
	int maxComboCount = 10;
	int invulCashDropAmount = 10;
	float slowMoDuration = 3.5f;
	int bonusDropChance = 10;
	/// <summary>
	/// Passes at max combo needed for the 150-coin combo master reward.
	/// </summary>
	int maxComboMaster = 55;

	/// <summary>
	/// Score as currently displayed; IntLerp counts it up toward StartupSetup.Instance.score.
	/// </summary>
	int showingScore;

	/// <summary>
	/// Timestamps that throttle IntLerp, LineerTimeDrop and IntLerp2 to one step per interval.
	/// </summary>
	float lastScoreStepTime;
	float lastSlowTimeDropTime;
	float lastCurrencyStepTime;
	public ParticleSystem deathEffect;
	public ParticleSystem comboEffect;
	public SpriteRenderer slowTimeEffect;
	/// <summary>
	/// Remaining slow-time fraction, from 1 down to 0, also used as the width of the slow-time bar.
	/// </summary>
	float slowTimeFillAmount;

	/// <summary>
	/// -1 means no indicator is fading. Otherwise it is the highest index Update fades out, raised
	/// by one per obstacle passed while invulnerable and capped at 4.
	/// </summary>
	int deathWallIndicatorIndex = -1;

	public Image deathWallIndicator;

	/// <summary>
	/// Decremented each time a death wall is dashed through; reset to 0 in DoDeathStuff.
	/// </summary>
	public int curDeathWallCount;

	/// <summary>
	/// Forces OnTriggerStay2D to reselect even though isNextObsFound is set; raised after an
	/// invulnerability pickup recolours the lines.
	/// </summary>
	bool changeObsSelection = false;

	public GameObject bonusPointsGameObject;
	/// <summary>
	/// Filled in Start from bonusPointsGameObject; index 0 is the parent itself, so loops over
	/// coins start at 1.
	/// </summary>
	Transform[] bonusPoints;

	/// <summary>
	/// True only during the pass that ends invulnerability. That pass neither breaks nor raises the
	/// combo but still pays currency; it is cleared at the end of the pass.
	/// </summary>
	bool lastInvulObstaclePassed = false;

	/// <summary>
	/// False while invulnerable, so no dash is re-armed after each pass.
	/// </summary>
	bool isDashable = true;

	public LayerMask layerMaskForDeathWall;

	/// <summary>
	/// Death wall Animation opened by OnTriggerStay2D; closed and nulled on the next pass or road
	/// exit so it is closed only once.
	/// </summary>
	Animation curDeathWallAnim;

	/// <summary>
	/// Outward cursors used by successive CloseObstacles calls.
	/// </summary>
	int leftIndex = 0, rightIndex = 0;

	public Text deneme;

	enum Anchors { Center, BottomMid, }

	public string curTutStatus;
	public GameObject tutorialIndicator;
	public Transform screen;
	public Color curBgColor;
	public Color deathBgColor;

	public Button btnTutContinue;
	public GameObject tutorialWindow;
	public GameObject bigTutRibbon;

	/// <summary>
	/// Counts down once per pass at max combo. When combo master is unlocked and it reaches 0, it
	/// pays 150 coins and refills from maxComboMaster.
	/// </summary>
	int comboMasterCount;
	/// <summary>
	/// Makes the controls_practice step fire only once after the player reaches the correct lane.
	/// </summary>
	bool controlsPracticeInfo = true;
	/// <summary>
	/// Target colour for LerpColors while invulnerable; a new one is drawn on every pass during
	/// invulnerability.
	/// </summary>
	Color toBeLerped = new Color(0.34f, 0.85f, 0.35f, 1f);

	/// <summary>
	/// Percent chance, compared with Random.Range(0, 100), of showing shamrockIndicator over the
	/// lane matching the new colour; each upgrade adds 1.5.
	/// </summary>
	float shamrockRedemption = 0.0f;
	bool isComboMasterUnlocked = false;
	public GameObject shamrockIndicator;

	bool isShamrockUnlocked = false;

	/// <summary>
	/// Sprite of the currently highlighted obstacle. The exit handler, ShowCorrectObstacle,
	/// IndicateAllObstacles and the tutorial dash check in Update read it.
	/// </summary>
	SpriteRenderer globalNextObstacleSpr;

	/// <summary>
	/// Tutorial-only flags recording that the demonstrated bonus was picked up; FailedTutorial
	/// clears them.
	/// </summary>
	bool isInvulTaken;
	bool isSlowTaken;
	int showingCurrency;
	Color currencyDefaultColor = new Color(0.556f, 0.52f, 0.37f);

	public WaveBarScript waveBar;

	/// <summary>
	/// Per-run flags so each title is shown once; WhenDied clears them.
	/// </summary>
	bool rank1TitleShowed;
	bool rank2TitleShowed;
	bool rank3TitleShowed;
	bool rank4TitleShowed;
	bool rank5TitleShowed;
	public GameObject dwPlayerEffect;

	/// <summary>
	/// Score thresholds for ranks 1 to 5. CheckTitleShow also uses the midpoints between them for
	/// titles.
	/// </summary>
	[HideInInspector]
	public int rank1Bracket = 255;
	[HideInInspector]
	public int rank2Bracket = 555;
	[HideInInspector]
	public int rank3Bracket = 955;
	[HideInInspector]
	public int rank4Bracket = 1655;
	[HideInInspector]
	public int rank5Bracket = 2655;

	/// <summary>
	/// Extra percentage points added to bonusDropChance; set from GlyphManager at max combo and
	/// zeroed when the combo breaks or on death.
	/// </summary>
	public float fortunaBonus;

	public Text chainText;
	Transform chainTextTransform;

	public Text comboMasterText;
	public Image comboMasterImg;
	public Image glyphImage;

	public Animator coinIconAnimator;

	Animator chainAnimator;

	/// <summary>
	/// Passes in a row that counted as dashed or invulnerable; 50, 100 and 200 unlock achievements.
	/// </summary>
	int chain = 0;

	/// <summary>
	/// Playing buttons; the tutorial steps use index 0 as left, 1 as right and 2 as dash.
	/// </summary>
	public GameObject[] controls = new GameObject[3];

	/// <summary>
	/// Where the chain text sits; Update pins it there each frame while playing.
	/// </summary>
	Vector3 lastPassedObstaclePos;

	/// <summary>
	/// The nine lane sprites of the last passed line and their colours before closing. Update eases
	/// them back to these colours, undoing the white dash tint.
	/// </summary>
	SpriteRenderer[] passedObstacleSprs = new SpriteRenderer[9];

	Color[] passedOldColors = new Color[9];

	/// <summary>
	/// Stays false until the first pass of a run; dying while false unlocks an achievement.
	/// </summary>
	bool firstObstaclePassed = false;

	bool isRank1Unlocked = false;
	bool isRank2Unlocked = false;
	bool isRank3Unlocked = false;
	bool isRank4Unlocked = false;
	bool isRank5Unlocked = false;

	/// <summary>
	/// Per-run guards so each rank achievement unlock is requested once; reset in WhenDied.
	/// </summary>
	bool kingMeUnlocked = false;
	bool pseudoColoredUnlocked = false;
	bool justGotSeriousUnlocked = false;
	bool bazingaUnlocked = false;
	bool easyPeasyUnlocked = false;

	/// <summary>
	/// Passes counted outside the menu; reported as an achievement increment on death, then zeroed.
	/// </summary>
	int obstaclePassedPerGame = 0;

	public Image tutorialShader;
	public bool isTutorialPlayed = false;

	public Animator comboMasterAnimator = null;
	Transform myTransform;
	/// <summary>
	/// Coins left in the current drop chain, so ContinueToDropCoins can resume it.
	/// </summary>
	int droppingCoinCount =  0;
	/// <summary>
	/// Index, among the next line's sprites, of the sprite whose colour equals the player colour;
	/// set by ShowCorrectObstacle.
	/// </summary>
	int correctObstacleIndex;

	bool isTutorialDashShown = false;

	Color obstacleLerpColor;
	SpriteRenderer obstacleLerpedSpr;

	/// <summary>
	/// After 1.5 s, resets the game through StartupSetup and raises the selection animator flag
	/// again.
	/// </summary>
	IEnumerator InitiateReset ()
	{
		yield return new WaitForSeconds (1.5f);
		StartupSetup.Instance.ResetToInitialGame (false);
		isLastObsPassed = false;
		StartCoroutine (ActivatedSelectionAnim ());
	}

	/// <summary>
	/// Waits until the end of the frame, then counts one obstacle off the wave countdown and clears
	/// the last-obstacle flag.
	/// </summary>
	IEnumerator IniitiateWaveChange ()
	{
		yield return new WaitForEndOfFrame ();
		StartupSetup.Instance.DecreaseNextWaveCount ();
		isLastObsLeftBeforeWave = false;
	}

	/// <summary>
	/// Parks both bonus pickups and clears invulnerability. Slow time has its own reset in
	/// DeactivateSlowTime.
	/// </summary>
	void DisableBonusEffects ()
	{

		ResetBonus (bonuses [0]);
		ResetBonus (bonuses [1]);

		isBonusActive = false;
		isInvulActive = false;
		invulCount = 0;
	}

	/// <summary>
	/// Linear name match. If no road matches, curRoadIndex keeps its old value; if names repeat,
	/// the last match wins.
	/// </summary>
	void AdjustIndexOfCurrentRoad (Collider2D col)
	{
		curRoadTransform = col.gameObject.transform;
		for (int i = 0; i < roads.Length; i++) {

			if (curRoadTransform.name == roads [i].name) {
				curRoadIndex = i;

			}
		}
	}

	/// <summary>
	/// Sets the flag false now and true 0.1 s later, so the animator sees a fresh false-to-true
	/// change even if the flag was already true.
	/// </summary>
	public void ActivateSelectionAnim ()
	{
		selectionAnim.SetBool ("obstaclePassed", false);
		StartCoroutine (ActivatedSelectionAnim ());

	}

	IEnumerator ActivatedSelectionAnim ()
	{
		yield return new WaitForSeconds (0.1f);
		selectionAnim.SetBool ("obstaclePassed", true);
	}

	/// <summary>
	/// WaitForSeconds runs on scaled time, so at timeScale 0.5 a 0.5 s wait lasts about 1 s real
	/// time. The check keeps an active slow-time bonus from being cut short.
	/// </summary>
	IEnumerator NormalizeTime (float _time)
	{
		yield return new WaitForSeconds (_time);
		if (!slowTimeEffect.gameObject.activeSelf)
			Time.timeScale = 1f;
	}

	/// <summary>
	/// With -1 a random bonus is chosen. The random lane comes from 0 up to (int)wave, exclusive;
	/// for example 3 gives lanes 0 to 2. In the matching tutorial step the bonus appears just under
	/// the screen top over the player's lane and the step text opens 0.15 s later. Otherwise it
	/// starts 5 units above the screen top. isBonusActive blocks further random drops until the
	/// bonus ends.
	/// </summary>
	void DropABonus (int bonusIndex = -1)
	{  
		if (bonusIndex == -1)
			bonusIndex = Random.Range (0, bonuses.Length);

		int randomRoad = Random.Range (0, (int)StartupSetup.Instance.wave);

		Vector3 screenTop = Camera.main.ScreenToWorldPoint (new Vector3 (0f, Screen.height, 0f));  
		if (bonusIndex == 1 && StartupSetup.Instance.tutorialEnabled && curTutStatus == "bonuses_slowmotion") {
			bonuses [bonusIndex].transform.position = new Vector3 (StartupSetup.Instance.obstacleXLocsG [curRoadIndex], screenTop.y - 1.5f, 0f);
			StartCoroutine (DelayedPauseTutorial ("bonuses_slowmotion", 0.15f));
		} else if (bonusIndex == 0 && StartupSetup.Instance.tutorialEnabled && curTutStatus == "bonuses_invulnerability") {
			bonuses [bonusIndex].transform.position = new Vector3 (StartupSetup.Instance.obstacleXLocsG [curRoadIndex], screenTop.y - 1.5f, 0f);
			StartCoroutine (DelayedPauseTutorial ("bonuses_invulnerability", 0.15f));
		} else {    	
			bonuses [bonusIndex].transform.position = new Vector3 (StartupSetup.Instance.obstacleXLocsG [randomRoad], screenTop.y + 5f, 0f);
		}
		// Enabling the child bonuseffectryout script is what activates the dropped bonus;
		// ResetBonus disables it again.
		bonuseffectryout bonusScript = bonuses [bonusIndex].GetComponentInChildren<bonuseffectryout> ();
		bonusScript.enabled = true;

		isBonusActive = true;
	}

	/// <summary>
	/// Parks a bonus at x 50, away from play, and disables its script so it stays inactive.
	/// </summary>
	public void ResetBonus (GameObject bonus)
	{
		bonus.transform.position = new Vector3 (50f, 0f, 0f);
		bonuseffectryout bonusScript = bonus.GetComponentInChildren<bonuseffectryout> ();
		bonusScript.enabled = false;

	}

	/// <summary>
	/// Loads saved upgrades and unlock flags, caches components and syncs the currency display.
	/// comboMasterCount is filled only after maxComboMaster is loaded, so it starts from the
	/// upgraded value.
	/// </summary>
	void Start ()
	{
		myTransform = transform;
		chainTextTransform = chainText.transform;
		// Caps rendering at 60 frames per second.
		Application.targetFrameRate = 60;

		isTutorialPlayed = Save.ArrangeBool("isTutorialPlayedFirstTime", false);
		isRank1Unlocked = Save.ArrangeBool("isRank1Unlocked", false);
		isRank2Unlocked = Save.ArrangeBool("isRank2Unlocked", false);
		isRank3Unlocked = Save.ArrangeBool("isRank3Unlocked", false);
		isRank4Unlocked = Save.ArrangeBool("isRank4Unlocked", false);
		isRank5Unlocked = Save.ArrangeBool("isRank5Unlocked", false);

		maxComboCount = Save.ArrangeInt("maxComboCount", 10);
		invulCashDropAmount = Save.ArrangeInt("invulCashDropAmount", 10);
		slowMoDuration = Save.ArrangeFloat("slowMoDuration", 3.5f);
		bonusDropChance = Save.ArrangeInt("bonusDropChance", 10);
		shamrockRedemption = Save.ArrangeFloat("shamrockRedemption", 0);
		maxComboMaster = Save.ArrangeInt("maxComboMaster", 55);
		comboMasterCount = maxComboMaster;
		isShamrockUnlocked = Save.ArrangeBool("isShamrockUnlocked", false);
		isComboMasterUnlocked = Save.ArrangeBool("isComboMasterUnlocked", false);
		// Includes the parent transform at index 0, which DoDeathStuff and DropBonusPoints skip.
		bonusPoints = bonusPointsGameObject.GetComponentsInChildren<Transform> ();
		slowTimeEffect.gameObject.SetActive (false);
		initialAnimSpeed = selectionAnim.speed;
		ActivateSelectionAnim ();

		playerSpriteRenderer = myTransform.GetComponent<SpriteRenderer> ();
		chainAnimator = chainText.GetComponent<Animator> ();

		// Players who never finished the tutorial start with it switched on.
		if (!isTutorialPlayed) {
			StartupSetup.Instance.tutorialEnabled = true;
		}

		comboMasterImg.enabled = isComboMasterUnlocked ? true : false;
		showingCurrency = StartupSetup.Instance.currency;
		GUIManager.Instance.currencyText.text = showingCurrency.ToString ();
	}

	/// <summary>
	/// Resets run state for a new attempt: dash, wave flags, death wall effects, combo, chain,
	/// fortuna bonus, bonus effects, shown score and all coins.
	/// </summary>
	public void DoDeathStuff ()
	{
		navButtonsScript.isDashing = false;
		isLastObsLeftBeforeWave = false;
		forwardObstScript.DisableDeathWallEffect ();
		forwardObstScript.ResetDeathWallEffect ();
		comboCount = 0;
		chain = 0;
		fortunaBonus = 0f;
		GlyphManager.Instance.ResetFortunaBonus ();
		comboMasterCount = maxComboMaster;
		comboMasterImg.color = OnlyEditAlpha (comboMasterImg.color, 0f);
		glyphImage.color = OnlyEditAlpha (glyphImage.color, 0f);
		x10FirstTime = true;
		txtCombo.enabled = false;
		DisableBonusEffects ();
		showingScore = 0;
		GUIManager.Instance.scoreText.text = showingScore.ToString ();

		curDeathWallCount = 0;

		bonusPtsIndex = 1;

		isDashable = true;

		// Starts at 1 to skip the parent transform; each coin is hidden, its script disabled and
		// moved to the origin.
		for (int i = 1; i < bonusPoints.Length; i++) {
			SpriteRenderer bonusPtsSpr = bonusPoints [i].GetComponent<SpriteRenderer> ();
			BonusPoints bonusPtsScript = bonusPoints [i].GetComponent<BonusPoints> ();
			bonusPtsSpr.enabled = false;
			bonusPtsScript.enabled = false;
			bonusPoints [i].position = new Vector3 (0f, 0f, 0f);
		}
	}

	/// <summary>
	/// Freezes the wave, hides the player and plays the death burst in the player's colour, faster
	/// when the player died while dashing.
	/// </summary>
	public void DisablePlayer ()
	{
		StartupSetup.Instance.curWaveSpeed = 0f;

		SpriteRenderer ps = myTransform.GetComponent<SpriteRenderer> ();
		ps.enabled = false;
		selectionSpr.enabled = false;
		deathEffect.startColor = ps.color;

		if (isComboMasterUnlocked)
			comboMasterText.color = OnlyEditAlpha (comboMasterText.color, 0f);

		if (navButtonsScript.isDashing) {
			deathEffect.startSpeed = 4.5f;
		} else {
			deathEffect.startSpeed = 3f;
		}
		deathEffect.Play ();
	}

	/// <summary>
	/// Restores collider, sprites and selection animation and clears leftover particles. The combo
	/// master and glyph icons reappear only while playing.
	/// </summary>
	public void EnablePlayer ()
	{
		
		SpriteRenderer ps = myTransform.GetComponent<SpriteRenderer> ();
		BoxCollider2D pbc = myTransform.GetComponent<BoxCollider2D> ();
		pbc.enabled = true;
		ps.enabled = true;
		selectionSpr.enabled = true;
		deathEffect.Clear ();
		comboEffect.Clear ();

		ActivateSelectionAnim ();

		waveBar.ResetVariables ();

		if (isComboMasterUnlocked && StartupSetup.Instance.IsPlaying())
			comboMasterImg.color = OnlyEditAlpha (comboMasterImg.color, 255f);
		
		if (GlyphManager.Instance.activeGlyph != GlyphManager.Glyph.None && StartupSetup.Instance.IsPlaying()) {
			glyphImage = GlyphManager.Instance.GetGlyphImage (glyphImage);
			glyphImage.color = OnlyEditAlpha (glyphImage.color, 255f);
		}
	}

	/// <summary>
	/// The bool is passed straight to SetActive, so true shows buttons. An index of -1 applies it
	/// to all three controls.
	/// </summary>
	public void EnablePlayingButtons (bool disable, int disableIndex = -1)
	{
		if (disableIndex == -1) {
			for (int i = 0; i < controls.Length; i++) {
				controls [i].SetActive (disable);
			}
		} else {
			controls [disableIndex].SetActive (disable);
		}
	}


	/// <summary>
	/// Shows one button after 0.5 s and fades it in with RevealPlayingButtons.
	/// </summary>
	IEnumerator DelayedEnablePlayingButtons (int disableIndex)
	{
		yield return new WaitForSeconds (0.5f);
		controls [disableIndex].SetActive (true);
		RevealPlayingButtons (true, disableIndex);
	}


	/// <summary>
	/// Sets the button image alpha to 125/255 and its label to 255/255 when revealing, or both to
	/// 0, and rewrites the label in the current language. Buttons inactive in the hierarchy are
	/// left alone.
	/// </summary>
	void RevealPlayingButtons (bool reveal, int showIndex)
	{	
		int brightnessOfImage = reveal ? 125 : 0;
		int brightnessOfText = reveal ? 255 : 0;


		Image[] contImage = new Image[3];
		Text[] contText = new Text[3];

		if (controls [showIndex].activeInHierarchy) {
			contImage [showIndex] = controls [showIndex].GetComponent<Image> ();
			contText [showIndex] = controls [showIndex].GetComponentInChildren<Text> ();

			// The label may already be in either language, so both spellings map back through
			// TextLang.
			switch (contText[showIndex].text) {
			case "Left":
				contText [showIndex].text = TextLang ("Left", "Sol");
				break;
			case "Sol":
				contText [showIndex].text = TextLang ("Left", "Sol");
				break;
			case "Right":
				contText [showIndex].text = TextLang ("Right", "Sağ");
				break;
			case "Sağ":
				contText [showIndex].text = TextLang ("Right", "Sağ");
				break;
			case "Dash":
				contText [showIndex].text = TextLang ("Dash", "Hızlandırma");
				break;
			case "Hızlandırma":
				contText [showIndex].text = TextLang ("Dash", "Hızlandırma");
				break;
			default:
				break;
			}
			contImage [showIndex].color = OnlyEditAlpha (contImage [showIndex].color, brightnessOfImage);
			contText [showIndex].color = OnlyEditAlpha (contText [showIndex].color, brightnessOfText);
		}

	}

	/// <summary>
	/// Recursive coroutine that drops one coin per step: it waits time seconds, places the coin 5
	/// units above the screen top on a random lane within the current wave and colours it from a
	/// shuffled palette. With count 10 and a 0 delay, the first coin drops at once and the other
	/// nine follow 0.08 s apart. The chain stops if the wave speed is 0; droppingCoinCount keeps
	/// the remainder.
	/// </summary>
	IEnumerator DropBonusPoints (int count, float time = 0.08f)
	{
		yield return new WaitForSeconds (time);
		int rndRoad = Random.Range (0, (int)StartupSetup.Instance.wave);
		Vector3 screenTop = Camera.main.ScreenToWorldPoint (new Vector3 (0f, Screen.height, 0f));
		Color[] tempColorCollection = new Color[StartupSetup.Instance.obstacleXLocsG.Length];

		int[] numbers = { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
		StartupSetup.Instance.Shuffle<int> (numbers);
		bonusPoints [bonusPtsIndex].transform.position = new Vector3 (StartupSetup.Instance.obstacleXLocsG [rndRoad], screenTop.y + 5f, 0f);
		BonusPoints bonusPtsScript = bonusPoints [bonusPtsIndex].GetComponent<BonusPoints> ();
		bonusPtsScript.enabled = true;
		SpriteRenderer bonusPtsSpr = bonusPoints [bonusPtsIndex].GetComponent<SpriteRenderer> ();
		bonusPtsSpr.enabled = true;
		tempColorCollection = StartupSetup.Instance.GetAColorTable (numbers [0]);
		bonusPtsSpr.color = tempColorCollection [Random.Range (0, tempColorCollection.Length)];

		// Coins are reused in a ring over children 1 to 66.
		bonusPtsIndex++;
		if (bonusPtsIndex == 67) {
			bonusPtsIndex = 1;
		}


		if (count > 1 && StartupSetup.Instance.curWaveSpeed != 0) {
			droppingCoinCount = count - 1;
			StartCoroutine (DropBonusPoints (count - 1));
		}
	}

	/// <summary>
	/// Restarts an interrupted drop chain; only runs when more than one coin was left.
	/// </summary>
	public void ContinueToDropCoins()
	{
		if (droppingCoinCount > 1) {
			StartCoroutine (DropBonusPoints (droppingCoinCount));
		}
	}

	/// <summary>
	/// Outside the menu, recolours every obstacle line. Child index i + 1 skips the parent
	/// transform. When not invulnerable, each lane takes a colour from a different palette, because
	/// the palette numbers are shuffled once per line. While invulnerable, only seek-and-destroy
	/// lines are tinted, with the black palette at alpha 15; LerpColors recolours the others.
	/// </summary>
	void SwitchToInvulOrNormal ()
	{
		if (!StartupSetup.Instance.IsInMenu ()) {
			foreach (GameObject colLinePar in StartupSetup.Instance.obstacleLines) {
				Transform[] childrenTransforms = colLinePar.GetComponentsInChildren<Transform> ();
				Color[] tempColorCollection = new Color[StartupSetup.Instance.obstacleXLocsG.Length];

				int[] numbers = { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
				DebuffControl dCon = colLinePar.GetComponent<DebuffControl> ();

				StartupSetup.Instance.Shuffle<int> (numbers);
				for (int i = 0; i < StartupSetup.Instance.obstacleXLocsG.Length; i++) {
					if (isInvulActive) {
						tempColorCollection = StartupSetup.Instance.colorCollectionBlack;
					} else {
						tempColorCollection = StartupSetup.Instance.GetAColorTable (numbers [i]);
					} 
					SpriteRenderer obsSpr = childrenTransforms [i + 1].GetComponent<SpriteRenderer> (); 
					if (dCon.IsSeekNDestroyActivated ()) {
						obsSpr.color = OnlyEditAlpha (tempColorCollection [Random.Range (0, tempColorCollection.Length)], 15f);
					} else if (!isInvulActive) {
						obsSpr.color = tempColorCollection [Random.Range (0, tempColorCollection.Length)];
					}
				}
			}
		}
	}

	/// <summary>
	/// Ends the run. Pending obstacle highlights and passed-line sprites are cleared, stats are
	/// reported and the collider is disabled so no more triggers fire. isDead is set before
	/// DeactivateSlowTime, so the bonus-end sound is skipped.
	/// </summary>
	public void WhenDied ()
	{
		StartupSetup.Instance.GameStateTransitionStart ();

		if (isInvulActive) {
			for (int i = 0; i < deathWallIndicators.Length; i++) {
				deathWallIndicators [i].color = new Color (1f, 1f, 1f, 0f);
			}
		}
		for (int i = 0; i < obstacleSelections.Length; i++) {
			obstacleSelections [i].transform.position = new Vector3 (0f, -20f, 0f);
		}

		for (int i = 0; i < passedObstacleSprs.Length; i++)
			passedObstacleSprs [i] = null;

		isDead = true;
		rank1TitleShowed = false;
		rank2TitleShowed = false;
		rank3TitleShowed = false;
		rank4TitleShowed = false;
		rank5TitleShowed = false;
			
		txtCombo.enabled = false;

		GPGSSettings.Instance.IncrementAnAchievement(Achievements.youShallNotPass, obstaclePassedPerGame);
		obstaclePassedPerGame = 0;
		GlyphManager.Instance.CharacterDied ();
		GUIManager.Instance.CharacterDied ();
		StartupSetup.Instance.challengeCounter = 0;
		BoxCollider2D pbc = myTransform.GetComponent<BoxCollider2D> ();
		pbc.enabled = false;
		DeactivateSlowTime ();
		SoundManager.Instance.PlayDeath ();
		Spin dwSpin = dwPlayerEffect.GetComponent<Spin> ();
		dwSpin.Fadeout ();
		firstObstaclePassed = false;
		controlsPracticeInfo = true;
		isTutorialDashShown = false;
		kingMeUnlocked = false;
		pseudoColoredUnlocked = false;
		justGotSeriousUnlocked = false;
		bazingaUnlocked = false;
		easyPeasyUnlocked = false;

	}

	/// <summary>
	/// Re-arms the dash 0.2 s after a pass.
	/// </summary>
	IEnumerator ActivateDash ()
	{
		yield return new WaitForSeconds (0.2f);
		navButtonsScript.ActivateDash ();
	}

	/// <summary>
	/// Casts upward from 1 unit above the player onto the obstacle line layer and gives the player
	/// the colour of a random lane among the first (int)wave children. The player's colour
	/// therefore always matches one of that line's active lanes. Alpha is forced to 1 so later
	/// exact colour comparisons see full opacity.
	/// </summary>
	void AssignNewColorToPlayer ()
	{
		shamrockIndicator.SetActive (false);
		RaycastHit2D ray = Physics2D.Raycast (new Vector2 (myTransform.position.x, myTransform.position.y + 1f), Vector2.up, Mathf.Infinity, layerMaskForObstacleLines); //obstacle line
		if (Physics2D.Raycast (new Vector2 (myTransform.position.x, myTransform.position.y + 1f), Vector2.up, Mathf.Infinity, layerMaskForObstacleLines)) {
			int childCounter = 0;
			SpriteRenderer[] childrenSpr = new SpriteRenderer[(int)StartupSetup.Instance.wave];
			foreach (Transform child in ray.collider.gameObject.transform) {
				if (childCounter >= (int)StartupSetup.Instance.wave)
					break;
				SpriteRenderer childSpr = child.GetComponent<SpriteRenderer> ();
				childrenSpr [childCounter] = childSpr;
				childCounter++;
			}

			int randomObsIndex = Random.Range (0, (int)StartupSetup.Instance.wave);

			Color curCol = childrenSpr [randomObsIndex].color;
			playerSpriteRenderer.color = OnlyEditAlpha (curCol, 255f);

			DebuffControl dCon = ray.collider.GetComponent<DebuffControl> ();
			if (!dCon.IsEDeathWallActivated ()) {
				// The shamrock can show only on lines without an enhanced death wall, and not in
				// the menu, during invulnerability or in the tutorial; it sits 0.5 units above the
				// chosen lane.
				float shamrockChance = Random.Range (0f, 100f);
				if (shamrockChance < shamrockRedemption && isShamrockUnlocked && !StartupSetup.Instance.IsInMenu() && !isInvulActive && !StartupSetup.Instance.tutorialEnabled) {
					shamrockIndicator.transform.position = new Vector3 (childrenSpr [randomObsIndex].transform.position.x, childrenSpr [randomObsIndex].transform.position.y + 0.5f, childrenSpr [randomObsIndex].transform.position.z);
					shamrockIndicator.SetActive (true);
				}
			}
			// Either death wall kind fades in the death wall player effect in the new colour;
			// other lines fade it out.
			if (dCon.IsEDeathWallActivated () || dCon.IsDeathWallActivated ()) {
				Spin dwSpin = dwPlayerEffect.GetComponent<Spin> ();
				dwSpin.FadeIn (playerSpriteRenderer.color);
			} else {
				Spin dwSpin = dwPlayerEffect.GetComponent<Spin> ();
				dwSpin.Fadeout ();
			}
			// In the menu the AI is steered to the lane whose colour was just chosen.
			if (StartupSetup.Instance.IsInMenu ()) {
				navButtonsScript.UseAI(randomObsIndex, true);
			}
		}
	}

	/// <summary>
	/// Applies line debuffs to the line directly above the player. Dare devil lines get a countdown
	/// tick and the current road index. Seek-and-destroy lines dim all lanes to alpha 15 except a
	/// window around the player, and any death wall sprites are dimmed the same way.
	/// </summary>
	void SeekNDestroyMode ()
	{
		if (Physics2D.Raycast (new Vector2 (myTransform.position.x, myTransform.position.y), Vector2.up, Mathf.Infinity, layerMaskForObstacleLines) && !StartupSetup.Instance.IsInMenu ()) {
			RaycastHit2D ry = Physics2D.Raycast (new Vector2 (myTransform.position.x, myTransform.position.y), Vector2.up, Mathf.Infinity, layerMaskForObstacleLines);
			DebuffControl dCon = ry.collider.gameObject.GetComponent<DebuffControl> ();
			if (dCon.IsDareDevilActivated ()) {
				dCon.CountdownDD ();
				dCon.UpdateRoadIndex (curRoadIndex);
			}
			if (dCon.IsSeekNDestroyActivated ()) {
				SpriteRenderer[] childrenSpr = ry.collider.gameObject.GetComponentsInChildren<SpriteRenderer> ();
				bool thereIsDW = false;
				SpriteRenderer[] deathWallChildrenSpr = new SpriteRenderer[10];
				RaycastHit2D deathWallRay = new RaycastHit2D();
				// The death wall sprites come from the parent of the hit collider and are indexed
				// like the lane sprites.
				if (dCon.IsDeathWallActivated ()) {
					if (Physics2D.Raycast (new Vector2 (myTransform.position.x, myTransform.position.y), Vector2.up, Mathf.Infinity, layerMaskForDeathWall)) {
						deathWallRay = Physics2D.Raycast (new Vector2 (myTransform.position.x, myTransform.position.y), Vector2.up, Mathf.Infinity, layerMaskForDeathWall);
						thereIsDW = true;
					} else {
						thereIsDW = false;
					}
				}
				if (thereIsDW)
					deathWallChildrenSpr = deathWallRay.collider.gameObject.transform.parent.gameObject.GetComponentsInChildren<SpriteRenderer> ();

				if (dCon.IsSeekNDestroyActivated ()) {
					// At an edge road the window is clipped: road 0 keeps lanes 0 and 1, plus 2
					// while the score is at or below rank5Bracket; road 8 mirrors this with 8, 7
					// and 6.
					if (curRoadIndex == 0) {
						for (int i = 2; i < childrenSpr.Length; i++) {
							childrenSpr [i].color = OnlyEditAlpha (childrenSpr [i].color, 15f);
							if (thereIsDW)
								deathWallChildrenSpr [i].color = OnlyEditAlpha (deathWallChildrenSpr [i].color, 15f);
						}
						childrenSpr [0].color = OnlyEditAlpha (childrenSpr [0].color, 255f);
						childrenSpr [1].color = OnlyEditAlpha (childrenSpr [1].color, 255f);
								
						if (StartupSetup.Instance.score <= rank5Bracket)
							childrenSpr [2].color = OnlyEditAlpha (childrenSpr [2].color, 255f);
						

						if (thereIsDW) {
							deathWallChildrenSpr [0].color = OnlyEditAlpha (deathWallChildrenSpr [0].color, 255f);
							deathWallChildrenSpr [1].color = OnlyEditAlpha (deathWallChildrenSpr [1].color, 255f);
									
							if (StartupSetup.Instance.score <= rank5Bracket)
							deathWallChildrenSpr [2].color = OnlyEditAlpha (deathWallChildrenSpr [2].color, 255f);
						}
					} else if (curRoadIndex == 8) {
						for (int i = 0; i < childrenSpr.Length; i++) {
							childrenSpr [i].color = OnlyEditAlpha (childrenSpr [i].color, 15f);
							if (thereIsDW)
								deathWallChildrenSpr [i].color = OnlyEditAlpha (deathWallChildrenSpr [i].color, 15f);
						}
						childrenSpr [8].color = OnlyEditAlpha (childrenSpr [8].color, 255f);
						childrenSpr [7].color = OnlyEditAlpha (childrenSpr [7].color, 255f);
						if (StartupSetup.Instance.score <= rank5Bracket)
							childrenSpr [6].color = OnlyEditAlpha (childrenSpr [6].color, 255f);
								
						if (thereIsDW) {
							deathWallChildrenSpr [8].color = OnlyEditAlpha (deathWallChildrenSpr [8].color, 255f);
							deathWallChildrenSpr [7].color = OnlyEditAlpha (deathWallChildrenSpr [7].color, 255f);
							if (StartupSetup.Instance.score <= rank5Bracket)
								deathWallChildrenSpr [6].color = OnlyEditAlpha (deathWallChildrenSpr [6].color, 255f);
						}
					}
					else {
						// Middle roads keep the player's lane and its two neighbours bright, and
						// lanes two away only while the score is at or below rank5Bracket. For
						// example, at road 4 with score 300 lanes 2 to 6 stay bright; with score
						// 3000 only lanes 3 to 5 do.
						for (int i = 0; i < childrenSpr.Length; i++) {
							if (i == curRoadIndex - 2 && StartupSetup.Instance.score <= rank5Bracket) {
								childrenSpr [curRoadIndex - 2].color = OnlyEditAlpha (childrenSpr [curRoadIndex - 2].color, 255f);
								if (thereIsDW)
									deathWallChildrenSpr [curRoadIndex - 2].color = OnlyEditAlpha (deathWallChildrenSpr [curRoadIndex - 2].color, 255f);
								continue;
							}
							if (i == curRoadIndex - 1) {
								childrenSpr [curRoadIndex - 1].color = OnlyEditAlpha (childrenSpr [curRoadIndex - 1].color, 255f);
								if (thereIsDW)
									deathWallChildrenSpr [curRoadIndex - 1].color = OnlyEditAlpha (deathWallChildrenSpr [curRoadIndex - 1].color, 255f);
								continue;
							}
							if (i == curRoadIndex) {
								childrenSpr [curRoadIndex].color = OnlyEditAlpha (childrenSpr [curRoadIndex].color, 255f);
								if (thereIsDW)
									deathWallChildrenSpr [curRoadIndex].color = OnlyEditAlpha (deathWallChildrenSpr [curRoadIndex].color, 255f);
								continue;
							}
							if (i == curRoadIndex + 1) {
								childrenSpr [curRoadIndex + 1].color = OnlyEditAlpha (childrenSpr [curRoadIndex + 1].color, 255f);
								if (thereIsDW)
									deathWallChildrenSpr [curRoadIndex + 1].color = OnlyEditAlpha (deathWallChildrenSpr [curRoadIndex + 1].color, 255f);
								continue;
							}
							if (i == curRoadIndex + 2 && StartupSetup.Instance.score <= rank5Bracket) {
								childrenSpr [curRoadIndex + 2].color = OnlyEditAlpha (childrenSpr [curRoadIndex + 2].color, 255f);
								if (thereIsDW)
									deathWallChildrenSpr [curRoadIndex + 2].color = OnlyEditAlpha (deathWallChildrenSpr [curRoadIndex + 2].color, 255f);
								continue;
							}
							childrenSpr [i].color = OnlyEditAlpha (childrenSpr [i].color, 15f);

							// Only sprites tagged deathwall and not named whitetile are dimmed on
							// the death wall.
							if (thereIsDW && (deathWallChildrenSpr [i].tag == "deathwall") && (deathWallChildrenSpr [i].name != "whitetile"))
								deathWallChildrenSpr [i].color = OnlyEditAlpha (deathWallChildrenSpr [i].color, 15f);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// The alpha argument is on a 0 to 255 scale: 15 gives about 0.059 and 255 gives 1.
	/// </summary>
	Color OnlyEditAlpha (Color editingColor, float alphaValue)
	{
		editingColor = new Color (editingColor.r, editingColor.g, editingColor.b, To1 (alphaValue));
		return editingColor;
	}

	/// <summary>
	/// While touching a road with an obstacle above, it highlights the next obstacle once per
	/// obstacle, or again when changeObsSelection forces it. The highlight jumps to the obstacle,
	/// takes its colour at half alpha and opens its selection animation. A death wall within 4
	/// units above is opened too.
	/// </summary>
	void OnTriggerStay2D (Collider2D col)
	{
		if (col.gameObject.tag == "road") {
			if (Physics2D.Raycast (new Vector2 (myTransform.position.x, myTransform.position.y), Vector2.up, Mathf.Infinity, layerMaskForObstacles)) {
				if (!isNextObsFound || changeObsSelection) {
					AdjustIndexOfCurrentRoad (col);
					// The controls_practice step opens the first time the player reaches the
					// correct lane during controls_tocorrectobstacle.
					if (StartupSetup.Instance.tutorialEnabled && correctObstacleIndex == curRoadIndex && controlsPracticeInfo && curTutStatus == "controls_tocorrectobstacle") {
						PauseTutorial ("controls_practice");
						controlsPracticeInfo = false;
					}

					SeekNDestroyMode ();	
					
					ray = Physics2D.Raycast (new Vector2 (myTransform.position.x, myTransform.position.y), Vector2.up, Mathf.Infinity, layerMaskForObstacles);
					
					SpriteRenderer rayColObsSpr = ray.collider.gameObject.GetComponent<SpriteRenderer> ();
					SpriteRenderer rayColObsSprSelection = obstacleSelections [curRoadIndex].GetComponent<SpriteRenderer> ();
					Animation rayColObsSelectionAnim = obstacleSelections [curRoadIndex].GetComponent<Animation> ();	
					globalNextObstacleSpr = rayColObsSpr;
					obstacleSelections [curRoadIndex].transform.position = ray.collider.transform.position;
					obstacleSelections [curRoadIndex].SetActive (true);
					
					Color newColor = new Color (rayColObsSpr.color.r, rayColObsSpr.color.g, rayColObsSpr.color.b, rayColObsSpr.color.a / 2f);
					rayColObsSprSelection.color = newColor;
					
					if (Physics2D.Raycast (new Vector2 (myTransform.position.x, myTransform.position.y + 1f), Vector2.up, 4f, layerMaskForDeathWall)) {
						RaycastHit2D dwRay = Physics2D.Raycast (new Vector2 (myTransform.position.x, myTransform.position.y + 1f), Vector2.up, 4f, layerMaskForDeathWall);
						Animation deathWallAnimation = dwRay.collider.gameObject.GetComponent<Animation> ();
						// Animations follow the wave speed so their timing scales with obstacle
						// speed; the tutorial uses a fixed 2.5.
						deathWallAnimation ["deathwall_open"].speed = StartupSetup.Instance.tutorialEnabled ? 2.5f : StartupSetup.Instance.curWaveSpeed;
						curDeathWallAnim = deathWallAnimation;
						deathWallAnimation.Play ("deathwall_open");
					}
					
					rayColObsSelectionAnim ["obs_OpenSelection"].speed = StartupSetup.Instance.tutorialEnabled ? 2.5f : StartupSetup.Instance.curWaveSpeed;
					rayColObsSelectionAnim.Play ("obs_OpenSelection");
					
					isNextObsFound = true;
					changeObsSelection = false;
				}
			}
		}
	}

	/// <summary>
	/// Does nothing in the menu or on the pass that ends invulnerability. The combo is clamped to
	/// 0..maxComboCount and frozen while invulnerable, but the chain still grows. For example, with
	/// max 10, combo 9 and customPoint 2, the combo becomes 10.
	/// </summary>
	void IncreaseComboPoint (int customPoint = 1)
	{
		if (!StartupSetup.Instance.IsInMenu () && !lastInvulObstaclePassed) {
			if (!isInvulActive)
				comboCount = Mathf.Clamp (comboCount + customPoint, 0, maxComboCount);
			chain++;

			if (chain == 50){
				GPGSSettings.Instance.UnlockAchievement (Achievements.getScwifty);
			}
			else if (chain == 100){
				GPGSSettings.Instance.UnlockAchievement (Achievements.pileDriver);
			}
			else if (chain == 200){
				GPGSSettings.Instance.UnlockAchievement (Achievements.chainsMainstream);
			}

			txtCombo.text = "x" + comboCount;
			comboTextAnim.speed = StartupSetup.Instance.tutorialEnabled ? 2.5f : StartupSetup.Instance.curWaveSpeed;
			chainAnimator.speed = StartupSetup.Instance.tutorialEnabled ? 2.5f : StartupSetup.Instance.curWaveSpeed;
			chainAnimator.SetBool("ActivateComboAnim", true);

			// The combo text appears only from x2 upward.
			if (comboCount >= 2) {
				txtCombo.enabled = true;
				comboTextAnim.SetBool ("ActivateComboAnim", true);
			}

			if (comboCount == maxComboCount && x10FirstTime) {
				SoundManager.Instance.PlayComboX10 ();
				x10FirstTime = false;
			}

			// Each pass at max combo shows the chain, refreshes the fortuna bonus and counts
			// comboMasterCount down; with combo master unlocked, reaching 0 pays 150 coins and
			// refills the count.
			if (comboCount == maxComboCount) {
				chainText.text = "x" + chain.ToString();
				chainText.color = OnlyEditAlpha (chainText.color, 255f);
				fortunaBonus = GlyphManager.Instance.FortunaBonus ();

				comboMasterCount--;
				comboMasterAnimator.SetBool ("isCoinIncreased", true);

				if (isComboMasterUnlocked) {
					if (comboMasterCount == 0) {
						SoundManager.Instance.PlayComboMasterReceived ();
						StartupSetup.Instance.ModifyCurreny (150);
						GUIManager.Instance.currencyText.color = Color.white;
						comboMasterCount = maxComboMaster;
					}
					comboMasterText.color = OnlyEditAlpha (comboMasterText.color, 255f);
					comboMasterText.text = comboMasterCount.ToString ();
				}
			}
		}
	}

	/// <summary>
	/// Handles obstacles, bonus pickups and coins. For obstacles, the branches are checked in
	/// order: wrong colour, then an undashed death wall, then a successful pass. Colours are
	/// compared with exact Color equality on all four channels.
	/// </summary>
	void OnTriggerEnter2D (Collider2D col)
	{
		if (col.gameObject.name == "obstacle" && !isDead) {
			ActivateSelectionAnim ();
			SpriteRenderer coliObsSpr = col.gameObject.GetComponent<SpriteRenderer> ();
			DebuffControl dbCon = col.gameObject.transform.parent.GetComponent<DebuffControl> ();
			waveBar.ReceiveNewColor (coliObsSpr.color);

			// Wrong colour without invulnerability, outside the menu: death in normal play. In the
			// tutorial the step is retried, and the bonus for that step is dropped again so it can
			// be collected.
			if (coliObsSpr.color != playerSpriteRenderer.color && !isInvulActive && !StartupSetup.Instance.IsInMenu ()) {	
				if (StartupSetup.Instance.tutorialEnabled) {
					FailedTutorial ();

					if (curTutStatus == "bonuses_invulnerability") {
						DropABonus (0);
					} else if (curTutStatus == "bonuses_slowmotion") {
						slowTimeFillAmount = 0f;
						slowTimeEffect.gameObject.SetActive (false);
						Time.timeScale = 1f;
						DropABonus (1);
					}
				} else {
					if (!firstObstaclePassed) {
						GPGSSettings.Instance.UnlockAchievement (Achievements.brickInTheWall);
						Save.SetBool ("isBrickInTheWallAchievementUnlocked", true);
					}

					WhenDied ();
				}
			} else if (dbCon.deathWall && !navButtonsScript.isDashing && !isInvulActive && !StartupSetup.Instance.IsInMenu ()) {
				if (StartupSetup.Instance.tutorialEnabled) {
					FailedTutorial ();

					if (curTutStatus == "bonuses_invulnerability") {
						DropABonus (0);
					} else if (curTutStatus == "bonuses_slowmotion") {
						slowTimeFillAmount = 0f;
						slowTimeEffect.gameObject.SetActive (false);
						Time.timeScale = 1f;
						DropABonus (1);
					}
				} else {
					WhenDied ();
				}

			} else if ((coliObsSpr.color == playerSpriteRenderer.color && !isDead) || isInvulActive) {
				// In the tutorial, passing without collecting the demonstrated bonus, or without
				// dashing while countToNextWave is between 5 and 11, counts as a failed step.
				if (StartupSetup.Instance.tutorialEnabled && !isSlowTaken && curTutStatus == "bonuses_slowmotion") {
					slowTimeFillAmount = 0f;
					slowTimeEffect.gameObject.SetActive (false);
					Time.timeScale = 1f;
					FailedTutorial ();
					DropABonus (1);
				} else if (StartupSetup.Instance.tutorialEnabled && !isInvulTaken && curTutStatus == "bonuses_invulnerability") {
					FailedTutorial ();
					DropABonus (0);
				} else if (StartupSetup.Instance.tutorialEnabled && (StartupSetup.Instance.countToNextWave <= 11
				           && StartupSetup.Instance.countToNextWave >= 5) && !navButtonsScript.isDashing) {
					FailedTutorial ();
				} else {
					navButtonsScript.DeactivateDash ();
				

					// Invulnerability countdown. From 5, the first two passes (count 5 and 4) drop
					// invulCashDropAmount coins; the pass that reaches 0 also runs the end block.
					// Each pass reveals one more death wall indicator.
					if (invulCount > 0) {
						if (deathWallIndicatorIndex < 4) {
							deathWallIndicatorIndex++;
						}
						if (invulCount > 3) {
							StartCoroutine (DropBonusPoints (invulCashDropAmount, 0));
						}                                    
						invulCount--;
						invulJustFinished = true;
					}
					// Ends invulnerability: re-enables dashing, restores line colours and
					// diamonds, picks a real colour for the player and hides the indicators.
					if (invulCount == 0 && invulJustFinished) {
						isDashable = true;
						isInvulActive = false;
						isBonusActive = false;
						invulJustFinished = false;
						lastInvulObstaclePassed = true;
						if (!StartupSetup.Instance.IsInMenu ())
							SoundManager.Instance.PlayBonusEnd ();
						SwitchToInvulOrNormal ();

						forwardObstScript.ColorizeDiamonds ();

						AssignNewColorToPlayer ();
						for (int i = 0; i < deathWallIndicators.Length; i++) {
							deathWallIndicators [i].gameObject.SetActive (false);
						}
						deathWallIndicatorIndex = -1;
					}

					// The pass counts as dashed when a dash was in progress but is no longer
					// active, or during invulnerability, including its last pass. Otherwise the
					// combo, chain and related bonuses reset.
					if (!navButtonsScript.IsDashActive () && navButtonsScript.isDashing ||
					    (isInvulActive || lastInvulObstaclePassed)) {
						chainTextTransform.position = new Vector3 (col.gameObject.transform.position.x, col.gameObject.transform.position.y - 0.5f, chainTextTransform.position.z);
						lastPassedObstaclePos = chainTextTransform.position;
						// A lucky roll adds 2 combo points; during slow time (timeScale below 1)
						// the combo jumps straight to max.
						if (GlyphManager.Instance.LuckyRoll() && !StartupSetup.Instance.tutorialEnabled)
						{
							IncreaseComboPoint(2);
						}
						else if (Time.timeScale == 1f)
							IncreaseComboPoint ();
						else
							IncreaseComboPoint (maxComboCount);

						coinIconAnimator.SetBool ("isCoinIncreased", true);

						if (dbCon.deathWall) {
							SoundManager.Instance.PlayDeathWallPass ();
							dbCon.DisableDeathWall ();
							forwardObstScript.DisableDeathWallEffect ();
							curDeathWallCount--;
							if (!StartupSetup.Instance.tutorialEnabled) {
								// Random.Range with ints excludes the upper bound: a death wall
								// pays 18 to 22 and a normal pass 9 to 11, each times the combo
								// fiend multiplier.
								int randomCurrency = Random.Range (18, 23);
								StartupSetup.Instance.ModifyCurreny (randomCurrency * GlyphManager.Instance.ComboFiendBonus());
							}
						} else if (!StartupSetup.Instance.tutorialEnabled) {
							int randomCurrency = Random.Range (9, 12);
							StartupSetup.Instance.ModifyCurreny (randomCurrency * GlyphManager.Instance.ComboFiendBonus());
						}
					} else if (!isInvulActive && !lastInvulObstaclePassed) {
						if (comboCount == maxComboCount) {
							SoundManager.Instance.PlayComboX10End ();
						}

						comboCount = 0;
						comboParticleCount = 1;
						chain = 0;

						fortunaBonus = 0f;
						GlyphManager.Instance.ResetFortunaBonus ();
						comboMasterCount = maxComboMaster;
						comboMasterText.color = OnlyEditAlpha (comboMasterText.color, 0f);
						x10FirstTime = true;
						txtCombo.enabled = false;



					}
					if (!StartupSetup.Instance.IsInMenu ()) {
						// Pitch rises with combo: 1 + comboCount / 10f, so combo 5 plays at 1.5.
						SoundManager.Instance.PlayComboBuildUp (1f + comboCount / 10f);
						firstObstaclePassed = true;
						obstaclePassedPerGame++;
					}
					lastInvulObstaclePassed = false;
					// A new dash is armed after each pass unless invulnerable.
					if (isDashable) {
						StartCoroutine (ActivateDash ());
					}
					if (!StartupSetup.Instance.IsInMenu () && !StartupSetup.Instance.tutorialEnabled) {
						StartupSetup.Instance.curWaveSpeed += StartupSetup.Instance.GetSpeedIncrementForEachObstacle ();
					}

					// When the flagged last obstacle is passed, the wave-up block runs on the same
					// pass.
					if (isLastObsLeftBeforeWave && !StartupSetup.Instance.tutorialEnabled) {
						isLastObsPassed = true;
					}

					if (isLastObsPassed && !StartupSetup.Instance.tutorialEnabled) {
						SoundManager.Instance.PlayWaveUp ();
						Camera.main.backgroundColor = new Color (To1 (150f), To1 (150f), To1 (150f), 1f);
						StartupSetup.Instance.DecreaseNextWaveCount ();
						isLastObsLeftBeforeWave = false;
						isLastObsPassed = false;
						// The 0.5 s scaled pause is skipped if time is already slowed, so it does
						// not override slow time.
						if (!(Time.timeScale < 1f)) {
							Time.timeScale = 0.5f;
							StartCoroutine (NormalizeTime (0.5f));
						}
						syncBgWithScreen.WaveUp ();

					} else if (!StartupSetup.Instance.IsInMenu ()) {
						StartupSetup.Instance.DecreaseNextWaveCount ();
					}
					if (!StartupSetup.Instance.IsInMenu ()) {
						// Each pass adds 10 plus the combo, so combo 10 yields 20, as long as
						// countToNextWave is above -2.
						if (StartupSetup.Instance.countToNextWave > -2) {
							StartupSetup.Instance.score += 10 + comboCount;
						}
						GlyphManager.Instance.BountyHunterBonus ();

						if (Time.timeScale == 1 && GlyphManager.Instance.ChronosBonus() && !StartupSetup.Instance.tutorialEnabled)
						{
							Time.timeScale = 0.5f;
							StartCoroutine (NormalizeTime (0.25f));
						}

						// Random.Range(0, 101) gives 0 to 100. With bonusDropChance 10 and no
						// fortuna bonus, 10 of the 101 values drop a bonus; nothing drops while
						// one is active.
						int bonusChance = Random.Range (0, 101);

						if (!StartupSetup.Instance.tutorialEnabled) {
							if (bonusChance < (bonusDropChance + fortunaBonus) && !isBonusActive) {
								DropABonus (-1);
							}
						} else if (StartupSetup.Instance.tutorialEnabled &&
									StartupSetup.Instance.countToNextWave == 3) {
							curTutStatus = "bonuses_invulnerability";
							DropABonus (0);
						} else if (StartupSetup.Instance.tutorialEnabled &&
									StartupSetup.Instance.countToNextWave == 9) {
							StartCoroutine(DelayedPauseTutorial ("combo", 0.3f));
						} else if (StartupSetup.Instance.tutorialEnabled &&
									StartupSetup.Instance.countToNextWave == 8) {
							StartCoroutine(DelayedPauseTutorial ("combo2", 0.15f));
							}
						 else if (StartupSetup.Instance.tutorialEnabled &&
									StartupSetup.Instance.countToNextWave == 6) {
							StartCoroutine(DelayedPauseTutorial ("obstacletypes_deathwall", 0.15f));
						} else if (StartupSetup.Instance.tutorialEnabled &&
									StartupSetup.Instance.countToNextWave == 5) {
							curTutStatus = "bonuses_slowmotion";
							DropABonus (1);
						} else if (StartupSetup.Instance.tutorialEnabled && 
									StartupSetup.Instance.countToNextWave == 4) {
							StartCoroutine(DelayedPauseTutorial ("bonuses_slowmotion2", 0.15f));
						}
					}

					CheckTitleShow();

					// Highest bracket first, so one pass unlocks, saves and shows at most one
					// rank; rank 1 is never granted in the tutorial.
					if (StartupSetup.Instance.score >= rank5Bracket) {
						isRank5Unlocked = true;
						Save.SetBool("isRank5Unlocked", true);
						if (isRank5Unlocked)
							GUIManager.Instance.ShowRank(4, false);
						

						if (!kingMeUnlocked){
							GPGSSettings.Instance.UnlockAchievement(Achievements.kingMe);							
							kingMeUnlocked = true;
						}
					}
					else if (StartupSetup.Instance.score >= rank4Bracket) {
						isRank4Unlocked = true;
						Save.SetBool("isRank4Unlocked", true);
						if (isRank4Unlocked)
							GUIManager.Instance.ShowRank(3, false);
						

						if (!pseudoColoredUnlocked){
							GPGSSettings.Instance.UnlockAchievement(Achievements.pseudocolored);
							pseudoColoredUnlocked = true;						
						}
					}
					else if (StartupSetup.Instance.score >= rank3Bracket) {
						isRank3Unlocked = true;
						Save.SetBool("isRank3Unlocked", true);
						if (isRank3Unlocked)
							GUIManager.Instance.ShowRank(2, false);
						

						if (!justGotSeriousUnlocked){
							GPGSSettings.Instance.UnlockAchievement(Achievements.justGotSerious);
							justGotSeriousUnlocked = true;							
						}
					}
					else if (StartupSetup.Instance.score >= rank2Bracket) {
						isRank2Unlocked = true;
						Save.SetBool("isRank2Unlocked", true);
						if (isRank2Unlocked)
							GUIManager.Instance.ShowRank(1, false);
						

						if (!bazingaUnlocked){
							GPGSSettings.Instance.UnlockAchievement(Achievements.bazinga);
							bazingaUnlocked = true;	
						}
					}
					else if (StartupSetup.Instance.score >= rank1Bracket && !StartupSetup.Instance.tutorialEnabled) {
						isRank1Unlocked = true;
						Save.SetBool("isRank1Unlocked", true);
						if (isRank1Unlocked)
							GUIManager.Instance.ShowRank(0, false);

						if (!easyPeasyUnlocked){
							GPGSSettings.Instance.UnlockAchievement(Achievements.easyPeasy);
							easyPeasyUnlocked = true;							
						}
					}

					// The new colour is chosen after scoring, from the line now above the player.
					AssignNewColorToPlayer ();

					if (comboCount == maxComboCount) {
						comboEffect.startColor = playerSpriteRenderer.color;
						comboEffect.Emit (comboParticleCount);
						if (comboParticleCount < 60) {
							comboParticleCount++;
						}
					}

					if (StartupSetup.Instance.countToNextWave == 1) {
						isLastObsLeftBeforeWave = true;
					}

					// Three obstacles before a wave ends, the line spacing is set for the current
					// wave.
					if (StartupSetup.Instance.countToNextWave == 3) {
						if (StartupSetup.Instance.wave == StartupSetup.Wave.One) {
							StartupSetup.Instance.obstacleLineDistance = 1.25f;
						}
						if (StartupSetup.Instance.wave == StartupSetup.Wave.Two) {
							StartupSetup.Instance.obstacleLineDistance = 1.15f;
						}
						if (StartupSetup.Instance.wave == StartupSetup.Wave.Three) {
							StartupSetup.Instance.obstacleLineDistance = 1.1f;
						}
						if (StartupSetup.Instance.wave == StartupSetup.Wave.Four) {
							StartupSetup.Instance.obstacleLineDistance = 1f;
						}
					}

					int childCounter = 0;
					curObsIndexes.Clear ();
					// Child index 0 is the line's own parent transform, which CloseObstacles skips
					// with its +1 offsets.
					Transform[] childrenTransforms = col.gameObject.transform.parent.GetComponentsInChildren<Transform> ();
					StartCoroutine (CloseObstacles (childrenTransforms, curRoadIndex, navButtonsScript.isDashing, true));
					
					// All lane colliders of the passed line are disabled so the rest of the line
					// cannot trigger again.
					foreach (Transform child in col.gameObject.transform.parent.transform) {
						BoxCollider2D childBc = child.GetComponent<BoxCollider2D> ();
						childBc.enabled = false;
						childCounter++;
					}
					
					isNextObsFound = false;
					if (curDeathWallAnim != null) {
						curDeathWallAnim ["deathwall_close"].speed = StartupSetup.Instance.tutorialEnabled ? 2.5f : StartupSetup.Instance.curWaveSpeed;
						curDeathWallAnim.CrossFade ("deathwall_close");
						curDeathWallAnim = null;
					}
					// While invulnerable, each pass draws a new target colour from a random
					// palette for LerpColors.
					if (isInvulActive) {
						Color[] tempColorCollection = new Color[StartupSetup.Instance.obstacleXLocsG.Length];
						tempColorCollection = StartupSetup.Instance.GetAColorTable (Random.Range(0,9));
						toBeLerped = tempColorCollection[Random.Range (0, tempColorCollection.Length)];
					}
				}
			}
		} else if (col.gameObject.name == "bns_invulnerability") { //invulnerability power up visialization
			if (StartupSetup.Instance.tutorialEnabled) {
				isInvulTaken = true;
			}
			navButtonsScript.DeactivateDash ();
			invulCount = 5;
			isInvulActive = true;
			isDashable = false;
			
			SwitchToInvulOrNormal ();
			
			forwardObstScript.ColorizeDiamonds ();
			
			AssignNewColorToPlayer ();
			ActivateSelectionAnim ();
			changeObsSelection = true;
			
			for (int i = 0; i < deathWallIndicators.Length; i++) {
				deathWallIndicators [i].color = new Color (1f, 1f, 1f, 0.7372549f);
			}
			for (int i = 0; i < deathWallIndicators.Length; i++) {
				deathWallIndicators [i].gameObject.SetActive (true);
			}
			
			ResetBonus (col.gameObject);
			SoundManager.Instance.PlayBonusAcquire ();
		} else if (col.gameObject.name == "bns_timeslow") { //freeze power up visialization
			if (StartupSetup.Instance.tutorialEnabled) {
				isSlowTaken = true;
			}
			slowTimeFillAmount = 1f;
			Time.timeScale = 0.5f;
			slowTimeEffect.gameObject.SetActive (true);
			if (StartupSetup.Instance.tutorialEnabled) {
				curTutStatus = "bonuses_slowmotion";
			}
			ResetBonus (col.gameObject);
			SoundManager.Instance.PlayBonusAcquire ();
		} else if (col.gameObject.tag == "bonuspoint") {
			if (!StartupSetup.Instance.IsInMenu ()) {
				SoundManager.Instance.PlayPointCollect ();
				if (!StartupSetup.Instance.tutorialEnabled) {
					int randomCurrency = Random.Range (9, 12);
					StartupSetup.Instance.ModifyCurreny (randomCurrency);
					coinIconAnimator.SetBool ("isCoinIncreased", true);
				}
			}

			SpriteRenderer bonusPtsSpr = col.gameObject.GetComponent<SpriteRenderer> ();
			bonusPtsSpr.enabled = false;
		}
	}

	/// <summary>
	/// Matches obstacles by tag here, whereas the enter handler matches by name.
	/// </summary>
	void OnTriggerExit2D (Collider2D col)
	{
		if (col.gameObject.tag == "obstacle") {
			SpriteRenderer selectionObsSpr = obstacleSelections [curRoadIndex].GetComponent<SpriteRenderer> ();
			SeekNDestroyMode ();
			// Alpha argument a * 255 / 2 goes through To1, giving half of the next obstacle's
			// alpha.
			selectionObsSpr.color = OnlyEditAlpha (globalNextObstacleSpr.color, globalNextObstacleSpr.color.a * 255f / 2f);
			// After the last tutorial obstacle the extra tips step opens without freezing the
			// wave, and from then on the AI steers the player to the correct lane.
			if (StartupSetup.Instance.tutorialEnabled && StartupSetup.Instance.countToNextWave == -2) {
				PauseTutorial ("extratips", true);
				tutorialShader.gameObject.SetActive (true);
			}
			if (StartupSetup.Instance.tutorialEnabled && StartupSetup.Instance.countToNextWave <= -2) {
				ShowCorrectObstacle (false);
				navButtonsScript.UseAI (correctObstacleIndex, true);
			}
		}
		if (col.gameObject.tag == "road") {
			CloseObstacleSelection ();
		}
	}

	/// <summary>
	/// Plays the selection close at wave speed, closes any open death wall and clears
	/// isNextObsFound so the next obstacle can be highlighted.
	/// </summary>
	public void CloseObstacleSelection ()
	{
		Animation selectionAnimation = obstacleSelections [curRoadIndex].GetComponent<Animation> ();
		selectionAnimation ["obs_CloseSelection"].speed = StartupSetup.Instance.tutorialEnabled ? 2.5f : StartupSetup.Instance.curWaveSpeed;
		selectionAnimation.CrossFade ("obs_CloseSelection");
		if (curDeathWallAnim != null) {
			curDeathWallAnim ["deathwall_close"].speed = StartupSetup.Instance.tutorialEnabled ? 2.5f : StartupSetup.Instance.curWaveSpeed;
			curDeathWallAnim.CrossFade ("deathwall_close");
			curDeathWallAnim = null;
		}
		isNextObsFound = false;
	}

	/// <summary>
	/// Returns the En or Tr text; any other language yields an empty string.
	/// </summary>
	string TextLang (string en, string tr)
	{

		string showingText = string.Empty;
		if (GUIManager.Instance.currentLang == GUIManager.Lang.En) {
			showingText = en;
		} else if (GUIManager.Instance.currentLang == GUIManager.Lang.Tr) {
			showingText = tr;
		}
		return showingText;
	}

	/// <summary>
	/// With both offsets left at zero, the indicator sits 0.5 units above the target unrotated; any
	/// non-zero offset or rotation uses target plus offset and the given Euler rotation. It takes
	/// its colour from deneme.
	/// </summary>
	void TutIndicatorPos (Vector3 target, Vector2 customPos = default(Vector2), Vector3 customRot = default(Vector3))
	{

		tutorialIndicator.SetActive (true);

		SpriteRenderer tutIndicatorSpr = tutorialIndicator.GetComponentInChildren<SpriteRenderer> ();
		tutIndicatorSpr.color = deneme.color;
		if (customPos == Vector2.zero && customRot == Vector3.zero) {
			tutorialIndicator.transform.position = new Vector3 (target.x, target.y + 0.5f, tutorialIndicator.transform.position.z);
			tutorialIndicator.transform.rotation = Quaternion.identity;
		} else {
			tutorialIndicator.transform.position = new Vector3 (target.x + customPos.x, target.y + customPos.y, tutorialIndicator.transform.position.z);
			tutorialIndicator.transform.rotation = Quaternion.Euler (customRot);
		}
	}

	/// <summary>
	/// The delay uses scaled time, so it lengthens while time is slowed.
	/// </summary>
	public IEnumerator DelayedPauseTutorial(string _curTutStatus, float delay)
	{
		yield return new WaitForSeconds (delay);
		PauseTutorial (_curTutStatus);
	}

	/// <summary>
	/// Sets the section colour, title and progress such as "1/7". tutorialWindowImages[1] is used
	/// because index 0 is the window's own Image; the ribbon and window get the colour at half
	/// alpha.
	/// </summary>
	void SetTutorialColors (Color clr, string bigTutText, string progress)
	{
		Color clr2 = new Color (clr.r, clr.g, clr.b, clr.a / 2f);
		Image bigRibbonImage = bigTutRibbon.GetComponent<Image> ();
		Text[] bigRibbonTexts = bigTutRibbon.GetComponentsInChildren<Text> ();
		Image tutorialWindowImage = tutorialWindow.GetComponent<Image> ();
		Image[] tutorialWindowImages = tutorialWindow.GetComponentsInChildren<Image> ();
		tutorialWindowImages [1].color = clr;
		bigRibbonImage.color = clr2;
		bigRibbonTexts [0].text = bigTutText;
		bigRibbonTexts [1].text = progress;
		tutorialWindowImage.color = clr2;
		deneme.color = clr;
	}

	/// <summary>
	/// Bottom bubbles use alpha 205/255 with white text; centred ones use 128/255, with deneme
	/// taking the window colour at full alpha.
	/// </summary>
	void SetTutorialColors (bool isBottom)
	{
		Image tutorialWindowImage = tutorialWindow.GetComponent<Image> ();
		if (isBottom) {
			tutorialWindowImage.color = OnlyEditAlpha (tutorialWindowImage.color, 205f);
			deneme.color = Color.white;
		} else {
			tutorialWindowImage.color = OnlyEditAlpha (tutorialWindowImage.color, 128f);
			deneme.color = tutorialWindowImage.color;
			deneme.color = OnlyEditAlpha (deneme.color, 255f);
			}
		}

	/// <summary>
	/// Scans the next line for sprites matching the player colour exactly. The last match wins, and
	/// with no match the previous index stays.
	/// </summary>
	void ShowCorrectObstacle (bool indicator = true)
	{
		
		SpriteRenderer[] obstacleSpr = globalNextObstacleSpr.transform.parent.GetComponentsInChildren<SpriteRenderer> ();
		for (int i = 0; i < obstacleSpr.Length; i++) {
			if (obstacleSpr [i].color == playerSpriteRenderer.color) {
				correctObstacleIndex = i;
			}
		}
		if (indicator) {
			TutIndicatorPos (obstacleSpr [correctObstacleIndex].transform.position);
		}
	}

	/// <summary>
	/// Spawns indicator copies 0.5 units above every sprite under the next obstacle's parent except
	/// the last four; 9 sprites give 5 copies.
	/// </summary>
	void IndicateAllObstacles ()
	{

		SpriteRenderer[] obstacleSpr = globalNextObstacleSpr.transform.parent.GetComponentsInChildren<SpriteRenderer> (); 
		for (int i = 0; i < obstacleSpr.Length - 4; i++) {
			Instantiate (tutorialIndicator, new Vector3 (obstacleSpr [i].transform.position.x, obstacleSpr [i].transform.position.y + 0.5f, 0), Quaternion.identity);
		}
	}

	/// <summary>
	/// The 0.5 s delay keeps the continue button hidden right after a step opens.
	/// </summary>
	IEnumerator DelayContinueButton (float delay)
	{
		yield return new WaitForSeconds (delay);
		btnTutContinue.gameObject.SetActive (true);
	}

	void ContinueButton ()
	{		
		StartCoroutine (DelayContinueButton (0.5f));
	}

	/// <summary>
	/// Center anchors the bubble mid-screen raised by half its height; BottomMid anchors it to the
	/// bottom edge raised by 1.3 times its height. Each also sets matching colours.
	/// </summary>
	void SetAnchorOfTutorialBubble (Anchors anchor)
	{
		RectTransform rt = tutorialWindow.GetComponent<RectTransform> ();
		if (anchor == Anchors.Center) {
			rt.anchorMax = new Vector2 (0.5f, 0.5f);
			rt.anchorMin = new Vector2 (0.5f, 0.5f);
			rt.anchoredPosition = new Vector2 (0, rt.sizeDelta.y / 2f);
			SetTutorialColors (false);
		} else if (anchor == Anchors.BottomMid) {
			rt.anchorMax = new Vector2 (0.5f, 0);
			rt.anchorMin = new Vector2 (0.5f, 0);
			rt.anchoredPosition = new Vector2 (0, rt.sizeDelta.y + rt.sizeDelta.y * 0.3f);
			SetTutorialColors (true);
		}
	}

	/// <summary>
	/// Opens a tutorial step: it records the status and shows the window and ribbon. Each case
	/// fills text slots 0 to 3 (title, body, hint, step counter), places the indicator and sets
	/// which buttons are usable. It then stops the wave, or keeps it at 2.5 when dontStopTime is
	/// set.
	/// </summary>
	public void PauseTutorial (string _curTutStatus, bool dontStopTime = false)
	{
		curTutStatus = _curTutStatus;
		deneme.enabled = true;
		tutorialWindow.SetActive (true);
		bigTutRibbon.SetActive (true);
		// The button is activated before GetComponentsInChildren and hidden right after. That call
		// skips inactive objects, so this matters if the button's text is among the window's
		// children; ContinueButton shows it again later.
		btnTutContinue.gameObject.SetActive (true);
		Text[] textsInWindow = tutorialWindow.GetComponentsInChildren<Text> ();
		btnTutContinue.gameObject.SetActive (false);
		switch (_curTutStatus) {
		case "tutorial_start":
			SetTutorialColors (new Color (175f / 255f, 180f / 255f, 89f / 255f, 1f), TextLang ("ABOUT GAME", "OYUN HAKKINDA"), "1/7");
			EnablePlayingButtons (false);
			textsInWindow [0].text = TextLang ("player", "oyuncu");
			textsInWindow [1].text = TextLang ("This is your character.", "Bu senin karakterin.");
			textsInWindow [3].text = "1/3";
			TutIndicatorPos (myTransform.position, new Vector2 (0f, -0.5f), new Vector3 (0f, 0f, 180f));
			textsInWindow [2].text = TextLang ("Touch here to continue", "Devam etmek için buraya dokunun");
			ContinueButton ();
			SetAnchorOfTutorialBubble (Anchors.Center);
			break;
		case "tutorial_start2":
			Instantiate (tutorialIndicator, Vector3.zero, Quaternion.identity);
			textsInWindow [0].text = TextLang ("obstacles", "engeller");
			textsInWindow [1].text = TextLang ("And these are the obstacles.", "Bunlar da engeller.");
			textsInWindow [3].text = "2/3";
			IndicateAllObstacles ();
			ContinueButton ();
			break;
		case "tutorial_start3":
			textsInWindow [0].text = TextLang ("the game", "oyun");
			textsInWindow [1].text = TextLang ("Pass the obstacle that has same color as yours. Your color changes every time you pass an obstacle.", "Karakterinle aynı renge sahip engeli geçmelisin. Geçtiğin her engelde karakterinin rengi değişir.");
			ShowCorrectObstacle (true);
			textsInWindow [3].text = "3/3";
			ContinueButton ();
			break;
		case "gui_wavebar":
			SetTutorialColors (new Color (129f / 255f, 209f / 255f, 41f / 255f, 1f), TextLang ("INTERFACE", "ARAYÜZ"), "2/7");
			textsInWindow [0].text = TextLang ("wave bar", "aşama göstergesi");
			textsInWindow [1].text = TextLang ("Shows your current progress in the game. Difficulty increases as you advance next waves.", "Şu anki ilerleme durumunuzu gösterir. Aşama arttıkça zorluk oranı artar.");
			TutIndicatorPos (waveBar.innerBar.transform.position, new Vector2 (0f, 1.8f));
			ContinueButton ();
			textsInWindow [3].text = "1/4";
			break;
		case "gui_score":
			textsInWindow [0].text = TextLang ("score", "skor");
			textsInWindow [1].text = TextLang ("Your current score. When you reach to certain score brackets, you will gain Ranks and various Titles.", "Skoru gösterir. Belirli skorlara eriştiğinde Rütbe ve çeşitli Ünvanlar kazanırsın.");
			TutIndicatorPos (GUIManager.Instance.scoreText.transform.position, new Vector2 (0f, 0.2f));
			ContinueButton ();
			textsInWindow [3].text = "2/4";
			break;
		case "gui_currency":
			textsInWindow [0].text = TextLang ("coins", "para");
			textsInWindow [1].text = TextLang ("Your total coins. You can purchase Upgrades, Glyphs and Spirits with coins from the store.", "Toplam parayı gösterir. Parayla Geliştirme, Oyma ve Tin satın alabilirsin.");
			TutIndicatorPos (GUIManager.Instance.currencyText.transform.position, new Vector2 (0, 0f), new Vector3 (0f, 0f, 90f));
			ContinueButton ();
			textsInWindow [3].text = "3/4";
			break;
		case "gui_currency2":
			textsInWindow [0].text = TextLang ("store", "mağaza");
			textsInWindow [1].text = TextLang ("Upgrades and Glyphs are designed to help you through the game. Spirits are for cosmetics only(yet). Check out store for more info.", "Geliştirme ve Oymalar sana yardımcı olmak için tasarlandı. Tinler ise sadece kozmetik amaçlıdır(şimdilik). Daha fazlası için mağazayı ziyaret edin.");
			TutIndicatorPos (GUIManager.Instance.currencyText.transform.position, new Vector2 (0, 0f), new Vector3 (0f, 0f, 90f));
			ContinueButton ();
			textsInWindow [3].text = "4/4";
			break;
		case "controls_leftbutton":
			SetTutorialColors (new Color (100f / 255f, 101f / 255f, 227f / 255f, 1f), TextLang ("GAME CONTROLS", "OYUN KONTROLLERİ"), "3/7");
			textsInWindow [0].text = TextLang ("left", "sol");
			textsInWindow [1].text = TextLang ("Touch highlighted area to move left.", "Sola gitmek için aydınlanan alana dokunun.");
			GUIManager.Instance.IndicatorHor.enabled = true;
			GUIManager.Instance.IndicatorVer.enabled = true;
			tutorialIndicator.SetActive (false);
			StartCoroutine (DelayedEnablePlayingButtons (0));
			btnTutContinue.gameObject.SetActive (false);
			textsInWindow [2].text = string.Empty;
			textsInWindow [3].text = "1/6";
			break;
		case "controls_rightbutton":
			textsInWindow [0].text = TextLang ("right", "sağ");
			textsInWindow [1].text = TextLang ("Touch highlighted area to move right.", "Sağa gitmek için aydınlanan alana dokunun.");
			RevealPlayingButtons (false, 0);
			EnablePlayingButtons (false, 0);
			StartCoroutine (DelayedEnablePlayingButtons (1));
			btnTutContinue.gameObject.SetActive (false);
			textsInWindow [3].text = "2/6";
			break;
		case "controls_tocorrectobstacle":
			// If the player already stands in the correct lane, this step is skipped straight to
			// practice.
			if (curRoadIndex != correctObstacleIndex) {
				textsInWindow [0].text = TextLang ("navigation", "navigasyon");
				textsInWindow [1].text = TextLang ("Move to the correct obstacle line using left and right controls.", "Sağ ve sol kontrollerini kullanarak doğru engel hizasına gidin.");
				ShowCorrectObstacle (true);
				EnablePlayingButtons (true, 0);
				EnablePlayingButtons (true, 1);
				RevealPlayingButtons (false, 1);
				RevealPlayingButtons (false, 0);
				btnTutContinue.gameObject.SetActive (false);
				textsInWindow [3].text = "3/6";
			} else {
				PauseTutorial ("controls_practice");
			}
			break;
		case "controls_practice":
			textsInWindow [0].text = TextLang ("practice", "alıştırma");
			textsInWindow [1].text = TextLang ("Pass a few obstacles to practice using left and right controls.", "Oyuna alışmak için sol ve sağ kontrollerini kullanarak birkaç engel geçin.");
			RevealPlayingButtons (false, 1);
			RevealPlayingButtons (false, 0);
			EnablePlayingButtons (false, 0);
			EnablePlayingButtons (false, 1);
			textsInWindow [2].text = TextLang ("Touch here to continue", "Devam etmek için buraya dokunun");
			tutorialIndicator.SetActive (false);
			ContinueButton ();
			textsInWindow [3].text = "4/6";
			break;
		case "controls_dash":
			textsInWindow [0].text = TextLang ("dash", "hızlandırma");
			textsInWindow [1].text = TextLang ("Dashing obstacles gives you coins and increases your Combo Multiplier. Touch highlighted area to Dash.", "Engelleri Hızlandırma ile geçmek para kazandırır ve Kombo Çarpanını arttırır. Hızlandırmak için aydınlanan alana dokunun.");
			textsInWindow [2].text = string.Empty;
			btnTutContinue.gameObject.SetActive (false);
			ShowCorrectObstacle (false);
			navButtonsScript.UseAI (correctObstacleIndex, false);
			RevealPlayingButtons (false, 1);
			RevealPlayingButtons (false, 0);
			StartCoroutine (DelayedEnablePlayingButtons (2));
			EnablePlayingButtons (false, 0);
			EnablePlayingButtons (false, 1);
			textsInWindow [3].text = "5/6";
			SetAnchorOfTutorialBubble (Anchors.BottomMid);
			break;
		case "controls_dash2":
			textsInWindow [0].text = TextLang ("dash", "hızlandırma");
			textsInWindow [1].text = TextLang ("Keep in mind that you can only dash once per obstacle. Now continue Dashing 2 more obstacles.", "Unutmadan, her engel için bir kere Hızlandırma kullanabilirsin. Şimdi 2 engeli daha Hızlandırma ile geçmeye çalış.");
			textsInWindow [2].text = TextLang ("Touch here to continue", "Buraya dokunarak devam edin");
			EnablePlayingButtons (false);
			ContinueButton ();
			textsInWindow [3].text = "6/6";
			tutorialWindow.transform.position = new Vector3 (screen.position.x, screen.position.y, 0f);
			SetAnchorOfTutorialBubble (Anchors.Center);
			break;
		case "combo":
			SetTutorialColors (new Color (173f / 255f, 51f / 255f, 83f / 255f, 1f), TextLang ("COMBO MULTIPLIER", "KOMBO ÇARPANI"), "4/7");
			textsInWindow [0].text = TextLang ("combo", "kombo");
			textsInWindow [1].text = TextLang ("Score gain rate increases as Combo Multiplier increase and Combo Multiplier resets if you fail to dash an obstacle.", "Kombo Çarpanı arttıkça Skor kazanım oranı artar. Hızlandırma yapamadan engel geçilirse Kombo Çarpanı sıfırlanır.");
			TutIndicatorPos (txtCombo.transform.position);
			GUIManager.Instance.IndicatorHor.enabled = GUIManager.Instance.isIndicatorsEnabled;
			GUIManager.Instance.IndicatorVer.enabled = GUIManager.Instance.isIndicatorsEnabled;
			EnablePlayingButtons (false);
			ContinueButton ();
			textsInWindow [3].text = "1/2";
			break;
		case "combo2":
			textsInWindow [0].text = TextLang ("combo", "kombo");
			textsInWindow [1].text = TextLang ("Continue Dashing 2 more obstacles.", "2 engeli daha Hızlandırma ile geçin.");
			TutIndicatorPos (txtCombo.transform.position);
			EnablePlayingButtons (false);
			ContinueButton ();
			textsInWindow [3].text = "2/2";
			break;
		case "obstacletypes_deathwall":
			SetTutorialColors (new Color (117f / 255f, 92f / 255f, 33f / 255f, 1f), TextLang ("OBSTACLE TYPES", "ENGEL TÜRLERİ"), "5/7");
			textsInWindow [0].text = TextLang ("obstacle types", "engel türleri");
			textsInWindow [1].text = TextLang ("You have to dash shielded obstacles to pass them without dying. Dashing this obstacle gives double coins.", "Korunaklı engellerde ölmemek için Hızlandırma kullanmalısın. Bu engeli geçmek iki katı para verir.");
			ShowCorrectObstacle (true);
			EnablePlayingButtons (false);
			ContinueButton ();
			textsInWindow [3].text = "1/2";
			break;
		case "obstacletypes_deathwall2":
			SetTutorialColors (new Color (117f / 255f, 92f / 255f, 33f / 255f, 1f), TextLang ("OBSTACLE TYPES", "ENGEL TÜRLERİ"), "5/7");
			textsInWindow [0].text = TextLang ("obstacle types", "engel türleri");
			textsInWindow [1].text = TextLang ("There are other types of obstacles that will not be shown in tutorial, be aware of that.", "Eğitimde gösterilmeyecek farklı türde engeller karşınıza çıkacaktır, dikkat edin.");
			ShowCorrectObstacle (true);
			EnablePlayingButtons (false);
			ContinueButton ();
			textsInWindow [3].text = "2/2";
			break;
		case "bonuses_slowmotion":
			SetTutorialColors (new Color (165f / 255f, 108f / 255f, 57f / 255f, 1f), TextLang ("IN-GAME BONUSES", "OYUN-İÇİ BONUSLAR"), "6/7");
			textsInWindow [0].text = TextLang ("slow motion", "ağır çekim");
			textsInWindow [1].text = TextLang ("This bonus slows time for a while. Dashing an obstacle will max out your Combo Multiplier during the time.", "Bu bonus zamanı yavaşlatır. Aktifken Hızlandırma ile engel geçildiğinde Kombo Çarpanın azami seviyeye çıkar.");
			TutIndicatorPos (bonuses [1].transform.position);
			EnablePlayingButtons (false);
			ContinueButton ();
			textsInWindow [3].text = "1/3";
			SetAnchorOfTutorialBubble (Anchors.BottomMid);
			break;
		case "bonuses_slowmotion2":
			textsInWindow [0].text = TextLang ("slow motion", "ağır çekim");
			textsInWindow [1].text = TextLang ("You dashed during Slow Motion time and your Combo Multiplier maxed out.", "Ağır Çekim aktifken Hızlandırma kullandın ve Kombo Çarpanın azami seviyeye çıktı.");
			TutIndicatorPos (txtCombo.transform.position);
			EnablePlayingButtons (false);
			ContinueButton ();
			textsInWindow [3].text = "2/3";
			SetAnchorOfTutorialBubble (Anchors.Center);
			break;
		case "bonuses_invulnerability":
			textsInWindow [0].text = TextLang ("invulnerability", "ölümsüzlük");
			textsInWindow [1].text = TextLang ("Remains for 5 obstacles. You cannot die, collectable bonus coins will drop and your Combo Multiplier will remain same during the time.", "5 engel boyunca sürer. Bu sürede Ölümsüzlük kazanırsın, bonus paralar düşer ve Kombo Çarpanın aynı kalır.");
			TutIndicatorPos (bonuses [0].transform.position);
			EnablePlayingButtons (false);
			ContinueButton ();
			textsInWindow [3].text = "3/3";
			SetAnchorOfTutorialBubble (Anchors.BottomMid);
			break;
		case "extratips":
			SetTutorialColors (new Color (139f / 255f, 139f / 255f, 139f / 255f, 1f), TextLang ("EXTRA TIPS", "EKSTRA TAVSİYELER"), "7/7");
			textsInWindow [0].text = TextLang ("social", "sosyal");
			textsInWindow [1].text = TextLang ("It is recommended to connect with your Google+ Account for Achievements and Leaderboards.", "Başarılar ve Skor Tablosu için Google+ hesabınla bağlanman önerilir.");
			tutorialIndicator.SetActive (false);
			ContinueButton ();
			textsInWindow [3].text = "1/4";
			SetAnchorOfTutorialBubble (Anchors.Center);
			break;
		case "extratips2":
			textsInWindow [0].text = TextLang ("game", "oyun");
			textsInWindow [1].text = TextLang ("Indicators(control gridlines) can be activated any time in Options. It is recommended to use high brightness while playing the game.", "Göstergeler(kılavuz çizgileri), Seçenekler menüsünden aktif edilebilir. Oyunun yüksek parlaklıkta oynanması önerilir.");
			ContinueButton ();
			textsInWindow [3].text = "2/4";
			break;
		case "extratips3":
			textsInWindow [0].text = TextLang ("feedback", "geri bildirim");
			textsInWindow [1].text = TextLang ("Your feedback is highly valuable to us. You can rate us and leave a feedback via \"Rate This Game\" button in Options.", "Geri bildirimin bizim için çok değerli. Seçenekler menüsünden \"Oyunu Değerlendir\" butonu ile oyunu değerlendirebilirsin.");
			TutIndicatorPos (bonuses [0].transform.position);
			ContinueButton ();
			textsInWindow [3].text = "3/4";
			break;
		case "extratips4":
			SetTutorialColors (new Color (139f / 255f, 139f / 255f, 139f / 255f, 1f), TextLang ("TUTORIAL COMPLETED", "EĞİTİM TAMAMLANDI"), string.Empty);
			textsInWindow [0].text = TextLang ("congratulations", "tebrikler");
			if (!isTutorialPlayed)
				textsInWindow [1].text = TextLang ("Here is 500 coins for finishing tutorial first time. Don't forget to check out store. Have fun!", "Eğitimi ilk defa bitirdiğiniz için 500 para kazandınız. Mağazayı ziyaret etmeyi unutmayın. İyi eğlenceler!");
			else
				textsInWindow [1].text = TextLang ("You have successfully completed tutorial. Have fun!", "Eğitimi başarıyla bitirdin. İyi eğlenceler!");
			TutIndicatorPos (bonuses [0].transform.position);
			ContinueButton ();
			textsInWindow [3].text = "4/4";
			break;
		default:
			break;
		}

		// A wave speed of 0 freezes obstacles while the window is open; ContinueTutorial sets it
		// back to 2.5.
		if (!dontStopTime) {
			StartupSetup.Instance.curWaveSpeed = 0f;
		} else {
			StartupSetup.Instance.curWaveSpeed = 2.5f;
		}
	}

	/// <summary>
	/// Advances the tutorial on the continue button. Chained steps open the next window directly;
	/// steps that hand control back re-enable the buttons and wait for play to trigger the next
	/// step.
	/// </summary>
	public void ContinueTutorial ()
	{
		SoundManager.Instance.PlayBtnClick ();
		tutorialWindow.SetActive (false);
		bigTutRibbon.SetActive (false);
		StartupSetup.Instance.curWaveSpeed = 2.5f;
		switch (curTutStatus) {
		case "tutorial_start":
			PauseTutorial ("tutorial_start2");
			tutorialIndicator.SetActive (false);
			break;
		case "tutorial_start2":
			PauseTutorial ("tutorial_start3");
			// Destroys the spawned indicator copies and keeps the original object named
			// TutorialIndicator.
			GameObject[] tutIndicators = GameObject.FindGameObjectsWithTag ("tutorialIndicator");
			foreach (GameObject tutIndicator in tutIndicators) {
				if (tutIndicator.name != "TutorialIndicator") {
					Destroy (tutIndicator);
				}
			}
			break;
		case "tutorial_start3":
			PauseTutorial ("gui_wavebar");
			break;

		case "gui_wavebar":
			PauseTutorial ("gui_score");
			break;
		case "gui_score":
			PauseTutorial ("gui_currency");
			break;
		case "gui_currency":
			PauseTutorial ("gui_currency2");
			break;
		case "gui_currency2":
			PauseTutorial ("controls_leftbutton");
			break;

		case "controls_leftbutton":
			PauseTutorial ("controls_rightbutton");
			break;
		case "controls_rightbutton":
			PauseTutorial ("controls_tocorrectobstacle");
			break;
		case "controls_practice":
			EnablePlayingButtons (true, 0);
			EnablePlayingButtons (true, 1);

			break;
		case "controls_dash":
			EnablePlayingButtons (true);
			RevealPlayingButtons (false, 2);
			StartCoroutine (DelayedPauseTutorial ("controls_dash2", 0.3f));
			break;
		case "controls_dash2":
			EnablePlayingButtons (true);
			break;
		case "combo":
			tutorialIndicator.SetActive (false);
			EnablePlayingButtons (true);
			break;
		case "combo2":
			tutorialIndicator.SetActive (false);
			EnablePlayingButtons (true);
			break;
		case "bonuses_slowmotion":
			tutorialIndicator.SetActive (false);
			EnablePlayingButtons (true);
			break;
		case "bonuses_slowmotion2":
			tutorialIndicator.SetActive (false);
			EnablePlayingButtons (true);
			break;
		case "obstacletypes_deathwall":
			PauseTutorial ("obstacletypes_deathwall2");
			break;
		case "obstacletypes_deathwall2":
			EnablePlayingButtons (true);
			break;
		case "bonuses_invulnerability":
			tutorialIndicator.SetActive (false);
			EnablePlayingButtons (true);
			break;
		case "extratips":
			PauseTutorial ("extratips2", true);
			break;
		case "extratips2":
			PauseTutorial ("extratips3", true);
			break;
		case "extratips3":
			PauseTutorial ("extratips4", true);
			break;
		// Ends the tutorial by reusing the death flow. The first completion pays 500 coins, stores
		// currency and saves the completion flag so Start no longer forces the tutorial.
		case "extratips4":
			Time.timeScale = 1f;
			tutorialWindow.SetActive (false);
			WhenDied ();
			tutorialShader.gameObject.SetActive (false);
			EnablePlayingButtons (true);
			StartupSetup.Instance.tutorialEnabled = false;
			controlsPracticeInfo = true;
			if (!isTutorialPlayed) {
				StartupSetup.Instance.ModifyCurreny (500);
				PlayerPrefs.SetInt ("currency", StartupSetup.Instance.currency);
				isTutorialPlayed = true;
				Save.SetBool ("isTutorialPlayedFirstTime", true);
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Retries the current step: moves the screen and the player's parent down 5 units, notifies
	/// the background, reopens the same step after 0.1 s and re-arms the dash.
	/// </summary>
	void FailedTutorial ()
	{
		isSlowTaken = false;
		isInvulTaken = false;
		screen.position = new Vector3 (screen.position.x, screen.position.y - 5f, screen.position.z);
		myTransform.parent.transform.position = new Vector3 (myTransform.parent.transform.position.x,
			myTransform.parent.transform.position.y - 5f, myTransform.parent.transform.position.z);
		EqualizeWithScreen bgScaleSync = GameObject.FindGameObjectWithTag ("bg_blocks").GetComponent<EqualizeWithScreen> ();
		bgScaleSync.TutorialDeath ();
		StartCoroutine(DelayedPauseTutorial (curTutStatus, 0.1f));
		StartCoroutine (ActivateDash ());
	}

	/// <summary>
	/// Titles show at the midpoint between adjacent rank brackets, once per run. With the defaults:
	/// 405, 755, 1305, 2155 and, against 4000, 3327.
	/// </summary>
	void CheckTitleShow ()
	{
		if (!StartupSetup.Instance.tutorialEnabled) {
			if (StartupSetup.Instance.score >= HalfOfRankCalculator (rank1Bracket, rank2Bracket)
			    && rank1TitleShowed == false) {
				rank1TitleShowed = true;
				GUIManager.Instance.ShowTitle (1);
			}
			if (StartupSetup.Instance.score >= HalfOfRankCalculator (rank2Bracket, rank3Bracket)
			    && rank2TitleShowed == false) {
				rank2TitleShowed = true;
				GUIManager.Instance.ShowTitle (2);
			}
			if (StartupSetup.Instance.score >= HalfOfRankCalculator (rank3Bracket, rank4Bracket)
			    && rank3TitleShowed == false) {
				rank3TitleShowed = true;
				GUIManager.Instance.ShowTitle (3);
			}
			if (StartupSetup.Instance.score >= HalfOfRankCalculator (rank4Bracket, rank5Bracket)
			    && rank4TitleShowed == false) {
				rank4TitleShowed = true;
				GUIManager.Instance.ShowTitle (4);
			}
			if (StartupSetup.Instance.score >= HalfOfRankCalculator (rank5Bracket, 4000)
			    && rank5TitleShowed == false) {
				rank5TitleShowed = true;
				GUIManager.Instance.ShowTitle (5);
			}
		}
	}

	/// <summary>
	/// Integer division truncates: (4000 - 2655) / 2 = 672, plus 2655 gives 3327.
	/// </summary>
	int HalfOfRankCalculator (int curBracket, int nextBracket)
	{
		return (nextBracket - curBracket) / 2 + curBracket;
	}

	/// <summary>
	/// Closes a passed line from the player's lane outward, one lane per side every 0.05 s. The
	/// first call saves the nine lane colours for Update, disables the passed lane's collider and
	/// starts its animator. Later calls step the cursors outward, clamp them at the ends and
	/// restart themselves until the left cursor reaches 0 and the right reaches (int)wave. Lanes
	/// are tinted white when the pass was a dash; that dash state is captured when the pass
	/// happens.
	/// </summary>
	IEnumerator CloseObstacles (Transform[] obstacles, int roadIndex, bool isDashing, bool isFirstObs = false)
	{
		yield return new WaitForSeconds (0.05f);
		
		if (isFirstObs) {
			if (!StartupSetup.Instance.IsInMenu ()) {
				for (int i = 0; i < passedObstacleSprs.Length; i++) {
					// obstacles[0] is the line's parent, so lane i is obstacles[i + 1].
					passedObstacleSprs [i] = obstacles [i + 1].GetComponentInChildren<SpriteRenderer> ();
					passedOldColors [i] = passedObstacleSprs [i].color;
				}
			}

			BoxCollider2D obsBoxCol = obstacles [roadIndex + 1].GetComponent<BoxCollider2D> ();
			obsBoxCol.enabled = false;
			SpriteRenderer obsSpr = obstacles [roadIndex + 1].GetComponent<SpriteRenderer> ();
			if (isDashing) {
				obsSpr.color = new Color (232f / 255f, 232f / 255f, 232f / 255f);
			}
			Animator anim;
			anim = obstacles [roadIndex + 1].GetComponent<Animator> ();
			anim.speed = StartupSetup.Instance.tutorialEnabled ? 1.25f : StartupSetup.Instance.curWaveSpeed / 2f;
			anim.SetBool ("isActive", true);
			leftIndex = roadIndex;
			rightIndex = roadIndex;
		} else {
			
			leftIndex--;
			rightIndex++;
			
			if (leftIndex < 0) {
				leftIndex = 0;
			}
			if (rightIndex > (int)StartupSetup.Instance.wave) {
				rightIndex = (int)StartupSetup.Instance.wave;
			}
			Animator anim = obstacles [leftIndex + 1].GetComponent<Animator> ();
			
			anim.SetBool ("isActive", true);
			SpriteRenderer obsSpr = obstacles [leftIndex + 1].GetComponent<SpriteRenderer> ();
			if (isDashing) {
				obsSpr.color = new Color (232f / 255f, 232f / 255f, 232f / 255f);
			}
			
			// A right cursor of 9 would be past the last lane, so it is pulled back to 8, then set
			// to (int)wave so the stop condition can match.
			if (rightIndex == 9) {
				rightIndex = 8;
			}
			Animator anim2 = obstacles [rightIndex + 1].GetComponent<Animator> ();
			
			anim2.SetBool ("isActive", true);
			SpriteRenderer obsSpr2 = obstacles [rightIndex + 1].GetComponent<SpriteRenderer> ();
			if (isDashing) {
				obsSpr2.color = new Color (232f / 255f, 232f / 255f, 232f / 255f);
			}
			
			if (rightIndex == 8) {
				rightIndex = (int)StartupSetup.Instance.wave;
			}
		}
		if (!(leftIndex == 0 && rightIndex == (int)StartupSetup.Instance.wave)) {
			StartCoroutine (CloseObstacles (obstacles, roadIndex, isDashing));
		}
		
	}

	float To1 (float number)
	{
		return number / 255f;
	}

	/// <summary>
	/// Per-frame work: the tutorial dash prompt and invulnerability colour lerps, the slow-time
	/// drain, indicator fades, background easing, animation speed, shown score and currency, and
	/// fading of the chain text and passed lanes.
	/// </summary>
	void Update ()
	{
		// The dash step opens once, when the next obstacle is between 0.5 and 1 unit away at
		// countToNextWave 12.
		if (StartupSetup.Instance.tutorialEnabled && StartupSetup.Instance.countToNextWave == 12 && !isTutorialDashShown
		    && Vector3.Distance (myTransform.position, globalNextObstacleSpr.transform.position) < 1f
		    && Vector3.Distance (myTransform.position, globalNextObstacleSpr.transform.position) > 0.5f) {
			PauseTutorial ("controls_dash");
			isTutorialDashShown = true;
		}

		if (isInvulActive) {
			LerpColors ();
		}
		if (slowTimeEffect.gameObject.activeSelf && StartupSetup.Instance.curWaveSpeed != 0) {
			slowTimeFillAmount = LineerTimeDrop (slowTimeFillAmount, slowMoDuration);
			slowTimeEffect.transform.localScale = new Vector3 (slowTimeFillAmount * 1.2f,
				slowTimeEffect.transform.localScale.y, slowTimeEffect.transform.localScale.z);
		}
		if (deathWallIndicators [0].gameObject.activeSelf && deathWallIndicatorIndex != -1) {
			Color from = new Color (1f, 1f, 1f, 0f);
			for (int i = 0; i < deathWallIndicatorIndex + 1; i++) {
				// Only indicators up to deathWallIndicatorIndex fade toward transparent, at rate 4
				// per second of scaled time.
				if (deathWallIndicators [i].color.a != 0.02f) {
					deathWallIndicators [i].color = Color.Lerp (deathWallIndicators [i].color, from, Time.deltaTime * 4f);
				}
			}
		}

		// The background eases toward curBgColor while alive, for example after wave-up sets it to
		// grey, and toward deathBgColor after death.
		if (Camera.main.backgroundColor != curBgColor && !isDead) {
			Camera.main.backgroundColor = Color.Lerp (Camera.main.backgroundColor, curBgColor, Time.deltaTime * 4f);
		}

		if (isDead) {
			Camera.main.backgroundColor = Color.Lerp (Camera.main.backgroundColor, deathBgColor, Time.deltaTime * 2f);
		}

		selectionAnim.speed = initialAnimSpeed * (StartupSetup.Instance.tutorialEnabled ? 2.5f : StartupSetup.Instance.curWaveSpeed);

		if (showingScore != StartupSetup.Instance.score) {
			showingScore = IntLerp (showingScore, StartupSetup.Instance.score, 0.01f);
			GUIManager.Instance.scoreText.text = showingScore.ToString ();
		}

		if (showingCurrency != StartupSetup.Instance.currency) {
			showingCurrency = IntLerp2 (showingCurrency, StartupSetup.Instance.currency, 0.01f);
			GUIManager.Instance.currencyText.text = showingCurrency.ToString ();
		}

		GUIManager.Instance.currencyText.color = Color.Lerp (GUIManager.Instance.currencyText.color, currencyDefaultColor, 
			Time.deltaTime * 2f);


		if (StartupSetup.Instance.IsPlaying() && !StartupSetup.Instance.IsInMenu()) {
			chainTextTransform.position = lastPassedObstaclePos;
			chainText.color = Color.Lerp (chainText.color, OnlyEditAlpha (chainText.color, 0f), Time.deltaTime * 3f);

			if (passedObstacleSprs [0] != null) {
				for (int i = 0; i < passedObstacleSprs.Length; i++) {
					passedObstacleSprs [i].color = Color.Lerp (passedObstacleSprs [i].color, passedOldColors [i], Time.deltaTime * 3f);
				}
			}
		}
	}


	/// <summary>
	/// During invulnerability, eases the lanes of each obstacle line, the selection sprites, the
	/// player and the death wall effect toward toBeLerped while keeping each one's own alpha. The
	/// player and effect lerps run once per lane per line, so they converge faster than a single
	/// lane.
	/// </summary>
	void LerpColors ()
	{
		foreach (GameObject colLinePar in StartupSetup.Instance.obstacleLines) {
			Transform[] childrenTransforms = colLinePar.GetComponentsInChildren<Transform> ();
			selectionSpr.color = Color.Lerp (selectionSpr.color, new Color
					(toBeLerped.r, toBeLerped.g, toBeLerped.b, selectionSpr.color.a), Time.deltaTime * 5f);

			for (int i = 0; i < obstacleSelections.Length; i++) {
				if (obstacleSelections [i].activeSelf) {
					SpriteRenderer curSelectionSpr = obstacleSelections [i].GetComponent<SpriteRenderer> ();
					curSelectionSpr.color = Color.Lerp (selectionSpr.color, new Color
						(toBeLerped.r, toBeLerped.g, toBeLerped.b, curSelectionSpr.color.a), Time.deltaTime * 5f);
				}
			}

			for (int i = 0; i < StartupSetup.Instance.obstacleXLocsG.Length; i++) {
				SpriteRenderer obsSprite = childrenTransforms [i + 1].GetComponent<SpriteRenderer> ();

				obsSprite.color = Color.Lerp (obsSprite.color, new Color
					(toBeLerped.r, toBeLerped.g, toBeLerped.b, obsSprite.color.a), Time.deltaTime * 5f);

				playerSpriteRenderer.color = Color.Lerp (playerSpriteRenderer.color,
					new Color (toBeLerped.r, toBeLerped.g, toBeLerped.b, 1f), Time.deltaTime * 5f);

				SpriteRenderer dwPlayerSpriteRenderer = dwPlayerEffect.GetComponent<SpriteRenderer> ();

				dwPlayerSpriteRenderer.color = Color.Lerp (dwPlayerSpriteRenderer.color, new Color
					(toBeLerped.r, toBeLerped.g, toBeLerped.b, dwPlayerSpriteRenderer.color.a), Time.deltaTime * 5f);

				forwardObstScript.ColorizeDiamonds ();

			}
		}
	}

	/// <summary>
	/// Drains the slow-time bar in steps of fixedDeltaTime / (duration / 2), at most once per
	/// fixedDeltaTime of scaled time. With fixedDeltaTime 0.02 and duration 3.5, each step removes
	/// about 0.0114, so about 88 steps empty it. At 0 it ends slow time.
	/// </summary>
	float LineerTimeDrop (float value, float duration)
	{
		if (Time.time > lastSlowTimeDropTime + Time.fixedDeltaTime) {
			value -= Time.fixedDeltaTime / (duration / 2);
			lastSlowTimeDropTime = Time.time;
		}
		if (value <= 0) {
			DeactivateSlowTime ();
		}
		return value;
	}

	/// <summary>
	/// Resets the bar to full for the next pickup, restores normal time and frees the bonus slot;
	/// the end sound plays only while alive.
	/// </summary>
	void DeactivateSlowTime ()
	{
		slowTimeFillAmount = 1f;
		slowTimeEffect.gameObject.SetActive (false);
		isBonusActive = false;
		Time.timeScale = 1f;
		if (!isDead)
			SoundManager.Instance.PlayBonusEnd ();
	}

	/// <summary>
	/// Adds 1 per step, with steps at least `time` seconds apart and at most one per frame. It only
	/// counts upward.
	/// </summary>
	int IntLerp (int from, int to, float time)
	{
		if (Time.time > lastScoreStepTime + time) {
			if (from < to) {
				from++;
			}
			lastScoreStepTime = Time.time;
		}
		return from;
	}
	/// <summary>
	/// Larger gaps take bigger steps, and the upward checks stack within one step. A gap of 12000
	/// gains 1000, then 500, then 100, for 1600 in one step; a gap of 60 gains 10; a gap of 30
	/// gains 1. Downward, a gap of 15000 loses 1000 and then 500, while 1200 loses 500.
	/// </summary>
	int IntLerp2 (int from, int to, float time)
	{
		if (Time.time > lastCurrencyStepTime + time) {
			if (from < to) {
				if (to - from >= 100000) {
					from += 10000;
				}
				if (to - from >= 10000) {
					from += 1000;
				}
				if (to - from >= 1000) {
					from += 500;
				}
				if (to - from >= 500) {
					from += 100;
				} else if (to - from >= 50) {
					from += 10;
				} else {
					from++;
				}
			} else if (from > to) {
				if (from - to >= 10000) {
					from -= 1000;
				}
				if (from - to >= 1000) {
					from -= 500;
				} else if (from - to >= 500) {
					from -= 100;
				} else if (from - to >= 100) {
					from -= 10;
				} else {
					from--;
				}
			}
			lastCurrencyStepTime = Time.time;
		}
		return from;
	}

	/// <summary>
	/// Each upgrade changes the value in memory and writes it to PlayerPrefs under the key Start
	/// loads it from.
	/// </summary>
	public void UpgradeMaxComboCount ()
	{
		maxComboCount++;
		PlayerPrefs.SetInt ("maxComboCount", maxComboCount);
	}

	public void UpgradeInvulCashDropAmount ()
	{
		invulCashDropAmount++;
		PlayerPrefs.SetInt ("invulCashDropAmount", invulCashDropAmount);
	}

	public void UpgradeSlowMoDuration ()
	{
		slowMoDuration += 0.5f;
		PlayerPrefs.SetFloat ("slowMoDuration", slowMoDuration);
	}

	public void UpgradeBonusDropChance ()
	{
		bonusDropChance++;
		PlayerPrefs.SetInt ("bonusDropChance", bonusDropChance);
	}

	/// <summary>
	/// Unlocks combo master once and lowers the needed passes by 8 per upgrade, for example 55 to
	/// 47. The running count takes the new value at its next refill.
	/// </summary>
	public void UpgradeComboMaster ()
	{
		if (!isComboMasterUnlocked) {
			isComboMasterUnlocked = true;
			comboMasterImg.enabled = true;
			Save.SetBool("isComboMasterUnlocked", true);
		}
		maxComboMaster -= 8;
		PlayerPrefs.SetInt ("maxComboMaster", maxComboMaster);
	}

	/// <summary>
	/// Unlocks the shamrock once and adds 1.5 percentage points to its chance per upgrade.
	/// </summary>
	public void UpgradeShamrock ()
	{
		if (!isShamrockUnlocked) {
			isShamrockUnlocked = true;
			Save.SetBool("isShamrockUnlocked", true);
		}
		shamrockRedemption += 1.5f;
		PlayerPrefs.SetFloat ("shamrockRedemption", shamrockRedemption);

	}


}
