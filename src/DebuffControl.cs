/*
 * Holds the on/off flags for four debuffs and drives two fades over the death walls and this
 * object's child sprites. CountdownDD starts a 0.2 second delay, at most once per reset, and after
 * it Update keeps the sprite at curRoadIndex opaque while fading the others toward transparent.
 * CloseDeathWalls plays the white tile's fade animation and sets fadeOut, which makes Update fade
 * the other death wall tiles until nine of them are almost invisible. DisableAllDebuffs clears the
 * flags and lets CountdownDD run again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DebuffControl : MonoBehaviour {

    public bool deathWall = false;
    public bool dareDevil = false;
    public bool seekNDestroy = false;
	public bool easyDeathWall = false;

    public GameObject deathWalls;

    bool activateDDOnce = false;
    bool ddAlphaApplied = false;
    bool fadeOut = false;

    float curAlphaVal=0;

    int curRoadIndex;

	// Update is called once per frame
	void Update () {

        if (fadeOut)
        {

            // The count restarts every frame, so the fade ends only when nine tiles are below 0.01
            // alpha in the same frame.
            int count = 0;

            foreach (Transform child in deathWalls.transform)
            {

                if (child.tag == "deathwall")
                {
                    if (child.name != "whitetile")
                    {
                        SpriteRenderer spr = child.GetComponent<SpriteRenderer>();
                        // Each frame closes a fraction of the remaining alpha, about 0.067 of it
                        // at 60 fps, so the alpha approaches zero without reaching it; hence the
                        // 0.01 threshold.
                        spr.color = Color.Lerp(spr.color, new Color(spr.color.r, spr.color.g, spr.color.b, 0), Time.deltaTime*4);

                        if (spr.color.a < 0.01)
                        {

                            count++;

                        }
                        if (count == 9)
                        {

                            fadeOut = false;

                        }
                    }
                }
            }
        }

        if (ddAlphaApplied)
        { 

            // This placeholder is replaced by the real renderers when deathWall is set and is read
            // only in that case.
            SpriteRenderer[] deathWallRenders = new SpriteRenderer[9];

            if (deathWall)
                deathWallRenders = deathWalls.GetComponentsInChildren<SpriteRenderer>();

            SpriteRenderer[] grownobjectRenders = transform.GetComponentsInChildren<SpriteRenderer>();

            for(int i = 0; i < grownobjectRenders.Length; i++){

                // The current lane snaps straight to full opacity while the other lanes fade out
                // gradually.
                if(i == curRoadIndex){

                    grownobjectRenders[i].color=new Color(grownobjectRenders[i].color.r, grownobjectRenders[i].color.g,
                    grownobjectRenders[i].color.b, 1);

                    if(deathWall)
                        deathWallRenders[i].color = grownobjectRenders[i].color;

                }
                else{

                    Color col = new Color(grownobjectRenders[i].color.r, grownobjectRenders[i].color.g, grownobjectRenders[i].color.b, 0);
                    grownobjectRenders[i].color=Color.Lerp(grownobjectRenders[i].color, col, Time.deltaTime*4);

                    if(deathWall)            
                        deathWallRenders[i].color=Color.Lerp(deathWallRenders[i].color, col, Time.deltaTime*4);

                }
            }



        }

	}

	public void ActivateDeathWall(){

		deathWall=true;

	}

    public void DisableAllDebuffs()
    {

        easyDeathWall = false;
        dareDevil = false;
        seekNDestroy = false;
        deathWall = false;
        ddAlphaApplied = false;
        activateDDOnce = false;

    }

	public void DisableDeathWall(){

		deathWall=false;
        // Turning the wall off also starts its fade-out.
        CloseDeathWalls();

	}

	public bool IsDeathWallActivated(){

		return deathWall;

	}

	public void ActivateEDeathWall(){

		easyDeathWall = true;

	}

	public void DisableEDeathWall(){

		easyDeathWall = false;

	}

	public bool IsEDeathWallActivated(){

		return easyDeathWall;

	}

	public void ActivateDareDevil(){

        dareDevil=true;

	}

	public void DisableDareDevil(){

        dareDevil=false;

	}

    public bool IsDareDevilActivated()
    {

        return dareDevil;

    }

    public void ActivateSeekNDestroy(){

        seekNDestroy=true;

	}

	public void DisableSeekNDestroy(){
		
        seekNDestroy=false;
		
	}

    public bool IsSeekNDestroyActivated(){

        return seekNDestroy;

    }

    public bool isAlphaApplied()
    {

        return ddAlphaApplied;

    }

    public void CountdownDD()
    {

        // activateDDOnce stops repeated calls from starting more coroutines, and only
        // DisableAllDebuffs clears it.
        if (!activateDDOnce)
        {
            StartCoroutine(MakeObstaclesAlpha());
            activateDDOnce = true;
        }


    }

    public void UpdateRoadIndex(int roadIndex)
    {

        curRoadIndex = roadIndex;

    }

    IEnumerator MakeObstaclesAlpha()
    {
        yield return new WaitForSeconds(0.2f);

        ddAlphaApplied = true;

    }

    float To1(float number)
    {

        // Converts a 0-255 channel value to Unity's 0-1 range; for example, 128 gives about 0.502.
        return (number / 255);

    }
    
    Color OnlyEditAlpha(Color editingColor, float alphaValue)
    {

        editingColor = new Color(editingColor.r, editingColor.g, editingColor.b, To1(alphaValue));

        return editingColor;

    }

    public void CloseDeathWalls()
    {

        fadeOut = true;

        foreach (Transform child in deathWalls.transform)
        {

            if (child.name == "whitetile")
            {

                Animation anim = child.GetComponent<Animation>();
                // The fade animation plays at the current wave speed, so a speed of 2 plays it
                // twice as fast and 0 would not advance it.
                anim["deathwall_fadeout"].speed = StartupSetup.Instance.curWaveSpeed; 
                anim.CrossFade("deathwall_fadeout");

            }

        }

    }

}
