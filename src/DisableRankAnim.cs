/*
 * Clears the rank animator's isActivated flag, and FadeOutWord sets GUIManager's hideRank flag.
 */
using UnityEngine;

public class DisableRankAnim : MonoBehaviour {

	public void DisableRankAnimation(){

		Animator anim = transform.GetComponent<Animator>();
		anim.SetBool("isActivated", false);

	}

	public void FadeOutWord(){

		GUIManager.Instance.hideRank=true;
		
	}
}
