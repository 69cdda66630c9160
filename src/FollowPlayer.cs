/*
 * Keeps this object trailing vertically about distance units below the player and eases its x
 * toward the player's x.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour {

	public GameObject player;

	private Transform myTransform;
	private Transform playerTransform;

	public float distance = 1.5f;

	float speedModif=1f;

	// Use this for initialization
	void Start () {

		myTransform = transform;
		playerTransform = player.transform;

	}

	void Update(){

		// With the default distance of 1.5, being less than 1.4 below the player moves it down,
		// being more than 1.5 below moves it up faster, and the 1.4 to 1.5 band moves it up at
		// plain wave speed.
		if((myTransform.position - playerTransform.position).y > -distance+0.1f){

            myTransform.Translate(Vector2.down * (Time.deltaTime * StartupSetup.Instance.curWaveSpeed * speedModif));
			
		}

		else if(Mathf.Abs((myTransform.position - playerTransform.position).y) > distance) {

            myTransform.Translate(Vector2.up * (Time.deltaTime * StartupSetup.Instance.curWaveSpeed * speedModif));
            // speedModif climbs toward 2 only while the object lags behind, then resets to 1 once
            // it is back in the band.
            speedModif=Mathf.Lerp(speedModif, 2f, Time.deltaTime);

        }

        else{

            myTransform.Translate(Vector2.up * (Time.deltaTime * StartupSetup.Instance.curWaveSpeed));
            speedModif=1f;

		}

        // Only x is eased, at a rate of 1.5 per second, and y and z are kept as they are.
        myTransform.position = new Vector3 (Mathf.Lerp (myTransform.position.x, playerTransform.position.x, Time.deltaTime * 1.5f), myTransform.position.y, myTransform.position.z);

	}
}
