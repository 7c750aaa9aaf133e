/*
 * Checks the battle rules end to end. Each test saves progress in PlayerPrefs and enters a battle
 * through Fight; it then moves game time and input forward with Play commands such as wait, click,
 * press, release, key and show. Assertions match the text that show returns, where each child is
 * listed by name with its anim, value, quoted label or bracketed sprite. They also read saved
 * prefs, which go through Encryption and Descryption, and the static item and heart counts.
 * Fight(n) plays wave n + 1: Fight(99) leaves "100" saved as the stage, and Fight(19) leaves "20".
 */
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the battles rest on: stage advance and its cap, summon points, win and loss.
/// </summary>
public class BattleRuleTests : BattleTest
{
    [Fact]
    public void WinningTheLastWavePlaysTheEndingAndPlayLeadsThereAgainWithoutAHeart()
    {
        // Top levels for the hero and every unit make wave 100 winnable.
        TopLevels();
        Fight(99);
        string o = Play("click UI/Top/Auto");
        // Alpha1 to Alpha3 are summon keys (Alpha2 gives the mummy elsewhere). The loop waits 2 s
        // per round and runs at most 100 rounds, because t steps by 2 up to 200. It stops as soon
        // as the dump shows the Story panel that follows the win.
        for (int t = 0; t < 200 && !o.Contains("Story"); t += 2) o = Play("key Alpha1", "key Alpha2", "key Alpha3", "wait 2", "show UI");
        Assert.DoesNotContain("Lose", o);
        int items = Cross_ItemManager.CheckItem(Cross_ItemManager.ItemType.SKILL_1);
        // Item4 must show 3, and the saved SKILL_1 count must grow by exactly those 3.
        Assert.Matches("Item4\\s+Label \"3\"", Play("click UI/Win/Reward/Get", "wait 1.2", "show UI/Win/Reward"));
        Assert.Equal(items + 3, Cross_ItemManager.CheckItem(Cross_ItemManager.ItemType.SKILL_1));
        Assert.Contains("scene ENDING", Play("click UI/Story", "wait 5"));
        // The stage key and its value are both stored encrypted; "100" means the last wave now
        // counts as cleared.
        Assert.Equal("100", PlayerPrefs.GetString("stage".Encryption(), "").Descryption());
        int hearts = HeartData.HeartNum();
        Assert.Contains("scene WORLD", Play("click ENDING/Skip", "wait 5"));
        // Sprite names appear in brackets in the dump, so each cleared spot of Theme9 adds one
        // "[worldmap_spot_clear]" (10 in all).
        Assert.Equal(10, Count(Play("show WORLD/Map/Theme9"), "[worldmap_spot_clear]"));
        Assert.Contains("scene ENDING", Play("click WORLD/Menu/Play", "wait 5"));
        // Play from the map after the last wave goes back to the ending without spending a heart.
        Assert.Equal(hearts, HeartData.HeartNum());
    }

    [Fact]
    public void PointsFillFiveASecondUpToTheCapAndTooFewBuyNothing()
    {
        Fight(6);
        // At 4.5 s the points are below the dog's price of 10. The click therefore spawns no Dog,
        // and the button still lists its Black cover at a full gauge.
        string o = Play("wait 4.5", "click UI/Bottom/Unit0", "wait 0.1", "show Game/Units", "show UI/Bottom/Unit0");
        Assert.DoesNotContain("Dog", o);
        Assert.Matches("Unit0 value=1\\s+spawn\\s+Point \"10\"\\s+Level \"Lv.1\"\\s+Black", o);
        int points = Points();
        Play("wait 4");
        // At five points a second, 4 s adds 20; the range 19 to 22 allows a step of slack either
        // way.
        Assert.InRange(Points() - points, 19, 22);
        // After 22 more seconds the total would pass 125 without a cap; reading 125 again 3 s
        // later shows it holds there.
        Assert.Contains("\"125\"", Play("wait 22", "show UI/Top/Point"));
        Assert.Contains("\"125\"", Play("wait 3", "show UI/Top/Point"));
    }

    [Fact]
    public void EveryMummyPaidForComesWhenThePoolOfFiveIsOut()
    {
        Fight(6);
        // Each round waits until the mummy button reads Full, then buys with Alpha2. The sixth
        // purchase comes after the pool of five is used up.
        for (int i = 0; i < 6; i++)
        {
            PlayUntil("UI/Bottom/Unit1", "Full", 10);
            Play("key Alpha2", "wait 0.1");
        }
        Assert.Equal(6, Count(Play("show Game/Units"), "Mummy(Clone)"));
    }

