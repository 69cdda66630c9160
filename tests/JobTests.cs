// One short test a job of shared/JOBS.md, through the scene the example builds.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

public class JobTests
{
    [Fact]
    public void Job01_MenuAttractModeSteersItselfAndRecyclesLines()
    {
        Start(saves: () => PlayerPrefs.SetInt("currency", 4321));
        float topBefore = Setup.obstacleLines.Max(l => l.transform.position.y);
        Do("wait 10");
        Assert.True(Setup.IsInMenu());
        Assert.True(Setup.obstacleLines.Max(l => l.transform.position.y) > topBefore + 10f);
        // The menu player wears a colour of the black table and is steered to it.
        Assert.Contains(PlayerColor, Setup.colorCollectionBlack);
        Assert.Equal("4321", Gui.currencyText.text);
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
        Color[] next = LineColors(NextLine()).Take((int)Setup.wave).ToArray();
        Assert.Contains(PlayerColor, next);
        Assert.DoesNotContain(PlayerColor, Setup.colorCollectionBlack);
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
        Assert.Equal(777, Setup.currency);
        Assert.Equal(300, Setup.hScore);
        Assert.Equal(GlyphManager.Glyph.Chronos, GlyphManager.Instance.activeGlyph);
        // Keys that were never saved get their defaults written on the first read.
        Assert.Equal(10, PlayerPrefs.GetInt("maxComboCount"));
        Assert.Equal(1, PlayerPrefs.GetInt("showAds"));
        Assert.Equal(0, PlayerPrefs.GetInt("isTutorialPlayedFirstTime", -1) == 1 ? 0 : 1);
        Assert.Equal(7, Save.ArrangeInt("missing", 7));
        Assert.Equal(7, PlayerPrefs.GetInt("missing"));
    }
}
