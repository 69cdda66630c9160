/*
 * Holds one AudioSource per game event and plays it on request through a lazily found singleton.
 * Every play method first checks GUIManager.Instance.isSoundsEnabled, so muting is decided at call
 * time and nothing plays while sounds are off. No state is kept beyond the cached instance.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	private static SoundManager instance;
	/// <summary>
	/// Each of these sources is played by exactly one method below.
	/// </summary>
	public AudioSource bonusAcquire,bonusEnd,menuClick,comboX10,comboX10End,menuPlay,dash,pointCollect,comboBuildup,death,waveUp,unavailableSomething,menuUpgrade,leftRight,deathwallPass,rankUnlocked,highScoreAchieved,comboMasterReceived;
	public AudioClip audCLP;
	private SoundManager(){
		}
	/// <summary>
	/// Finds the scene's SoundManager the first time it is needed and caches it. Unity treats a
	/// destroyed object as null, so an access after destruction searches again, and the search
	/// yields null when no SoundManager exists.
	/// </summary>
	public static SoundManager Instance {
		get {
			if(instance==null){
				instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
			}
			return instance;
		}
	}

	public void PlayBonusAcquire(){
		if(GUIManager.Instance.isSoundsEnabled){
			bonusAcquire.Play();
		}
	}
	public void PlayBonusEnd(){
		if(GUIManager.Instance.isSoundsEnabled){
			bonusEnd.Play();
		}
	}
	public void PlayBtnClick(){
		if(GUIManager.Instance.isSoundsEnabled){
			menuClick.Play();
		}
	}
	public void PlayComboX10(){
		if(GUIManager.Instance.isSoundsEnabled){
			comboX10.Play();
		}
	}
	public void PlayComboX10End(){
		if(GUIManager.Instance.isSoundsEnabled){
			comboX10End.Play();
		}
	}
	public void PlayBtnPlay(){
		if(GUIManager.Instance.isSoundsEnabled){
			menuPlay.Play();
		}
	}
	public void PlayDash(){
		if(GUIManager.Instance.isSoundsEnabled){
			dash.Play();
		}
	}
	public void PlayPointCollect(){
		if(GUIManager.Instance.isSoundsEnabled){
			pointCollect.Play();
		}
	}
	/// <summary>
	/// The pitch is set before the sound check, so it changes even while sounds are off.
	/// </summary>
	public void PlayComboBuildUp(float pitch){
		comboBuildup.pitch = pitch;
		if(GUIManager.Instance.isSoundsEnabled){
			comboBuildup.Play();
		}
	}
	public void PlayDeath(){
		if(GUIManager.Instance.isSoundsEnabled){
			death.Play();
		}
	}
	public void PlayWaveUp(){
		if(GUIManager.Instance.isSoundsEnabled){
			waveUp.Play();
		}
	}
	public void PlayUnavailableSomething(){
		if(GUIManager.Instance.isSoundsEnabled){
			unavailableSomething.Play();
		}
	}
	public void PlayMenuUpgrade(){
		if(GUIManager.Instance.isSoundsEnabled){
			menuUpgrade.Play();
		}
	}
	public void PlayLeftRight(){
		if(GUIManager.Instance.isSoundsEnabled){
			leftRight.Play();
		}
	}
	public void PlayDeathWallPass(){
		if(GUIManager.Instance.isSoundsEnabled){
			deathwallPass.Play();
		}
	}
	public void PlayRankUnlocked(){
		if(GUIManager.Instance.isSoundsEnabled){
			rankUnlocked.Play();
		}
	}
	public void PlayHighScoreAchieved(){
		if(GUIManager.Instance.isSoundsEnabled){
			highScoreAchieved.Play();
		}
	}
	public void PlayComboMasterReceived(){
		if(GUIManager.Instance.isSoundsEnabled){
			comboMasterReceived.Play();
		}
	}
}
