/*
 * Tests the world map and the screens it opens by playing them through scripted commands, as a
 * player would. Tests set up saved progress with Stage, PlayerPrefs, environment variables, or a
 * won fight from Fight. The tests then compare the printed scene tree, object positions,
 * PlayerPrefs and the user data on the server with the expected results. Several tests close the
 * start-up Notice popup first, before using the map's menus.
 */
using System;
using System.IO;
using System.Linq;
using GalsafenUtils;
using Lion;
using MiniJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// The world map and what it opens, played from the map as a player would.
/// </summary>
public class WorldTests : BattleTest
{
    [Fact]
    public void MapShowsTheSavedProgress()
    {
        // With stage 12, a level of "4" and three deaths saved, the map must show wave 13, Lv.5
        // and Die : 3.
        Stage(12);
        PlayerPrefs.SetString("8(?Uuj" + "Lv", "4".Encryption());
        PlayerPrefs.SetInt("nMaxDieCount", 3);
        PlayerPrefs.SetString("gun".Encryption(), "gun03".Encryption());
        string o = Start() + Play("show WORLD");
        Assert.Contains("Title \"The Quiet Village\"", o);
        Assert.Contains("Wave \"WAVE.13\"", o);
        Assert.Contains("Level \"Lv.5\"", o);
        Assert.Contains("Die : 3", o);
        Assert.Contains("BG [worldmap_02]", o);
        // Theme0 is missing because its ten waves are behind the player, so the map shows Theme1.
        Assert.DoesNotContain("Theme0", o);
        // Theme1's spots carry labels from 11 up. Spot 0 (wave 11) is cleared, and spot 2 (wave
        // 13) is the current one. Spot 4 (wave 15) carries the small reward box.
        string spots = Play("show WORLD/Map/Theme1/WAVE_Object");
        Assert.Matches("0 \\[worldmap_spot_clear\\]\\s+Label \"11\"\\s+clear_icon", spots);
        Assert.Matches("2 \\[worldmap_spot_ing\\]\\s+Label \"13\"\\s+3 ", spots);
        Assert.Matches("4 \\[worldmap_spot_ing\\]\\s+Label \"15\"\\s+small_box", spots);
        // The player stands on the wave 13 spot. Wave 11's spot is at x=-450 (see the theme-change
        // test), so this is 200 further along.
        Assert.Equal(new Vector3(-250, -40, 0), GameObject.Find("WORLD/Map/Player").transform.localPosition);
        Assert.Matches("Gun\\s+Gun03\\s+Sword\\s+Sword01\\s", o);
    }

    [Fact]
    public void MapShowsTheRewardBoxesOfASavedRewardTableOfFewerWaves()
    {
        Stage(12);
        Start();
        // The rows of the first 20 waves, saved where the table is read first, and read again.
        var rows = Enumerable.Range(0, 20).ToDictionary(i => (i + 1).ToString(), i => RewardStats.Reward[i]);
        File.WriteAllText(Path.Combine(dataPath, "_RewardData.txt"), new EncyptUtil().EncryptString(Json.Serialize(rows)));
        // The rewards are cleared and isLoad is reset, so LoadData reads the table again from the
        // file just written.
        RewardStats.Reward = new string[RewardStats.MaxWave][];
        RewardStats.isLoad = false;
        RewardStats.LoadData();
        // Visiting the shop and coming back rebuilds the map, so the spots are drawn from the
        // shortened table.
        string o = Play("click WORLD/Popups/Notice/Close", "click WORLD/Menu/Shop", "wait 4", "click TopUI/Back", "wait 4", "show WORLD/Map/Theme1/WAVE_Object");
        Assert.Matches("4 \\[worldmap_spot_ing\\]\\s+Label \"15\"\\s+small_box", o);
    }

