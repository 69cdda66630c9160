/*
 * Clears the Animator's ActivateComboAnim flag on this object when Disable runs.
 */
using UnityEngine;

public class SetActiveFalse : MonoBehaviour {
	private void Disable(){
	    Animator anim = gameObject.GetComponent<Animator>();
		anim.SetBool("ActivateComboAnim", false);
	}
}
