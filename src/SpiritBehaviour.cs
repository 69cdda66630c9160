/*
 * Spins the sprite at spinSpeed and makes it pulse: the target alpha ramps from 0 to 1.75 over
 * each 1.75 seconds of Time.time and then wraps, while the color eases toward it.
 */
using UnityEngine;

public class SpiritBehaviour : MonoBehaviour {
	private Transform myTransform;
	public ParticleSystem pt;
	public float spinSpeed = 60f;

	private SpriteRenderer spr;
	void Start () {
		myTransform = transform;
		spr = GetComponent<SpriteRenderer> ();
	}
	
	void Update () {
		myTransform.Rotate (-Vector3.forward * Time.deltaTime * spinSpeed);
		//radioactive
		spr.color = Color.Lerp (spr.color, 
		                        new Color(spr.color.r, spr.color.g, spr.color.b, Mathf.Repeat(Time.time, 1.75f)),
		                        Time.deltaTime*2
		                       );
	}
}
