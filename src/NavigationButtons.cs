/*
 * Moves the player between fixed lanes and runs a short dash. Button and UseAI calls only change a
 * lane index and the target destPos, while FixedUpdate eases the player's local position toward
 * destPos on each physics step. Dash raises the shared speedModifier in Update until the screen
 * object has moved one unit from where the dash began. FinishDash then zeroes it, and isDashing
 * clears 0.2 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NavigationButtons : MonoBehaviour
{
    #region Runtime Vars
    public GameObject player;
    Transform playerTransform;

    float endOfTheScreenWorldPoint;
    float rightDeadZone;
    public Transform screen;
    Vector3 destPos;
    int curLineNumber;
    /// <summary>
    /// Lane x positions, filled in Start from the road objects; curLineNumber indexes into this
    /// array.
    /// </summary>
    float[] playerXLocs = new float[9];
    int screenWidth;
    bool increaseSpeed = false;
    float maxSpeed = 0.3f;
    public float firstDashPos = 0f;
    public bool isDashing = false;
    float dashDistance = 1f;
    bool dashActive = true;
    #endregion

    public ObstacleBehaviour obsBehScript;

    void Start()
    {
        playerTransform = player.transform;
        screenWidth = Screen.width;
        // The loop below overwrites every entry with a road's x position, so roads needs at least
        // as many entries as this array.
        playerXLocs = StartupSetup.Instance.obstacleXLocsG;
        curLineNumber = 2;

        for (int i = 0; i < playerXLocs.Length; i++)
        {
            playerXLocs[i] = StartupSetup.Instance.roads[i].transform.position.x;
        }

        // The player starts at x 0 in lane 2; ResetPos restores the same pair.
        playerTransform.position = new Vector3(0, playerTransform.position.y, 0);
        destPos = new Vector3(0, playerTransform.position.y, 0);

        Vector3 endOfTheScreenPoint = Camera.main.ScreenToWorldPoint(new Vector3(screenWidth, 0, 0));
        endOfTheScreenWorldPoint = endOfTheScreenPoint.x;

        // This is 80% of the world x at the screen's right edge; SetPlayerPosition clamps x to
        // plus or minus this value.
        rightDeadZone = endOfTheScreenWorldPoint * 0.8f;
    }

    void Update()
    {
        if (increaseSpeed)
        {
            // Eases speedModifier toward 0.3. At 60 frames per second the factor is about 0.033,
            // so each frame closes roughly 3% of the remaining gap.
            StartupSetup.Instance.speedModifier = Mathf.Lerp(StartupSetup.Instance.speedModifier, maxSpeed, Time.deltaTime * 2);
            // Ends the dash once the screen object is more than dashDistance past its start, or
            // back below the start.
            if (screen.position.y > firstDashPos + dashDistance || screen.position.y < firstDashPos)
            {
                FinishDash();
                // isDashing stays true for 0.2 seconds after the speed boost stops.
                StartCoroutine(DeactivateDashing());
            }
        }
    }

    public void FinishDash()
    {
        StartupSetup.Instance.speedModifier = 0;
        increaseSpeed = false;
    }

    IEnumerator DeactivateDashing()
    {
        yield return new WaitForSeconds(0.2f);
        isDashing = false;
    }

    public void LeftButton()
    {
        if (obsBehScript.curTutStatus == "controls_leftbutton" && StartupSetup.Instance.tutorialEnabled)
        {
            obsBehScript.ContinueTutorial();
        }
        if (curLineNumber > 0)
        {
            curLineNumber--;
            destPos.x = playerXLocs[curLineNumber];
            SoundManager.Instance.PlayLeftRight();
        }
    }

    public void UseAI(int navigationIndex, bool isDelayed = true)
    {
        curLineNumber = navigationIndex;
        if (isDelayed)
        {
            StartCoroutine(AutoNavigate(true));
        }
        else
        {
            StartCoroutine(AutoNavigate(false));
        }
    }

    public void RightButton()
    {
        if (obsBehScript.curTutStatus == "controls_rightbutton" && StartupSetup.Instance.tutorialEnabled)
        {
            obsBehScript.ContinueTutorial();
        }
        // Right moves are also capped by the wave: the lane index can reach at most the integer
        // value of wave minus one, and never beyond the last lane.
        if (curLineNumber < playerXLocs.Length - 1 && curLineNumber < (int)StartupSetup.Instance.wave - 1)
        {
            SoundManager.Instance.PlayLeftRight();
            curLineNumber++;
            destPos.x = playerXLocs[curLineNumber];
        }
    }

    /// <summary>
    /// WaitForSeconds(0) still resumes on a later frame, so even the undelayed path sets destPos
    /// only after UseAI has returned.
    /// </summary>
    IEnumerator AutoNavigate(bool isDelayed = true)
    {
        float delay = isDelayed ? 0.3f : 0;
        yield return new WaitForSeconds(delay);
        destPos.x = playerXLocs[curLineNumber];
    }

    public void Dash()
    {
        if (obsBehScript.curTutStatus == "controls_dash" && StartupSetup.Instance.tutorialEnabled)
        {
            obsBehScript.ContinueTutorial();
        }
        // Dash consumes dashActive, so another dash needs ActivateDash to be called first.
        if (dashActive)
        {
            increaseSpeed = true;
            firstDashPos = screen.transform.position.y;
            dashActive = false;
            isDashing = true;
            SoundManager.Instance.PlayDash();
        }
    }

    public void DeactivateDash()
    {
        dashActive = false;
    }

    public void ActivateDash()
    {
        dashActive = true;
    }

    public bool IsDashActive()
    {
        return dashActive;
    }

	void FixedUpdate()
    {
        // Vector2.Lerp clamps its factor to 0–1. In the tutorial the factor is 10 ×
        // fixedDeltaTime, which is 0.2 with a 0.02 second step, so each step covers a fifth of the
        // remaining distance. The Vector2 result also sets local z to 0.
        playerTransform.localPosition = Vector2.Lerp(playerTransform.localPosition, destPos, (StartupSetup.Instance.tutorialEnabled ? 10f : StartupSetup.Instance.curWaveSpeed * 4) * Time.fixedDeltaTime);
    }

    /// <summary>
    /// Sets the target x without changing curLineNumber, so the next button press steps from the
    /// stored lane and not from this position.
    /// </summary>
    public void UpdateDestPos (float destinationPos)
    {
        destPos.x = destinationPos;
    }

    public void ResetPos()
    {
        curLineNumber = 2;
        destPos.x = 0f;
    }

    /// <summary>
    /// Shifts x by newPosX and clamps the result to plus or minus rightDeadZone.
    /// </summary>
    void SetPlayerPosition (float newPosX)
    {
        playerTransform.position = new Vector3(Mathf.Clamp(playerTransform.position.x + newPosX, -rightDeadZone, rightDeadZone), playerTransform.position.y, playerTransform.position.z);
    }
}
