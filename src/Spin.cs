/*
 * Spins a sprite around the z axis at 60 degrees per second and fades its alpha out or in on
 * request. Each frame the alpha moves a Time.deltaTime * 5 fraction of the way to its target and
 * snaps to the end value once within 0.01.
 */
using UnityEngine;

public class Spin : MonoBehaviour {

	private Transform myTransform;
	private SpriteRenderer mySpr;
	private bool fadeout, fadein;
	private float spinSpeed=60f;

	void Start () {
		myTransform = transform;
		mySpr = myTransform.GetComponent<SpriteRenderer> ();
	}
	

	void Update () {
		myTransform.Rotate (-Vector3.forward * Time.deltaTime * spinSpeed);
		
		if(fadeout)
		{
			Color endColor = new Color (mySpr.color.r, mySpr.color.g, mySpr.color.b, 0);
			mySpr.color = Color.Lerp (mySpr.color, endColor, Time.deltaTime * 5);
			if(mySpr.color.a<0.01)
			{
				mySpr.color = endColor;
				fadeout=false;
			}
			
		}
		if(fadein)
		{
			Color endColor = new Color (mySpr.color.r, mySpr.color.g, mySpr.color.b, 1);
			mySpr.color = Color.Lerp (mySpr.color, endColor, Time.deltaTime * 5);
			if(mySpr.color.a>0.99)
			{
				mySpr.color = endColor;
				fadein=false;
			}
			else if (fadeout)
			{
				// When both fades are pending, the fade-out wins and the fade-in is dropped.
				fadein=false;
			}
		}
	}

	public void Fadeout ()
	{
		fadeout = true;
	}
	public void FadeIn (Color clr)
	{
		mySpr.color = new Color (clr.r, clr.g, clr.b, 0);
		fadein = true;
	}
}
