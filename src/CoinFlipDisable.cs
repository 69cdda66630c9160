/*
 * Clears the animator's isCoinIncreased flag each time the state this behaviour is attached to is
 * exited.
 */
using UnityEngine;

public class CoinFlipDisable : StateMachineBehaviour {

	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex){

		animator.SetBool("isCoinIncreased", false);

	}

}
