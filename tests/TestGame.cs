// Helpers for the tests: each test starts the scene the example builds, with saves of its own
// and a fixed random seed, and drives it through the example's commands, as a player would.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Soomla.Store;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestGame
{
    public static StringWriter Output = new StringWriter();

    /// <summary>
    /// Fresh saves (the tutorial counted as played unless asked otherwise), then the scene.
    /// </summary>
    public static void Start(bool tutorialPlayed = true, int seed = 1, Action saves = null)
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "runner-test-" + Guid.NewGuid().ToString("N") + ".json");
        if (tutorialPlayed)
        {
            PlayerPrefs.SetInt("isTutorialPlayedFirstTime", 1);
        }
        saves?.Invoke();
        Restart(seed);
    }

    /// <summary>
    /// Quits and starts again on the same saves.
    /// </summary>
    public static void Restart(int seed = 1)
    {
        SoomlaStore.MarketAnswersPaid = false;
        PlayerPrefs.FilePath = PlayerPrefs.FilePath;
        UnityEngine.Random.InitState(seed);
        Output = new StringWriter();
        Host.Start();
    }

    public static string Do(params string[] commands)
    {
        var before = Output.ToString().Length;
        foreach (string command in commands)
        {
            Host.Execute(command, Output);
        }
        return Output.ToString().Substring(before);
    }

    /// <summary>
    /// What the scripts and stand-ins print while the action runs.
    /// </summary>
    public static string ConsoleOf(Action action)
    {
        TextWriter console = Console.Out;
        var captured = new StringWriter();
        Console.SetOut(captured);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return captured.ToString();
    }

    public static StartupSetup Setup => StartupSetup.Instance;
    public static GUIManager Gui => GUIManager.Instance;
    public static ObstacleBehaviour Player => Setup.player.GetComponent<ObstacleBehaviour>();
    public static Color PlayerColor => Setup.player.GetComponent<SpriteRenderer>().color;
    public static GameObject Find(string name) => Engine.Objects.First(o => o.name == name);

    public static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    /// <summary>
    /// The lowest obstacle line ahead of the player whose obstacles can still be passed.
    /// </summary>
    public static GameObject NextLine()
    {
        float y = Setup.player.transform.position.y;
        return Setup.obstacleLines
            .Where(l => l.transform.position.y > y && l.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled)
            .OrderBy(l => l.transform.position.y).First();
    }

    public static Color[] LineColors(GameObject line)
    {
        return Enumerable.Range(0, 9).Select(i => line.transform.GetChild(i).GetComponent<SpriteRenderer>().color).ToArray();
    }

    public static bool SameHue(Color a, Color b) => a == new Color(b.r, b.g, b.b, a.a);

    public static int Lane => Field<int>(Setup.navButtonsScript, "curLineNumber");

    /// <summary>
    /// Taps left or right until the player's lane is the given one.
    /// </summary>
    public static void SteerTo(int lane)
    {
        while (Lane > lane)
        {
            Do("tap NavigationButtons.LeftButton");
        }
        while (Lane < lane)
        {
            Do("tap NavigationButtons.RightButton");
        }
    }

    /// <summary>
    /// Steers onto the obstacle of the player's colour (or another one), optionally dashes, and
    /// waits until the line is behind the player. Returns the lane taken.
    /// </summary>
    public static int PassNext(bool dash = false, bool wrongColour = false)
    {
        GameObject line = NextLine();
        Color[] colors = LineColors(line);
        int wave = (int)Setup.wave;
        // Dare devil and seek-and-destroy fade obstacles, so only the hue is compared.
        int lane = Player.isInvulActive ? Lane : Enumerable.Range(0, wave).First(i => SameHue(colors[i], PlayerColor) != wrongColour);
        SteerTo(lane);
        // A death wall is passed only with a dash.
        if (dash || (line.GetComponent<DebuffControl>().deathWall && !wrongColour))
        {
            // Waits until the line is close, so the dash is still on when the player reaches it.
            while (line.transform.position.y - Setup.player.transform.position.y > 1.2f && Setup.curWaveSpeed > 0)
            {
                Do("step");
            }
            Do("tap NavigationButtons.Dash");
        }
        for (int i = 0; i < 600 && !Player.isDead && line.transform.position.y > Setup.player.transform.position.y - 0.5f; i++)
        {
            Do("step");
        }
        Do("wait 0.2");
        return lane;
    }

    /// <summary>
    /// Plays the tutorial as a player would, frame by frame: continues each step, taps the
    /// control a step asks for, steers onto the player's colour and dashes every obstacle.
    /// </summary>
    public static void PlayTutorial(float seconds)
    {
        GameObject continueButton = Find("BtnTutContinue");
        for (int frame = 0; frame < seconds * 60 && Setup.tutorialEnabled; frame++)
        {
            if (continueButton.activeInHierarchy)
            {
                Do("tap ObstacleBehaviour.ContinueTutorial");
            }
            else if (Setup.curWaveSpeed == 0 && Player.curTutStatus == "controls_leftbutton")
            {
                Do("tap NavigationButtons.LeftButton");
            }
            else if (Setup.curWaveSpeed == 0 && Player.curTutStatus == "controls_rightbutton")
            {
                Do("tap NavigationButtons.RightButton");
            }
            else if (Setup.curWaveSpeed == 0 && Player.curTutStatus == "controls_dash")
            {
                Do("tap NavigationButtons.Dash");
            }
            else if (!Player.isDead)
            {
                GameObject line = NextLine();
                Color[] colors = LineColors(line);
                int lane = Enumerable.Range(0, (int)Setup.wave).FirstOrDefault(i => SameHue(colors[i], PlayerColor));
                float distance = line.transform.position.y - Setup.player.transform.position.y;
                if (distance > 0.7f)
                {
                    SteerTo(lane);
                }
                if (distance < 1.2f && Setup.navButtonsScript.IsDashActive() && Setup.curWaveSpeed > 0)
                {
                    Do("tap NavigationButtons.Dash");
                }
            }
            Do("step");
        }
    }
}
