// One short test a job of shared/JOBS.md, through the scene the example builds.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// Every fact calls Start before any other step. The unqualified helpers it uses, such as Start,
/// PassNext, Setup, Player and Find, come from TestGame through the using static directive.
/// </summary>
public class JobTests
{
    [Fact]
    public void Job01_MenuAttractModeSteersItselfAndRecyclesLines()
    {
        // The saves callback seeds currency with 4321, which the menu's currency text must show
        // unchanged at the end.
        Start(saves: () => PlayerPrefs.SetInt("currency", 4321));
        // The top line's height is taken before the wait, and a top more than 10 units higher
        // after it is what the test takes as lines being recycled in the menu.
        float topBefore = Setup.obstacleLines.Max(l => l.transform.position.y);
        Do("wait 10");
        Assert.True(Setup.IsInMenu());
        Assert.True(Setup.obstacleLines.Max(l => l.transform.position.y) > topBefore + 10f);
        // The menu player wears a colour of the black table and is steered to it.
        Assert.Contains(PlayerColor, Setup.colorCollectionBlack);
        Assert.Equal("4321", Gui.currencyText.text);
        // Steering in the menu must leave the score at 0.
        Assert.Equal(0, Setup.score);
    }

    [Fact]
    public void Job02_PlayStartsARunWithAColourOfTheNextLine()
    {
        Start();
        Do("wait 3", "tap GUIManager.ButtonPlay", "wait 0.1");
        Assert.True(Setup.IsPlaying());
        Assert.False(Setup.tutorialEnabled);
        Assert.True(Find("BtnLeft").activeSelf);
        // Only the first (int)Setup.wave colours of the next line are taken as the ones the player
        // may start with, so the wave's numeric value serves as that count.
        Color[] next = LineColors(NextLine()).Take((int)Setup.wave).ToArray();
        Assert.Contains(PlayerColor, next);
        // The run colour must also differ from every colour of the black table, which the menu
        // player wears as Job01 checks.
        Assert.DoesNotContain(PlayerColor, Setup.colorCollectionBlack);
    }

    [Fact]
    public void Job03_LaneChangesAreCappedByTheWaveAndOneDashIsArmedPerObstacle()
    {
        Start();
        Do("wait 1", "tap GUIManager.ButtonPlay", "wait 0.1");
        SteerTo(0);
        // A left tap in lane 0 must leave the lane at 0, so the lower end holds.
        Do("tap NavigationButtons.LeftButton");
        Assert.Equal(0, Lane);
        // Six right taps from lane 0 would reach 6, but the lane stops at 4, so the last two taps
        // change nothing.
        for (int i = 0; i < 6; i++)
        {
            Do("tap NavigationButtons.RightButton");
        }
        // Wave One has five lanes, 0 to 4.
        Assert.Equal(4, Lane);
        Do("wait 0.6");
        // The player's x must match lane 4's entry in obstacleXLocsG once both are rounded to one
        // decimal place.
        Assert.Equal(Setup.obstacleXLocsG[4], Setup.player.transform.position.x, 1);
        Do("tap NavigationButtons.Dash");
        // Right after the tap the dash is under way but no longer armed.
        Assert.True(Setup.navButtonsScript.isDashing);
        Assert.False(Setup.navButtonsScript.IsDashActive());
        PassNext();
        PassNext();
        // Passing re-arms the dash, from the first run on.
        Assert.True(Setup.navButtonsScript.IsDashActive());
    }

