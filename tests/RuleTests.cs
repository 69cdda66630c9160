// Rule tests: each checks one rule the jobs of shared/JOBS.md rest on, through the scene the
// example builds; reflection only reaches private rule methods and counters with no public way in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AppodealAds.Unity.Api;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// Checks the game's rules by driving a scene through TestGame's static helpers and asserting on
/// the state of Setup, Player, Gui and PlayerPrefs. Each test first calls Start, sometimes with
/// saves written by a callback, the tutorial left unplayed or a fixed seed. Most then call Play and
/// steer the game with Do commands. Call and Set reach private methods and fields by name. Random
/// rules are checked by seeding UnityEngine.Random and a System.Random mirror with the same seed
/// and expecting the two to give the same draws, one for one.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Covers instance and static members, public and non-public, so private rule methods and
    /// counters are found; the name must match exactly one method or field of the runtime type.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

    /// <summary>
    /// Looks the method up on the object's runtime type and invokes it with the given arguments; an
    /// unknown name makes GetMethod return null and the call throw, and an exception inside the
    /// method arrives wrapped in a TargetInvocationException.
    /// </summary>
    static object Call(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, Any).Invoke(target, args);
    }

    /// <summary>
    /// Writes a field found on the runtime type; a private field declared on a base class is not
    /// found this way.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, Any).SetValue(target, value);
    }

    /// <summary>
    /// Read again on each use, so it always gives the obstacle forwarder the current Player holds.
    /// </summary>
    static ForwardObstacles Forwarder => Player.forwardObstScript;

    /// <summary>
    /// Enters a run the way a player would, by tapping the play button, then lets a short wait pass
    /// before the test steers the game.
    /// </summary>
    static void Play()
    {
        Do("tap GUIManager.ButtonPlay", "wait 0.1");
    }

    [Fact]
    public void SaveArrange_OnlyAStoredOneIsTrueAndDefaultsAreWrittenOnFirstRead()
    {
        // A new file name for each run, so keys such as newBool are surely absent before their
        // first read.
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "runner-rule-" + Guid.NewGuid().ToString("N") + ".json");
        PlayerPrefs.SetInt("one", 1);
        PlayerPrefs.SetInt("two", 2);
        PlayerPrefs.SetFloat("f", 1.25f);
        PlayerPrefs.SetString("s", "abc");
        // A stored 1 reads as true; "two" is stored as 2, so the next line reads false even with a
        // default of true.
        Assert.True(Save.ArrangeBool("one"));
        Assert.False(Save.ArrangeBool("two", true));
        // A missing key returns the given default, and the asserts below show it is also written
        // back.
        Assert.True(Save.ArrangeBool("newBool", true));
        Assert.Equal(1.25f, Save.ArrangeFloat("f", 9f));
        Assert.Equal(3.5f, Save.ArrangeFloat("newFloat", 3.5f));
        Assert.Equal("abc", Save.ArrangeString("s"));
        // With no default given, a missing string comes back empty.
        Assert.Equal("", Save.ArrangeString("newString"));
        // The defaults were written to the file: a reload finds them.
        PlayerPrefs.FilePath = PlayerPrefs.FilePath;
        // The bool default was stored as the int 1.
        Assert.Equal(1, PlayerPrefs.GetInt("newBool"));
        Assert.Equal(3.5f, PlayerPrefs.GetFloat("newFloat", -1f));
        Assert.True(PlayerPrefs.HasKey("newString"));
        // Reading "two" with a default did not overwrite its stored value.
        Assert.Equal(2, PlayerPrefs.GetInt("two"));
    }

    // Cutoffs: easy death wall, death wall, dare devil, seek and destroy, DW+SnD, DW+DD.
    [Theory]
    [InlineData(StartupSetup.Wave.One, 6, 20, new[] { 100, 0, 0, 0, 0, 0 }, "E")]
    [InlineData(StartupSetup.Wave.Two, 6, 21, new[] { 25, 70, 100, 0, 0, 0 }, "E D A")]
    [InlineData(StartupSetup.Wave.Three, 6, 22, new[] { 20, 50, 80, 0, 0, 100 }, "E D A DA")]
    [InlineData(StartupSetup.Wave.Four, 6, 23, new[] { 15, 35, 55, 75, 85, 100 }, "E D A S DS DA")]
    [InlineData(StartupSetup.Wave.Five, 3, 52, new[] { 4, 24, 44, 64, 82, 100 }, "E D A S DS DA")]
    public void DebuffRoll_UsesThePerWaveChanceAndCumulativeCutoffs(StartupSetup.Wave wave, int stage, int chance, int[] cutoffs, string types)
    {
        // The InlineData cutoffs are cumulative, and a 0 never matches because the type roll
        // starts at 1; with wave Three, rolls 1-20 give E, 21-50 D, 51-80 A and 81-100 DA.
        Start();
        Play();
        // Set directly, so UpdateDebuffChances reads these values rather than ones from real play.
        Setup.wave = wave;
        Setup.fifthWaveStage = stage;
        DebuffControl dc = Setup.obstacleLines[3].GetComponent<DebuffControl>();
        string[] names = { "E", "D", "A", "S", "DS", "DA" };
        var seen = new HashSet<string>();
        // Same seed on both generators, so the mirror predicts the rule's two draws on every
        // iteration.
        UnityEngine.Random.InitState(11);
        var mirror = new System.Random(11);
        for (int i = 0; i < 800; i++)
        {
            // Counter and modifier are zeroed on each pass, so earlier rolls and the per-wave cap
            // do not change the outcome being checked.
            Call(Forwarder, "UpdateDebuffChances", wave);
            Set(Forwarder, "debuffCounter", 0);
            Set(Forwarder, "debuffModifier", 0);
            dc.DisableAllDebuffs();
            Call(Forwarder, "MakeARoll", dc);
            string expected = "";
            // The chance gate draws 0..100 inclusive; with wave Two's chance of 21, a draw of 15
            // passes, and a type roll of 60 then lands on cutoff 70, index 1, giving D.
            if (mirror.Next(0, 101) <= chance)
            {
                int roll = mirror.Next(1, 101);
                // FindIndex returns the first cutoff at or above the roll; -1 would mean no
                // debuff.
                int k = Array.FindIndex(cutoffs, c => roll <= c);
                expected = k < 0 ? "" : names[k];
            }
            // Flags are joined in a fixed order, so death wall plus seek and destroy reads "DS"
            // and death wall plus dare devil reads "DA".
            string actual = (dc.easyDeathWall ? "E" : "") + (dc.deathWall ? "D" : "") + (dc.dareDevil ? "A" : "") + (dc.seekNDestroy ? "S" : "");
            Assert.Equal(expected, actual);
            if (actual != "") seen.Add(actual);
        }
        // Over 800 rolls each listed type must appear, and no other.
        Assert.Equal(types.Split(' ').OrderBy(t => t), seen.OrderBy(t => t));
    }

    [Fact]
    public void DebuffRoll_IsCappedPerWaveOutsideWaveFiveAndNeverInTheMenu()
    {
        Start();
        Play();
        DebuffControl dc = Setup.obstacleLines[3].GetComponent<DebuffControl>();
        Call(Forwarder, "UpdateDebuffChances", StartupSetup.Wave.One);
        // Forces the chance to 100 before each roll, so a roll that gives no debuff can only come
        // from the cap or the game state.
        Func<int, int> rolls = n =>
        {
            int hits = 0;
            for (int i = 0; i < n; i++)
            {
                Set(Forwarder, "debuffChance", 100);
                dc.DisableAllDebuffs();
                Call(Forwarder, "MakeARoll", dc);
                hits += dc.easyDeathWall || dc.deathWall || dc.dareDevil || dc.seekNDestroy ? 1 : 0;
            }
            return hits;
        };
        // Wave One: 15 / 3 = 5 debuffs, then none until the wave changes.
        Assert.Equal(5, rolls(10));
        // A wave change resets the cap's count, so one more debuff gets through.
        Forwarder.WaveChanged();
        Assert.Equal(1, rolls(1));
        // In wave Five the cap does not apply: all 10 rolls hit.
        Setup.wave = StartupSetup.Wave.Five;
        Assert.Equal(10, rolls(10));
        // In the main menu no roll hits, even after the wave change that reset the count.
        Setup.currentGameState = StartupSetup.GameState.MainMenu;
        Forwarder.WaveChanged();
        Assert.Equal(0, rolls(10));
        // Below stage 1 of wave Five the chance grows by one per recycled line.
        Setup.fifthWaveStage = 0;
        Set(Forwarder, "debuffChance", 60);
        Call(Forwarder, "UpdateDebuffChances", StartupSetup.Wave.Five);
        Call(Forwarder, "UpdateDebuffChances", StartupSetup.Wave.Five);
        // Two updates from 60 give 62.
        Assert.Equal(62, Field<int>(Forwarder, "debuffChance"));
    }

    [Fact]
    public void TutorialRecycle_RollsNoDebuffsButGivesDeathWallsAtCounts10To8()
    {
        // Leaving the tutorial unplayed turns it on, as the next assert confirms.
        Start(tutorialPlayed: false);
        Play();
        Assert.True(Setup.tutorialEnabled);
        // One recycled line per count value, counting down through the range where walls are
        // placed.
        int[] counts = { 11, 10, 9, 8, 7 };
        for (int k = 0; k < counts.Length; k++)
        {
            GameObject line = Setup.obstacleLines[k];
            DebuffControl dc = line.GetComponent<DebuffControl>();
            Set(Forwarder, "debuffChance", 100);
            Setup.countToNextWave = counts[k];
            // Calls the trigger handler directly with the line's collider, as if that line were
            // recycled.
            Call(Forwarder, "OnTriggerEnter2D", line.GetComponent<BoxCollider2D>());
            // Only counts 10, 9 and 8 give a wall, even with the chance forced to 100; this gives
            // the 3 walls asserted after the loop.
            bool wall = counts[k] <= 10 && counts[k] >= 8;
            Assert.Equal(wall, dc.deathWall);
            Assert.False(dc.easyDeathWall || dc.dareDevil || dc.seekNDestroy);
            if (wall)
            {
                Assert.True(dc.deathWalls.activeSelf);
                // The walls are moved to the line's height, compared to 3 decimals.
                Assert.Equal(line.transform.position.y, dc.deathWalls.transform.position.y, 3);
            }
        }
        Assert.Equal(3, Player.curDeathWallCount);
    }

    [Fact]
    public void WaveChange_SetsObstacleCountSpeedCapAndIncrementPerWave()
    {
        Start();
        Play();
        // Values at the start of wave One.
        Assert.Equal(3.5f * 1.3f, Setup.GetObstacleLineDistance(), 4);
        Assert.Equal(1f / 14f, Setup.GetSpeedIncrementForEachObstacle(), 4);
        // Each tuple holds the wave reached, its obstacle count and its speed cap.
        var waves = new[] { (StartupSetup.Wave.Two, 15, 3.3f), (StartupSetup.Wave.Three, 20, 3.0f), (StartupSetup.Wave.Four, 35, 2.7f), (StartupSetup.Wave.Five, 10, 2.5f) };
        foreach (var (wave, count, cap) in waves)
        {
            StartupSetup.Wave before = Setup.wave;
            int n = Setup.countToNextWave;
            // Raised above 2.5 so that the reset to 2.5 on the wave change can be seen.
            Setup.curWaveSpeed = 3.2f;
            // n - 1 decrements keep the wave; the n-th switches it.
            for (int i = 0; i < n - 1; i++) Setup.DecreaseNextWaveCount();
            Assert.Equal(before, Setup.wave);
            Setup.DecreaseNextWaveCount();
            Assert.Equal(wave, Setup.wave);
            Assert.Equal(count, Setup.WaveChangeNumber());
            Assert.Equal(count, Setup.countToNextWave);
            Assert.Equal(cap, Setup.maxWaveSpeed);
            Assert.Equal(2.5f, Setup.curWaveSpeed);
            // The increment spreads the gap from 2.5 to the cap over count - 1 obstacles; for wave
            // Three it is (3.0 - 2.5) / 19, about 0.0263.
            Assert.Equal((cap - 2.5f) / (count - 1), Setup.GetSpeedIncrementForEachObstacle(), 5);
        }
        // Reaching wave Five starts its stage counter at 5.
        Assert.Equal(5, Setup.fifthWaveStage);
    }

    [Fact]
    public void WaveFive_HoldsBelow2655ThenCountsChallengeStagesShownAsUnsavedRanks()
    {
        // The saved best rank is 2, used below to show that challenge ranks are not saved.
        Start(saves: () => PlayerPrefs.SetInt("hRank", 2));
        Play();
        // 15 + 15 + 20 + 35 decrements pass waves One to Four.
        for (int i = 0; i < 15 + 15 + 20 + 35; i++) Setup.DecreaseNextWaveCount();
        Assert.Equal(StartupSetup.Wave.Five, Setup.wave);
        // A score of 2000 is under the threshold, so after 25 more decrements the wave restarts at
        // 10 with its stage unchanged.
        Setup.score = 2000;
        for (int i = 0; i < 25; i++) Setup.DecreaseNextWaveCount();
        Assert.Equal(10, Setup.countToNextWave);
        Assert.Equal(5, Setup.fifthWaveStage);
        Setup.score = 3000;
        // Stage 5, first challenge: rank index 5 + 2 * 0 shows "Rank 6".
        for (int i = 0; i < 10; i++) Setup.DecreaseNextWaveCount();
        Assert.Equal(4, Setup.fifthWaveStage);
        Assert.Equal("Rank 6", Gui.rankText.text);
        // Stage 4, second challenge: 4 + 2 * 1.
        for (int i = 0; i < 10; i++) Setup.DecreaseNextWaveCount();
        Assert.Equal("Rank 7", Gui.rankText.text);
        // The index is one below the shown rank.
        Assert.Equal(6, Gui.RankIndex());
        // Two challenges were counted, but the best rank stays 2, both in memory and in the saved
        // prefs.
        Assert.Equal(2, Setup.challengeCounter);
        Assert.Equal(2, Setup.hRank);
        Assert.Equal(2, PlayerPrefs.GetInt("hRank"));
        // Stage 1 turns into the endless mode.
        for (int i = 0; i < 30; i++) Setup.DecreaseNextWaveCount();
        Assert.Equal(0, Setup.fifthWaveStage);
        Assert.Equal(100000, Setup.WaveChangeNumber());
    }

    [Fact]
    public void Currency_IsCappedCountsOnlyGainsPerRunAndShowsInSteps()
    {
        Start(saves: () => PlayerPrefs.SetInt("currency", 9999990));
        // 9999990 + 100 stops at the cap of 9999999.
        Setup.ModifyCurreny(100);
        Assert.Equal(9999999, Setup.currency);
        // 9999999 - 50 + 20 = 9999969.
        Setup.ModifyCurreny(-50);
        Setup.ModifyCurreny(20);
        Assert.Equal(9999969, Setup.currency);
        // The per-run total adds only gains, 100 + 20, counting the full 100 even though the cap
        // let only 9 through.
        Assert.Equal(120, Field<int>(Setup, "currencyCollectedPerGame"));
        Setup.ResetTheGame();
        Assert.Equal(0, Field<int>(Setup, "currencyCollectedPerGame"));
        // The shown amount moves by one gap-sized step per tick.
        Func<int, int, int> tick = (from, to) =>
        {
            // Clearing the last step time lets each tick take a step.
            Set(Player, "lastCurrencyStepTime", -1f);
            return (int)Call(Player, "IntLerp2", from, to, 0.01f);
        };
        // The step size depends on the gap: 2000 gives a step of 600, 500 gives 100, 150 gives 10
        // and 49 gives 1; counting down from 1000 steps by 500.
        Assert.Equal(600, tick(0, 2000));
        Assert.Equal(100, tick(0, 500));
        Assert.Equal(10, tick(0, 150));
        Assert.Equal(1, tick(0, 49));
        Assert.Equal(500, tick(1000, 0));
        // Called again right away, without clearing the step time, the value stays at 0.
        Assert.Equal(0, (int)Call(Player, "IntLerp2", 0, 2000, 0.01f));
    }

    [Fact]
    public void WaveBar_LabelsFollowWaveRankChallengeAndLanguage()
    {
        // Advances one frame so the bar can refresh, then reads its text.
        Func<string> label = () => { Do("step"); return Find("WaveText").GetComponent<Text>().text; };
        Start(tutorialPlayed: false);
        Play();
        Assert.Equal("Tutorial", label());
        // The language button switches the labels to Turkish.
        Gui.ButtonLanguage();
        Assert.Equal("Eğitim", label());

        Start(saves: () => PlayerPrefs.SetInt("hRank", 2));
        Play();
        Setup.curWaveSpeed = 0f;
        Assert.Equal("Wave 1/5", label());
        // The wait lets the outer bar's fill move toward the new count.
        Setup.countToNextWave = 8;
        Do("wait 1.5");
        Assert.Equal(0.25f, Find("OuterBarLeft").GetComponent<Image>().fillAmount, 2);
        Setup.wave = StartupSetup.Wave.Three;
        Assert.Equal("Wave 3/5", label());
        Setup.wave = StartupSetup.Wave.Five;
        // With a saved best rank of 2, wave Five labels show a rank from the score: 400 gives 3,
        // 1000 gives 4 and 2000 gives 5.
        Setup.score = 400;
        Assert.Equal("Rank 3/5", label());
        Setup.score = 1000;
        Assert.Equal("Rank 4/5", label());
        Setup.score = 2000;
        Assert.Equal("Rank 5/5", label());
        // A low score with a best rank of 5 shows Warm Up.
        Setup.score = 100;
        Setup.hRank = 5;
        Assert.Equal("Warm Up", label());
        // Above the threshold the label shows the challenge stage; stage 0 shows nothing.
        Setup.score = 3000;
        Setup.fifthWaveStage = 3;
        Assert.Equal("Challenge 3", label());
        Setup.fifthWaveStage = 0;
        Assert.Equal("", label());
        Setup.fifthWaveStage = 3;
        Gui.ButtonLanguage();
        Assert.Equal("Zorluk 3", label());
    }

    [Fact]
    public void GlyphPerks_FortunaClimbsAndResetsAndBountyHunterPaysOncePerThreshold()
    {
        Start();
        GlyphManager g = GlyphManager.Instance;
        g.activeGlyph = GlyphManager.Glyph.Fortuna;
        // Each call raises the bonus by 0.5 up to 2.5, and then it stays there.
        Assert.Equal(new[] { 0.5f, 1f, 1.5f, 2f, 2.5f, 2.5f }, Enumerable.Range(0, 6).Select(_ => g.FortunaBonus()));
        // After a reset the climb starts again at 0.5.
        g.ResetFortunaBonus();
        Assert.Equal(0.5f, g.FortunaBonus());
        Assert.Equal(1f, g.FortunaBonus());

        g.activeGlyph = GlyphManager.Glyph.BountyHunter;
        int coins = Setup.currency;
        // 70 coins are paid the first time 250 is reached and again at 500; repeats at 250, or
        // scores up to 499 and 600, pay nothing more.
        foreach (var (score, paid) in new[] { (249, 0), (250, 70), (250, 70), (499, 70), (500, 140), (600, 140) })
        {
            Setup.score = score;
            g.BountyHunterBonus();
            Assert.Equal(coins + paid, Setup.currency);
        }
    }

    [Fact]
    public void GlyphPerks_ActOnlyWhileThatGlyphIsEquipped()
    {
        Start();
        GlyphManager g = GlyphManager.Instance;
        g.activeGlyph = GlyphManager.Glyph.ComboFiend;
        Setup.wave = StartupSetup.Wave.Two;
        // While equipped, this bonus is 1 in wave Two and 2 in wave Three.
        Assert.Equal(1, g.ComboFiendBonus());
        Setup.wave = StartupSetup.Wave.Three;
        Assert.Equal(2, g.ComboFiendBonus());
        // No other glyph's perk acts while ComboFiend is equipped; 200 tries of the random ones
        // never come up true.
        Assert.Equal(0f, g.FortunaBonus());
        Setup.score = 300;
        int coins = Setup.currency;
        g.BountyHunterBonus();
        Assert.Equal(coins, Setup.currency);
        Assert.DoesNotContain(true, Enumerable.Range(0, 200).Select(_ => g.LuckyRoll() || g.ChronosBonus()));

        g.activeGlyph = GlyphManager.Glyph.Lucky;
        // With ComboFiend not equipped, the same wave gives 1.
        Assert.Equal(1, g.ComboFiendBonus());
        UnityEngine.Random.InitState(5);
        var mirror = new System.Random(5);
        bool[] lucky = Enumerable.Range(0, 200).Select(_ => g.LuckyRoll()).ToArray();
        // A 25 in 100 chance, checked draw by draw against the mirror.
        Assert.Equal(Enumerable.Range(0, 200).Select(_ => mirror.Next(1, 101) <= 25), lucky);
        Assert.Contains(true, lucky);

        g.activeGlyph = GlyphManager.Glyph.Chronos;
        // Lucky is off now; the asserts below need this call to make no draw, since the mirror
        // carries on from where Lucky's 200 draws left it.
        Assert.False(g.LuckyRoll());
        bool[] chronos = Enumerable.Range(0, 200).Select(_ => g.ChronosBonus()).ToArray();
        // A 10 in 100 chance.
        Assert.Equal(Enumerable.Range(0, 200).Select(_ => mirror.Next(1, 101) <= 10), chronos);
        Assert.Contains(true, chronos);
    }

    [Fact]
    public void SpiritStore_FiendsNeedRanksOthersCoinsAndPressingTheActiveOneUnequips()
    {
        Start(saves: () => { PlayerPrefs.SetInt("currency", 9000); PlayerPrefs.SetInt("hRank", 2); });
        Do("tap SpiritMenu.SetActive true");
        SpiritManager s = SpiritManager.Instance;
        AudioSource unavailable = SoundManager.Instance.unavailableSomething;
        // Counts the unavailable sound already played, so each refusal below can be counted.
        int sounds = unavailable.playCount;
        // At best rank 2 the Fiend is refused.
        Do("tap SpiritManager.ButtonFiend");
        Assert.Equal(0, PlayerPrefs.GetInt("isFiendUnlocked"));
        // Rank 3 unlocks the Fiend but not its tail; rank 5 unlocks the tail, and no coins are
        // spent.
        Setup.hRank = 3;
        Do("tap SpiritManager.ButtonFiend", "tap SpiritManager.ButtonFiendTail");
        Assert.Equal(1, PlayerPrefs.GetInt("isFiendUnlocked"));
        Assert.Equal(0, PlayerPrefs.GetInt("isFiendTailUnlocked"));
        Setup.hRank = 5;
        Do("tap SpiritManager.ButtonFiendTail");
        Assert.Equal(1, PlayerPrefs.GetInt("isFiendTailUnlocked"));
        Assert.Equal(9000, Setup.currency);
        // Two refusals so far: the Fiend at rank 2 and the tail at rank 3.
        Assert.Equal(sounds + 2, unavailable.playCount);

        // Neon takes 8000 of 9000 coins, so Phoenix is then refused and the third refusal sound
        // plays.
        Do("tap SpiritManager.ButtonNeon", "tap SpiritManager.ButtonPhoenix");
        Assert.Equal(1000, Setup.currency);
        Assert.Equal(1000, PlayerPrefs.GetInt("currency"));
        Assert.Equal(0, PlayerPrefs.GetInt("isPhoenixUnlocked"));
        Assert.Equal(sounds + 3, unavailable.playCount);
        // Buying does not equip the spirit.
        Assert.Equal(SpiritManager.Spirit.None, s.activeSpirit);

        // The first tap equips Neon; the second tap on the active spirit unequips it, which clears
        // the sprite, hides the tail, saves 0 and shows INACTIVE.
        Do("tap SpiritManager.ButtonNeon", "tap SpiritManager.ButtonNeon");
        Assert.Equal(SpiritManager.Spirit.None, s.activeSpirit);
        Assert.Null(s.spiritSpr.sprite);
        Assert.False(s.tail.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("activeSpirit"));
        Assert.Equal("INACTIVE", Find("SpiritNeon").GetComponentsInChildren<Text>()[2].text);
    }

    [Fact]
    public void Ads_ShownByTheWaveRuleOrTheThirdCallAndNeverWithAdsOff()
    {
        // The shown-ads count is static, so it is reset before Start to stop earlier tests from
        // carrying over.
        typeof(AdManager).GetField("adsShownCount", Any).SetValue(null, 0f);
        Start();
        AdManager ad = AdManager.Instance;
        // An ad counts as shown when the console gets a line with "Ads: " during the request and
        // two steps.
        Func<bool> request = () => ConsoleOf(() => { ad.RequestAd(); Do("step 2"); }).Contains("Ads: ");
        // With 8 left in the wave, only the third request shows an ad; with 7 left, the wave rule
        // shows one at once.
        Setup.countToNextWave = 8;
        Assert.False(request());
        Assert.False(request());
        Assert.True(request());
        Setup.countToNextWave = 7;
        Assert.True(request());
        // In wave Two, with a count of 15, a request shows an ad at once.
        Setup.wave = StartupSetup.Wave.Two;
        Setup.countToNextWave = 15;
        Assert.True(request());

        // Requests while no ad is loaded show none and are not counted.
        GameObject reward = Find("RewardVideoButton");
        Do("tap AdManager.RequestRewardVideo");
        // Resets the count and marks no ad type as loaded.
        typeof(AdManager).GetField("adsShownCount", Any).SetValue(null, 0f);
        typeof(Appodeal).GetField("loadedTypes", Any).SetValue(null, 0);
        // The || operators stop at the first true result, so all three requests run only while
        // each of them shows nothing.
        Assert.False(request() || request() || request());
        // Loading interstitial and video ads lets requests show ads again, and the reward button
        // follows the third one.
        Appodeal.initialize("", Appodeal.INTERSTITIAL | Appodeal.VIDEO);
        Assert.True(request() && request() && !reward.activeSelf);
        Assert.True(request() && reward.activeSelf);

        // With ads turned off, none of three requests shows an ad.
        ad.showAds = false;
        Assert.False(request() || request() || request());
    }

    /// <summary>
    /// Store assets with no items, so a pack bought after it is an item the store does not know.
    /// </summary>
    class NoGoods : IStoreAssets
    {
        public int GetVersion() => 0;
        public VirtualCurrency[] GetCurrencies() => new VirtualCurrency[0];
        public VirtualGood[] GetGoods() => new VirtualGood[0];
        public VirtualCurrencyPack[] GetCurrencyPacks() => new VirtualCurrencyPack[0];
        public VirtualCategory[] GetCategories() => new VirtualCategory[0];
    }

    [Fact]
    public void CoinPacks_PayTheirOwnValuesAndAnUnknownItemIsLoggedNotThrown()
    {
        Start();
        int coins = Setup.currency;
        try
        {
            // Makes the market answer purchases as paid.
            SoomlaStore.MarketAnswersPaid = true;
            // Values of packs 2, 3 and 4, in button order.
            int[] values = { 115000, 250000, 415000 };
            for (int p = 0; p < 3; p++)
            {
                coins += values[p];
                Do("tap BuyManager.ButtonCoinsPack" + (p + 2));
                Assert.Equal(coins, Setup.currency);
                Assert.Equal(coins, PlayerPrefs.GetInt("currency"));
            }
            // After the purchases the showAds key reads 0.
            Assert.Equal(0, PlayerPrefs.GetInt("showAds"));
            // An item the store does not know is logged, not thrown.
            SoomlaStore.Initialize(new NoGoods());
            // The tap's output holds no exception, the console shows a SOOMLA/UNITY line, and the
            // coins stay unchanged.
            string log = ConsoleOf(() => Assert.DoesNotContain("exception", Do("tap BuyManager.ButtonCoinsPack2")));
            Assert.Contains("SOOMLA/UNITY", log);
            Assert.Equal(coins, Setup.currency);
        }
        finally
        {
            // Puts back unpaid answers, even when an assert fails.
            SoomlaStore.MarketAnswersPaid = false;
        }
    }

    [Fact]
    public void GameServices_QueueUnlocksWhileSignedOutAndRetryThemAtTheNextSignIn()
    {
        Start();
        // A unique id, so the queued string is fully predictable.
        string id = "RULE_TEST_" + Guid.NewGuid().ToString("N");
        try
        {
            GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
            // While signed out each unlock is appended to the saved queue as the id followed by a
            // colon.
            GPGSSettings.Instance.UnlockAchievement(id);
            GPGSSettings.Instance.UnlockAchievement(Achievements.kingMe);
            Assert.Equal(id + ":" + Achievements.kingMe + ":", PlayerPrefs.GetString("updateFailedAchievements"));
            // After a restart the player is signed in, the queue is empty, and the queued id is
            // listed at 100%.
            Restart();
            Assert.True(GPGSSettings.Instance.isAuthenticated);
            Assert.Equal("", PlayerPrefs.GetString("updateFailedAchievements"));
            Assert.Contains(id + " 100%", ConsoleOf(() => Do("tap GPGSSettings.ShowAchievements")));
        }
        finally
        {
            // Signs in again afterwards, even when an assert fails.
            GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(_ => { });
        }
    }

    [Fact]
    public void PlayDuringAMenuPass_LeavesEveryLineOpenAndTheFirstPassCounts()
    {
        Start(seed: 5);
        // The first nine children of each obstacle line.
        Func<IEnumerable<Transform>> obstacles = () => Setup.obstacleLines.SelectMany(l => Enumerable.Range(0, 9).Select(i => l.transform.GetChild(i)));
        // The menu player's pass has begun closing a line.
        for (int i = 0; i < 600 && obstacles().All(o => o.GetComponent<BoxCollider2D>().enabled); i++)
        {
            Do("step");
        }
        Do("tap GUIManager.ButtonPlay", "wait 0.3");
        // Every obstacle is open again: its collider on and its animator's isActive off.
        Assert.All(obstacles(), o => Assert.True(o.GetComponent<BoxCollider2D>().enabled && !o.GetComponent<Animator>().GetBool("isActive")));
        PassNext();
        // The first pass of the run scores 10.
        Assert.Equal(10, Setup.score);
    }

    [Fact]
    public void Pass_ScoresTenPlusComboAndDashPassesRaiseTheClampedComboAndPayCoins()
    {
        // The saved maximum combo of 2 is the clamp checked below.
        Start(saves: () => { PlayerPrefs.SetInt("maxComboCount", 2); PlayerPrefs.SetInt("bonusDropChance", -1); });
        Play();
        // The combo climbs 1, 2 and then stays at 2, so the score goes 11, 23, 35, and each dashed
        // pass pays 9 to 11 coins.
        int[] combos = { 1, 2, 2 };
        int score = 0;
        foreach (int combo in combos)
        {
            int coins = Setup.currency;
            PassNext(dash: true);
            score += 10 + combo;
            Assert.Equal(combo, Field<int>(Player, "comboCount"));
            Assert.Equal(score, Setup.score);
            Assert.InRange(Setup.currency - coins, 9, 11);
        }
        int before = Setup.currency;
        // A pass without a dash resets the combo, scores a flat 10 and pays nothing.
        PassNext();
        Assert.Equal(0, Field<int>(Player, "comboCount"));
        Assert.Equal(score + 10, Setup.score);
        Assert.Equal(before, Setup.currency);
        // A dashed death wall pays 18-22.
        NextLine().GetComponent<DebuffControl>().ActivateDeathWall();
        PassNext(dash: true);
        // Dashing through the death wall does not kill the player.
        Assert.False(Player.isDead);
        Assert.InRange(Setup.currency - before, 18, 22);
    }
}
