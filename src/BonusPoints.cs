/*
 * Spins a pickup about its vertical axis at a random speed and drops it while the wave moves, then
 * hides it on touching the forwarder collider.
 */
using UnityEngine;

public class BonusPoints : MonoBehaviour {

	private int rnd;
	private Transform myTransform;

	// Use this for initialization
	void Start () {

		// Spin speed in degrees per second; the integer Random.Range excludes its maximum, so this
		// gives 120 to 179.
		rnd = Random.Range(120, 180);
		myTransform = transform;

	}
	
	void Update () {

		if(StartupSetup.Instance.curWaveSpeed!=0)
		myTransform.Translate(Vector3.down * Time.deltaTime*2);

		myTransform.Rotate(Vector3.up * Time.deltaTime * rnd);

	}

	void OnTriggerEnter2D(Collider2D col)
	{

		if(col.name == "BonusPointsForwarder"){
			
			// Disabling this component stops Update, so the spin and the fall halt along with the
			// hidden sprite.
			BonusPoints bp = GetComponent<BonusPoints>();
			bp.enabled = false;
			
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			sr.enabled = false;

        }

	}

}