    [Fact]
    public void AutoPlayWalksUpToThirtyFromTheFirstEnemy()
    {
        Fight(6);
        Play("wait 4", "click UI/Top/Auto");
        // The log line marks where auto play ends its forward walk; the loop polls for it for at
        // most 100 steps of 0.1 s.
        for (int i = 0; i < 100 && !log.ToString().Contains("Auto Forward stop"); i++) Play("wait 0.1");
        Transform enemy = GameObject.Find("Game/Enemies").transform.GetChild(0);
        // The gap between the first enemy and the hero must be about 30, within plus or minus 1.
        Assert.InRange(enemy.position.x - GameObject.Find("Game/Hero/Player").transform.position.x, 29f, 31f);
    }

    [Fact]
    public void AutoPlayBesideAnEnemySwingsOnceACooldown()
    {
        Fight(6);
        Play("wait 4", "press UI/Bottom/Right");
        Transform hero = GameObject.Find("Game/Hero/Player").transform;
        CharacterData enemy = null;
        // The loop walks right in 0.05 s steps, at most 200 of them, until the first skeleton
        // exists and is within 10 of the hero.
        for (int i = 0; i < 200 && (enemy == null || enemy.transform.position.x - hero.position.x > 10); i++)
        {
            Play("wait 0.05");
            enemy = GameObject.Find("Game/Enemies/Skeleton_01(Clone)")?.GetComponent<CharacterData>();
        }
        // The hero's damage is stored encrypted in its data. One swing should take exactly that
        // much from the enemy's HP.
        int hp = int.Parse(enemy.iHP), swing = int.Parse(hero.GetComponent<Player>().mData.dataAttackDamage.Descryption());
        // Auto play stops the walk beside the enemy and stands: one swing lands half a second later.
        Play("click UI/Top/Auto", "release UI/Bottom/Right", "wait 0.6");
        Assert.Equal(hp - swing, int.Parse(enemy.iHP));
    }

    [Fact]
    public void WaveTimesReadTheSameOnADeviceWithADecimalComma()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // In de-DE the decimal separator is a comma, so wave times written with a point (16.5)
        // would read wrong if the game parsed them with the current culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // Wave 55 sends its fourth enemy, a zombie, 16.5 seconds in.
            Fight(54);
            // 17 s plus up to 6 s of polling covers the 16.5 s spawn, with the countdown in
            // between.
            Play("wait 17");
            Assert.Contains("Skeleton_Zombie", PlayUntil("Game/Enemies", "Skeleton_Zombie", 6));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void TheRightSlotsClaymoreGoesOffAgainAfterItsCooldownWithTheLeftSlotEmpty()
    {
        // -1 leaves the left skill slot empty, and 5 puts the claymore in the right slot.
        PlayerPrefs.SetString("equipleft".Encryption(), "-1".Encryption());
        PlayerPrefs.SetString("equipright".Encryption(), "5".Encryption());
        Fight(15);
        Play("wait 4");
        // Two rounds prove that the claymore fires again once its cooldown has refilled the gauge,
        // not only the first time.
        for (int i = 0; i < 2; i++)
        {
            // Laid ahead of the line where the enemies stop; the hero steps back and a skeleton walks onto it.
            PlayUntil("UI/Bottom/Skill1", "Skill1 value=1", 25);
            // Keypad2 lays the claymore during the walk, between the step right and the step back
            // left.
            Play("press UI/Bottom/Right", "wait 3", "release UI/Bottom/Right", "key Keypad2", "press UI/Bottom/Left", "wait 3", "release UI/Bottom/Left");
            Assert.Contains("Explosion", PlayUntil("Skills/Claymore", "Explosion", 15));
        }
    }

    [Fact]
    public void UnitsOpenWaveByWave()
    {
        Fight(3);
        string o = Play("wait 16", "show UI/Bottom");
        // After 16 s of wave 4, units 2 to 4 all read value=1. Only units 3 and 4 carry a Lock
        // label, naming the wave that opens them.
        Assert.Matches("Unit2 value=1\\s+spawn\\s+Point \"20\"\\s+Level \"Lv.1\"", o);
        Assert.Matches("Unit3 value=1\\s+spawn\\s+Point \"40\"\\s+Level\\s+Lock \"Opens at wave 6\"", o);
        Assert.Matches("Unit4 value=1\\s+spawn\\s+Point \"65\"\\s+Level\\s+Lock \"Opens at wave 5\"", o);
        Assert.True(Points() > 65);
        // Even with more than 65 points, neither Alpha4 nor a click summons the locked Franken.
        Assert.DoesNotContain("Franken", Play("key Alpha4", "click UI/Bottom/Unit4", "wait 0.1", "show Game/Units"));
    }

