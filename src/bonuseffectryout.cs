using UnityEngine;


// this script should be attached to all bonus sprites animation sprite child's child transform part.
public class bonuseffectryout : MonoBehaviour
{
    Transform myTransform;
    // Use this for initialization
    void Start()
    {
        myTransform = transform;
    }

    // Update is called once per frame
    void Update()
    {
        // Spins the sprite in place at 60 degrees per second.
        myTransform.Rotate(Vector3.up * Time.deltaTime * 60);
        if (StartupSetup.Instance.curWaveSpeed != 0)
        {
            // Moves the parent down to follow the scroll, which pauses when the speed is 0.
            // Outside the tutorial it moves at a fixed 2.
            myTransform.parent.transform.Translate(Vector3.down * Time.deltaTime * (StartupSetup.Instance.tutorialEnabled?StartupSetup.Instance.curWaveSpeed:2));
        }
    }
}
