/*
 * Helpers that deactivate this object, clear its coin-flip animator flag, or hide its renderer.
 */
using UnityEngine;

public class DisableMe : MonoBehaviour {

	void Disable () {

		gameObject.SetActive(false);

	}

	void DisableCoinFlip(){

		Animator anim = GetComponent<Animator>();
		anim.SetBool("isCoinIncreased", false);

	}

	void DisableRenderer(){

		Animator anim = gameObject.GetComponent<Animator>();

		// The renderer is hidden only when isActive was set, and the flag is cleared in the same
		// step.
		if(anim.GetBool("isActive")){

			SpriteRenderer sprr = gameObject.GetComponent<SpriteRenderer>();
			anim.SetBool("isActive", false);
			sprr.GetComponent<Renderer>().enabled=false;
			
		}
		
	}
}