    [Fact]
    public void FrankenFightsOneAtATime()
    {
        Fight(6);
        PlayUntil("UI/Bottom/Unit4", "Full", 30);
        Assert.Equal(1, Count(Play("key Alpha4", "wait 0.1", "show Game/Units"), "Franken(Clone)"));
        // 16 s later the Franken button still shows its Black cover, so no second Franken can be
        // bought while one fights.
        Assert.Matches("Unit4 value=1\\s+spawn\\s+Point \"65\"\\s+Level \"Lv.1\"\\s+Black", Play("wait 16", "show UI/Bottom/Unit4"));
        int points = Points();
        Assert.True(points > 65);
        Assert.Equal(1, Count(Play("key Alpha4", "click UI/Bottom/Unit4", "wait 0.1", "show Game/Units"), "Franken(Clone)"));
        // Points did not drop, so the refused summon cost nothing.
        Assert.True(Points() >= points);
    }

    [Fact]
    public void ChapterEndWinShowsTheBannerTheNewWeaponTheRewardBoxAndAnOffer()
    {
        TopLevels();
        // Wave 20 closes a chapter, and its countdown plays the bonus-start animation instead of
        // start.
        Assert.Contains("CountDown anim=bonus-start", Fight(19) + Play("wait 1", "show UI/CountDown"));
        string o = PlayUntil("UI/Win", "Get", 120);
        Assert.Matches("Chapter\\s+Title \"The Quiet Village\"\\s+Num \"Chapter 1\"", o);
        Assert.DoesNotContain("Guard", o);
        Assert.Matches("SWORD\\s+SwordICON \\[weapon_sword_icon_02\\]\\s+Label \"Sword 2\"", o);
        Assert.Contains("Label \"Wave 20 reward box\"", o);
        // The win puts an ADRemovePackagePopup offer under GameDataManager.
        Assert.Contains("ADRemovePackagePopup", Play("show GameDataManager"));
        Assert.Equal("20", PlayerPrefs.GetString("stage".Encryption(), "").Descryption());
        o = Play("click UI/Win/WeaponOpen/Exit", "click UI/Win/Reward/Get", "wait 1.2", "show UI/Win/Reward");
        Assert.Matches("Item6\\s+Label \"1\"", o);
        // The reward box adds one item of type 3 (Item6 shows 1), saved unencrypted as ItemType3.
        Assert.Equal(1, PlayerPrefs.GetInt("ItemType3", 0));
        // The reward panel closes by itself within 3 s of collecting.
        Assert.DoesNotContain("Reward", Play("wait 3", "show UI/Win"));
        Assert.Contains("scene SHOP", Play("click UI/Win/Result/Shop", "wait 5"));
    }

    [Fact]
    public void ReviveNeedsItsHeartsAndRefusingItLoses()
    {
        // Two hearts are saved; the Revive OK button then opens the LifePopup instead of reviving.
        PlayerPrefs.SetString("Heart".Encryption(), "2".Encryption());
        Fight(59);
        // Walking right for 4 s in wave 60 takes the hero into the enemies until the hero dies.
        Play("wait 4", "press UI/Bottom/Right", "wait 4", "release UI/Bottom/Right");
        Assert.Contains("Count \"1\"", PlayUntil("UI/Revive", "Count", 40));
        Assert.Contains("LifePopup", Play("click UI/Revive/OK", "show GameDataManager"));
        // After the popup closes, the HP button revives the hero: the Revive panel is gone, the
        // body animates again and no hearts are left.
        string o = Play("click GameDataManager/LifePopup/Close", "click UI/Revive/HP", "wait 0.1", "show UI", "show Game/Hero");
        Assert.DoesNotContain("Revive", o);
        Assert.Contains("Body anim", o);
        Assert.Equal(0, HeartData.HeartNum());
        Assert.Contains("Count \"0\"", PlayUntil("UI/Revive", "Count", 60));
        // The regex ends at Shop, so a loss with no prize offers no ADView button.
        Assert.Matches("Lose\\s+Black\\s+Point \"0\"\\s+Score\\s+Regame\\s+Quit\\s+Shop\\s*$", Play("click UI/Revive/NO", "wait 1", "show UI/Lose"));
        // Both deaths count towards nMaxDieCount.
        Assert.Equal(2, PlayerPrefs.GetInt("nMaxDieCount", 0));
        // With no hearts, Regame opens the LifePopup instead of restarting; Quit still returns to
        // the map.
        Assert.Contains("LifePopup", Play("click UI/Lose/Regame", "show GameDataManager"));
        Assert.Contains("scene WORLD", Play("click GameDataManager/LifePopup/Close", "click UI/Lose/Quit", "wait 5"));
    }
}
