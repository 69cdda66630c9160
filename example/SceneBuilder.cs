// Builds the game's scene in code, as shared/SCENE.md describes it: the scrolling Screen with
// its camera and forwarders, the player and its nine roads, the obstacle lines, death-wall diamonds,
// bonuses, coins, background, managers and the Canvas UI, with every public field wired.
// It only creates objects; it does not step frames or touch PlayerPrefs.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build creates all GameObjects with their components first, then assigns the scripts' public
/// fields. Host.Start calls it after Engine.Reset and before the first frame.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// The layer numbers double as bit positions in the masks below: 1 &lt;&lt; 8 is 256 for
    /// obstacle lines, 1 &lt;&lt; 9 is 512 for obstacles and 1 &lt;&lt; 10 is 1024 for death-wall
    /// columns.
    /// </summary>
    public const int LayerObstacleLine = 8, LayerObstacle = 9, LayerDeathWall = 10;
    /// <summary>
    /// Lines sizes both the obstacle lines and the diamonds, since diamond d is paired with line d.
    /// Roads sets the columns per diamond, the obstacles per line, the selections and the length of
    /// obstacleXLocsG.
    /// </summary>
    const int Roads = 9, Lines = 6, Coins = 66;

    /// <summary>
    /// Each name must be a public field of SoundManager, assigned by reflection in Build. A name
    /// with no matching field makes GetField return null, and the SetValue call then throws.
    /// </summary>
    static readonly string[] SoundNames = {
        "bonusAcquire", "bonusEnd", "menuClick", "comboX10", "comboX10End", "menuPlay", "dash",
        "pointCollect", "comboBuildup", "death", "waveUp", "unavailableSomething", "menuUpgrade",
        "leftRight", "deathwallPass", "rankUnlocked", "highScoreAchieved", "comboMasterReceived" };
    /// <summary>
    /// The order fixes the wiring: glyphs[0] goes to GlyphManager.lucky, and so on through
    /// glyphs[5] to fortuna.
    /// </summary>
    static readonly string[] GlyphPanels = { "Lucky", "Flamboyant", "BountyHunter", "ComboFiend", "Chronos", "Fortuna" };
    /// <summary>
    /// Likewise spirits[0] goes to SpiritManager.neon through spirits[5] to phoenixTail, and
    /// spirits[1]'s Image becomes the neon tail button image.
    /// </summary>
    static readonly string[] SpiritPanels = { "SpiritNeon", "NeonTail", "Fiend", "FiendTail", "Phoenix", "PhoenixTail" };

    public static void Build()
    {
        // ---- Screen: camera, forwarders, slow-time bar, death-wall indicators ----
        Transform screen = Make("Screen", null, Vector3.zero).transform;
        // The camera is a child of Screen, so moving Screen moves the view together with the
        // Canvas and everything else under it.
        GameObject camGo = Make("Main Camera", screen, new Vector3(0f, 0f, -10f), typeof(Camera));
        camGo.tag = "MainCamera";
        Camera cam = camGo.GetComponent<Camera>();
        cam.orthographic = true;
        // An orthographic size of 4.5 shows 9 world units of height, from 4.5 below the camera to
        // 4.5 above it.
        cam.orthographicSize = 4.5f;
        // Kept in a local because the same colour is handed to ObstacleBehaviour as curBgColor.
        Color bgColor = new Color(0.06f, 0.06f, 0.06f, 1f);
        cam.backgroundColor = bgColor;

        // Both forwarders sit below the visible area (y -9.5 and -10.5 against a lower edge of
        // -4.5) and span 12 units. Only ObstacleForwarder carries ForwardObstacles; the other has
        // just a trigger box.
        GameObject obstacleForwarder = Make("ObstacleForwarder", screen, new Vector3(1f, -9.5f, 0f), typeof(BoxCollider2D), typeof(ForwardObstacles));
        Box(obstacleForwarder, 12f, 1f);
        Box(Make("BonusPointsForwarder", screen, new Vector3(1f, -10.5f, 0f), typeof(BoxCollider2D)), 12f, 1f);
        GameObject slowTimeBar = Make("SlowTimeBar", screen, new Vector3(0f, 4.3f, 0f), typeof(SpriteRenderer));
        // Flattened to 1.2 by 0.1; its renderer becomes ObstacleBehaviour's slowTimeEffect.
        slowTimeBar.transform.localScale = new Vector3(1.2f, 0.1f, 1f);
        SpriteRenderer[] dwIndicators = new SpriteRenderer[5];
        for (int k = 0; k < 5; k++)
        {
            // Five indicators 0.5 apart, x from -1 to 1, near the bottom edge; all start inactive.
            GameObject ind = Make("DWIndicator" + k, screen, new Vector3(-1f + 0.5f * k, -4.1f, 0f), typeof(SpriteRenderer));
            dwIndicators[k] = ind.GetComponent<SpriteRenderer>();
            ind.SetActive(false);
        }

        // ---- PlayerNRoads: the player with its effects, and the nine roads ----
        GameObject playerNRoads = Make("PlayerNRoads", null, Vector3.zero);
        // y -2.7 matches PlayerSelection's start. The player is a child of PlayerNRoads, so moving
        // that root moves the player and the roads together.
        GameObject player = Make("Player", playerNRoads.transform, new Vector3(0f, -2.7f, 0f), typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(ObstacleBehaviour));
        Box(player, 0.4f, 0.4f);
        SpriteRenderer playerSpr = player.GetComponent<SpriteRenderer>();
        playerSpr.color = Color.white;
        GameObject spiritSprite = Make("SpiritSprite", player.transform, Vector3.zero, typeof(SpriteRenderer), typeof(SpiritBehaviour));
        GameObject tail = Make("Tail", player.transform, Vector3.zero, typeof(TrailRenderer));
        tail.SetActive(false);
        GameObject dwPlayerEffect = Make("DwPlayerEffect", player.transform, Vector3.zero, typeof(SpriteRenderer), typeof(Spin));
        // Alpha 0 keeps the effect invisible until its colour is changed.
        dwPlayerEffect.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
        ParticleSystem deathEffect = Make("DeathEffect", player.transform, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        ParticleSystem comboEffect = Make("ComboEffect", player.transform, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        ParticleSystem spiritParticles = Make("SpiritParticles", player.transform, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        // The same particle system is also SpiritManager.pt, so both scripts drive one effect.
        spiritSprite.GetComponent<SpiritBehaviour>().pt = spiritParticles;

        GameObject[] roads = new GameObject[Roads];
        Transform[] roadTransforms = new Transform[Roads];
        for (int i = 0; i < Roads; i++)
        {
            // All nine roads start at the origin, marked only by the "road" tag, a 0.6 by 12
            // trigger and a 5% white tint.
            roads[i] = Make("Road" + i, playerNRoads.transform, Vector3.zero, typeof(SpriteRenderer), typeof(BoxCollider2D));
            roads[i].tag = "road";
            Box(roads[i], 0.6f, 12f);
            roads[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.05f);
            roadTransforms[i] = roads[i].transform;
        }

        // ---- Diamonds (death walls): 9 columns + whitetile each, inactive, parked ----
        GameObject[] diamonds = new GameObject[Lines];
        for (int d = 0; d < Lines; d++)
        {
            // Each diamond root is parked at y -50, out of view, and deactivated below.
            diamonds[d] = Make("Diamond" + d, null, new Vector3(0f, -50f, 0f));
            for (int i = 0; i < Roads; i++)
            {
                // The nine columns share the name "diamond", the deathwall tag and layer 10, so
                // the death-wall mask reaches them.
                GameObject col = Make("diamond", diamonds[d].transform, new Vector3(0f, 0f, -0.1f), typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Animation));
                col.tag = "deathwall";
                col.layer = LayerDeathWall;
                Box(col, 0.6f, 0.3f);
                // Each column has an open and a close clip.
                Clips(col, "deathwall_open", "deathwall_close");
            }
            // The whitetile has the deathwall tag but no collider and stays on the default layer,
            // so the death-wall mask reaches the columns and not this tile.
            GameObject white = Make("whitetile", diamonds[d].transform, new Vector3(2.025f, 0f, -0.1f), typeof(SpriteRenderer), typeof(Animation));
            white.tag = "deathwall";
            // Scaled to nine units wide at x 2.025, the same offset the obstacle-line colliders
            // use.
            white.transform.localScale = new Vector3(9f, 0.3f, 1f);
            Clips(white, "deathwall_fadeout", "deathwall_open");
            diamonds[d].SetActive(false);
        }

        // ---- Obstacle lines: roots on layer ObstacleLine, 9 leaf obstacles each ----
        GameObject[] lines = new GameObject[Lines];
        for (int l = 0; l < Lines; l++)
        {
            // Lines start 4.55 apart: y 0, 4.55, 9.1, 13.65, 18.2 and 22.75.
            lines[l] = Make("ObstacleLine" + l, null, new Vector3(0f, 4.55f * l, 0f), typeof(BoxCollider2D), typeof(DebuffControl));
            lines[l].tag = "obstacle";
            lines[l].layer = LayerObstacleLine;
            // The root collider is 8.7 by 0.3, shifted 2.025 right. On layer 8, it is found by
            // layerMaskForObstacleLines, which does not match the obstacles under it.
            BoxCollider2D lineBox = Box(lines[l], 8.7f, 0.3f);
            lineBox.offset = new Vector2(2.025f, 0f);
            // Diamond l belongs to line l through DebuffControl.deathWalls.
            lines[l].GetComponent<DebuffControl>().deathWalls = diamonds[l];
            for (int i = 0; i < Roads; i++)
            {
                // Obstacles start at the line's origin on layer 9, each with its own Animator and
                // DisableMe. Show reads their colours and the first one's collider.
                GameObject obs = Make("obstacle", lines[l].transform, Vector3.zero, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Animator), typeof(DisableMe));
                obs.layer = LayerObstacle;
                Box(obs, 0.6f, 0.3f);
            }
        }

        // ---- Selections and markers ----
        GameObject[] selections = new GameObject[Roads];
        for (int i = 0; i < Roads; i++)
        {
            // One selection per road, parked at y -20 and inactive.
            selections[i] = Make("ObsSelection" + i, null, new Vector3(0f, -20f, 0f), typeof(SpriteRenderer), typeof(Animation));
            Clips(selections[i], "obs_OpenSelection", "obs_CloseSelection");
            selections[i].SetActive(false);
        }
        GameObject playerSelection = Make("PlayerSelection", null, new Vector3(0f, -2.7f, 0f), typeof(SpriteRenderer), typeof(Animator), typeof(ChangeColorOfSelection));
        // Given the player's renderer, the same object ObstacleBehaviour and Show read the player
        // colour from.
        playerSelection.GetComponent<ChangeColorOfSelection>().playerSpriteRenderer = playerSpr;
        GameObject shamrock = Make("ShamrockIndicator", null, Vector3.zero, typeof(SpriteRenderer));
        shamrock.SetActive(false);
        GameObject tutorialIndicator = Make("TutorialIndicator", null, Vector3.zero, typeof(SpriteRenderer));
        tutorialIndicator.tag = "tutorialIndicator";
        tutorialIndicator.SetActive(false);

        // ---- Bonuses (collider on the root, spinning Effect child) and coins ----
        GameObject[] bonuses = new GameObject[2];
        string[] bonusNames = { "bns_invulnerability", "bns_timeslow" };
        for (int b = 0; b < 2; b++)
        {
            // Both bonuses are parked at x 50, off to the side, and the bonuseffectryout script on
            // each Effect child starts disabled.
            bonuses[b] = Make(bonusNames[b], null, new Vector3(50f, 0f, 0f), typeof(BoxCollider2D));
            Box(bonuses[b], 0.5f, 0.5f);
            GameObject effect = Make("Effect", bonuses[b].transform, Vector3.zero, typeof(SpriteRenderer), typeof(bonuseffectryout));
            effect.GetComponent<bonuseffectryout>().enabled = false;
        }
        GameObject bonusPoints = Make("BonusPoints", null, Vector3.zero);
        for (int c = 0; c < Coins; c++)
        {
            // 66 coins are parked at y -50 under BonusPoints, each with its renderer and
            // BonusPoints script disabled, so none shows or acts until turned on.
            GameObject coin = Make("coin", bonusPoints.transform, new Vector3(0f, -50f, 0f), typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(BonusPoints));
            coin.tag = "bonuspoint";
            Box(coin, 0.3f, 0.3f);
            coin.GetComponent<SpriteRenderer>().enabled = false;
            coin.GetComponent<BonusPoints>().enabled = false;
        }

        // ---- Background blocks ----
        GameObject bgBlocks = Make("BgBlocks", null, Vector3.zero, typeof(EqualizeWithScreen));
        bgBlocks.tag = "bg_blocks";
        bgBlocks.GetComponent<EqualizeWithScreen>().screenTrans = screen;
        // The blocks above the first step 9.55 apart (3.73, 13.28, 22.83); the first sits at
        // -5.833651, 9.563651 below the second.
        float[] blockY = { -5.833651f, 3.73f, 13.28f, 22.83f };
        for (int k = 0; k < blockY.Length; k++)
            Make("BgBlock" + k, bgBlocks.transform, new Vector3(0f, blockY[k], 0f), typeof(SpriteRenderer));

        // ---- Canvas UI ----
        Transform canvas = UI("Canvas", screen, Vector3.zero).transform;
        Text scoreText = Txt("ScoreText", canvas, new Vector3(0f, 3.9f, 0f), "0");
        Text currencyText = Txt("CurrencyText", canvas, new Vector3(1.7f, 4.15f, 0f), "0");
        GameObject coinIcon = UI("CoinIcon", canvas, new Vector3(1.2f, 4.15f, 0f), typeof(Image), typeof(Animator), typeof(DisableMe));
        Text txtCombo = Txt("TxtCombo", canvas, new Vector3(-1.7f, 4.15f, 0f), "", typeof(Animator), typeof(SetActiveFalse));
        // TxtCombo's Text starts disabled, so Show lists it only once it is enabled.
        txtCombo.enabled = false;
        Text chainText = Txt("ChainText", canvas, Vector3.zero, "", typeof(Animator), typeof(SetActiveFalse));
        GameObject comboMasterImg = UI("ComboMasterImg", canvas, new Vector3(-1.7f, 3.7f, 0f), typeof(Image), typeof(Animator));
        // The coin flip state of both animators carries CoinFlipDisable.
        coinIcon.GetComponent<Animator>().stateBehaviours.Add(new CoinFlipDisable());
        // These are what tap reaches through an Animator: "tap CoinFlipDisable.Name" finds the
        // first one and passes its Animator to any Animator parameter.
        comboMasterImg.GetComponent<Animator>().stateBehaviours.Add(new CoinFlipDisable());
        Text comboMasterText = Txt("ComboMasterText", canvas, new Vector3(-1.4f, 3.7f, 0f), "");
        Image glyphImage = UI("GlyphImage", canvas, new Vector3(-2f, 3.7f, 0f), typeof(Image)).GetComponent<Image>();

        // The WaveBar's four children are wired into WaveBarScript just below.
        GameObject waveBarGo = UI("WaveBar", canvas, new Vector3(0f, -4.2f, 0f), typeof(WaveBarScript));
        WaveBarScript waveBar = waveBarGo.GetComponent<WaveBarScript>();
        waveBar.innerBar = UI("InnerBar", waveBarGo.transform, Vector3.zero, typeof(Image)).GetComponent<Image>();
        waveBar.outerBarLeft = UI("OuterBarLeft", waveBarGo.transform, Vector3.zero, typeof(Image)).GetComponent<Image>();
        waveBar.outerBarRight = UI("OuterBarRight", waveBarGo.transform, Vector3.zero, typeof(Image)).GetComponent<Image>();
        waveBar.waveIndicatorText = Txt("WaveText", waveBarGo.transform, Vector3.zero, "");

        string[] controlNames = { "Left", "Right", "Dash" };
        GameObject[] controls = new GameObject[3];
        for (int k = 0; k < 3; k++)
        {
            // Left, Right and Dash sit at x -1.5, 0 and 1.5, y -3.5, all inactive.
            controls[k] = Btn("Btn" + controlNames[k], canvas, new Vector3(-1.5f + 1.5f * k, -3.5f, 0f), controlNames[k]);
            controls[k].SetActive(false);
        }
        Image indicatorHor = UI("IndicatorHor", canvas, Vector3.zero, typeof(Image)).GetComponent<Image>();
        Image indicatorVer = UI("IndicatorVer", canvas, Vector3.zero, typeof(Image)).GetComponent<Image>();
        GameObject tutorialShader = UI("TutorialShader", canvas, Vector3.zero, typeof(Image));
        tutorialShader.SetActive(false);

        // Tutorial window: child order matters (Images [0] root, [1] Accent; Texts title, body, button label, progress).
        GameObject tutorialWindow = UI("TutorialWindow", canvas, Vector3.zero, typeof(Image));
        // The cast works because UI puts a RectTransform on the object; the window is anchored at
        // the centre with a 4 by 1.5 size.
        RectTransform windowRect = (RectTransform)tutorialWindow.transform;
        windowRect.anchorMin = new Vector2(0.5f, 0.5f);
        windowRect.anchorMax = new Vector2(0.5f, 0.5f);
        windowRect.sizeDelta = new Vector2(4f, 1.5f);
        UI("Accent", tutorialWindow.transform, Vector3.zero, typeof(Image));
        // TitleText is also handed to ObstacleBehaviour as deneme.
        Text deneme = Txt("TitleText", tutorialWindow.transform, Vector3.zero, "");
        Txt("BodyText", tutorialWindow.transform, Vector3.zero, "");
        // Btn creates its label as a child of the button, which places that label between the body
        // and the progress text in the window's Text order.
        GameObject btnTutContinue = Btn("BtnTutContinue", tutorialWindow.transform, new Vector3(0f, -0.5f, 0f), "Touch here to continue");
        btnTutContinue.SetActive(false);
        Txt("ProgressText", tutorialWindow.transform, Vector3.zero, "");
        // The whole window and everything under it start hidden.
        tutorialWindow.SetActive(false);

        GameObject bigTutRibbon = UI("BigTutRibbon", canvas, new Vector3(0f, 2.5f, 0f), typeof(Image));
        Txt("RibbonTitle", bigTutRibbon.transform, Vector3.zero, "");
        Txt("RibbonProgress", bigTutRibbon.transform, Vector3.zero, "");
        bigTutRibbon.SetActive(false);

        Text rankText = Txt("RankPopup", canvas, new Vector3(0f, 1.5f, 0f), "", typeof(Animator), typeof(DisableRankAnim));
        // Both popups carry an Animator and DisableRankAnim and go to GUIManager as rankText and
        // titleText.
        Text titleText = Txt("TitlePopup", canvas, new Vector3(0f, 1f, 0f), "", typeof(Animator), typeof(DisableRankAnim));

        // Main menu (active): play, store, settings, spirits, sign-in and the reward-video button.
        GameObject mainMenu = UI("MainMenu", canvas, Vector3.zero);
        Btn("BtnPlay", mainMenu.transform, new Vector3(0f, 0f, 0f), "Play");
        Btn("BtnStore", mainMenu.transform, new Vector3(0f, -0.8f, 0f), "Store");
        Btn("BtnSettings", mainMenu.transform, new Vector3(0f, -1.6f, 0f), "Settings");
        Btn("BtnSpirits", mainMenu.transform, new Vector3(0f, -2.4f, 0f), "Spirits");
        // GetComponentInChildren finds the label that Btn made, so gpgButtonText is the "Sign in"
        // label.
        Text gpgButtonText = Btn("BtnGPG", mainMenu.transform, new Vector3(-1.5f, -3.2f, 0f), "Sign in").GetComponentInChildren<Text>();
        GameObject rewardVideoButton = Btn("RewardVideoButton", mainMenu.transform, new Vector3(1.5f, -3.2f, 0f), "Watch a video for coins");

        // Upgrade menu = store (inactive): upgrades, glyphs, coin packs, ads info.
        GameObject upgradeMenu = UI("UpgradeMenu", canvas, Vector3.zero, typeof(Image));
        // The buttons are named "BtnUpgrade" plus each entry, e.g. BtnUpgradeShamrock.
        string[] upgrades = { "MaxComboCount", "InvulCashDropAmount", "SlowMoDuration", "BonusDropChance", "ComboMaster", "Shamrock" };
        foreach (string u in upgrades)
            Btn("BtnUpgrade" + u, upgradeMenu.transform, Vector3.zero, "Upgrade " + u);
        // GlyphMenu lies under UpgradeMenu, so it is hidden whenever the store is.
        GameObject glyphMenu = UI("GlyphMenu", upgradeMenu.transform, Vector3.zero);
        GameObject[] glyphs = new GameObject[6];
        for (int g = 0; g < 6; g++)
        {
            // Panels step down 0.6 from y 2: 2, 1.4, 0.8, 0.2, -0.4 and -1.
            glyphs[g] = UI(GlyphPanels[g], glyphMenu.transform, new Vector3(0f, 2f - 0.6f * g, 0f), typeof(Image), typeof(Button));
            UI("Icon", glyphs[g].transform, Vector3.zero, typeof(Image));
            Txt("Name", glyphs[g].transform, Vector3.zero, "");
            Txt("Description", glyphs[g].transform, Vector3.zero, "");
            Txt("Status", glyphs[g].transform, Vector3.zero, "");
        }
        Text[] packs = new Text[4];
        for (int p = 0; p < 4; p++)
            packs[p] = Btn("BtnCoinsPack" + (p + 1), upgradeMenu.transform, Vector3.zero, "").GetComponentInChildren<Text>();
        Text txtDummy = Txt("TxtDummy", upgradeMenu.transform, Vector3.zero, "");
        Text adsInfoText = Txt("AdsInfoText", upgradeMenu.transform, Vector3.zero, "");
        upgradeMenu.SetActive(false);

        // Settings menu (inactive).
        GameObject settingsMenu = UI("SettingsMenu", canvas, Vector3.zero, typeof(Image));
        Btn("BtnSounds", settingsMenu.transform, Vector3.zero, "Sounds");
        Btn("BtnLanguage", settingsMenu.transform, Vector3.zero, "Language");
        Btn("BtnIndicators", settingsMenu.transform, Vector3.zero, "Indicators");
        Btn("BtnAchievements", settingsMenu.transform, Vector3.zero, "Achievements");
        Btn("BtnLeaderboards", settingsMenu.transform, Vector3.zero, "Leaderboards");
        settingsMenu.SetActive(false);

        // Spirit menu (inactive, a direct child of the Canvas): panels with Name, Skill, Status texts.
        GameObject spiritMenu = UI("SpiritMenu", canvas, Vector3.zero, typeof(Image));
        GameObject[] spirits = new GameObject[6];
        for (int s = 0; s < 6; s++)
        {
            // Spirit panels use the same 0.6 spacing as the glyph panels.
            spirits[s] = UI(SpiritPanels[s], spiritMenu.transform, new Vector3(0f, 2f - 0.6f * s, 0f), typeof(Image), typeof(Button));
            Txt("Name", spirits[s].transform, Vector3.zero, "");
            Txt("Skill", spirits[s].transform, Vector3.zero, "");
            Txt("Status", spirits[s].transform, Vector3.zero, "");
        }
        spiritMenu.SetActive(false);

        // ---- Managers ----
        GameObject gameManager = Make("GameManager", null, Vector3.zero, typeof(StartupSetup), typeof(NavigationButtons),
            typeof(GlyphManager), typeof(SpiritManager), typeof(GPGSSettings), typeof(GUIManager), typeof(AdManager), typeof(BuyManager));
        GameObject soundGo = Make("SoundManager", null, Vector3.zero, typeof(SoundManager));
        // The follower starts at y -4.2 with its player field set.
        GameObject follower = Make("PlayerFollower", null, new Vector3(0f, -4.2f, 0f), typeof(FollowPlayer));
        follower.GetComponent<FollowPlayer>().player = player;

        ObstacleBehaviour ob = player.GetComponent<ObstacleBehaviour>();
        NavigationButtons nav = gameManager.GetComponent<NavigationButtons>();
        ForwardObstacles fwd = obstacleForwarder.GetComponent<ForwardObstacles>();

        // StartupSetup
        StartupSetup ss = gameManager.GetComponent<StartupSetup>();
        ss.player = player;
        ss.playerNRoads = playerNRoads;
        ss.screen = screen;
        ss.cam = cam;
        ss.navButtonsScript = nav;
        ss.obstacleLines = lines;
        ss.roads = roads;
        ss.obstacle = null;
        ss.layerMaskForObstacleLines = 1 << LayerObstacleLine;
        // Starts as nine zeros, one per road; Show's lane is computed from these values.
        ss.obstacleXLocsG = new float[Roads];
        ss.startingPointOfObstacleLines = 0f;
        ss.wave = StartupSetup.Wave.One;
        ss.fifthWaveStage = 6;
        // Sizes InitializeColorTable writes; values are placeholders it (or the reset) overwrites.
        ss.colorCollectionRed = Table(8, 0.9f, 0.2f, 0.2f);
        ss.colorCollectionGreen = Table(11, 0.2f, 0.8f, 0.3f);
        ss.colorCollectionCream = Table(4, 0.9f, 0.9f, 0.8f);
        ss.colorCollectionBlue = Table(8, 0.2f, 0.5f, 0.9f);
        ss.colorCollectionDarkTonesNPurple = Table(9, 0.4f, 0.2f, 0.5f);
        ss.colorCollectionOrangish = Table(5, 1f, 0.6f, 0.1f);
        ss.colorCollectionPeach = Table(3, 0.9f, 0.55f, 0.4f);
        ss.colorCollectionBadDayDoomsayer = Table(3, 0.4f, 0.2f, 0.2f);
        ss.colorCollectionPinkyPink = Table(6, 1f, 0.4f, 0.7f);
        // Black shades step 0.03: v is 0.08 at k 0 and 0.35 at k 9.
        ss.colorCollectionBlack = new Color[10];
        for (int k = 0; k < 10; k++)
        {
            float v = 0.08f + 0.03f * k;
            ss.colorCollectionBlack[k] = new Color(v, v, v, 1f);
        }

        // NavigationButtons
        nav.player = player;
        nav.screen = screen;
        nav.obsBehScript = ob;

        // ObstacleBehaviour
        ob.obstacleSelections = selections;
        ob.roads = roadTransforms;
        ob.txtCombo = txtCombo;
        ob.comboTextAnim = txtCombo.GetComponent<Animator>();
        ob.chainText = chainText;
        ob.comboMasterText = comboMasterText;
        ob.comboMasterImg = comboMasterImg.GetComponent<Image>();
        ob.comboMasterAnimator = comboMasterImg.GetComponent<Animator>();
        ob.glyphImage = glyphImage;
        ob.coinIconAnimator = coinIcon.GetComponent<Animator>();
        ob.navButtonsScript = nav;
        // The masks are 512, 256 and 1024, matching the layers given to obstacles, line roots and
        // death-wall columns.
        ob.layerMaskForObstacles = 1 << LayerObstacle;
        ob.layerMaskForObstacleLines = 1 << LayerObstacleLine;
        ob.layerMaskForDeathWall = 1 << LayerDeathWall;
        ob.selectionSpr = playerSelection.GetComponent<SpriteRenderer>();
        ob.selectionAnim = playerSelection.GetComponent<Animator>();
        ob.bonuses = bonuses;
        ob.deathWallIndicators = dwIndicators;
        ob.forwardObstScript = fwd;
        ob.syncBgWithScreen = bgBlocks.GetComponent<EqualizeWithScreen>();
        ob.deathEffect = deathEffect;
        ob.comboEffect = comboEffect;
        ob.slowTimeEffect = slowTimeBar.GetComponent<SpriteRenderer>();
        ob.bonusPointsGameObject = bonusPoints;
        ob.dwPlayerEffect = dwPlayerEffect;
        ob.shamrockIndicator = shamrock;
        ob.waveBar = waveBar;
        ob.deneme = deneme;
        ob.tutorialIndicator = tutorialIndicator;
        ob.tutorialWindow = tutorialWindow;
        ob.bigTutRibbon = bigTutRibbon;
        ob.btnTutContinue = btnTutContinue.GetComponent<Button>();
        ob.tutorialShader = tutorialShader.GetComponent<Image>();
        ob.controls = controls;
        ob.screen = screen;
        ob.curBgColor = bgColor;
        // A dark red kept next to curBgColor.
        ob.deathBgColor = new Color(0.35f, 0.05f, 0.05f, 1f);

        // ForwardObstacles
        fwd.diamonds = diamonds;
        fwd.obsScript = ob;

        // SpiritManager
        SpiritManager sm = gameManager.GetComponent<SpiritManager>();
        sm.pt = spiritParticles;
        sm.neon = spirits[0]; sm.neonTail = spirits[1]; sm.fiend = spirits[2];
        sm.fiendTail = spirits[3]; sm.phoenix = spirits[4]; sm.phoenixTail = spirits[5];
        // Empty Sprite and Texture objects, so these fields are not null.
        sm.neonSpr = new Sprite(); sm.fiendSpr = new Sprite(); sm.phoenixSpr = new Sprite();
        sm.texNeonTail = new Texture(); sm.texFiendTail = new Texture(); sm.texPhoenixTail = new Texture();
        sm.spiritSpr = spiritSprite.GetComponent<SpriteRenderer>();
        sm.tail = tail;
        sm.neonTailBtnImage = spirits[1].GetComponent<Image>();
        // Four opaque colours: cyan, magenta, yellow and a light green.
        sm.customNeonColors = new[] { new Color(0f, 1f, 1f, 1f), new Color(1f, 0f, 1f, 1f), new Color(1f, 1f, 0f, 1f), new Color(0.3f, 1f, 0.3f, 1f) };

        // GlyphManager
        GlyphManager gm = gameManager.GetComponent<GlyphManager>();
        gm.lucky = glyphs[0]; gm.flamboyant = glyphs[1]; gm.bountyHunter = glyphs[2];
        gm.comboFiend = glyphs[3]; gm.chronos = glyphs[4]; gm.fortuna = glyphs[5];
        gm.luckySpr = new Sprite(); gm.flamboyantSpr = new Sprite(); gm.bountyHunterSpr = new Sprite();
        gm.comboFiendSpr = new Sprite(); gm.chronosSpr = new Sprite(); gm.fortunaSpr = new Sprite();
        // No glyph is active at start.
        gm.activeGlyph = GlyphManager.Glyph.None;

        // SoundManager: 18 AudioSources, one per public field, in declaration order.
        SoundManager snd = soundGo.GetComponent<SoundManager>();
        snd.audCLP = new AudioClip();
        foreach (string f in SoundNames)
        {
            // Sources are added in SoundNames order, so the k-th AudioSource on SoundManager is
            // the k-th name's field.
            AudioSource src = soundGo.AddComponent<AudioSource>();
            typeof(SoundManager).GetField(f).SetValue(snd, src);
        }

        // GUIManager, AdManager, BuyManager
        GUIManager gui = gameManager.GetComponent<GUIManager>();
        gui.scoreText = scoreText;
        gui.currencyText = currencyText;
        gui.IndicatorHor = indicatorHor;
        gui.IndicatorVer = indicatorVer;
        gui.mainMenu = mainMenu;
        gui.upgradeMenu = upgradeMenu;
        gui.settingsMenu = settingsMenu;
        gui.spiritMenu = spiritMenu;
        gui.rankText = rankText;
        gui.titleText = titleText;
        gui.adsInfoText = adsInfoText;
        gui.gpgButtonText = gpgButtonText;
        gameManager.GetComponent<AdManager>().rewardVideoButton = rewardVideoButton;
        BuyManager buy = gameManager.GetComponent<BuyManager>();
        buy.txtPack1 = packs[0]; buy.txtPack2 = packs[1]; buy.txtPack3 = packs[2]; buy.txtPack4 = packs[3];
        buy.txtDummy = txtDummy;
    }

    // Creates a GameObject under parent at a local position, with the given components.
    static GameObject Make(string name, Transform parent, Vector3 localPos, params Type[] components)
    {
        // The constructor adds the components; SetParent with false keeps local values, and
        // localPosition then places the object relative to its parent, or in the world when parent
        // is null.
        GameObject go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = localPos;
        return go;
    }

    // A UI object: RectTransform plus the given components.
    static GameObject UI(string name, Transform parent, Vector3 localPos, params Type[] components)
    {
        // RectTransform goes first, so the object gets it before the other UI components; the cast
        // of TutorialWindow's transform depends on this.
        Type[] all = new Type[components.Length + 1];
        all[0] = typeof(RectTransform);
        components.CopyTo(all, 1);
        return Make(name, parent, localPos, all);
    }

    static Text Txt(string name, Transform parent, Vector3 localPos, string text, params Type[] extra)
    {
        // Text is placed first, then any extras; every text starts white.
        Type[] all = new Type[extra.Length + 1];
        all[0] = typeof(Text);
        extra.CopyTo(all, 1);
        Text t = UI(name, parent, localPos, all).GetComponent<Text>();
        t.text = text;
        t.color = Color.white;
        return t;
    }

    // A button: Image + Button with a child label Text.
    static GameObject Btn(string name, Transform parent, Vector3 localPos, string label)
    {
        // The label is named after the button plus "Text", e.g. BtnPlayText, and is the only Text
        // under the button, which the GetComponentInChildren<Text> calls in Build depend on.
        GameObject go = UI(name, parent, localPos, typeof(Image), typeof(Button));
        Txt(name + "Text", go.transform, Vector3.zero, label);
        return go;
    }

    static BoxCollider2D Box(GameObject go, float w, float h)
    {
        // Needs a BoxCollider2D already on the object; every box made here is a trigger.
        BoxCollider2D box = go.GetComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = true;
        return box;
    }

    // Names the clips an Animation holds (the stand-in keeps one state per clip name).
    static void Clips(GameObject go, params string[] clipNames)
    {
        Animation anim = go.GetComponent<Animation>();
        // Speed 1 plays each named clip at normal rate.
        foreach (string n in clipNames) anim[n].speed = 1f;
    }

    // A colour table of n distinct opaque shades around (r,g,b).
    static Color[] Table(int n, float r, float g, float b)
    {
        Color[] table = new Color[n];
        for (int k = 0; k < n; k++)
        {
            // f runs from 0.6 to 1 across the table: n 3 gives 0.6, 0.8 and 1. Max(1, n - 1) keeps
            // n 1 from dividing by zero, giving f 0.6.
            float f = 0.6f + 0.4f * k / Math.Max(1, n - 1);
            table[k] = new Color(r * f, g * f, b * f, 1f);
        }
        return table;
    }
}