    [Fact]
    public void Job04_PassingScoresSpeedsUpAndChangesTheWave()
    {
        Start();
        Do("wait 1", "tap GUIManager.ButtonPlay", "wait 0.1");
        Color before = PlayerColor;
        // One plain pass must give 10 points, leave countToNextWave at 14 and raise the wave speed
        // above 2.5.
        PassNext();
        Assert.Equal(10, Setup.score);
        Assert.Equal(14, Setup.countToNextWave);
        Assert.True(Setup.curWaveSpeed > 2.5f);
        PassNext(dash: true);
        // A dash pass raises the combo to 1 and pays coins.
        Assert.Equal(21, Setup.score);
        // Going from 10 to 21 means the dash pass was worth 11. The coins it pays are checked as
        // the range 9 to 11, not as one value.
        Assert.InRange(Setup.currency, 9, 11);
        Do("step");
        Assert.Equal("Wave 1/5", Find("WaveText").GetComponent<Text>().text);
        // Passes repeat, at most 20, until the wave leaves One. Host.Show() supplies the
        // assertion's failure message if the player dies on the way.
        for (int i = 0; i < 20 && Setup.wave == StartupSetup.Wave.One; i++)
        {
            PassNext();
            Assert.False(Player.isDead, Host.Show());
        }
        Assert.True(Setup.wave == StartupSetup.Wave.Two, Host.Show());
        Do("wait 1");
        Assert.Equal("Wave 2/5", Find("WaveText").GetComponent<Text>().text);
        // After the wave change the camera's orthographic size must exceed 4.6 and the screen must
        // have moved right past x = 0.1. The line spacing must then be 3.5 × 1.25 = 4.375,
        // compared to three decimals.
        Assert.True(Setup.cam.orthographicSize > 4.6f);
        Assert.True(Setup.screen.position.x > 0.1f);
        // The spacing was set for the wave three passes before its end.
        Assert.Equal(3.5f * 1.25f, Setup.GetObstacleLineDistance(), 3);
    }

    [Fact]
    public void Job05_DyingSavesAndReturnsToTheResetMenu()
    {
        Start(saves: () => PlayerPrefs.SetInt("hScore", 15));
        Do("wait 1", "tap GUIManager.ButtonPlay", "wait 0.1");
        PassNext(dash: true);
        PassNext();
        int coins = Setup.currency;
        PassNext(wrongColour: true);
        Assert.True(Player.isDead);
        // The seeded high score of 15 is below this run's 11 for the dash pass plus 10 for the
        // plain one, so hScore must be saved as 21.
        Assert.Equal(21, PlayerPrefs.GetInt("hScore"));
        // The currency saved at death must equal the balance read before the fatal pass.
        Assert.Equal(coins, PlayerPrefs.GetInt("currency"));
        Do("wait 1.5");
        Assert.True(Setup.IsInMenu());
        Assert.False(Player.isDead);
        Assert.Equal(0, Setup.score);
        Assert.Equal(StartupSetup.Wave.One, Setup.wave);
        // The player is back at local y −2.7, compared to two decimals.
        Assert.Equal(-2.7f, Setup.player.transform.localPosition.y, 2);
        Assert.True(Find("MainMenu").activeSelf);
        // The menu goes on with lines in view, not far above the player.
        Assert.InRange(NextLine().transform.position.y - Setup.player.transform.position.y, 0f, 6f);
    }

    [Fact]
    public void Job05_EscapeInARunDies()
    {
        Start();
        Do("wait 1", "tap GUIManager.ButtonPlay", "wait 0.1", "key escape");
        Assert.True(Player.isDead);
        Do("wait 2");
        Assert.True(Setup.IsInMenu());
    }

    [Fact]
    public void Job06_RecycledLinesGetDebuffsPastWaveOne()
    {
        Start(seed: 3);
        Do("wait 1", "tap GUIManager.ButtonPlay", "wait 0.1");
        // Wave One is played out first, since the test name expects debuffs only past it.
        for (int i = 0; i < 20 && Setup.wave == StartupSetup.Wave.One; i++)
        {
            PassNext();
        }
        bool deathWall = false, dareDevil = false;
        // Up to 12 more lines are checked, stopping early on a death. The final asserts then need
        // both debuff kinds seen with the player still alive.
        for (int i = 0; i < 12 && !Player.isDead; i++)
        {
            DebuffControl debuffs = NextLine().GetComponent<DebuffControl>();
            if (debuffs.deathWall)
            {
                deathWall = true;
                // Its diamond stands on the line.
                Assert.Equal(NextLine().transform.position, debuffs.deathWalls.transform.position);
                Assert.True(debuffs.deathWalls.activeSelf);
            }
            dareDevil |= debuffs.dareDevil;
            PassNext();
        }
        Assert.False(Player.isDead);
        Assert.True(deathWall && dareDevil);
    }

