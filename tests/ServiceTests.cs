/*
 * Each test drives one service from the world map and checks its effect from outside the game.
 * Requests run on their own thread and answer in real time, so results are polled with
 * ServerUserData or Until rather than read right after the call. Ad and purchase-log results
 * appear only as Debug.Log text, so those tests search the captured log. The ending and music
 * tests check timing by playing fixed spans of game time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The ending and the services: server saves, scores, the purchase log, ads, music
/// and the table export.
/// </summary>
public class ServiceTests : GameTest
{
    [Fact]
    public void EndingShowsTheLogoOfTheLanguageFadesItInAndReturnsToTheMap()
    {
        // All 100 waves count as cleared, so Play leads to the ending instead of a battle.
        Stage(100);
        Environment.SetEnvironmentVariable("GAME_LANGUAGE", "Korean");
        Start();
        string o = Play("click WORLD/Menu/Play", "wait 4", "show ENDING");
        Assert.Contains("scene ENDING", o);
        // The logo of the chosen language starts fully transparent.
        Assert.Contains("Logo_Ko alpha=0\n", o);
        Assert.DoesNotContain("Logo_En", o);
        // Entering the ending spends no heart; the bag keeps its default 5.
        Assert.Equal(5, HeartData.HeartNum());
        // After 3.4 seconds the alpha is a fraction, so the logo is still fading in.
        Assert.Matches("Logo_Ko alpha=0\\.\\d", Play("wait 3.4", "show ENDING/Logo_Ko"));
        Assert.Contains("scene WORLD", Play("wait 8"));
    }

    [Fact]
    public void SavesSendTheirFieldsToTheServer()
    {
        // The saves no other test waits for (gold, hearts, units, daily, equip are seen there).
        Start();
        GameDataManager g = GameDataManager.inst;
        // Owning gun02 at level 0 fills the second of five gun slots, giving "-1,0,-1,-1,-1".
        PlayerPrefs.SetString("gun02".Encryption(), "0".Encryption());
        PlayerPrefs.SetInt("noad", 1);
        // ItemType3 = 2 becomes the fourth entry of skill_Item.
        PlayerPrefs.SetInt("ItemType3", 2);
        LifeData.SetValue("2");
        g.ClearCurrentStage();
        g.Save_Weapon_Info();
        g.Save_Life_Info();
        g.Save_NoAd_Info();
        g.Save_Skill_Item_Info();
        g.Save_Weapon_Use_Info();
        g.Save_Skill_Info();
        // Each save arrives separately, so each field is awaited on its own.
        Assert.Contains("\"level\":1", ServerUserData("level", 1));
        Assert.Contains("\"guns\":\"-1,0,-1,-1,-1\"", ServerUserData("guns", "-1,0,-1,-1,-1"));
        Assert.Contains("\"swords\":\"-1,-1,-1,-1,-1\"", ServerUserData("swords"));
        Assert.Contains("\"star\":3", ServerUserData("star", 3));
        Assert.Contains("\"noad\":\"1\"", ServerUserData("noad", "1"));
        Assert.Contains("\"skill_Item\":\"0,0,0,2,0,0,0,0,0\"", ServerUserData("skill_Item"));
        Assert.Contains("\"skills\":\"0,-1,-1,-1,-1,-1,-1,-1,-1\"", ServerUserData("skills"));
        // The equipped sword is stored encrypted, so the encrypted id is serialized as JSON before
        // it is compared.
        Assert.Contains(System.Text.Json.JsonSerializer.Serialize("sw01".Encryption()), ServerUserData("use_sword"));
    }

    [Fact]
    public void ScoresPostWithTheirHashAndTheKeptScoreComesBack()
    {
        Start();
        ScoreManager score = GameObject.Find("GameDataManager/ScoreManager").GetComponent<ScoreManager>();
        string name = Environment.GetEnvironmentVariable("GAME_USER_ID");
        PlayerPrefs.SetString("USERID", name);
        bool done = false;
        // The callback sets done when the post finishes, and Until plays on until that happens.
        score.StartCoroutine(score.PostScore(name.Encryption(), "120".Encryption(), () => done = true));
        Assert.True(Until(() => done));
        // 120 is the first score, so it is announced as a best.
        Assert.Contains("AlertPopup \"Best Score!\"", Play("show AlertPopup", "click AlertPopup"));
        done = false;
        // A lower score of 80 is answered without an alert.
        score.StartCoroutine(score.PostScore(name.Encryption(), "80".Encryption(), () => done = true));
        Assert.True(Until(() => done));
        Assert.DoesNotContain("AlertPopup", Play("show"));
        done = false;
        // Signing with a wrong key makes the server refuse the 500.
        score.secretKey = "not the key".Encryption();
        score.StartCoroutine(score.PostScore(name.Encryption(), "500".Encryption(), () => done = true));
        Assert.True(Until(() => done));
        Assert.Contains("don`t Save Record", Play("show AlertPopup"));
        score.StartCoroutine(score.GetScore());
        // Score stays empty until the answer comes. The kept score is 120: the 80 was lower and
        // the 500 was refused.
        Assert.True(Until(() => score.Score != ""));
        Assert.Equal("120", score.Score.Descryption());
    }

    [Fact]
    public void PurchaseLogIsDoneOnlyWithTheServersKey()
    {
        Start();
        LogManager logger = GameObject.Find("GameDataManager/LogManager").GetComponent<LogManager>();
        logger.Key = "testlogkey";
        logger.StartCoroutine(logger.InAppLog("gold1", "GPA.1", "sig", "google"));
        Assert.True(Until(() => log.ToString().Contains("Log Complete")));
        logger.Key = "another key";
        logger.StartCoroutine(logger.InAppLog("gold1", "GPA.2", "sig", "google"));
        Assert.True(Until(() => log.ToString().Contains("Log Fail")));
    }

    [Fact]
    public void AdsConnectAtTheStartAndEachExitPopupShowsAnInterstitial()
    {
        PlayerPrefs.SetInt("admob4", 1);
        Start();
        Assert.Contains("HandleRewardBasedVideoLoaded", log.ToString());
        // The first Escape closes the tutorial, the next opens the exit popup.
        Assert.StartsWith("EXIT_Popup", Play("click WORLD/Popups/Notice/Close", "key Escape", "key Escape", "show GameDataManager/EXIT_Popup"));
        Play("key Escape", "key Escape");
        // The shown interstitial is replaced by a new one, which the next popup shows.
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(log.ToString(), "HandleAdOpened event received\n[\\s\\S]*?HandleAdClosed event received").Count);
        AdmobManager.inst.RequestBanner();   // public calls
        AdmobManager.inst.ShowRewardBasedVideo();
        Assert.Matches("HandleOnAdLoaded[\\s\\S]*HandleRewardBasedVideoOpened[\\s\\S]*HandleRewardBasedVideoStarted[\\s\\S]*HandleRewardBasedVideoClosed", log.ToString());
    }

    [Fact]
    public void MenuMusicFadesInOnTheMapAndOutForABattle()
    {
        // Starting without waiting for the map leaves time to catch the menu music partway through
        // its fade-in.
        string o = Start(false) + Play("wait 3.6");
        AudioSource music = GameObject.Find("GameDataManager/BgmManager").GetComponent<AudioSource>();
        Assert.Contains("scene WORLD", o);
        Assert.True(music.isPlaying);
        Assert.Equal("bgm_menu", music.clip.name);
        // Mid-fade, the volume lies strictly between silent and full.
        Assert.InRange(music.volume, 0.01f, 0.99f);
        Play("wait 1");
        Assert.Equal(1f, music.volume);
        Play("click WORLD/Popups/Notice/Close", "click WORLD/Menu/Play", "click GameDataManager/ADPopup/Close", "wait 6");
        Assert.False(music.isPlaying);
        // Once the music stops for the battle, the volume is back at 1.
        Assert.Equal(1f, music.volume);
    }

    [Fact]
    public void TablesSavedForExportLoadBack()
    {
        Start();
        (string file, Action save, Action load, Func<string[][]> rows)[] tables =
        {
            ("_systemData", CharacterStats.SaveInitData, () => { CharacterStats.isLoad = false; CharacterStats.LoadData(); }, () => CharacterStats.player),
            ("_skilldata", SkillDataStats.SaveInitData, () => { SkillDataStats.isLoad = false; SkillDataStats.LoadData(); }, () => SkillDataStats.skill),
            ("_skeldata", EnemyStats.SaveInitData, () => { EnemyStats.isLoad = false; EnemyStats.LoadData(); }, () => EnemyStats.enemy),
            ("_weapondata", WeaponData.SaveInitData, () => { WeaponData.isLoad = false; WeaponData.LoadData(); }, () => WeaponData.weapon),
            ("_RewardData", RewardStats.SaveInitData, () => { RewardStats.isLoad = false; RewardStats.LoadData(); }, () => RewardStats.Reward),
            ("_stagedata", RespawnData.SaveInitData, () => { RespawnData.isLoad = false; RespawnData.dataWaves.Clear(); RespawnData.LoadData(); },
                () => RespawnData.dataWaves.Select(w => w.listEnemy.SelectMany(e => new[] { e.EnemyName, e.RespawnTime }).ToArray()).Append(RespawnData.prize).ToArray()),
        };
        // Each table with a changed row is saved, put where LoadData reads first, and read back.
        foreach (var table in tables)
        {
            // In every case the last row is the table's own array (for _stagedata it is prize), so
            // the change reaches what SaveInitData writes.
            string[][] rows = table.rows();
            rows[rows.Length - 1][1] = "7".Encryption();
            string before = string.Join("|", rows.Select(r => string.Join(",", r)));
            table.save();
            string saved = Path.Combine(Application.dataPath, table.file + ".txt"), used = Path.Combine(dataPath, table.file + ".txt");
            // The save writes under Application.dataPath; copying it into the test data folder is
            // what makes load read this file.
            if (File.Exists(saved)) File.Copy(saved, used);
            Assert.DoesNotContain("{", File.ReadAllText(used));
            table.load();
            // The reloaded rows must match, including the changed "7".
            Assert.Equal(before, string.Join("|", table.rows().Select(r => string.Join(",", r))));
        }
    }
}
