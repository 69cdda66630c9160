/*
 * Keeps a selection sprite on the player's position every frame and, on request, tints it to the
 * player's colour at half opacity.
 */
using UnityEngine;

public class ChangeColorOfSelection : MonoBehaviour {

	public SpriteRenderer playerSpriteRenderer;
	private SpriteRenderer selectionSpr;

	private Transform myTransform;
	private Transform playerTransform;

	// Use this for initialization
	void Start () {

		myTransform = transform;

		selectionSpr = transform.GetComponent<SpriteRenderer>();
		playerTransform = playerSpriteRenderer.transform;

	}
	
	void ChangeColor(){

		// Keeps the player's RGB and halves the alpha, so an opaque player (alpha 1) gives a
		// selection alpha of 0.5.
		Color col = new Color(playerSpriteRenderer.color.r, playerSpriteRenderer.color.g, playerSpriteRenderer.color.b,
		playerSpriteRenderer.color.a/2);
		selectionSpr.color = col;

	}

	void DisableSelectionAnim(){

		Animator anim = transform.GetComponent<Animator>();

		// The flag is reset only when it is set, so the animator is otherwise left untouched.
		if(anim.GetBool("obstaclePassed"))
			anim.SetBool("obstaclePassed", false);

	}

	void Update(){

		myTransform.position = playerTransform.position;

	}

}
