/*
 * Handles buying and selecting six spirits. Start loads their unlock flags and the active spirit
 * from PlayerPrefs. Each button handler passes its spirit to SetSpirit, which either unlocks it by
 * rank or currency or toggles it as active; the handler then saves the unlock, checks the
 * all-unlocked achievement and calls SpiritMenuActive. SpiritMenuActive rewrites every menu entry
 * and applies the active spirit's sprite, tail and colors. A self-restarting coroutine steps
 * through customNeonColors, and Update eases toward the current one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SpiritManager : MonoBehaviour {

	/// <summary>
	/// Values are saved as ints under activeSpirit, so their order must stay fixed. None is 0,
	/// which is also what ArrangeInt returns when the key is missing.
	/// </summary>
	public enum Spirit{
		None,
		Neon,
		NeonTail,
		Fiend,
		FiendTail,
		Phoenix,
		PhoenixTail
		}
	private static SpiritManager instance;

	//spirit effect
	public ParticleSystem pt;
	
	//spirit ˙active
	public Spirit activeSpirit;

	//particles
	public GameObject neon, neonTail, fiend, fiendTail, phoenix, phoenixTail;

	//sprites
	public Sprite neonSpr, fiendSpr, phoenixSpr;

	/// <summary>
	/// Shows the active spirit's sprite; CharacterResurrect moves this object's parent transform.
	/// </summary>
	public SpriteRenderer spiritSpr;
	public Texture texNeonTail, texFiendTail, texPhoenixTail;

	/// <summary>
	/// The tail object carries the TrailRenderer that Start caches as tr, and it is shown only for
	/// spirits with a tail.
	/// </summary>
	public GameObject tail;
	private TrailRenderer tr;
	public Color trailColor;

	#region ilk deger
	/// <summary>
	/// Each flag is saved under a PlayerPrefs key equal to its field name. Start loads the flags,
	/// and the button handlers write them back as true.
	/// </summary>
	private bool isNeonUnlocked = false;
	private bool isNeonTailUnlocked = false;
	private bool isFiendUnlocked = false;
	private bool isFiendTailUnlocked = false;
	private bool isPhoenixUnlocked = false;
	private bool isPhoenixTailUnlocked = false;
	#endregion
	
	//spirit fiyatlari
	private int neonPrice = 8000;
	/// <summary>
	/// Fiend and FiendTail have no price, because SetSpirit unlocks them by rank instead.
	/// </summary>
	private int neonTailPrice = 25000;
	private int phoenixPrice = 8000;
	private int phoenixTailPrice = 20000;
	private bool isNeonTailButtonActivated;

	//Text renk tanimlari
	string colorGreen = "<color=#20FF7EFF>";
	/// <summary>
	/// These are rich-text color tags, and each label built with them appends &lt;/color&gt; to
	/// close the tag.
	/// </summary>
	string colorRed = "<color=#FF2024FF>";
	
	//NeonTailColors
	private int neonColorIndex;
	public Image neonTailBtnImage;
	/// <summary>
	/// ChangeNeonColorIndex cycles through these colors and wraps neonColorIndex at Length, so the
	/// array must not be empty for Update's indexing.
	/// </summary>
	public Color[] customNeonColors = new Color[4];
	SpiritManager() {}
	
	/// <summary>
	/// Finds and caches the scene's SpiritManager on first access, and returns null if none exists.
	/// </summary>
	public static SpiritManager Instance {
		get {
			if(instance==null){
				instance = FindObjectOfType(typeof(SpiritManager)) as SpiritManager;
			}
			return instance;
		}
	}

	/// <summary>
	/// tr must be set before SpiritMenuActive runs, because it is used for the active spirit. The
	/// spirit menu is switched on briefly because GetComponentsInChildren skips inactive objects;
	/// this lets the entry texts be found and the saved spirit's visuals be applied before the menu
	/// is hidden again.
	/// </summary>
	void Start () {
		tr = tail.GetComponent<TrailRenderer>();
		isNeonUnlocked = Save.ArrangeBool("isNeonUnlocked");
		isNeonTailUnlocked = Save.ArrangeBool("isNeonTailUnlocked");
		isFiendUnlocked = Save.ArrangeBool("isFiendUnlocked");
		isFiendTailUnlocked = Save.ArrangeBool("isFiendTailUnlocked");
		isPhoenixUnlocked = Save.ArrangeBool("isPhoenixUnlocked");
		isPhoenixTailUnlocked = Save.ArrangeBool("isPhoenixTailUnlocked");

		// Casts the saved int back to Spirit; a missing key gives 0, which is None.
		activeSpirit= (Spirit)Save.ArrangeInt("activeSpirit");

		if(activeSpirit!=Spirit.None)
		{
			GUIManager.Instance.spiritMenu.SetActive(true);
			SpiritMenuActive();
			GUIManager.Instance.spiritMenu.SetActive(false);
		}
	}

	/// <summary>
	/// Returns the new unlock flag, which the caller stores. A locked spirit is only unlocked, not
	/// activated. Fiend needs an hRank of at least 3 and FiendTail at least 5, with no charge; the
	/// others cost spiritPrice if the currency covers it, so 10000 currency buys Neon at 8000 and
	/// leaves 2000. An unlocked spirit toggles: clicking the active one sets None, clicking any
	/// other makes it active, and the choice is saved.
	/// </summary>
	private bool SetSpirit(bool isSpiritUnlocked, int spiritPrice, Spirit _spirit) {

		if(!isSpiritUnlocked)
		{
			if (_spirit == Spirit.Fiend)
			{
				if (StartupSetup.Instance.hRank < 3) {
					SoundManager.Instance.PlayUnavailableSomething();
				} else {
					isSpiritUnlocked = true;
					SoundManager.Instance.PlayMenuUpgrade();
				}
			}
			else if (_spirit == Spirit.FiendTail)
			{
				if (StartupSetup.Instance.hRank < 5) {
					SoundManager.Instance.PlayUnavailableSomething();
				} else {
					isSpiritUnlocked = true;
					SoundManager.Instance.PlayMenuUpgrade();
				}
			}
			else
			{
				if(StartupSetup.Instance.currency>=spiritPrice)
				{
					isSpiritUnlocked=true;
					// The reduced currency is written straight to PlayerPrefs after ModifyCurreny
					// changes it.
					StartupSetup.Instance.ModifyCurreny(-spiritPrice);
					PlayerPrefs.SetInt("currency", StartupSetup.Instance.currency);
					SoundManager.Instance.PlayMenuUpgrade();
				}
				else
				{
					SoundManager.Instance.PlayUnavailableSomething();
				}
			}
		}
		else{
			if(activeSpirit==_spirit)
			{
				// Visuals are cleared here because SetSpiritMenuItem applies visuals only for the
				// active spirit, so with None nothing else would reset the old sprite or tail.
				activeSpirit = Spirit.None;
				spiritSpr.sprite = null;
				tail.SetActive(false);
			}
			else
			{
				activeSpirit = _spirit;
			}
			PlayerPrefs.SetInt("activeSpirit", (int)activeSpirit);
			SoundManager.Instance.PlayBtnClick();
		}
		return isSpiritUnlocked;
	}

	/// <summary>
	/// Redraws all six entries from the current flags and activeSpirit. The color cycle is stopped
	/// and restarted by name, which also stops the running self-restarted copy, so opening the menu
	/// repeatedly keeps only one cycle running.
	/// </summary>
	public void SpiritMenuActive() {
		
		SetSpiritMenuItem(Spirit.Neon, neonPrice, isNeonUnlocked);
		SetSpiritMenuItem(Spirit.NeonTail, neonTailPrice, isNeonTailUnlocked);
		
		// The Fiend entries pass a price of 0, and their labels show a rank requirement instead.
		SetSpiritMenuItem(Spirit.Fiend, 0, isFiendUnlocked);
		SetSpiritMenuItem(Spirit.FiendTail, 0, isFiendTailUnlocked);
		
		SetSpiritMenuItem(Spirit.Phoenix, phoenixPrice, isPhoenixUnlocked);
		SetSpiritMenuItem(Spirit.PhoenixTail, phoenixTailPrice, isPhoenixTailUnlocked);
		
		StopCoroutine("ChangeNeonColorIndex");
		StartCoroutine("ChangeNeonColorIndex");
		
	}

	/// <summary>
	/// Fills one entry's Text children in hierarchy order: index 0 gets the name with its lock
	/// label, 1 the description and 2 the status, so each entry needs at least three Text children.
	/// Only when the spirit is unlocked and active does it also set the shown sprite, tail, trail
	/// texture and colors.
	/// </summary>
	private void SetSpiritMenuItem(Spirit spirit, int spiritPrice, bool isSpiritUnlocked) {
		string spiritName = string.Empty;
		string spiritSkill = string.Empty;
		Text[] txtArMain = new Text[1];
		
		Sprite finalSpr = null;
		Texture finalTxtr = null;
		
		bool hasTail = false;
		Color spiritColor = Color.white;
		// This local hides the public trailColor field, and it is the local that goes to the
		// particle start color below.
		Color trailColor = Color.white;

		switch (spirit) {
		case Spirit.Neon:
			txtArMain = neon.GetComponentsInChildren<Text>();
			spiritName = SetLanguage("Neon", "Neon");
			spiritSkill= SetLanguage("A shiny \"triangle\" figure.", "Parlak \"üçgen\" bir figür.");
			finalSpr = neonSpr;
			hasTail = false;
			break;
		case Spirit.NeonTail:
			txtArMain = neonTail.GetComponentsInChildren<Text>();
			spiritName = SetLanguage ("Neon+Tail", "Neon+Kuyruk");
			spiritSkill = SetLanguage("Only True Color Lords use this one", "Sadece Gerçek Renk Lordları bunu kullanır");
			finalSpr = neonSpr;
			finalTxtr = texNeonTail;
			hasTail = true;
			trailColor = Color255(182, 205, 255, 255);
			break;
		case Spirit.Fiend:
			txtArMain = fiend.GetComponentsInChildren<Text>();
			spiritName = SetLanguage ("Fiend", "İfrit");
			spiritSkill = SetLanguage("How to look cool Starting-Kit", "Nasıl havalı gözükülür Başlangıç-Kiti");
			finalSpr = fiendSpr;
			hasTail = false;
			spiritColor = Color.red;
			break;
		case Spirit.FiendTail:
			txtArMain = fiendTail.GetComponentsInChildren<Text>();
			spiritName = SetLanguage ("Fiend+Tail", "İfrit+Kuyruk");
			spiritSkill = SetLanguage("Reflect your strength and dignity", "Güç ve itibarını yansıt");
			finalSpr = fiendSpr;
			finalTxtr = texFiendTail;
			hasTail = true;
			spiritColor = Color.red;
			trailColor = Color255(255, 0, 0, 255);
			break;
		case Spirit.Phoenix:
			txtArMain = phoenix.GetComponentsInChildren<Text>();
			spiritName = SetLanguage ("Phoenix", "Anka");
			spiritSkill = SetLanguage("Looks like a fireball, isn't it ?", "Ateş topu gibi, değil mi?");
			finalSpr = phoenixSpr;
			hasTail = false;
			break;
		case Spirit.PhoenixTail:
			txtArMain = phoenixTail.GetComponentsInChildren<Text>();
			spiritName = SetLanguage ("Phoenix+Tail", "Anka+Kuyruk");
			spiritSkill = SetLanguage("A perfect choice to extinct dinosaurs", "Dinozorların soyunu tüketmek için mükemmel bir seçim");
			finalSpr = phoenixSpr;
			finalTxtr = texPhoenixTail;
			hasTail = true;
			trailColor = Color255(255, 179, 43, 255);
			break;
		default:
			break;
		}

		txtArMain[1].text = spiritSkill;

		if(isSpiritUnlocked)
		{
			txtArMain[0].text = spiritName;
		}
		else
		{
			// A locked label is green when its requirement is met and red when it is not: for Neon
			// at 8000 with 5000 currency, the name is followed by a red (8000).
			if(spirit == Spirit.Fiend)
			{
				if (StartupSetup.Instance.hRank < 3) {
					txtArMain[0].text = spiritName + colorRed + SetLanguage("(Rank 3)","(Rütbe 3)") + "</color>";
				} else {
					txtArMain[0].text = spiritName + colorGreen + SetLanguage ("(Rank 3)","(Rütbe 3)") + "</color>";
				}
			}
			else if(spirit == Spirit.FiendTail)
			{
				if (StartupSetup.Instance.hRank < 5) {
					txtArMain[0].text = spiritName + colorRed + SetLanguage ("(Rank 5)","(Rütbe 5)") + "</color>";
				} else {
					txtArMain[0].text = spiritName + colorGreen + SetLanguage ("(Rank 5)","(Rütbe 5)") + "</color>";
				}
			}
			else
			{
				if(StartupSetup.Instance.currency>=spiritPrice)
				{
					txtArMain[0].text = spiritName + colorGreen + "(" + spiritPrice.ToString() + ")</color>";
				}
				else
				{
					txtArMain[0].text = spiritName + colorRed + "(" + spiritPrice.ToString() + ")</color>";
				}
			}
		}
		
		
		if(isSpiritUnlocked)
		{
			if(activeSpirit==spirit)
			{
				txtArMain[2].text = SetLanguage("ACTIVE", "AKTİF");
				txtArMain[2].color = Color255(101, 177, 255, 255);
				
				// For spirits without a tail, finalTxtr stays null and the tail object is hidden.
				// The emission color gets spiritColor, which Update keeps easing toward the neon
				// colors while NeonTail is active.
				spiritSpr.sprite = finalSpr;
				tail.SetActive(hasTail);
				
				tr.material.SetTexture("_MainTex", finalTxtr);
				spiritSpr.color = spiritColor;
				pt.startColor = trailColor;
				tr.material.SetColor("_EmisColor", spiritColor);
			}
			else
			{
				txtArMain[2].text = SetLanguage("INACTIVE", "İNAKTİF");
				txtArMain[2].color = Color255(112, 112, 113, 255);
			}
		}
		else
		{
			txtArMain[2].text = SetLanguage("LOCKED", "KİLİTLİ");
			txtArMain[2].color = Color255(133, 36, 36, 255);
		}
	}

	string SetLanguage(string en, string tr)
	{
		
		string returnSkill = string.Empty;
		// Returns the empty string for any language other than En or Tr.
		if (GUIManager.Instance.currentLang == GUIManager.Lang.En) {
			returnSkill = en;
		} else if (GUIManager.Instance.currentLang == GUIManager.Lang.Tr) {
			returnSkill = tr;
		} 
		return returnSkill;
	}

	//Color255 method
	Color Color255(float r, float g, float b, float a = 255)
	{
		// Scales channels from the 0 to 255 range into Unity's 0 to 1 range, so (182, 205, 255)
		// becomes about (0.71, 0.80, 1).
		return new Color(r / 255, g / 255, b / 255, a / 255);
	}

	public void UnlockMrRobotAchievement()
	{
		// Grants the achievement when at least one spirit is owned but none is active.
		if(isNeonUnlocked || isNeonTailUnlocked || isFiendUnlocked || isFiendTailUnlocked || isPhoenixUnlocked || isPhoenixTailUnlocked){
			if(activeSpirit == Spirit.None)
				GPGSSettings.Instance.UnlockAchievement(Achievements.mrRobot);
		}
	}


	private void IsAllSpiritsUnlocked()
	{
		// All six spirits must be owned, and once they are, the achievement call repeats on every
		// button press.
		if(isNeonUnlocked && isNeonTailUnlocked && isFiendUnlocked && isFiendTailUnlocked && isPhoenixUnlocked && isPhoenixTailUnlocked)
		{
			GPGSSettings.Instance.UnlockAchievement(Achievements.gottaCatchEmAll);
		}
	}

	//ButtonClick methods============
	public void ButtonNeon () {
		// Every button handler follows this pattern. The flag is saved only when it is true, so
		// nothing here locks a spirit again, and the menu is then redrawn to show the change.
		isNeonUnlocked = SetSpirit(isNeonUnlocked, neonPrice, Spirit.Neon);
		if(isNeonUnlocked){
			Save.SetBool("isNeonUnlocked", true);
		}
		IsAllSpiritsUnlocked();
		SpiritMenuActive();
	}
	
	public void ButtonNeonTail () {
		isNeonTailUnlocked = SetSpirit(isNeonTailUnlocked, neonTailPrice, Spirit.NeonTail);
		if(isNeonTailUnlocked){
			Save.SetBool("isNeonTailUnlocked", true);
		}
		IsAllSpiritsUnlocked();
		SpiritMenuActive();
	}
	
	public void ButtonFiend () {
		isFiendUnlocked = SetSpirit(isFiendUnlocked, 0, Spirit.Fiend);
		if(isFiendUnlocked){
			Save.SetBool("isFiendUnlocked", true);
		}
		IsAllSpiritsUnlocked();
		SpiritMenuActive();
	}

	public void ButtonFiendTail () {
		isFiendTailUnlocked = SetSpirit(isFiendTailUnlocked, 0, Spirit.FiendTail);
		if(isFiendTailUnlocked){
			Save.SetBool("isFiendTailUnlocked", true);
		}
		IsAllSpiritsUnlocked();
		SpiritMenuActive();
	}
	
	public void ButtonPhoenix () {
		isPhoenixUnlocked = SetSpirit(isPhoenixUnlocked, phoenixPrice, Spirit.Phoenix);
		if(isPhoenixUnlocked){
			Save.SetBool("isPhoenixUnlocked", true);
		}
		IsAllSpiritsUnlocked();
		SpiritMenuActive();
	}
	
	public void ButtonPhoenixTail () {
		isPhoenixTailUnlocked = SetSpirit(isPhoenixTailUnlocked, phoenixTailPrice, Spirit.PhoenixTail);
		if(isPhoenixTailUnlocked){
			Save.SetBool("isPhoenixTailUnlocked", true);
		}
		IsAllSpiritsUnlocked();
		SpiritMenuActive();
	}

	public void CharacterResurrect(){
		// Moves the spirit's parent to the fixed respawn point, then sets the trail time to 0 so
		// that no streak is drawn from the old position. RegainTail restores the time to 1 after
		// 0.1 seconds.
		spiritSpr.gameObject.transform.parent.transform.position = new Vector3(0, -2.7f, 0);
		tr.time = 0;
		StartCoroutine(RegainTail());
	}

	private IEnumerator RegainTail(){
		yield return new WaitForSeconds(0.1f);
		tr.time = 1;
	}

	private IEnumerator ChangeNeonColorIndex(){
		yield return new WaitForSeconds(2);
		// Advances every 2 seconds and wraps, so with four colors the index goes 0, 1, 2, 3, 0.
		neonColorIndex++;
		if(neonColorIndex == customNeonColors.Length)
			neonColorIndex = 0;
		// Restarts by name so that StopCoroutine("ChangeNeonColorIndex") in SpiritMenuActive can
		// stop the chain.
		StartCoroutine("ChangeNeonColorIndex");
	}

	void Update () {
		// Eases by Time.deltaTime * 2 each frame, so the colors follow the 2-second steps smoothly
		// instead of jumping.
		neonTailBtnImage.color = Color.Lerp(neonTailBtnImage.color, customNeonColors[neonColorIndex], Time.deltaTime * 2);

		if(activeSpirit == Spirit.NeonTail)
		{
			spiritSpr.color = Color.Lerp(spiritSpr.color, customNeonColors[neonColorIndex], Time.deltaTime * 2);
			tr.material.SetColor("_EmisColor", Color.Lerp(tr.material.GetColor("_EmisColor"), customNeonColors[neonColorIndex], Time.deltaTime * 2));
		}
	}

#region TEST
	/// <summary>
	/// These helpers in the TEST region turn an unlock flag or activeSpirit into a readable label.
	/// </summary>
	string Log(bool glyphStatus){
		string status = glyphStatus? "Bought" : "Locked";
		return status;
	}
	
	string GetActiveSpirit () {
		string status = string.Empty;
		switch (activeSpirit) {
		case Spirit.Fiend:
			status = "Fiend";
			break;
		case Spirit.FiendTail:
			status = "Fiend+Tail";
			break;
		case Spirit.Phoenix:
			status = "Phoenix";
			break;
		case Spirit.PhoenixTail:
			status = "Phoenix+Tail";
			break;
		case Spirit.Neon:
			status = "Neon";
			break;
		case Spirit.NeonTail:
			status = "Neon+Tail";
			break;
		default:
			status = "None";
			break;
		}
		return status;
	}
#endregion
}
