/*
 * Tests the shop scene by sending scripted Play commands and checking the printed scene tree, the
 * saved values and the user data on the server. Each test starts the game and walks from the world
 * map into the shop. Gold or stage progress is set before or just after start. After each action
 * the test reads back labels, popups, audio volumes and scroll positions. Shop() joins the
 * start-up output to the output of the walk into the shop, so one assertion can look at both.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The shop, reached from the world map's shop button.
/// </summary>
public class ShopTests : GameTest
{
    /// <summary>
    /// Starts the game and walks from the world map into the shop.
    /// </summary>
    string Shop()
    {
        return Start() + Play("click WORLD/Menu/Shop", "wait 4");
    }

    [Fact]
    public void TopBarShowsCoinsAndWaveAndLeadsBack()
    {
        Stage(4);
        // The encrypted 7000 is stored under the key shown before start, and the top bar must show
        // it as 7000 coins. With Stage(4), the bar is expected to show WAVE 5.
        PlayerPrefs.SetString("aBzz0PC/C7eKM5PHPV1/yg==", "7000".Encryption());
        string o = Shop() + Play("show TopUI");
        Assert.Contains("Coin \"7000\"", o);
        Assert.Contains("Stage \"WAVE\\n5\"", o);
        // The top bar's coin button must open the coin shop popup on its Gold page.
        Assert.Matches("ALL_SHOP_Popup\\s+Gold\\s+Close", Play("click TopUI/CoinShop", "show GameDataManager"));
        o = Play("click GameDataManager/ALL_SHOP_Popup/Close", "click TopUI/Back", "wait 4");
        Assert.Contains("scene WORLD", o);
    }

    [Fact]
    public void UnitUpgradePaysGoldAndRaisesTheLevel()
    {
        Start();
        // The upgrade costs 150, so 1000 gold leaves 850, which is checked on the top bar and on
        // the server.
        MoneyData.SetValue("1000");
        string o = Play("click WORLD/Menu/Shop", "wait 4", "click Units/Unit1/Upgrade", "show UnitPopup");
        Assert.Matches("CurrentLevel \"Lv 1\"\\s+CurrentAttack \"15\"\\s+CurrentShot \"0\"\\s+CurrentHp \"120\"\\s+NextLevel \"Lv 2\"\\s+NextAttack \"17\"\\s+NextShot \"0\"\\s+NextHp \"134\"\\s+Price \"150\"", o);
        // After the upgrade, the unit card must show the level 2 numbers: attack 17 and hp 134.
        // The next price is 177.
        o = Play("click UnitPopup/Pop/Upgrade", "show TopUI/Coin", "show Units/Unit1", "show UnitPopup");
        Assert.Contains("Coin \"850\"", o);
        Assert.Matches("Attack \"17\"\\s+Arrow \"0\"\\s+Hp \"134\"\\s+Lv \"Lv 2\"\\s+Upgrade\\s+Price \"177\"", o);
        // After the upgrade, showing UnitPopup prints only its own name and none of its children.
        Assert.EndsWith("UnitPopup\n", o);
        // The server copy of the unit levels must show the second entry raised to 1.
        Assert.Contains("\"units\":\"0,1,0,0,0,0,0\"", ServerUserData("units", "0,1,0,0,0,0,0"));
        Assert.Contains("\"gold\":850", ServerUserData("gold", 850));
    }

    [Fact]
    public void SkillsAreBoughtUpgradedEquippedAndLockedByWave()
    {
        Stage(10);
        Start();
        MoneyData.SetValue("600");
        Play("click WORLD/Menu/Shop", "wait 4");
        string o = Play("click Tabs/Skill", "click Skills/List/1/1", "click Skills/Buy", "show SkillPopup");
        // Buying skill 1 costs 0 and gives it level 1, so 600 gold is still there for the upgrade.
        Assert.Matches("CurrentLevel \"Lv 1\"[\\s\\S]*Price \"0\"[\\s\\S]*Title \"Buy\"", o);
        o = Play("click SkillPopup/Pop/Upgrade", "show Skills/List/1", "click Skills/Upgrade", "show SkillPopup");
        Assert.Matches("Level \"Lv.1\"[\\s\\S]*Upgrade\\s+Label_Gold \"300\"", o);
        Assert.DoesNotContain("\n  1\n", o);
        // Once bought, the list entry no longer has the child named 1, so clicking it reports not
        // found.
        Assert.Contains("not found: Skills/List/1/1", Play("click Skills/List/1/1"));
        // This still checks the output of the earlier upgrade popup. Level 1 shows damage 8 and
        // cooldown 15, and level 2 shows 9 and 14.7, for 300 gold.
        Assert.Matches("CurrentLevel \"Lv 1\"\\s+CurrentDamage \"8\"\\s+CurrentCoolTime \"15\"\\s+NextLevel \"Lv 2\"\\s+NextDamage \"9\"\\s+NextCoolTime \"14.7\"\\s+Price \"300\"[\\s\\S]*Title \"Upgrade\"", o);
        o = Play("click SkillPopup/Pop/Upgrade", "show Skills", "show TopUI/Coin");
        // Paying 300 out of 600 leaves 300. The next price must be 340, and the slot must list
        // skill 1 as equipped.
        Assert.Matches("Price \"340\"[\\s\\S]*Slot\\s+0\\s+1\\n[\\s\\S]*Level \"Lv.2\"\\s+Atk \"9\"\\s+Cooldown \"14.7\"\\s+Upgrade\\s+Label_Gold \"340\"", o);
        Assert.Contains("Coin \"300\"", o);
        Assert.Equal("1", CharacterItem.GetSkillRight().Descryption());
        ServerUserData("equipright", "1".Encryption());
        // Without enough gold the popup opens the coin shop and the skill stays as it is.
        o = Play("click Skills/Upgrade", "click SkillPopup/Pop/Upgrade", "show Skills/List/1", "show GameDataManager", "show TopUI/Coin");
        // The coin shop opens because 300 gold is less than the 340 price.
        Assert.Matches("Level \"Lv.2\"[\\s\\S]*ALL_SHOP_Popup\\s+Gold[\\s\\S]*Coin \"300\"", o);
        // Cancelling slot 1 sets the right skill to "-1". With Stage(10), skill 5 must stay locked
        // behind wave 36 and offer no Buy.
        o = Play("click Skills/Cancel/1", "click Skills/List/5/5", "show Skills");
        Assert.Equal("-1", CharacterItem.GetSkillRight().Descryption());
        Assert.Matches("Slot\\s+0\\s+Cancel", o);
        Assert.Contains("Unlock \"Need Clear 36 Wave\"", o);
        Assert.Contains("  Locked\n", o);
        Assert.DoesNotContain("Buy", o);
        string stored = "-1".Encryption();
        // The encrypted value is JSON-serialized first, so its escaped characters match the
        // server's JSON text.
        Assert.Contains(System.Text.Json.JsonSerializer.Serialize(stored), ServerUserData("equipright", stored));
        Assert.DoesNotContain("Need Clear", Play("click Skills/List/1", "show Skills"));
    }

    [Fact]
    public void WeaponBuyPopupRunsItsCallbackOrCancels()
    {
        Shop();
        MoneyData.SetValue("5000");
        WeaponDataArr gun = WeaponData.GetWeaponData("gun02".Encryption(), 0);
        int bought = 0;
        // The callback counts purchases. Buy must run it once, and Back must not run it at all.
        PopupBuy.inst.OnPopup(gun, "Gun 2", () => bought++);
        string o = Play("show BuyPopup");
        Assert.Matches("Name \"Gun 2\"\\s+Price \"" + gun.price.Descryption() + "\"", o);
        Play("click BuyPopup/Pop/Buy");
        Assert.Equal(1, bought);
        // The gun's decrypted price must be taken from the 5000 gold.
        Assert.Equal((5000 - int.Parse(gun.price.Descryption())).ToString(), MoneyData.GetValue());
        PopupBuy.inst.OnPopup(gun, "Gun 2", () => bought++);
        // After Back, the popup prints only its own name and none of its children.
        Assert.Equal("BuyPopup\n", Play("click BuyPopup/Pop/Back", "show BuyPopup"));
        Assert.Equal(1, bought);
    }

    [Fact]
    public void VolumeSlidersFollowTheOptionsAndSetTheVolumes()
    {
        Start();
        string o = Play("click WORLD/Popups/Notice/Close", "click WORLD/Option/Button", "click WORLD/Option/Menu/BGM",
            "click WORLD/Menu/Shop", "wait 4", "show Sound");
        // With BGM switched off in the options, the Music slider must start at 0 and the Effect
        // slider at 1.
        Assert.Matches("Music value=0\\s+Effect value=1", o);
        // Moving the sliders must set the volume of the BGM source and of the effect source on
        // UnitPopup.
        GameObject.Find("Sound/Music").GetComponent<tk2dUIScrollbar>().Value = 0.7f;
        GameObject.Find("Sound/Effect").GetComponent<tk2dUIScrollbar>().Value = 0.4f;
        Assert.Equal(0.7f, GameObject.Find("GameDataManager/BgmManager").GetComponent<AudioSource>().volume);
        Assert.Equal(0.4f, GameObject.Find("UnitPopup").GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void UnitListScrollsBackToTheTopWhenShownAgain()
    {
        Assert.Contains("Units value=0", Shop() + Play("show Units"));
        // The list is scrolled to 0.6 here. Switching tabs away and back must put it back at 0.
        GameObject.Find("Units").GetComponent<tk2dUIScrollableArea>().Value = 0.6f;
        Assert.Contains("Units value=0.6", Play("show Units"));
        Assert.Contains("Units value=0\n", Play("click Tabs/Skill", "click Tabs/Unit", "show Units"));
    }
}
