using UnityEngine;

/// <summary>
/// Play services front: achievements and the stage leaderboard through Social. An earned
/// achievement N is flagged "achievementN" = 1 and set to 2 once its report went through, so the
/// world map reports the 1s again (Cross_WorldMapManager.Achievement_Check).
/// </summary>
public class GoogleService : MonoSingleton<GoogleService>
{
    /// <summary>
    /// Values are the achievement numbers in the names; the second 018 (robot) takes 19 and the
    /// cat 20, following the stage order zombie, bird, robot, cat.
    /// </summary>
    public enum AchievementKind
    {
        ACHIVE006 = 6,
        ACHIVE007 = 7,
        ACHIVE012_TRIPLECHAPTER = 12,
        ACHIVE013_QUADRACHAPTER = 13,
        ACHIVE0014_ONCHAPTER = 14,
        ACHIVE0015_TOCHAPTER = 15,
        ACHIVE016_COMPLET = 16,
        ACHIVE017_ZOMBIE = 17,
        ACHIVE018_BIRD = 18,
        ACHIVE018_ROBOT = 19,
        ACHIVE019_CAT = 20,
        ACHIVE024_ALLCHAPTERCLEAR = 24,
    }

    public string leaderboardID = "stage";

    /// <summary>
    /// The flag key doubles as the achievement id. An achievement already reported is skipped.
    /// </summary>
    public void Achievement_Complete(int index)
    {
        string key = "achievement" + index;
        if (PlayerPrefs.GetInt(key, 0) == 2)
            return;

        PlayerPrefs.SetInt(key, 1);
        Social.ReportProgress(key, 100.0, delegate (bool success)
        {
            if (success)
            {
                PlayerPrefs.SetInt(key, 2);
                PlayerPrefs.Save();
            }
        });
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Posts the 1-based stage just cleared to the leaderboard.
    /// </summary>
    public void Stage_Clear2(int stage)
    {
        Social.ReportScore(stage, leaderboardID, delegate (bool success)
        {
            Debug.Log("Stage_Clear2 " + stage + " : " + success);
        });
    }

    public void ShowAchievementView()
    {
        Social.ShowAchievementsUI();
    }

    public void ShowLeaderboardView()
    {
        Social.ShowLeaderboardUI();
    }
}
