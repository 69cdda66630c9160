using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives the run: lays out obstacle lines and roads, hands out colours, advances waves, moves the
/// screen and zooms the camera. Other scripts reach it through Instance.
/// </summary>
public class StartupSetup : MonoBehaviour
{
    static StartupSetup instance;
    
    #region Main Variables

    public enum GameState
    {
        MainMenu,
        Playing
    }
    /// <summary>
    /// The current distance of the obstacle lines.
    /// Not to be changed at runtime.
    /// </summary>
	[HideInInspector]
	public float distanceOfObstacleLines;
    /// <summary>
    /// The distance between obstacle Lines.
    /// </summary>
    public float obstacleLineDistance;
    /// <summary>
    /// The starting point of obstacle lines.
    /// </summary>
    public float startingPointOfObstacleLines;

    public GameObject player;
    public GameObject playerNRoads;
    private Transform playerNRoadsTR;
    private SpriteRenderer playerSpriteRenderer;
    public GameObject obstacle;

    public Transform screen;

    // current wave speed
    public float curWaveSpeed;
    // limits the top wave speed.
    public float maxWaveSpeed;
    // score
    public int score;
    // high score
    public int hScore;
    // current highscore ranking
	public int hRank;
    // counts to next wave and decrements accordingly after every wave transition
    public int countToNextWave;
    /// <summary>
    /// The numeric value of each wave is the number of colours in play. Wave One = 5 means only the
    /// first five obstacles of a line are sampled for the player's colour, and WaveBarScript shows
    /// value - 4 as the wave number (5 gives 1).
    /// </summary>
    public enum Wave
    {
        One = 5,
        Two = 6,
        Three = 7,
        Four = 8,
        Five = 9
    }

    public Wave wave = Wave.One;
    /// <summary>
    /// Starting obstacle count for wave One. ResetTheGame restores waveChangeNumber from this.
    /// </summary>
    int initialWaveChangeNumber = 15;
    int waveChangeNumber = 15;

    public float speedModifier;

    public LayerMask layerMaskForObstacleLines;

    float endOfTheScreenWorldPoint;

    #endregion
    /// <summary>
    /// X positions of the nine obstacle columns, filled in Awake. The nine columns match the nine
    /// colour tables picked through GetAColorTable.
    /// </summary>
    public float[] obstacleXLocsG = new float[9];

    float decRate;
    float lastObstacleLine;
    ForwardObstacles scpForwardObstacles;

    // camera component, technically this is a target to lerp orthosize;
    public Camera cam;
    float targetOrthSize;

    public NavigationButtons navButtonsScript;

    float targetScreenPosX;
    float screenSlideValue;
    
    // gets bottom of the screen in the world point
    float bottomOfScreen;

    #region Color Tables

    // light shades of red, orange, yellow
    public Color[] colorCollectionRed = new Color[5];
    // light shades of green
    public Color[] colorCollectionGreen = new Color[12];
    // muted colors 
    public Color[] colorCollectionCream = new Color[5];
    // shades of blue
    public Color[] colorCollectionBlue = new Color[4];
    // shades of gray and purpley
    public Color[] colorCollectionDarkTonesNPurple = new Color[9];
    // oranges
    public Color[] colorCollectionOrangish = new Color[3];
    // pinks
    public Color[] colorCollectionPeach = new Color[4];
    // shades of brown
    public Color[] colorCollectionBadDayDoomsayer = new Color[3];
    // shades of pink
    public Color[] colorCollectionPinkyPink = new Color[6];
    public Color[] colorCollectionBlack = new Color[10];

    #endregion

    // current state of the game, main menu or playing
    public GameState currentGameState;

    private bool isTransitionStarted;
    // used to wait for fade in-outs 
    private bool waitForTransition;
    // used to enable/disable some placeholders during the tutorial
    public bool tutorialEnabled;
    // currency
    public int currency;
    // disables zooming out on wave changes
    private bool disableZoomOut;
    public int challengeCounter;
    // counts number of currency collected per round.
    private int currencyCollectedPerGame;
    #region Waves

