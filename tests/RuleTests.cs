using System;
using System.Linq;
using Lion;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the game rests on: the ciphers, the shipped tables, hearts, the daily cycle, the back
/// key, the unit upgrade limits and the unpaid store.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void StringAndTableCiphersRoundTrip()
    {
        // Characters 32 through 126 give all 95 printable ASCII characters, so the string cipher
        // is checked over the whole printable range.
        string plain = new string(Enumerable.Range(32, 95).Select(c => (char)c).ToArray());
        string secret = plain.Encryption();
        Assert.NotEqual(plain, secret);
        Assert.Equal(plain, secret.Descryption());
        // Edge case: an empty string stays empty after encryption.
        Assert.Equal("", "".Encryption());

        EncyptUtil aes = new EncyptUtil();
        // Backslash and quote are removed from the printable set so the JSON literal stays well
        // formed. The text mixes an encrypted key, Korean text and ASCII, so the table cipher must
        // keep multi-byte text intact.
        string json = "{\"" + "gun01".Encryption() + "\":[\"고요한 마을\",\"" + plain.Replace("\\", "").Replace("\"", "") + "\"]}";
        Assert.Equal(json, aes.DescryptString(aes.EncryptString(json)));
    }

    [Fact]
    public void ShippedTablesHoldEveryRowTheGameLooksUp()
    {
        Start();
        string[] units = Build.Ids(typeof(CharacterStats), "playerID");
        for (int i = 0; i < units.Length; i++)
            for (int level = 0; level < CharacterStats.PlayerMaxLevel[i]; level++)
            {
                CharData c = CharacterStats.GetCharacterData(units[i], level);
                // Lookups take a zero-based level, but each row stores its level one-based: level
                // 0 gives a dataLevel of "1".
                Assert.Equal((level + 1).ToString(), c.dataLevel.Descryption());
                foreach (string v in new[] { c.dataMaxHP, c.dataAttackDamage, c.dataArrowDamage, c.dataAttackdelayTime, c.dataShotdelayTime, c.dataPrice })
                    float.Parse(v.Descryption());
                int.Parse(c.dataPrice.Descryption());
            }
        string[] skills = Build.Ids(typeof(SkillDataStats), "skillID");
        for (int i = 0; i < skills.Length; i++)
            for (int level = 0; level < SkillDataStats.MaxLevel[i]; level++)
            {
                // The skill lookup takes the encrypted id, while GetCharacterData above takes the
                // plain one.
                SkillDataArr s = SkillDataStats.GetSkillData(skills[i].Encryption(), level);
                Assert.Equal((level + 1).ToString(), s.level.Descryption());
                foreach (string v in new[] { s.damage, s.cooldown, s.duringtime }) float.Parse(v.Descryption());
                int.Parse(s.price.Descryption());
            }
        foreach (string weapon in Build.Ids(typeof(WeaponData), "weaponID"))
        {
            // Only the first level of each weapon is checked.
            WeaponDataArr w = WeaponData.GetWeaponData(weapon.Encryption(), 0);
            Assert.Equal("1", w.level.Descryption());
            float.Parse(w.damage.Descryption());
            int.Parse(w.price.Descryption());
        }
        // The stage table must hold exactly 100 waves.
        Assert.Equal(100, RespawnData.dataWaves.Count);
        for (int wave = 0; wave < 100; wave++)
        {
            Assert.True(RespawnData.dataWaves[wave].iEnemyCount > 0);
            int.Parse(RespawnData.prize[wave].Descryption());
            foreach (mData e in RespawnData.dataWaves[wave].listEnemy)
            {
                float.Parse(e.RespawnTime.Descryption());
                // Each enemy name must resolve both to a prefab under Resources and to an enemy
                // row with positive HP.
                Assert.NotNull(Resources.Load("Prefabs/Char/Enemy/" + e.EnemyName.Descryption()));
                Assert.True(int.Parse(EnemyStats.GetCharacterData(e.EnemyName).dataMaxHP.Descryption()) > 0);
            }
            // Rewards are keyed by the one-based wave number, hence wave + 1.
            RwData reward = RewardStats.GetRewardData(wave + 1);
            int.Parse(reward.RewardCount.Descryption());
        }
    }

    [Fact]
    public void HeartsFillTheBagNeverGoBelowNoneAndNoneStopsThePlay()
    {
        PlayerPrefs.SetInt("lifeMax", 7);
        Start();
        Assert.Equal(7, HeartData.HeartNum());
        // Taking 9 from 7 hearts stops at 0 rather than going negative.
        HeartData.HeartMinus(9);
        Assert.Equal(0, HeartData.HeartNum());
        // With no hearts, pressing Play opens LifePopup. It shows no ad popup and changes no
        // scene.
        string o = Play("click WORLD/Popups/Notice/Close", "click WORLD/Menu/Play", "wait 1", "show GameDataManager");
        Assert.Contains("LifePopup", o);
        Assert.DoesNotContain("ADPopup", o);
        Assert.DoesNotContain("scene", o);
        // The bag grows from 7 to 10 and is filled, and the new size is saved as lifeMax.
        HeartData.BuyBagMaxLife(3);
        Assert.Equal(10, HeartData.HeartNum());
        Assert.Equal(10, PlayerPrefs.GetInt("lifeMax", 5));
        // Waiting for the stored ruby to reach 10 first means the next check sees this call's
        // change: 10 + 2 = 12.
        ServerUserData("ruby", 10);
        HeartData.GetHeartUP(2);
        Assert.Contains("\"ruby\":12", ServerUserData("ruby", 12));
    }

    [Fact]
    public void DailyRewardPaysEachDayAndStartsAgainAfterTheSeventh()
    {
        // Six days are already claimed, so day 7 is the one ready to take.
        PlayerPrefs.SetInt("popupstate", 1);
        PlayerPrefs.SetInt("DayCount", 6);
        string o = Start() + Play("show WORLD/Popups/Daily", "show WORLD/Menu/Daily");
        Assert.Matches("Day6\\s+REWAREDED[\\s\\S]*Day7\\s+GET", o);
        Assert.Contains("Alarm", o);
        o = Play("click WORLD/Popups/Daily/Day7/GET", "show WORLD/Menu/Daily");
        Assert.DoesNotContain("Alarm", o);
        // Gold starts at 0, so the seventh day pays 30000.
        Assert.Equal("30000", MoneyData.GetValue());
        Assert.Equal(7, PlayerPrefs.GetInt("DayCount", 0));
        // Moving DailyTime back a day makes the game see a new day. Past the seventh day, the
        // count starts over at Day1.
        PlayerPrefs.SetString("DailyTime", DateTime.UtcNow.AddDays(-1).ToShortDateString());
        o = Play("click WORLD/Menu/Daily", "show WORLD/Popups/Daily");
        Assert.Matches("Day1\\s+GET[\\s\\S]*Day2\\s+NOGET", o);
        Play("click WORLD/Popups/Daily/Day1/GET");
        // Day 1 pays 1000: 30000 + 1000 = 31000.
        Assert.Equal("31000", MoneyData.GetValue());
        Assert.Equal(1, PlayerPrefs.GetInt("DayCount", 0));
    }

    [Fact]
    public void BackKeyRunsTheNewestHandlerOnceAndWaitsForTheLoading()
    {
        PlayerPrefs.SetInt("firstbattle", 1);
        Start();
        // CoinShop is clicked twice but only Daily and one shop handler are stacked, so a repeated
        // open pushes no second handler.
        Play("click WORLD/Popups/Notice/Close", "click WORLD/Menu/Daily", "click WORLD/Menu/CoinShop", "click WORLD/Menu/CoinShop");
        Assert.Equal(2, GameDataManager.inst.BackButtonAction.Count);
        string o = Play("key Escape", "show GameDataManager", "show WORLD/Popups");
        Assert.DoesNotContain("ALL_SHOP_Popup", o);
        Assert.Contains("Daily", o);
        // The second Escape closes Daily, leaving only the Popups node itself.
        Assert.Equal("Popups\n", Play("key Escape", "show WORLD/Popups"));
        Assert.Empty(GameDataManager.inst.BackButtonAction);
        // With the handler stack empty, Escape while the shop loads opens no exit popup, and the
        // SHOP scene still arrives.
        o = Play("click WORLD/Menu/Shop", "key Escape", "show GameDataManager", "wait 4");
        Assert.DoesNotContain("EXIT_Popup", o);
        Assert.Contains("scene SHOP", o);
    }

    [Fact]
    public void UnitUpgradeNeedsTheGoldAndStopsAtTheTopLevel()
    {
        string[] ids = Build.Ids(typeof(CharacterStats), "playerID");
        for (int i = 1; i < ids.Length; i++)
            PlayerPrefs.SetString(ids[i] + "Lv", (CharacterStats.PlayerMaxLevel[i] - (i == 1 ? 2 : 1)).ToString().Encryption());
        Start();
        string o = Play("click WORLD/Menu/Shop", "wait 4", "show Units/Unit2", "click Units/Unit1/Upgrade", "click UnitPopup/Pop/Upgrade",
            "show GameDataManager", "show Units/Unit1");
        Assert.Matches("Lv \"Lv 20\"\\s+Max", o);
        Assert.Contains("ALL_SHOP_Popup", o);
        Assert.Matches("Lv \"Lv 19\"\\s+Upgrade", o);
        // Without gold the upgrade opens the shop popup and spends nothing.
        Assert.Equal("0", MoneyData.GetValue());
        MoneyData.SetValue("100000");
        o = Play("click GameDataManager/ALL_SHOP_Popup/Close", "click Units/Unit1/Upgrade", "click UnitPopup/Pop/Upgrade", "show Units/Unit1");
        Assert.Matches("Lv \"Lv 20\"\\s+Max", o);
        // Reaching the top level reports achievement6 at 100.
        Assert.Contains("achievement6=100", Social.Reported);
        CharacterStats.SetLevel(ids[1]);
        // Stored 19 is the top, Lv 20, so SetLevel leaves it unchanged.
        Assert.Equal("19", CharacterStats.GetLevel(ids[1]).Descryption());
    }

    [Fact]
    public void UnpaidBagPurchaseGrantsNothingAndAHeartChangeClosesTheOffer()
    {
        Start();
        // Buy without a completed payment leaves the popup open and grants no heart, bag room or
        // gold.
        string o = Play("click WORLD/Popups/Notice/Close", "click WORLD/Menu/BagIcon", "click GameDataManager/BagPopup/Buy", "wait 1", "show GameDataManager");
        Assert.Contains("BagPopup", o);
        Assert.Equal(5, HeartData.HeartNum());
        Assert.Equal(5, PlayerPrefs.GetInt("lifeMax", 5));
        Assert.Equal("0", MoneyData.GetValue());
        // A single heart change closes the bag offer and hides BagIcon.
        HeartData.GetHeartUP(1);
        o = Play("show GameDataManager", "show WORLD/Menu");
        Assert.DoesNotContain("BagPopup", o);
        Assert.DoesNotContain("BagIcon", o);
    }
}
