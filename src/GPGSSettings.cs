using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

/// <summary>
/// Holds the game-service sign-in and the queue of achievement unlocks that failed to report.
/// </summary>
public class GPGSSettings : MonoBehaviour
{
    private GPGSSettings()
    {
    }

    // MEMBERS

    private string updateFailedAchievements;
    public bool isAuthenticated;

    // PROPERTIES

    private static GPGSSettings instance;
    /// <summary>
    /// Found lazily in the scene. Null if no GPGSSettings object exists.
    /// </summary>
    public static GPGSSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GPGSSettings)) as GPGSSettings;
            }
            return instance;
        }
    }

    // FUNCTIONS

    // Startup methods

    void Start()
    {
        // Loaded before Authenticate so the retry in the callback sees earlier failures.
        updateFailedAchievements = Save.ArrangeString("updateFailedAchievements");
        GooglePlayGames.PlayGamesPlatform.Activate();
        Authenticate();
    }

    // GPG methods

    /// <summary>
    /// Authenticates the user to gpgs.
    /// After its done, updates the achievements that had problems with updating.
    /// </summary>
    public void Authenticate()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            isAuthenticated = success;
            if (success)
            {
                if (updateFailedAchievements != null && updateFailedAchievements != string.Empty)
                {
                    // RemoveEmptyEntries drops the empty piece left by the trailing colon each
                    // failure appends.
                    string[] achievements = updateFailedAchievements.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    // Cleared and saved before retrying, so any retry that fails again is appended
                    // afresh by UnlockAchievement.
                    updateFailedAchievements = string.Empty;
                    PlayerPrefs.SetString("updateFailedAchievements", updateFailedAchievements);
                    foreach (String ach in achievements)
                    {
                        UnlockAchievement(ach);
                    }
                }
            }

            // Runs on failure too, so the button reflects the current sign-in state.
            GUIManager.Instance.SetGPGButton();
        });
    }

    /// <summary>
    /// This first guarantees you are authenticated (i.e. signed in) then starts up the functionality.
    /// </summary>
    public void ShowAchievements()
    {
        // Authenticating again makes the UI open even if the first sign-in failed.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Social.ShowAchievementsUI();
            }
        });
    }

    public void ShowLeaderboards()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_HIGH_SCORE");
            }
        });
    }

    public void PushHighScore(int score)
    {
        Social.ReportScore(score, "LEADERBOARD_ID_HIGH_SCORE", (bool success) =>
        {
        });
    }

    /// <summary>
    /// Called when an achievement update is desired.
    /// Used for achievements that only have a single step and no parameter.
    /// In case of no network connection at that moment, it will queue the achievement to upload later.
    /// </summary>
    /// <param name="achievementID">Achievement I.d.</param>

    public void UnlockAchievement(string achievementID)
    {
        // 100 percent marks a single-step achievement as unlocked.
        Social.ReportProgress(achievementID, 100.0f, (bool success) =>
        {
            if (!success)
            {
                // Saved right away so the failure survives a restart.
                updateFailedAchievements += achievementID + ":";
                PlayerPrefs.SetString("updateFailedAchievements", updateFailedAchievements);
            }
        });
    }

    /// <summary>
    /// Called when an achievement update is desired.
    /// Used for achievements that only have more than one steps and no parameter.
    /// EG: Collecting in total 50 apples will need your IncrementAnAchievement method to be called 50 times.
    /// </summary>
    /// <param name="achievementID">Achievement I.d.</param>
    /// <param name="incrementVal">Amount of increment</param>

    public void IncrementAnAchievement(string achievementID, int incrementVal)
    {
        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(achievementID, incrementVal, (bool success) =>
        {
        //no handling case needed   
        });
    }

    /// <summary>
    /// Signs the user out of gpgs.
    /// </summary>
    public void SignOut()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
    }
}

public static class Achievements
{
    public static string easyPeasy = "ACHIEVEMENT_ID_EASY_PEASY";
    public static string bazinga = "ACHIEVEMENT_ID_BAZINGA";
    public static string justGotSerious = "ACHIEVEMENT_ID_JUST_GOT_SERIOUS";
    public static string pseudocolored = "ACHIEVEMENT_ID_PSEUDOCOLORED";
    public static string kingMe = "ACHIEVEMENT_ID_KING_ME";
    public static string trueColorLord = "ACHIEVEMENT_ID_TRUE_COLOR_LORD";
    public static string oohShiny = "ACHIEVEMENT_ID_OOH_SHINY";
    public static string likeaBoss = "ACHIEVEMENT_ID_LIKE_A_BOSS";
    public static string runeForger = "ACHIEVEMENT_ID_RUNE_FORGER";
    public static string gottaCatchEmAll = "ACHIEVEMENT_ID_GOTTA_CATCH_EM_ALL";
    public static string getScwifty = "ACHIEVEMENT_ID_GET_SCWIFTY";
    public static string pileDriver = "ACHIEVEMENT_ID_PILE_DRIVER";
    public static string chainsMainstream = "ACHIEVEMENT_ID_CHAINS_MAINSTREAM";
    public static string youShallNotPass = "ACHIEVEMENT_ID_YOU_SHALL_NOT_PASS";
    public static string mrRobot = "ACHIEVEMENT_ID_MR_ROBOT";
    public static string brickInTheWall = "ACHIEVEMENT_ID_BRICK_IN_THE_WALL";
}