    [Fact]
    public void Job07_InvulnerabilityLastsFiveObstaclesAndSlowMotionDrains()
    {
        Start();
        Do("wait 1", "tap GUIManager.ButtonPlay", "wait 0.1");
        PassNext(dash: true);
        // The invulnerability bonus is placed half a unit above the player so that it is taken
        // during the short wait.
        Find("bns_invulnerability").transform.position = Setup.player.transform.position + new Vector3(0f, 0.5f, 0f);
        Do("wait 0.1");
        Assert.True(Player.isInvulActive);
        // Once taken, the bonus is parked at exactly (50, 0, 0), again compared through the exact
        // Equals.
        Assert.Equal(new Vector3(50f, 0f, 0f), Find("bns_invulnerability").transform.position);
        // Invulnerability is checked active before each of five passes and off after the fifth.
        for (int i = 0; i < 5; i++)
        {
            Assert.True(Player.isInvulActive);
            PassNext();
            // Coins rain after the first invulnerable pass.
            Assert.True(i > 0 || Engine.Objects.Any(o => o.name == "coin" && o.GetComponent<BonusPoints>().enabled));
            // Every obstacle is lerped toward one colour while invulnerable.
            Color[] line = LineColors(NextLine());
            // For each obstacle, the summed red and green distance to the first colour must stay
            // under 0.02. The "or" lets the last pass through, when invulnerability has already
            // ended.
            Assert.All(line, c => Assert.True(Mathf.Abs(c.g - line[0].g) + Mathf.Abs(c.r - line[0].r) < 0.02f || !Player.isInvulActive));
        }
        Assert.False(Player.isInvulActive);
        // The combo was kept, and coins rained on the first two obstacles.
        Assert.Contains("x1", Find("TxtCombo").GetComponent<Text>().text);
        // With invulnerability over, the player's colour must again be one of the line's first
        // (int)wave colours.
        Assert.Contains(PlayerColor, LineColors(NextLine()).Take((int)Setup.wave));

        GameObject coin = Engine.Objects.Last(o => o.name == "coin");
        // The last coin made is forced visible and put on the player, so its pickup can be checked
        // apart from the rain.
        coin.GetComponent<SpriteRenderer>().enabled = true;
        coin.transform.position = Setup.player.transform.position;
        int coins = Setup.currency;
        Do("wait 0.05");
        // A pickup pays between 9 and 11, and the coin's renderer is turned off.
        Assert.InRange(Setup.currency - coins, 9, 11);
        Assert.False(coin.GetComponent<SpriteRenderer>().enabled);

        Find("bns_timeslow").transform.position = Setup.player.transform.position + new Vector3(0f, 0.5f, 0f);
        Do("wait 0.1");
        // This is an exact float comparison, so slow motion must set timeScale to exactly 0.5.
        Assert.Equal(0.5f, Time.timeScale);
        Assert.True(Find("SlowTimeBar").activeSelf);
        // A dash in slow motion maxes the combo out.
        PassNext(dash: true);
        Assert.Equal("x10", Find("TxtCombo").GetComponent<Text>().text);
        // The slow-time bar's x scale must already be under 1.2 after one pass.
        Assert.True(Find("SlowTimeBar").transform.localScale.x < 1.2f);
        // At most four more passes are made, stopping as soon as timeScale is back to 1.
        for (int i = 0; i < 4 && Time.timeScale < 1f; i++)
        {
            PassNext();
        }
        Assert.False(Player.isDead);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Find("SlowTimeBar").activeSelf);
    }

    [Fact]
    public void Job08_RanksAndTitlesShowOnceAndTheBestRankIsSaved()
    {
        Start();
        Do("wait 1", "tap GUIManager.ButtonPlay", "wait 0.1");
        // The score is set just before each pass: 250 must give Rank 1, 400 Title 1 and 1650 Rank
        // 4.
        Setup.score = 250;
        PassNext();
        Assert.Equal("Rank 1", Find("RankPopup").GetComponent<Text>().text);
        Assert.True(Find("RankPopup").GetComponent<Animator>().GetBool("isActivated"));
        Assert.Equal(1, PlayerPrefs.GetInt("hRank"));
        // RankIndex is zero-based, so Rank 1 reads as 0.
        Assert.Equal(0, Gui.RankIndex());
        Setup.score = 400;
        // The rank animation flag is cleared first, so a true flag after the next pass would mean
        // Rank 1 was shown again.
        Do("tap DisableRankAnim.DisableRankAnimation");
        PassNext();
        Assert.Equal("Title 1", Find("TitlePopup").GetComponent<Text>().text);
        // Rank 1 is not shown again in the same run.
        Assert.False(Find("RankPopup").GetComponent<Animator>().GetBool("isActivated"));
        Setup.score = 1650;
        PassNext();
        Assert.Equal("Rank 4", Find("RankPopup").GetComponent<Text>().text);
        // Rank 4 replaces the saved best of 1.
        Assert.Equal(4, PlayerPrefs.GetInt("hRank"));
    }

    [Fact]
    public void Job09_TheTutorialShowsItsStepsRewindsAFailureAndPaysOnce()
    {
        // The tutorial starts unplayed with 100 coins saved, so what the tutorial pays can be read
        // as the difference at the end.
        Start(tutorialPlayed: false, saves: () => PlayerPrefs.SetInt("currency", 100));
        Do("tap GUIManager.ButtonPlay", "wait 0.1");
        Text body = Find("BodyText").GetComponent<Text>();
        Assert.True(Setup.tutorialEnabled);
        Assert.Equal("This is your character.", body.text);
        Assert.Equal(0f, Setup.curWaveSpeed);
        Do("wait 0.6", "tap ObstacleBehaviour.ContinueTutorial");
        Assert.Equal("And these are the obstacles.", body.text);
        Assert.True(GameObject.FindGameObjectsWithTag("tutorialIndicator").Length > 1);
        // Escape continues too, once the continue button is shown.
        Do("wait 0.6", "key escape");
        Assert.Equal("3/3", Find("ProgressText").GetComponent<Text>().text);
        Assert.Single(GameObject.FindGameObjectsWithTag("tutorialIndicator"));

        // At most 600 calls, each with 1/60, are made until the status reads controls_practice.
        for (int i = 0; i < 600 && Player.curTutStatus != "controls_practice"; i++)
        {
            PlayTutorial(1f / 60);
        }
        Do("wait 0.6", "tap ObstacleBehaviour.ContinueTutorial");
        GameObject failed = NextLine();
        Transform block = Find("BgBlock1").transform;
        // Here is a worked case. If the screen scrolled 3 before the failure, its change is 3 − 5
        // = −2 and the block's is 1.5 − 5 = −3.5, so −3.5 − (−2 / 2) = −2.5 for any scroll amount.
        float blockY = block.position.y, screenY = Setup.screen.position.y;
        PassNext(wrongColour: true);
        // The failure moved the player back in front of the same line.
        Assert.False(Player.isDead);
        Assert.Same(failed, NextLine());
        // The background scrolls at half the screen's speed, and the failure moved both back 5 units.
        Assert.Equal(-2.5f, block.position.y - blockY - (Setup.screen.position.y - screenY) / 2, 1);

        PlayTutorial(240);
        Assert.False(Setup.tutorialEnabled);
        // Starting from the saved 100, the finished tutorial pays 500, for 600 in all.
        Assert.Equal(600, Setup.currency);
        Assert.Equal(1, PlayerPrefs.GetInt("isTutorialPlayedFirstTime"));
        Do("wait 2");
        Assert.True(Setup.IsInMenu());
        Restart();
        // With isTutorialPlayedFirstTime saved as 1, the restarted game must not enable the
        // tutorial again.
        Assert.False(Setup.tutorialEnabled);
    }

    [Fact]
    public void Job10_UpgradesChangeAtOnceAndComeBackAfterARestart()
    {
        Start();
        // Each upgrade is tapped once. maxComboCount goes from its default of 10, which Job17
        // reads, to 11.
        Do("tap ObstacleBehaviour.UpgradeMaxComboCount", "tap ObstacleBehaviour.UpgradeSlowMoDuration",
            "tap ObstacleBehaviour.UpgradeComboMaster", "tap ObstacleBehaviour.UpgradeShamrock",
            "tap ObstacleBehaviour.UpgradeBonusDropChance", "tap ObstacleBehaviour.UpgradeInvulCashDropAmount");
        Assert.Equal(11, Field<int>(Player, "maxComboCount"));
        Assert.True(Find("ComboMasterImg").GetComponent<Image>().enabled);
        // The same fields are read after a restart, so each value must come back from the saves.
        Restart();
        Assert.Equal(11, Field<int>(Player, "maxComboCount"));
        Assert.Equal(4f, Field<float>(Player, "slowMoDuration"));
        Assert.Equal(47, Field<int>(Player, "maxComboMaster"));
        Assert.Equal(1.5f, Field<float>(Player, "shamrockRedemption"));
        Assert.Equal(11, Field<int>(Player, "bonusDropChance"));
        Assert.Equal(11, Field<int>(Player, "invulCashDropAmount"));
        Assert.True(Find("ComboMasterImg").GetComponent<Image>().enabled);
    }

    [Fact]
    public void Job11_AGlyphIsBoughtThenEquippedAndShownInARun()
    {
        Start(saves: () => PlayerPrefs.SetInt("currency", 9500));
        Do("tap GUIManager.ButtonUpgrade");
        Text[] lucky = Find("Lucky").GetComponentsInChildren<Text>();
        // lucky[0] holds the price and lucky[2] the status. The status moves from LOCKED to
        // INACTIVE on purchase and to ACTIVE when tapped again.
        Assert.Contains("<color=#20FF7EFF>(9000)", lucky[0].text);
        Assert.Equal("LOCKED", lucky[2].text);
        Do("tap GlyphManager.ButtonLucky");
        // Lucky's 9000 is paid from 9500, leaving 500.
        Assert.Equal(500, Setup.currency);
        Assert.Equal("INACTIVE", lucky[2].text);
        Assert.Equal(1, PlayerPrefs.GetInt("isLuckyUnlocked"));
        Do("tap GlyphManager.ButtonFlamboyant");
        // With only 500 left, Flamboyant's 9000 cannot be paid, so the unavailable sound plays
        // once and its price carries the other colour tag.
        Assert.Equal(1, SoundManager.Instance.unavailableSomething.playCount);
        Assert.Contains("<color=#FF2024FF>(9000)", Find("Flamboyant").GetComponentsInChildren<Text>()[0].text);
        Do("tap GlyphManager.ButtonLucky");
        Assert.Equal("ACTIVE", lucky[2].text);
        Assert.Equal((int)GlyphManager.Glyph.Lucky, PlayerPrefs.GetInt("activeGlyph"));
        Do("tap GUIManager.ButtonUpgradeBack", "tap GUIManager.ButtonPlay", "wait 0.1");
        Image glyphImage = Find("GlyphImage").GetComponent<Image>();
        // Alpha 1 and the Lucky sprite show the equipped glyph in the run.
        Assert.Equal(1f, glyphImage.color.a);
        Assert.Same(GlyphManager.Instance.luckySpr, glyphImage.sprite);
    }

    [Fact]
    public void Job12_ASpiritIsBoughtEquippedAndReappliedAtStart()
    {
        Start(saves: () => PlayerPrefs.SetInt("currency", 9000));
        Do("tap SpiritMenu.SetActive true", "tap SpiritManager.ButtonFiend");
        Assert.Equal("LOCKED", Find("Fiend").GetComponentsInChildren<Text>()[2].text);
        Do("tap SpiritManager.ButtonNeon");
        // Neon's first tap buys it: 1000 left from 9000 means a price of 8000. The second tap
        // equips it.
        Assert.Equal(1000, Setup.currency);
        Do("tap SpiritManager.ButtonNeon");
        SpiritManager spirits = SpiritManager.Instance;
        Assert.Equal(SpiritManager.Spirit.Neon, spirits.activeSpirit);
        Assert.Same(spirits.neonSpr, spirits.spiritSpr.sprite);
        Assert.Equal("ACTIVE", Find("SpiritNeon").GetComponentsInChildren<Text>()[2].text);
        Restart();
        Assert.Equal(SpiritManager.Spirit.Neon, SpiritManager.Instance.activeSpirit);
        Assert.Same(SpiritManager.Instance.neonSpr, SpiritManager.Instance.spiritSpr.sprite);
        // After the restart Neon and its sprite must come back from the saves, with the spirit
        // menu closed again.
        Assert.False(Find("SpiritMenu").activeSelf);
    }

    [Fact]
    public void Job13_CoinPacksShowPricesAndAnUnpaidPurchaseGivesNothing()
    {
        Start();
        Do("tap GUIManager.ButtonUpgrade");
        Assert.Equal("0.99USD", Find("BtnCoinsPack1Text").GetComponent<Text>().text);
        Assert.Equal("5.99USD", Find("BtnCoinsPack4Text").GetComponent<Text>().text);
        // An unpaid answer is reported in the text ConsoleOf returns and changes neither the
        // currency nor showAds.
        Assert.Contains("Store: the market answered the purchase of coinpack0 unpaid", ConsoleOf(() => Do("tap BuyManager.ButtonCoinsPack1")));
        Assert.Equal(0, Setup.currency);
        Assert.True(AdManager.Instance.showAds);
        Soomla.Store.SoomlaStore.MarketAnswersPaid = true;
        Do("tap BuyManager.ButtonCoinsPack1");
        // A paid pack gives 50000 coins, saves them and turns ads off.
        Assert.Equal(50000, Setup.currency);
        Assert.Equal(50000, PlayerPrefs.GetInt("currency"));
        Assert.False(AdManager.Instance.showAds);
        Assert.Equal("Ads are removed.", Find("AdsInfoText").GetComponent<Text>().text);
        // The scene loaded again pays a pack once.
        Restart();
        Soomla.Store.SoomlaStore.MarketAnswersPaid = true;
        Do("tap BuyManager.ButtonCoinsPack1");
        // The 50000 saved before the restart plus one more pack give 100000; a pack paid twice
        // would give 150000.
        Assert.Equal(100000, Setup.currency);
    }

    [Fact]
    public void Job14_DeathsRequestAdsAndEveryThirdShownAdBringsTheReward()
    {
        Start();
        // The non-public static adsShownCount is reset to 0 by reflection so that the count of
        // shown ads starts from a known value.
        typeof(AdManager).GetField("adsShownCount", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, 0f);
        string shown = "";
        // These are nine deaths. At one shown per three requests, 9 ÷ 3 = 3 ads must appear in the
        // collected text.
        for (int i = 0; i < 9; i++)
        {
            shown += ConsoleOf(() => Do("tap GUIManager.ButtonPlay", "wait 0.1", "key escape", "wait 2"));
        }
        // Early deaths in wave One skip two requests and show the third.
        Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(shown, "Ads: (interstitial|video) shown").Count);
        GameObject reward = Find("RewardVideoButton");
        Assert.True(reward.activeSelf);
        int coins = Setup.currency;
        Do("tap AdManager.RequestRewardVideo");
        // The reward adds exactly Appodeal.RewardAmount and hides the button.
        Assert.Equal(coins + AppodealAds.Unity.Api.Appodeal.RewardAmount, Setup.currency);
        Assert.False(reward.activeSelf);
    }

    [Fact]
    public void Job15_SignInAchievementsAndLeaderboard()
    {
        Start();
        // Sign-in is already done at start, as the button text shows.
        Assert.Equal("Signed in", Find("BtnGPGText").GetComponent<Text>().text);
        Do("tap GUIManager.ButtonPlay", "wait 0.1");
        PassNext();
        // The score set to 5000 before the fatal pass is the value the high-score board must show.
        Setup.score = 5000;
        PassNext(wrongColour: true);
        Do("wait 2");
        string shown = ConsoleOf(() => Do("tap GPGSSettings.ShowLeaderboards", "tap GPGSSettings.ShowAchievements"));
        Assert.Contains("Leaderboard LEADERBOARD_ID_HIGH_SCORE: 5000", shown);
        // Only the format of the step count is checked, with any digits.
        Assert.Matches("ACHIEVEMENT_ID_YOU_SHALL_NOT_PASS [0-9]+ steps", shown);
        Do("tap GPGSSettings.SignOut", "tap GUIManager.ButtonPlay", "wait 0.1");
        // Dying at the first obstacle unlocks an achievement; signed out, it is queued.
        PassNext(wrongColour: true);
        // The queue holds the achievement id followed by a colon. Signing in empties it and
        // reports the achievement at 100%.
        Assert.Equal(Achievements.brickInTheWall + ":", PlayerPrefs.GetString("updateFailedAchievements"));
        Do("tap GPGSSettings.Authenticate");
        Assert.Equal("", PlayerPrefs.GetString("updateFailedAchievements"));
        Assert.Contains(Achievements.brickInTheWall + " 100%", ConsoleOf(() => Do("tap GPGSSettings.ShowAchievements")));
    }

    [Fact]
    public void Job16_SettingsToggleAreSavedAndEscapeClosesMenusThenQuits()
    {
        Start();
        AudioSource click = SoundManager.Instance.menuClick;
        Do("tap GUIManager.ButtonSettings");
        // The settings tap clicks once while sound is still on.
        Assert.Equal(1, click.playCount);
        Do("tap GUIManager.ButtonSounds", "tap GUIManager.ButtonLanguage", "tap GUIManager.ButtonIndicators");
        // One tap each turns sounds off (0), sets the language to Tr and turns indicators on (1).
        Assert.Equal(0, PlayerPrefs.GetInt("isSoundsEnabled"));
        Assert.Equal((int)GUIManager.Lang.Tr, PlayerPrefs.GetInt("currentLang"));
        Assert.Equal(1, PlayerPrefs.GetInt("isIndicatorsEnabled"));
        Assert.True(Gui.IndicatorHor.enabled);
        // The sign-in text switches to the Turkish string right after the language tap, and the
        // wave label after one step.
        Assert.Equal("Giriş yapıldı", Find("BtnGPGText").GetComponent<Text>().text);
        Do("step");
        Assert.Equal("Aşama 1/5", Find("WaveText").GetComponent<Text>().text);
        Do("tap GUIManager.ButtonUpgrade");
        // Escape held over two frames closes one menu.
        Engine.HoldKey("escape", 2);
        // With escape held over two steps only the upgrade menu closes, and the settings menu
        // waits for a fresh escape.
        Do("step 2");
        Assert.False(Gui.isUpgradeMenuOn);
        Assert.True(Gui.isSettingsMenuOn);
        Do("key escape");
        Assert.False(Find("SettingsMenu").activeSelf);
        // Sound is off: no click was played since.
        Assert.Equal(1, click.playCount);
        Assert.False(Application.isQuitRequested);
        Assert.False(Host.Execute("key escape", Output));
        Restart();
        // The restarted game must read back sound off, Turkish and indicators on from the saves.
        Assert.False(Gui.isSoundsEnabled);
        Assert.Equal(GUIManager.Lang.Tr, Gui.currentLang);
        Assert.True(Gui.IndicatorVer.enabled);
    }

    [Fact]
    public void Job17_SavesComeBackAndDefaultsAreWrittenOnFirstRead()
    {
        Start(saves: () =>
        {
            PlayerPrefs.SetInt("currency", 777);
            PlayerPrefs.SetInt("hScore", 300);
            PlayerPrefs.SetInt("activeGlyph", (int)GlyphManager.Glyph.Chronos);
        });
        // The three saved values must come back in Setup and GlyphManager.
        Assert.Equal(777, Setup.currency);
        Assert.Equal(300, Setup.hScore);
        Assert.Equal(GlyphManager.Glyph.Chronos, GlyphManager.Instance.activeGlyph);
        // Keys that were never saved get their defaults written on the first read.
        Assert.Equal(10, PlayerPrefs.GetInt("maxComboCount"));
        Assert.Equal(1, PlayerPrefs.GetInt("showAds"));
        // ArrangeInt returns the default for a key that was never saved and writes it, so a later
        // GetInt sees 7.
        Assert.Equal(7, Save.ArrangeInt("missing", 7));
        Assert.Equal(7, PlayerPrefs.GetInt("missing"));
    }

    [Fact]
    public void Job18_AnimationEventsResetTheirAnimators()
    {
        Start();
        Do("wait 1", "tap GUIManager.ButtonPlay", "wait 0.1");
        PassNext(dash: true);
        GameObject passed = Setup.obstacleLines[0].transform.GetChild(0).gameObject;
        Assert.True(passed.GetComponent<Animator>().GetBool("isActive"));
        // Each animation-event method is tapped by hand and must clear the flag its animator had
        // set.
        Do("tap DisableMe.DisableRenderer");
        Assert.False(passed.GetComponent<Animator>().GetBool("isActive"));
        Assert.False(passed.GetComponent<SpriteRenderer>().enabled);

        Assert.True(Find("CoinIcon").GetComponent<Animator>().GetBool("isCoinIncreased"));
        Do("tap CoinFlipDisable.OnStateExit");
        Assert.False(Find("CoinIcon").GetComponent<Animator>().GetBool("isCoinIncreased"));
        Assert.True(Find("ChainText").GetComponent<Animator>().GetBool("ActivateComboAnim"));
        Do("tap ChainText.SetActive true", "tap SetActiveFalse.Disable");
        Assert.False(Find("TxtCombo").GetComponent<Animator>().GetBool("ActivateComboAnim"));

        Do("tap ChangeColorOfSelection.ChangeColor");
        SpriteRenderer ring = Find("PlayerSelection").GetComponent<SpriteRenderer>();
        // The selection ring takes the player's colour at half its alpha.
        Assert.Equal(PlayerColor.a / 2, ring.color.a);
        Do("tap ChangeColorOfSelection.DisableSelectionAnim");
        Assert.False(Find("PlayerSelection").GetComponent<Animator>().GetBool("obstaclePassed"));

        // ShowRank(0, false) raises the rank popup directly. After FadeOutWord and the wait, its
        // text alpha must be below 0.01 and isActivated cleared.
        Gui.ShowRank(0, false);
        Do("tap DisableRankAnim.FadeOutWord", "wait 3", "tap DisableRankAnim.DisableRankAnimation");
        Assert.True(Find("RankPopup").GetComponent<Text>().color.a < 0.01f);
        Assert.False(Find("RankPopup").GetComponent<Animator>().GetBool("isActivated"));
    }
}