    public GameObject[] roads = new GameObject[5];

    public GameObject[] obstacleLines = new GameObject[6];

    // declare manually, best to keep these same numbers for once. 
    float initialObstacleLineDist = 1.3f;
    float initialWaveSpeed = 2.5f;
    float firstMaxWaveSpeed = 3.5f;

    public int fifthWaveStage = 6;

    #endregion 

    private bool camOrhStopLerp;
    /// <summary>
    /// The private constructor does not stop Unity from creating the component. Instance finds the
    /// one in the scene.
    /// </summary>
    private StartupSetup() { }

    public static StartupSetup Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(StartupSetup)) as StartupSetup;
            }
            return instance;
        }

    }

    /// <summary>
    /// returns true if current game state is menu scene
    /// returns false otherwise
    /// </summary>
    /// <returns></returns>
    public bool IsInMenu()
    {
        bool isTrue = false;

        if (currentGameState == StartupSetup.GameState.MainMenu)
        {
            isTrue = true;
        }
        return isTrue;
    }

    /// <summary>
    /// returns true if current game state is playing
    /// returns false otherwise
    /// </summary>
    /// <returns></returns>
    public bool IsPlaying()
    {
        bool isTrue = false;

        if (currentGameState == GameState.Playing)
        {
            isTrue = true;
        }
        return isTrue;
    }

    /// <summary>
    /// Bring all the variables to its initial position
    /// </summary>
    public void ResetToInitialGame(bool menuToGame = false)
	{
        // enable dash when the game starts
		navButtonsScript.ActivateDash();
        // Set Wave Speed variables to initial position.
        maxWaveSpeed = firstMaxWaveSpeed;
		curWaveSpeed = initialWaveSpeed;
		obstacleLineDistance = initialObstacleLineDist;
        // Reset things like the screen to initial position unless the player is in the main menu.
        if (!menuToGame)
        {
            screen.position = new Vector3(screen.position.x, 0.0f, screen.position.z);
            playerNRoads.transform.position = Vector3.zero;
        }
        else
        {
            // Coming from the menu the screen is not reset, so the lines are pushed ahead of the
            // current screen height, plus 2 units, so they do not land behind the player. This
            // adds to the field each time it runs; GUIManager puts it back when the run ends.
            startingPointOfObstacleLines += (screen.position.y + 2);
        }
		lastObstacleLine = 0f;
        // set color and locations 
		foreach (GameObject child in obstacleLines)
		{
			child.transform.position = new Vector3(0f, (startingPointOfObstacleLines + lastObstacleLine), 0f);
			// GetComponentsInChildren includes the parent's own Transform at index 0, so obstacle
			// i is at i + 1. Each line needs at least nine children.
			Transform[] childTransform = child.GetComponentsInChildren<Transform>();
            Color[] colorCollection = new Color[obstacleXLocsG.Length];

            // A shuffled 0..8 gives each column of a line a different colour table, so no two
            // obstacles in a line share a table.
            int[] tempArray = { 0, 1, 2, 3, 4, 5, 6, 7, 8 };

            Shuffle(tempArray);
            // assign obstacle locations and colors.
            for (int i = 0; i < obstacleXLocsG.Length; i++)
			{
				childTransform[i + 1].position = new Vector3(obstacleXLocsG[i], (startingPointOfObstacleLines + lastObstacleLine), 0);

                // On the menu every obstacle uses the black table, in place of the shuffled ones.
                if (IsInMenu())
                    colorCollection = colorCollectionBlack;
                else
                    colorCollection = GetAColorTable(tempArray[i]);

                // make sure to disable burst animation
                Animator ani = childTransform[i + 1].GetComponent<Animator>();
                ani.SetBool("isActive", false);
                // make sure to enable render of burst obstacles 
                SpriteRenderer sp = childTransform[i + 1].GetComponent<SpriteRenderer>();
                sp.color = colorCollection[UnityEngine.Random.Range(0, colorCollection.Length)];
                sp.enabled = true;
                // make sure box collider is enabled 
                BoxCollider2D box = childTransform[i + 1].GetComponent<BoxCollider2D>();
                box.enabled = true;
                

            }
			// Each line is one GetObstacleLineDistance above the last. With 3.5 and 1.3 the lines
			// sit 4.55 apart.
			lastObstacleLine += GetObstacleLineDistance();
		}

        scpForwardObstacles.ResetLastObstaclePos();
        // disable all debuffs
        for (int j = 0; j < obstacleLines.Length; j++)
        {
            DebuffControl dbf = obstacleLines[j].GetComponent<DebuffControl>();
            dbf.DisableAllDebuffs();
        }
    }

    /// <summary>
    /// Multiplies the initial distance by value
    /// </summary>
    public float GetObstacleLineDistance()
    {
        // distanceOfObstacleLines is fixed at 3.5 in Awake, and obstacleLineDistance is the
        // per-wave multiplier. For example 3.5 * 1.3 = 4.55.
        return distanceOfObstacleLines * obstacleLineDistance;
    }

    /// <summary>
    /// if player chooses a color call this to disable box collider and set them 
    /// to play like a ring
    /// </summary>
    public void CloseAllSelections()
    {
        foreach (GameObject child in obstacleLines)
        {
            foreach (Transform innerChild in child.transform)
            {
                // disable triggers
                BoxCollider2D box = innerChild.GetComponent<BoxCollider2D>();
                box.enabled = false;

                // activeAnimation true
                Animator ani = innerChild.GetComponent<Animator>();
                // The burst animation plays at half the scroll speed, so it speeds up as the wave
                // does.
                ani.speed = StartupSetup.Instance.curWaveSpeed/2;
                ani.SetBool("isActive", true);
              
            }
        }
    }

    public bool IsFirsthWave()
    {
        bool isTrue = false;
        if (wave == Wave.One)
        {
            isTrue = true;
        }
        return isTrue;
    }

    public bool IsSecondWave()
    {
        bool isTrue = false;
        if (wave == Wave.Two)
        {
            isTrue = true;
        }
        return isTrue;
    }

    public bool IsThirdWave()
    {
        bool isTrue = false;
        if (wave == Wave.Three)
        {
            isTrue = true;
        }
        return isTrue;
    }

    public bool IsFourthWave()
    {
        bool isTrue = false;
        if (wave == Wave.Four)
        {
            isTrue = true;
        }
        return isTrue;
    }
    public bool IsFifthWave()
    {
        bool isTrue = false;
        if (wave == Wave.Five)
        {
            isTrue = true;
        }
        return isTrue;
    }
    /// <summary>
    /// returns the number of obstacles in the current wave, 15 if not set
    /// </summary>
    public int WaveChangeNumber()
    {
        // Returns 15 when the count is zero, so callers that divide by it never divide by zero.
        if (waveChangeNumber == 0)
        {
            return 15;
        }
        return waveChangeNumber;
    }


    /// <summary>
    /// changes wave when countToNextWave hits zero.
    /// </summary>
    private void WaveChange(Wave _wave)
    {
        // Does nothing for wave One, which the reset path passes in. Every later wave zooms out by
        // 1 and slides the screen right by screenSlideValue, until wave Five turns zooming off.
        if (wave >= Wave.Two)
        {
            if (!disableZoomOut)
            {
                targetOrthSize = cam.orthographicSize + 1f;
                targetScreenPosX += screenSlideValue;
            }

            if (wave == Wave.Two)
            {
                waveChangeNumber = 15;
                maxWaveSpeed = 3.3f;
            }
            else if (wave == Wave.Three)
            {
                waveChangeNumber = 20;
                maxWaveSpeed = 3.0f;
            }
            else if (wave == Wave.Four)
            {
                waveChangeNumber = 35;
                maxWaveSpeed = 2.7f;
            }

            else if (wave == Wave.Five)
            {
                // Wave Five repeats as a series of challenges. fifthWaveStage counts down from 6,
                // and each pass lasts 10 obstacles.
                waveChangeNumber = 10;
                maxWaveSpeed = 2.5f;
                disableZoomOut = true;
                // endless game mode 
                if (fifthWaveStage == 1)
                {
                    waveChangeNumber = 100000;
                    GPGSSettings.Instance.UnlockAchievement(Achievements.trueColorLord);
                }

                // 2655 is the score at which rank 5 is complete. The same number gates
                // DecreaseNextWaveCount and the wave bar.
                if (score > 2655)
                {
                    // Challenge rank is stage + 2 * challengeCounter. It is only shown when it is
                    // above the rank already held.
                    if (fifthWaveStage + (challengeCounter * 2) > GUIManager.Instance.RankIndex())
                    {
                        GUIManager.Instance.ShowRank((fifthWaveStage + (challengeCounter * 2)), true);
                    }
                    challengeCounter++;
                }
                fifthWaveStage--;
            }

            // The speed starts over at the base value every wave. It then climbs by
            // GetSpeedIncrementForEachObstacle toward maxWaveSpeed. The cap goes down from 3.5 to
            // 2.5 as lines become denser and the view wider.
            curWaveSpeed = initialWaveSpeed;
            scpForwardObstacles.WaveChanged();
            GlyphManager.Instance.FlamboyantBonus();
        }
        // Recomputed after the zoom target changes. The camera still lerps toward the target, so
        // this uses the current size.
        Vector3 endOfScreen = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0));
        endOfTheScreenWorldPoint = endOfScreen.x;
    }


    /// <summary>
    /// modifies current Curreny 
    /// </summary>
    public void ModifyCurreny(int val)
    {
        // Only gains count toward the per-run total that feeds the achievement. Spending does not
        // reduce it.
        if (val > 0)
        {
            currencyCollectedPerGame += val;
        }
        currency += val;
        // reset amount color to white
        GUIManager.Instance.currencyText.color = new Color(1, 1, 1);

        // The total is capped at 9,999,999 after adding. A negative balance is not clamped.
        if (currency > 9999999)
        {
            currency = 9999999;
        }
    }

    /// <summary>
    /// Returns the speed increment to apply for each obstacle of the wave
    /// </summary>
    public float GetSpeedIncrementForEachObstacle()
    {
        // Spreads the speed rise over the wave so the last obstacle reaches the cap. Wave One:
        // (3.5 - 2.5) / (15 - 1) ≈ 0.0714 per obstacle. A waveChangeNumber of 1 would divide by
        // zero.
        return (maxWaveSpeed - initialWaveSpeed) / (waveChangeNumber - 1);
    }

    public void ResetTheGame(bool menuToGame = false)
    {
        waveChangeNumber = initialWaveChangeNumber;
        countToNextWave = waveChangeNumber;
        wave = Wave.One;
        targetOrthSize = 4.5f;
        targetScreenPosX = 0;
        disableZoomOut = false;
        fifthWaveStage = 6;

        navButtonsScript.firstDashPos = 0f;
        // Wave One here, so WaveChange only refreshes the screen edge.
        WaveChange(wave);
        if (menuToGame)
        {
            ResetToInitialGame(true);
        }
        else
        {
            // Half the currency collected this run goes to the achievement, then the counter
            // restarts.
            GPGSSettings.Instance.IncrementAnAchievement(Achievements.oohShiny, currencyCollectedPerGame/2);
            currencyCollectedPerGame = 0;
            ResetToInitialGame();
        }
    }

    public IEnumerator AssignNewColorToPlayer()
    {
        // Waits until the end of the frame so the obstacle lines moved this frame are in place
        // before the raycast.
        yield return new WaitForEndOfFrame();
        
        RaycastHit2D ray2 = Physics2D.Raycast(new Vector2(playerSpriteRenderer.transform.position.x, playerSpriteRenderer.transform.position.y), Vector2.up, Mathf.Infinity, layerMaskForObstacleLines);
        if (Physics2D.Raycast(new Vector2(playerSpriteRenderer.transform.position.x, playerSpriteRenderer.transform.position.y), Vector2.up, Mathf.Infinity, layerMaskForObstacleLines))
        {
            int tempColorCounter = 0;
            // Only the first (int)wave obstacles of the line ahead are sampled. For example wave
            // Three = 7 leaves out the last two columns, so the player always gets a colour that
            // is present in that line.
            Color[] nextObstacleLineColors = new Color[(int)wave];
            foreach (Transform nextLineObstacle in ray2.collider.gameObject.transform)
            {
                if (tempColorCounter >= (int)wave)
                {
                    break;
                }
                SpriteRenderer nextLineObstacleSpr = nextLineObstacle.GetComponent<SpriteRenderer>();
                nextObstacleLineColors[tempColorCounter] = nextLineObstacleSpr.color;
                tempColorCounter++;
            }

            int rndNumber = UnityEngine.Random.Range(0, nextObstacleLineColors.Length);
            playerSpriteRenderer.color = nextObstacleLineColors[rndNumber];

            if (IsInMenu())
                navButtonsScript.UseAI(rndNumber, true);
        }
    }

    public void DecreaseNextWaveCount()
    {


        countToNextWave--;
        // In wave Five below 2655 the count is undone, so the wave never ends until rank 5 is
        // reached.
        if (IsFifthWave() && score < 2655)
        {
            countToNextWave++;
        }

        // Waves do not advance during the tutorial. Wave Five calls WaveChange again so the
        // challenge stages count down.
        if (countToNextWave == 0 && !tutorialEnabled)
        {
            if (wave != Wave.Five)
            {
                wave++;
            }
            // on different waves
            WaveChange(wave);
            countToNextWave = waveChangeNumber;
        }
    }
 
    /// <summary>
    /// This runs in Awake after the colours were already assigned once, so the first line colours
    /// come from Inspector values. Several tables get more entries here than the sizes set at their
    /// declaration.
    /// </summary>
    private void InitializeColorTable()
    {
        // Green
        colorCollectionGreen[0] = new Color(0.15686275f, 0.34117648f, 0.27058825f);
        colorCollectionGreen[1] = new Color(0.02745098f, 0.49019608f, 0.29411766f);
        colorCollectionGreen[2] = new Color(0.003921569f, 0.5803922f, 0.18039216f);
        colorCollectionGreen[3] = new Color(0.18431373f, 0.67058825f, 0.3254902f);
        colorCollectionGreen[4] = new Color(0.105882354f, 0.8901961f, 0.18039216f);
        colorCollectionGreen[5] = new Color(0.08235294f, 0.9372549f, 0.49019608f);
        colorCollectionGreen[6] = new Color(0.3647059f, 0.79607844f, 0.3372549f);
        colorCollectionGreen[7] = new Color(0.39607844f, 0.7294118f, 0.22745098f);
        colorCollectionGreen[8] = new Color(0.57254905f, 0.8156863f, 0.3137255f);
        colorCollectionGreen[9] = new Color(0.54901963f, 0.88235295f, 0.21568628f);
        colorCollectionGreen[10] = new Color(0.7529412f, 0.87058824f, 0.47843137f);

        // Creams 
        colorCollectionCream[0] = new Color(0.59607846f, 0.7176471f, 0.7294118f);
        colorCollectionCream[1] = new Color(0.7411765f, 0.84313726f, 0.93333334f);
        colorCollectionCream[2] = new Color(0.8666667f, 0.8392157f, 0.7764706f);
        colorCollectionCream[3] = new Color(0.96862745f, 0.9490196f, 0.8627451f);

        // blues 
        colorCollectionBlue[0] = new Color(0.27058825f, 0.8f, 0.99215686f);
        colorCollectionBlue[1] = new Color(0.06666667f, 0.8039216f, 0.9529412f);
        colorCollectionBlue[2] = new Color(0.29411766f, 0.90588236f, 0.83137256f);
        colorCollectionBlue[3] = new Color(0.45882353f, 0.8627451f, 0.8117647f);
        colorCollectionBlue[4] = new Color(0.18431373f, 0.45882353f, 0.70980394f);
        colorCollectionBlue[5] = new Color(0.043137256f, 0.4862745f, 0.65882355f);
        colorCollectionBlue[6] = new Color(0.1254902f, 0.26666668f, 0.972549f);
        colorCollectionBlue[7] = new Color(0.003921569f, 0.45882353f, 0.9882353f);

         // Dark Tones and Bonkers 
        colorCollectionDarkTonesNPurple[0] = new Color(0.17254902f, 0.17254902f, 0.17254902f);
        colorCollectionDarkTonesNPurple[1] = new Color(0.2901961f, 0.3254902f, 0.42745098f);
        colorCollectionDarkTonesNPurple[2] = new Color(0.3647059f, 0.4117647f, 0.4745098f);
        colorCollectionDarkTonesNPurple[3] = new Color(0.41960785f, 0.34509805f, 0.38039216f);
        colorCollectionDarkTonesNPurple[4] = new Color(0.5372549f, 0.44705883f, 0.43529412f);
        colorCollectionDarkTonesNPurple[5] = new Color(0.45882353f, 0.44313726f, 0.44313726f);
        colorCollectionDarkTonesNPurple[6] = new Color(0.44313726f, 0.12941177f, 0.5294118f);
        colorCollectionDarkTonesNPurple[7] = new Color(0.4392157f, 0.1882353f, 0.627451f);
        colorCollectionDarkTonesNPurple[8] = new Color(0.42745098f, 0.30588236f, 0.5137255f);

        // Oranges
        colorCollectionOrangish[0] = new Color(1, 0.78039217f, 0.16078432f);
        colorCollectionOrangish[1] = new Color(0.93333334f, 0.85490197f, 0.09411765f);
        colorCollectionOrangish[2] = new Color(0.972549f, 0.8901961f, 0);
        colorCollectionOrangish[3] = new Color(0.96862745f, 0.44705883f, 0.019607844f);
        colorCollectionOrangish[4] = new Color(0.9882353f, 0.56078434f, 0.101960786f);

        // Reds
        colorCollectionRed[0] = new Color(0.69411767f, 0, 0.31764707f);
        colorCollectionRed[1] = new Color(0.65882355f, 0, 0);
        colorCollectionRed[2] = new Color(0.7529412f, 0, 0);
        colorCollectionRed[3] = new Color(0.8117647f, 0.07450981f, 0.12941177f);
        colorCollectionRed[4] = new Color(0.9019608f, 0, 0);
        colorCollectionRed[5] = new Color(1, 0, 0);
        colorCollectionRed[6] = new Color(0.8235294f, 0.20392157f, 0.039215688f);
        colorCollectionRed[7] = new Color(0.75686276f, 0.011764706f, 0.011764706f);

        // Peach
        colorCollectionPeach[0] = new Color(0.9254902f, 0.5137255f, 0.39607844f);
        colorCollectionPeach[1] = new Color(0.7058824f, 0.5294118f, 0.29803923f);
        colorCollectionPeach[2] = new Color(0.78039217f, 0.5764706f, 0.43529412f);

        // Bad Day Doomsayer
        colorCollectionBadDayDoomsayer[0] = new Color(0.39607844f, 0.12941177f, 0.2509804f);
        colorCollectionBadDayDoomsayer[1] = new Color(0.3882353f, 0.23921569f, 0.19607843f);
        colorCollectionBadDayDoomsayer[2] = new Color(0.5411765f, 0.27450982f, 0.12941177f);

        // Pinky Pink
        colorCollectionPinkyPink[0] = new Color(0.77254903f, 0.30980393f, 0.5176471f);
        colorCollectionPinkyPink[1] = new Color(0.75686276f, 0.39215687f, 0.5647059f);
        colorCollectionPinkyPink[2] = new Color(0.92156863f, 0.32941177f, 0.5372549f);
        colorCollectionPinkyPink[3] = new Color(1, 0.34117648f, 0.7647059f);
        colorCollectionPinkyPink[4] = new Color(0.9490196f, 0.5137255f, 0.6901961f);
        colorCollectionPinkyPink[5] = new Color(1, 0.7176471f, 0.7176471f);
    }

    // Algorithm used to shuffle arrays 
    public void Shuffle<T>(T[] array)
    {
        int n = array.Length;

        // For each spot in the array, pick
        // a random item to swap into that spot.
        for (int i = 0; i < n; i++)
        {
            // Fisher–Yates shuffle: r lies in [i, n-1].
            int r = UnityEngine.Random.Range(i, n);
            T temp = array[r];
            array[r] = array[i];
            array[i] = temp;
        }
    }

    // returns the color table for the given index, dark tones by default
    public Color[] GetAColorTable(int number)
    {
        switch (number)
        {
            // red, orange, yellow 5
            case 0:
                return colorCollectionRed;
            // greenish collection
            case 1:
                return colorCollectionGreen;
            // dark tones 
            case 2:
                return colorCollectionDarkTonesNPurple;
            // muted colors 
            case 3:
                return colorCollectionCream;
            // shades of brown 
            case 4:
                return colorCollectionBadDayDoomsayer;
            // blue tone
            case 5:
                return colorCollectionBlue;
            // pinks 
            case 6:
                return colorCollectionPeach;
            // pinky pink 
            case 7:
                return colorCollectionPinkyPink;
            // oranges
            case 8:
                return colorCollectionOrangish;
        }
        return colorCollectionDarkTonesNPurple;
    }

    private float GetScreenColorForwardPoint()
    {
        float percentage = 0.32f;
        // 0.32 * 2 + 0.16 = 0.8 units inside the bottom screen edge.
        return bottomOfScreen - ((percentage * 2) + (percentage / 2));
    }

    #region UnityWorld

    private void Awake()
    {
        playerNRoadsTR = playerNRoads.transform;
        currentGameState = GameState.MainMenu;

        Vector3 botCoord = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height, 0));
        // y = Screen.height is the top of the screen, so its negation gives the bottom, assuming
        // the camera is centred at y = 0.
        bottomOfScreen = (-(botCoord.y));

        distanceOfObstacleLines = 3.5f;
        targetScreenPosX = 0;
        targetOrthSize = 4.5f;

        Vector3 endOfScreen = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0));
        endOfTheScreenWorldPoint = endOfScreen.x;
		
        // Each zoom-out slides the screen by 20% of the half-width.
        screenSlideValue = endOfTheScreenWorldPoint * 0.2f;
        
        float movingDistance = -0.8f;
        decRate = 0.4f;
        // Columns are spread from -0.8 to +2.4 times the half-width in steps of 0.4. Only the
        // first five fall on screen at the start, and the rest come into view as the camera zooms
        // out and slides right. roads needs one entry per column.
        for (int i = 0; i < obstacleXLocsG.Length; i++)
        {
            obstacleXLocsG[i] = movingDistance * endOfTheScreenWorldPoint;
            roads[i].transform.position = new Vector3(obstacleXLocsG[i], roads[i].transform.position.y, 0);
            movingDistance += decRate;

        }     
        foreach (GameObject child in obstacleLines)
        {
            Transform[] childTransform = child.GetComponentsInChildren<Transform>();
            Color[] colorCollection = new Color[obstacleXLocsG.Length];

            // This assigns children colors
            int[] mixFromRandom = { 0, 1, 2, 3, 4, 5, 6, 7, 8 };

            Shuffle(mixFromRandom);

            for (int i = 0; i < obstacleXLocsG.Length; i++)
            {
                colorCollection = GetAColorTable(mixFromRandom[i]);
                childTransform[i + 1].position = new Vector3(obstacleXLocsG[i], childTransform[i + 1].position.y, 0);
                SpriteRenderer sp = childTransform[i + 1].GetComponent<SpriteRenderer>();
                sp.color = colorCollection[UnityEngine.Random.Range(0, colorCollection.Length)];
            }
        }

        countToNextWave = waveChangeNumber;
        WaveChange(wave);
        // Initalize a color table that contains all the color table variables;
        InitializeColorTable();

        // get the sprite of the player
        playerSpriteRenderer = player.GetComponent<SpriteRenderer>();
        // Must come before ResetToInitialGame, which calls ResetLastObstaclePos on it.
        scpForwardObstacles = GameObject.Find("ObstacleForwarder").GetComponent<ForwardObstacles>();
        ResetToInitialGame();
        StartCoroutine(AssignNewColorToPlayer());
        
    }

    public void GameStateTransitionStart()
    {
        waitForTransition = true;
    }

    public void GameStateTransitionFinish()
    {
        waitForTransition = false;
    }

    private void Update()
    {
        if (Input.GetKeyDown("escape") && tutorialEnabled)
        {
            // get this for continue function toggle
            ObstacleBehaviour scpPlayer = player.GetComponent<ObstacleBehaviour>();
            // A wave speed of 0 means the tutorial is paused, waiting for Continue.
            if ((curWaveSpeed == 0) && scpPlayer.btnTutContinue.isActiveAndEnabled)
            {
                scpPlayer.ContinueTutorial();
            }
        }
        else if (Input.GetKeyDown("escape") && currentGameState == GameState.Playing && !waitForTransition  && Time.deltaTime != 0)
        {
            ObstacleBehaviour scpPlayer = player.GetComponent<ObstacleBehaviour>();
            scpPlayer.WhenDied();
        }
        else if (Input.GetKeyDown("escape") 
            && currentGameState == GameState.MainMenu
            && !waitForTransition)
        {
            // if the user is in the upgrade menu and clicked back button, 
            // first close the upgrade menu instead of closing the app
            if (GUIManager.Instance.isUpgradeMenuOn)
            {
                GUIManager.Instance.ButtonUpgradeBack();
            }
            // if the user is in the settings menu and clicked back
            // first close settings menu instead of the app
            else if (GUIManager.Instance.isSettingsMenuOn)
            {
                GUIManager.Instance.ButtonSettingsBack();
            }
            else
            {
                Application.Quit();
            }
        }
        // speedModifier is added per frame and not scaled by time, so it depends on frame rate.
        screen.Translate(Vector2.up * (Time.deltaTime * curWaveSpeed + speedModifier));
        playerNRoadsTR.Translate(Vector2.up * (Time.deltaTime * curWaveSpeed + speedModifier));

        // Snaps the camera to the target once close, to stop the endless approach of the lerp. On
        // the next frame the flag resets and the lerp resumes. Both lerps use fixedDeltaTime, so
        // their rate does not follow the frame time.
        if (!camOrhStopLerp && (Mathf.Abs(cam.orthographicSize - targetOrthSize) < 0.005))
        {
            camOrhStopLerp = true;
            cam.orthographicSize = targetOrthSize;
        }
        else
        {
            camOrhStopLerp = false;   
        }
        if (!camOrhStopLerp)
        {
            cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, targetOrthSize, (Time.fixedDeltaTime * 2));    
        }
        screen.position = Vector3.Lerp(new Vector3(screen.position.x, screen.position.y, screen.position.z), new Vector3(targetScreenPosX, screen.position.y, screen.position.z), (Time.fixedDeltaTime * 2));
    }
    #endregion
}