    [Fact]
    public void PlayerWalksOffTheThemeAfterItsTenthWave()
    {
        PlayerPrefs.SetInt("firstbattle", 1);
        PlayerPrefs.SetInt("popupstate", 2);
        // Fight(9) then a win clears the tenth wave, the last spot of theme 0.
        Fight(9);
        string o = Play("wait 90", "click UI/Win/Result/Quit", "wait 0.8", "show WORLD/Map");
        Assert.Contains("scene WORLD", o);
        Assert.Matches("Theme0[\\s\\S]*Player anim=Walk", o);
        // All nine spots left on theme 0 are cleared, and the player is still walking off the
        // edge. Its x lies between 451 and 749.
        Assert.Equal(9, Count(o, "worldmap_spot_clear"));
        Assert.InRange(GameObject.Find("WORLD/Map/Player").transform.localPosition.x, 451f, 749f);
        // The saved stage must be "10" once the win is decrypted.
        Assert.Equal("10", PlayerPrefs.GetString("stage".Encryption(), "").Descryption());
        o = Play("wait 4", "show WORLD/Map");
        Assert.Contains("Label \"11\"", o);
        Assert.Contains("Player anim=skill", o);
        // After the walk, theme 1 is shown with label 11, and the player stands on its first spot.
        Assert.Equal(new Vector3(-450, -40, 0), GameObject.Find("WORLD/Map/Player").transform.localPosition);
    }

    [Fact]
    public void DailyRewardPaysTheFirstDayAndWaitsForTheNext()
    {
        Start();
        string o = Play("click WORLD/Popups/Notice/Close", "click WORLD/Menu/Daily", "show WORLD/Popups/Daily");
        Assert.Contains("Claim your daily reward!", o);
        Assert.DoesNotContain("Exit", o);
        // The first day pays 1,000 gold. The Exit button is missing until the reward has been
        // taken.
        Assert.Matches("Day1\\s+GET\\s+GoldLabel \"1,000\"", o);
        o = Play("click WORLD/Popups/Daily/Day1/GET", "show WORLD/Popups", "click WORLD/Menu/Daily", "show WORLD/Popups/Daily");
        Assert.StartsWith("Popups\n", o);
        Assert.Contains("Next reward in", o);
        Assert.Matches("Exit\\s+Day1\\s+REWAREDED", o);
        Assert.DoesNotContain(" GET", o);
        Assert.Equal("1000", MoneyData.GetValue());
        Assert.Contains("\"bonuscount\":\"1\"", ServerUserData("bonuscount", "1"));
        Assert.Contains("\"gold\":1000", ServerUserData("gold", 1000));
        // The next claim time is saved as the start of the next UTC day.
        Assert.Equal(DateTime.UtcNow.Date.AddDays(1), Convert.ToDateTime(PlayerPrefs.GetString("DailyTime", "")));
        Assert.StartsWith("Popups\n", Play("click WORLD/Popups/Daily/Exit", "show WORLD/Popups"));
    }

