/*
 * Moves a group of background blocks upward at half the wave speed. It can also snap its four
 * blocks back to fixed heights or drop all its direct children by five units.
 */
using UnityEngine;

public class EqualizeWithScreen : MonoBehaviour {

	public Transform screenTrans;

	float increaseScale;
	int startingScale = 1;
	Transform[] children = new Transform[5];
	Transform myTransform;

	// Use this for initialization
	void Start () {

		increaseScale = startingScale;

		// GetComponentsInChildren includes this object's own transform at index 0, so entries 1 to
		// 4 are the blocks that BgBlocksReset moves.
		children = gameObject.GetComponentsInChildren<Transform>();
		myTransform = transform;

	}

	void Update(){

		myTransform.Translate(Vector3.up * Time.deltaTime*StartupSetup.Instance.curWaveSpeed/2, Space.World);

	}

	public void WaveUp(){

		increaseScale+=0.2f;

	}

	public void BgBlocksReset(){

		// The reset heights sit about 9.55 apart, for example 3.73 - (-5.83) and 13.28 - 3.73.
		children [1].position = new Vector3 (children[1].position.x, -5.833651f, 0f);
		children [2].position = new Vector3 (children[2].position.x, 3.73f, 0f);
		children [3].position = new Vector3 (children[3].position.x, 13.28f, 0);
		children [4].position = new Vector3 (children[4].position.x, 22.83f, 0f);

	}

	public void TutorialDeath(){

		// Iterating a Transform visits only its direct children, not deeper descendants.
		foreach(Transform child in myTransform){

			child.position = new Vector3 (child.position.x, child.position.y - 5f, 0f);

		}

	}

}