    [Fact]
    public void OptionsToggleSoundAndOpenTheirViews()
    {
        Start();
        string o = Play("click WORLD/Popups/Notice/Close", "click WORLD/Option/Button", "click WORLD/Option/Menu/BGM",
            "click WORLD/Option/Menu/SFX", "show WORLD/Option");
        Assert.Contains("[menu_box_music_n]", o);
        Assert.Contains("[menu_box_sound_n]", o);
        Assert.Equal(1, PlayerPrefs.GetInt("BGMSound", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("EffectSound", 0));
        Assert.Equal(0f, VolumeManager.volume_SOUND);
        Assert.Contains("Notice", Play("click WORLD/Option/Menu/NOTI", "show WORLD/Popups"));
        Assert.Contains("  Init", Play("click WORLD/Popups/Notice/Close", "click WORLD/Option/Menu/ACHIVEMENT",
            "click WORLD/Option/Menu/LEADERBOARD", "click WORLD/Option/Menu/INIT", "show WORLD/Popups"));
        // Achievements and leaderboard must be reported in the order they were clicked.
        Assert.Equal(new[] { "achievements shown", "leaderboard shown" }, Social.Reported);
        o = Play("click WORLD/Popups/Init/NO", "click WORLD/Option/Menu/EXIT", "show GameDataManager");
        Assert.Contains("EXIT_Popup", o);
        // Closing the menu must return it to y=-300. It must also leave no pending back-button
        // actions.
        o = Play("click GameDataManager/EXIT_Popup/Cancel", "click WORLD/Option/Back", "wait 1", "show");
        Assert.DoesNotContain("EXIT_Popup", o);
        Assert.DoesNotContain("  Init", o);
        Assert.DoesNotContain("  Back", o);
        Assert.Equal(new Vector3(0, -300, 0), GameObject.Find("WORLD/Option/Menu").transform.localPosition);
        Assert.Empty(MonoSingleton<GameDataManager>.inst.BackButtonAction);
    }

    [Fact]
    public void BackKeyClosesTheTutorialThenOpensTheExitPopupAndLeavesTheShop()
    {
        Start();
        // The first Escape closes the tutorial. The second opens the exit popup and the third
        // closes it. In the shop, Escape leads back to WORLD.
        string o = Play("click WORLD/Popups/Notice/Close", "key Escape", "show WORLD");
        Assert.DoesNotContain("Tutorial", o);
        Assert.Contains("EXIT_Popup", Play("key Escape", "show GameDataManager"));
        Assert.DoesNotContain("EXIT_Popup", Play("key Escape", "show GameDataManager"));
        o = Play("click WORLD/Menu/Shop", "wait 4", "key Escape", "wait 4");
        Assert.Matches("scene SHOP\\s+scene WORLD", o);
    }

    [Fact]
    public void PlayShowsTheAdPopupSpendsAHeartAndLoadsTheBattle()
    {
        Start();
        // Play first shows the ad popup, and the battle only starts loading after that popup is
        // closed.
        string o = Play("click WORLD/Popups/Notice/Close", "click WORLD/Menu/Play", "show GameDataManager");
        Assert.Contains("ADPopup", o);
        Assert.DoesNotContain("Loading", o);
        o = Play("click GameDataManager/ADPopup/Close", "wait 0.5", "show GameDataManager/Loading");
        Assert.Matches("scene _game\\s+Loading[\\s\\S]*Battle", o);
        // One heart is spent, leaving four. The server copy must match with ruby 4.
        Assert.Equal(4, HeartData.HeartNum());
        Assert.Contains("\"ruby\":4", ServerUserData("ruby", 4));
    }

    [Fact]
    public void OfflineThereIsNoAdPopupAndNoLogin()
    {
        // With GAME_ONLINE set to 0, no ad popup appears and the battle loads at once. The server
        // receives no Property, since no login takes place.
        Environment.SetEnvironmentVariable("GAME_ONLINE", "0");
        Start();
        string o = Play("click WORLD/Popups/Notice/Close", "click WORLD/Menu/Play", "show GameDataManager");
        Assert.DoesNotContain("ADPopup", o);
        Assert.Contains("scene _game", Play("wait 4"));
        Assert.DoesNotContain("Property", ServerUserData("Property"));
    }

    [Fact]
    public void LoginSendsTheUserAndShowsTheServersNotice()
    {
        // A fresh Guid makes the notice unique, so only the notice posted by this test can match.
        // Until keeps polling the label until the text appears.
        string notice = "Maintenance " + Guid.NewGuid().ToString("N");
        Server("POST", "/notice", notice);
        Start();
        Assert.True(Until(() => Play("show WORLD/Popups/Notice/Label").Contains(notice)));
        string user = ServerUserData("Property");
        string uid = Environment.GetEnvironmentVariable("GAME_USER_ID");
        // The expected Property is the AES text of the user id joined to ",Player". Escaped plus
        // signs in the server's JSON are turned back into "+" before comparing.
        Assert.Contains("\"Property\":\"" + (uid + ",Player").EncryptAES(true) + "\"", user.Replace("\\u002B", "+"));
        Assert.Contains("\"Ver\":100", user);
    }

    [Fact]
    public void ReviewPopupAfterWave12OpensTheStorePage()
    {
        PlayerPrefs.SetInt("firstbattle", 1);
        PlayerPrefs.SetInt("popupstate", 2);
        // Winning wave 12 must bring up the review popup on the map. Following it opens the store
        // page, closes the popup and saves review as 1.
        Fight(12);
        string o = Play("wait 90", "click UI/Win/Result/Quit", "wait 4", "show WORLD/Popups");
        Assert.Contains("Review", o);
        o = Play("click WORLD/Popups/Review/Review", "show WORLD/Popups");
        Assert.Contains("opened https://play.google.com/store/apps/details?id=", o);
        Assert.DoesNotContain("Review", o);
        Assert.Equal(1, PlayerPrefs.GetInt("review", 0));
    }

    [Fact]
    public void ExitPopupPromotesAnAppNotInstalled()
    {
        // The listed app counts as installed, so the exit popup must skip it and promote the other
        // app. ADCOUNT becomes 1.
        Environment.SetEnvironmentVariable("GAME_INSTALLED_APPS", "com.example.zombierun");
        Start();
        string o = Play("click WORLD/Popups/Notice/Close", "key Escape", "key Escape", "show GameDataManager/EXIT_Popup");
        Assert.Contains("com.example.puzzlepop", o);
        Assert.DoesNotContain("zombierun", o);
        Assert.Equal(1, PlayerPrefs.GetInt("ADCOUNT", 0));
        o = Play("click GameDataManager/EXIT_Popup/Ads/com.example.puzzlepop/Link", "show GameDataManager/EXIT_Popup");
        Assert.Contains("opened https://play.google.com/store/apps/details?id=com.example.puzzlepop", o);
        // Only the text after EXIT_Popup is searched, so the printed "opened" line cannot match.
        // Following the link removes that ad.
        Assert.DoesNotContain("puzzlepop", o.Substring(o.IndexOf("EXIT_Popup")));
    }

    [Fact]
    public void BagOfferOpensFromItsIconAndCloses()
    {
        Start();
        Assert.Contains("BagPopup", Play("click WORLD/Popups/Notice/Close", "click WORLD/Menu/BagIcon", "show GameDataManager"));
        Assert.DoesNotContain("BagPopup", Play("click GameDataManager/BagPopup/Exit", "show GameDataManager"));
        // Closing the bag offer must leave its icon on the menu.
        Assert.Contains("BagIcon", Play("show WORLD/Menu"));
    }

    [Fact]
    public void ShopVisitsRotateTheTimedOffers()
    {
        Stage(12);
        Start();
        string shown = "";
        // Over three shop visits, each package popup must appear exactly once. Closing them costs
        // no gold and leaves PackageA at 0.
        for (int i = 0; i < 3; i++)
        {
            string o = Play("click WORLD/Menu/Shop", "wait 4", "show GameDataManager");
            foreach (string popup in new[] { "GoldPackagePopup", "ADRemovePackagePopup", "BagPackagePopup" })
                if (o.Contains(popup))
                {
                    shown += popup + " ";
                    Play("click GameDataManager/" + popup + "/Close");
                }
            Play("click TopUI/Back", "wait 4");
        }
        foreach (string popup in new[] { "GoldPackagePopup", "ADRemovePackagePopup", "BagPackagePopup" })
            Assert.Contains(popup + " ", shown);
        Assert.Equal(3, shown.Split(' ', StringSplitOptions.RemoveEmptyEntries).Length);
        Assert.Equal("0", MoneyData.GetValue());
        Assert.Equal(0, PlayerPrefs.GetInt("PackageA", 0));
    }

    [Fact]
    public void CoinShopPopupShowsThePageAskedForAndCloses()
    {
        Start();
        string o = Play("click WORLD/Popups/Notice/Close", "click WORLD/Menu/CoinShop", "show GameDataManager/ALL_SHOP_Popup");
        Assert.Matches("ALL_SHOP_Popup\\s+Gold\\s+Close", o);
        Assert.DoesNotContain("ALL_SHOP", Play("key Escape", "show GameDataManager"));
        // As a battle skill icon's shop button asks.
        GameDataManager.inst.ALL_SHOP_PopupShow(Cross_AllShopManager.ShopType.Skill);
        Assert.Matches("ALL_SHOP_Popup\\s+Skill\\s+Close", Play("show GameDataManager/ALL_SHOP_Popup"));
        Assert.DoesNotContain("ALL_SHOP", Play("click GameDataManager/ALL_SHOP_Popup/Close", "show GameDataManager"));
        Assert.Empty(MonoSingleton<GameDataManager>.inst.BackButtonAction);
    }

    [Fact]
    public void ResetWipesTheSavedData()
    {
        Stage(12);
        Start();
        MoneyData.SetValue("1000");
        // Confirming the reset sets gold to "0", the decrypted stage to "0" and firstbattle to 0.
        string o = Play("click WORLD/Option/Button", "click WORLD/Option/Menu/INIT", "click WORLD/Popups/Init/YES", "show WORLD/Popups");
        Assert.DoesNotContain("Init", o);
        Assert.Equal("0", MoneyData.GetValue());
        Assert.Equal("0", GameDataManager.inst.GetCurrentStage().Descryption());
        Assert.Equal(0, PlayerPrefs.GetInt("firstbattle", 0));
    }
}
