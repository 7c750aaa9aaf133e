/*
 * Holds the shared battle helpers and one scenario per battle feature. Fight saves the
 * cleared-wave count and walks from the world map into the fight. PlayUntil polls a show dump in
 * 0.1 s waits, Points reads the point label, Count counts substrings and TopLevels maxes the saved
 * levels. Each test in BattleTests drives one feature through Play commands. It then checks the
 * dumps, AudioSource state, object positions and saved PlayerPrefs, which the game keeps encrypted
 * through Encryption and Descryption.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Base of the battle tests: the way into a battle from the world map, and waiting for what a player waits to see.
/// </summary>
public abstract class BattleTest : GameTest
{
    /// <summary>
    /// Saves the cleared-wave count, starts the game and goes from the map's Play button through the ad popup
    /// and the loading to the battle; with tap, taps the story panel that holds the countdown.
    /// </summary>
    protected string Fight(int wave, bool tap = true)
    {
        // The cleared-wave count must be saved before Start, which loads the game with it.
        Stage(wave);
        // The output of Start and of the whole walk is returned, so callers can assert on it or
        // ignore it.
        return Start() + Play("wait 2", "click WORLD/Menu/Play", "wait 1", "click GameDataManager/ADPopup/Close", "wait 5",
            tap ? "click UI/Story" : "show UI/Story");
    }

    /// <summary>
    /// Plays on in small steps until "show path" holds text, for at most about the given seconds; returns the last show.
    /// </summary>
    protected static string PlayUntil(string path, string text, float seconds)
    {
        // The first show comes before any wait, so a text that is already there returns at once.
        string o = Play("show " + path);
        // t grows by 1/6 for each wait of 0.1. For seconds = 10 the loop runs at most 60 rounds,
        // so the bound is loose rather than exact game time.
        for (float t = 0; t < seconds && !o.Contains(text); t += 1 / 6f) o = Play("wait 0.1", "show " + path);
        return o;
    }

    /// <summary>
    /// The hero and every unit at their top level, so that a late wave can be won.
    /// </summary>
    protected static void TopLevels()
    {
        // Build.Ids gives the playerID values in the order of PlayerMaxLevel.
        string[] ids = Build.Ids(typeof(CharacterStats), "playerID");
        // Saved levels are one below the shown level: the rage test saves "2" and the top bar
        // reads Lv.3. Max minus 1 therefore gives each top level.
        for (int i = 0; i < ids.Length; i++) PlayerPrefs.SetString(ids[i] + "Lv", (CharacterStats.PlayerMaxLevel[i] - 1).ToString().Encryption());
    }

    protected static int Points()
    {
        // Reads the first quoted run of digits in the point dump. If there is none, the group is
        // empty and int.Parse throws.
        return int.Parse(Regex.Match(Play("show UI/Top/Point"), "\"(\\d+)\"").Groups[1].Value);
    }

    protected static int Count(string text, string part)
    {
        // Escaping makes "(Clone)" match literally instead of as a regex group.
        return Regex.Matches(text, Regex.Escape(part)).Count;
    }
}

/// <summary>
/// One test for each part of the battle and for its music, played from the map as a player would.
/// </summary>
public class BattleTests : BattleTest
{
    [Fact]
    public void StageWaitsForTheStoryThenCountsDownPlaysMusicAndSendsTheWave()
    {
        // Without the tap, the story panel waits on TAP TO FIGHT and no countdown exists yet.
        string o = Fight(6, false) + Play("wait 2", "show UI");
        Assert.Contains("Label \"TAP TO FIGHT\"", o);
        Assert.DoesNotContain("CountDown", o);
        Assert.Contains("CountDown anim=start", Play("click UI/Story", "wait 1", "show UI/CountDown"));
        o = Play("wait 4", "show UI/Top");
        // The battle opens at speed x1 with auto play off.
        Assert.Matches("Speed\\s+Label \"x1\"", o);
        Assert.Contains("Auto [ingame_autoOff]", o);
        AudioSource music = GameObject.Find("StageBGMManager").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.StartsWith("bgm_battle", music.clip.name);
        Assert.Contains("Skeleton_01(Clone) anim=Walk", Play("wait 4", "show Game/Enemies"));
    }

    [Fact]
    public void HeroWalksByButtonAndKeysShootsFarAndCutsNear()
    {
        Fight(6);
        // The dust puffs outlast the 0.2 s between them, so all three play at once while the hero walks on.
        string o = null;
        // The walk runs on a background thread. Join with a 60 s limit turns a hang into a failed
        // assert, and IsBackground keeps a stuck thread from holding the process open.
        Thread walk = new Thread(() => o = Play("wait 4", "press UI/Bottom/Right", "wait 1", "show Game/Hero/Player/Body")) { IsBackground = true };
        walk.Start();
        Assert.True(walk.Join(60000));
        Assert.Contains("Body anim=Walk", o);
        Transform hero = GameObject.Find("Game/Hero/Player").transform;
        Assert.Contains("Body anim=Idle", Play("release UI/Bottom/Right", "show Game/Hero/Player/Body"));
        float x = hero.position.x;
        // D steps the hero right and LeftArrow steps the hero left, each checked over 0.1 s.
        Play("key D", "wait 0.1");
        Assert.True(hero.position.x > x);
        x = hero.position.x;
        Play("key LeftArrow", "wait 0.1");
        Assert.True(hero.position.x < x);
        // While the enemy is still far, the hero uses Attack2, the shot, with its Flash and Smoke
        // effect.
        Assert.Contains("Body anim=Attack2", PlayUntil("Game/Hero/Player/Body", "Attack2", 20));
        Assert.Matches("ShotEffect\\s+Flash\\s+Smoke", Play("show ShotEffect"));
        Assert.Matches("HP value=0\\.\\d", Play("wait 0.5", "show Game/Enemies"));
        // The trailing newline matches the plain Attack, the near cut, and excludes Attack2.
        Assert.Contains("Body anim=Attack\n", Play("press UI/Bottom/Right", "wait 1.5", "release UI/Bottom/Right", "wait 0.3", "show Game/Hero/Player/Body"));
    }

    [Fact]
    public void PauseStopsTheBattleSpeedAndAutoToggleAndThePauseMenuReplaysOrQuits()
    {
        Fight(6);
        AudioSource music = GameObject.Find("StageBGMManager").GetComponent<AudioSource>();
        string o = Play("wait 5", "click UI/Top/Pause", "show UI/Pause");
        Assert.Matches("Pause\\s+Quit\\s+ReGame\\s+UnPause\\s+Black", o);
        int points = Points();
        Play("wait 2");
        // While paused, 2 s pass with no points gained and the music muted to volume 0.
        Assert.Equal(points, Points());
        Assert.Equal(0f, music.volume);
        // "not found" is what show prints for a path that is gone, here the closed pause menu.
        Assert.Contains("not found", Play("click UI/Pause/UnPause", "wait 1", "show UI/Pause"));
        Assert.True(Points() > points);
        Assert.Equal(1f, music.volume);
        // Escape toggles the pause menu: the first press opens it and the second closes it.
        Assert.Contains("UnPause", Play("key Escape", "show UI/Pause"));
        Assert.Contains("not found", Play("key Escape", "show UI/Pause"));
        o = Play("click UI/Top/Speed", "show UI/Top/Speed", "show UI/SpeedInfo");
        Assert.Contains("\"x2\"", o);
        Assert.Contains("\"Battle speed up!\"", o);
        // The speed button cycles x1, x2, x4 and back to x1, and saves the choice as nSpeedNum.
        Assert.Equal(2, PlayerPrefs.GetInt("nSpeedNum", 0));
        Assert.Contains("\"x4\"", Play("click UI/Top/Speed", "show UI/Top/Speed"));
        Assert.Contains("\"x1\"", Play("click UI/Top/Speed", "show UI/Top/Speed"));
        Assert.Contains("Auto [ingame_autoOn]", Play("click UI/Top/Auto", "show UI/Top/Auto"));
        // ReGame passes through the ad popup and back to the story panel of the same wave.
        o = Play("click UI/Top/Pause", "click UI/Pause/ReGame", "click GameDataManager/ADPopup/Close", "wait 5", "show UI/Story");
        Assert.Contains("TAP TO FIGHT", o);
        Assert.Equal(3, HeartData.HeartNum());
        Assert.Contains("scene WORLD", Play("click UI/Story", "wait 5", "click UI/Top/Pause", "click UI/Pause/Quit", "wait 5"));
    }

    [Fact]
    public void SummonSpendsItsPointsOnTheNextPooledUnitByButtonOrKey()
    {
        Fight(6);
        PlayUntil("UI/Bottom/Unit0", "Full", 10);
        int points = Points();
        // The price of 10 is taken at the click and the gauge restarts below 1, while the Black
        // cover shows again.
        string o = Play("click UI/Bottom/Unit0", "wait 0.2", "show UI/Bottom/Unit0");
        Assert.Matches("Unit0 value=0\\.\\d+\\s+spawn\\s+Point \"10\"\\s+Level \"Lv.1\"\\s+Black", o);
        Assert.Contains("Dog(Clone) anim=Walk", Play("show Game/Units"));
        // The dog costs 10, and the 0.2 s wait at five points a second adds about 1, hence points
        // - 10 to points - 8.
        Assert.InRange(Points(), points - 10, points - 8);
        PlayUntil("UI/Bottom/Unit1", "Full", 10);
        Assert.Contains("Mummy(Clone)", Play("key Alpha2", "wait 0.1", "show Game/Units"));
    }

    [Fact]
    public void SkillsFireFromButtonsAndKeysAndItemsFireThemAgainDuringTheCooldown()
    {
        // One item of type 0 and one of type 5 back the two skills; the saved right slot 5 is the
        // claymore.
        PlayerPrefs.SetInt("ItemType0", 1);
        PlayerPrefs.SetInt("ItemType5", 1);
        PlayerPrefs.SetString("equipright".Encryption(), "5".Encryption());
        Fight(6);
        string o = Play("wait 8", "show UI/Bottom/Skill0");
        // Direct with Count "1" is the item shortcut, shown while an item is held.
        Assert.Matches("Skill0 value=1[\\s\\S]*Direct\\s+Count \"1\"[\\s\\S]*Icon \\[skill_icon_0\\]", o);
        o = Play("click UI/Bottom/Skill0", "wait 0.3", "show Game/Hero/Player/ShotgunBlast", "show Shotgun(Clone)", "show UI/Bottom/Skill0");
        Assert.Matches("ShotgunBlast\\s+Spark0\\s+Spark1", o);
        Assert.Contains("Shotgun(Clone) anim=animation", o);
        Assert.Matches("Skill0 value=0\\.0\\d", o);
        Assert.Contains("not found", Play("wait 1", "show Shotgun(Clone)"));
        // The second click falls inside the cooldown, so the held item fires the shotgun. The item
        // is used up (ItemType0 becomes 0) and Direct disappears.
        o = Play("click UI/Bottom/Skill0", "wait 0.3", "show Shotgun(Clone)", "show UI/Bottom/Skill0");
        Assert.Contains("Shotgun(Clone) anim=animation", o);
        Assert.DoesNotContain("Direct", o);
        Assert.Equal(0, PlayerPrefs.GetInt("ItemType0", -1));
        FillsAtTheCooldownsPace(0, CharacterItem.GetSkillLeft());
        o = Play("key Keypad2", "wait 0.1", "show Skills", "show UI/Bottom/Skill1");
        Assert.Contains("Claymore", o);
        Assert.Matches("Skill1 value=0\\.0\\d", o);
        // The second Keypad2 inside the claymore's cooldown uses the type 5 item and lays a
        // ClaymoreCopy.
        Assert.Contains("ClaymoreCopy(Clone)", Play("key Keypad2", "wait 0.1", "show ClaymoreCopy(Clone)"));
        Assert.Equal(0, PlayerPrefs.GetInt("ItemType5", -1));
        FillsAtTheCooldownsPace(1, CharacterItem.GetSkillRight());
    }

    /// <summary>
    /// A gauge that an item restarted during its cooldown still fills at the pace of one cooldown.
    /// </summary>
    static void FillsAtTheCooldownsPace(int slot, string skill)
    {
        // Measures the slot's gauge over one second of game time.
        UIProgressBar bar = GameObject.Find("UI/Bottom/Skill" + slot).GetComponent<UIProgressBar>();
        // The skill index and the cooldown are stored encrypted. The cooldown is parsed with the
        // invariant culture so a decimal point reads the same anywhere.
        float cooldown = float.Parse(MonoSingleton<SkillManager>.inst.skills[int.Parse(skill.Descryption())].mData.cooldown.Descryption(), CultureInfo.InvariantCulture);
        float value = bar.value;
        Play("wait 1");
        // Allows 20% either side of 1/cooldown per second; for a cooldown of 10 that is 0.08 to
        // 0.12.
        Assert.InRange(bar.value - value, 0.8f / cooldown, 1.2f / cooldown);
    }

    [Fact]
    public void RageChargeOfTwoDeathsRunsBlueAndTakesATenthOfTheHerosMaxHpOffEachEnemyItMeets()
    {
        string hero = Build.Ids(typeof(CharacterStats), "playerID")[0];
        // Saved level 2 is shown as Lv.3, and the same 2 picks the hero data below.
        PlayerPrefs.SetString(hero + "Lv", "2".Encryption());
        // Two saved deaths light two of the three skulls and fill the rage gauge.
        PlayerPrefs.SetInt("nDieCount", 2);
        Fight(6);
        Assert.Matches("Level \"Lv.3\"[\\s\\S]*Gauge value=1\\s+SkillOn\\s+DieCount \"2/3\"\\s+Skull0 \\[angry_skull_on\\]\\s+Skull1 \\[angry_skull_on\\]\\s+Skull2 \\[angry_skull\\]",
            Play("wait 5", "show UI/Top"));
        // The first enemy, just out of the hero's reach, is met by the run before the hero can shoot it.
        CharacterData first = GameObject.Find("Game/Enemies").transform.GetChild(0).GetComponent<CharacterData>();
        while (first.transform.position.x > 8) Play("wait 0.1");
        int hp = int.Parse(first.iHP);
        // Starting the run resets the death count to 0, both on screen and in nDieCount.
        Assert.Matches("AngryRun anim=blue-run[\\s\\S]*DieCount \"0/3\"", Play("click UI/Top/Angry", "wait 0.1", "show AngryRun", "show UI/Top/Angry"));
        Assert.Equal(0, PlayerPrefs.GetInt("nDieCount", -1));
        Play("wait 1.4");
        // Integer division: a level data max HP of 250 would take 25 off the enemy's HP.
        Assert.Equal(hp - int.Parse(CharacterStats.GetCharacterData(hero, 2).dataMaxHP.Descryption()) / 10, int.Parse(first.iHP));
    }

    [Fact]
    public void WaveSendsItsEnemiesOnTimeAndKillsPayTheClearPrize()
    {
        Fight(6);
        // No enemy exists at 5.6 s. The first arrives by 6.1 s at full HP, the second is still
        // missing at 10.5 s and present at 11 s.
        Assert.DoesNotContain("(Clone)", Play("wait 5.6", "show Game/Enemies"));
        Assert.Matches("Enemies\\s+Skeleton_01\\(Clone\\) anim=Walk\\s+HP value=1\\s*$", Play("wait 0.5", "show Game/Enemies"));
        Assert.Equal(1, Count(Play("wait 4.4", "show Game/Enemies"), "(Clone)"));
        Assert.Matches("Skeleton_01\\(Clone\\)[\\s\\S]*Skeleton_00\\(Clone\\)", Play("wait 0.5", "show Game/Enemies"));
        // The clear prize starts at zero and grows only once an enemy has died.
        Assert.Equal("0", MonoSingleton<GameDataManager>.inst.clearPrize.Descryption());
        Assert.Contains("anim=Death", PlayUntil("Game/Enemies", "anim=Death", 30));
        Assert.NotEqual("0", MonoSingleton<GameDataManager>.inst.clearPrize.Descryption());
    }

    [Fact]
    public void BackGateHandPunchesAnEnemyThenRestsFiveSeconds()
    {
        // Wave 50 is used for its back gate, whose hand punches with the att-2 head animation.
        Fight(49);
        Play("wait 30");
        Assert.Matches("Rock\\s+Hand\\s+Head anim=att-2", PlayUntil("Game/BackGate", "att-2", 10));
        string rest = Play("wait 0.7", "show Game/BackGate");
        // 0.7 s plus 14 waits of 0.2 s checks 3.5 s of rest; the Rock must stay away throughout.
        for (int i = 0; i < 14; i++) rest += Play("wait 0.2", "show Game/BackGate");
        Assert.DoesNotContain("Rock", rest);
        // The next punch must come within 5 s more.
        Assert.Contains("att-2", PlayUntil("Game/BackGate", "att-2", 5));
    }

    [Fact]
    public void WinPaysPrizeAndKillsAdvancesTheWaveAndQuitsToTheMap()
    {
        // The saved WaveDie count of 2 must be cleared to 0 by the win.
        PlayerPrefs.SetInt("WaveDie", 2);
        Fight(6);
        Assert.Contains("Get \"141\"", PlayUntil("UI/Win", "Get", 80));
        Assert.Contains("Body anim=Win", Play("show Game/Hero/Player/Body"));
        // The win pays 141 into the saved money, and the stage advances from 6 to 7.
        Assert.Equal("141", MoneyData.GetValue());
        Assert.Equal("7", PlayerPrefs.GetString("stage".Encryption(), "").Descryption());
        Assert.Equal(0, PlayerPrefs.GetInt("WaveDie", -1));
        string o = Play("click UI/Win/Result/Quit", "wait 5", "show WORLD/Top");
        Assert.Contains("scene WORLD", o);
        // The map's top bar then names the next wave to play, WAVE.8.
        Assert.Contains("Wave \"WAVE.8\"", o);
    }

    [Fact]
    public void CastleFallsToTheWaveThenTheLoseScreenPaysDoublesByAdAndReplays()
    {
        Fight(49);
        Assert.Matches("Castle \\[castle\\]\\s+HP value=0\\.\\d", PlayUntil("Game/Castle", "HP value", 60));
        Assert.Matches("Castle\\s+HP value=0\\.\\d+\\s+Warning", Play("show UI/Top/Castle"));
        UISprite theme = GameObject.Find("Game/Background/Theme3/BG").GetComponent<UISprite>();
        // The background is white before the loss; after Regame it has a different colour.
        Assert.Equal(Color.white, theme.color);
        // The two-space indent and both newlines match only the CastleDestroy child directly under
        // UI.
        Assert.Contains("\n  CastleDestroy\n", PlayUntil("UI", "\n  CastleDestroy\n", 60));
        string o = PlayUntil("UI/Lose", "ADView", 10);
        Assert.Matches("Lose\\s+Black\\s+Point \"(\\d+)\"\\s+Score\\s+Regame\\s+Quit\\s+Shop\\s+ADView", o);
        int prize = int.Parse(Regex.Match(o, "Point \"(\\d+)\"").Groups[1].Value);
        Assert.True(prize > 0);
        // The loss pays its prize into the saved money.
        Assert.Equal(prize.ToString(), MoneyData.GetValue());
        Assert.Contains("HP value=0\n", Play("show UI/Top/Castle"));
        Assert.Equal(1, PlayerPrefs.GetInt("nDieCount", 0));
        // Watching the ad doubles both the shown prize and the saved money, then removes the
        // ADView button.
        o = Play("click UI/Lose/ADView", "wait 3", "show UI/Lose");
        Assert.Contains("Point \"" + prize * 2 + "\"", o);
        Assert.DoesNotContain("ADView", o);
        Assert.Equal((prize * 2).ToString(), MoneyData.GetValue());
        o = Play("click UI/Lose/Regame", "click GameDataManager/ADPopup/Close", "wait 5", "show UI/Story");
        Assert.Contains("TAP TO FIGHT", o);
        Assert.Equal(3, HeartData.HeartNum());
        Assert.NotEqual(Color.white, GameObject.Find("Game/Background/Theme3/BG").GetComponent<UISprite>().color);
    }

    [Fact]
    public void DeadHeroRevivesForThreeHeartsWithFullHpAndTheRageChargeOfOneDeathRunsBlackWithTheBirds()
    {
        Fight(59);
        Play("wait 4", "press UI/Bottom/Right", "wait 4", "release UI/Bottom/Right");
        // Both blood overlays fade in while the hero dies.
        Assert.Matches("Left \\[r01\\] alpha=0\\.\\d+\\s+Right \\[r01\\] alpha=0\\.\\d+", PlayUntil("UI/Blood", "r01", 20));
        // The first death is counted in nMaxDieCount; points stop while the Revive panel is shown.
        Assert.Matches("Revive\\s+Count \"4\"\\s+HP\\s+OK\\s+NO", PlayUntil("UI/Revive", "Count", 40));
        Assert.Equal(1, PlayerPrefs.GetInt("nMaxDieCount", 0));
        int points = Points();
        Play("wait 1");
        Assert.Equal(points, Points());
        string o = Play("click UI/Revive/OK", "wait 0.1", "show Game/Hero/Player", "show UI");
        // Reviving adds the ImmortalTimer, restores HP to 1 and counts one death towards rage.
        Assert.Contains("ImmortalTimer", o);
        Assert.Matches("Player\\s+HP value=1\\s", o);
        Assert.Contains("DieCount \"1/3\"", o);
        Assert.DoesNotContain("Revive", o);
        // Hearts then read 1.
        Assert.Equal(1, HeartData.HeartNum());
        Play("wait 1");
        Assert.True(Points() > points);
        // One death launches the black run with the birds.
        Assert.Matches("Player[\\s\\S]*Birds[\\s\\S]*AngryRun anim=black-run", Play("click UI/Top/Angry", "wait 0.1", "show Game/Hero", "show AngryRun"));
        Assert.Contains("DieCount \"0/3\"", Play("show UI/Top/Angry"));
    }

    [Fact]
    public void TutorialsTeachMovingFightingAndSummoningOverTheFirstTwoWaves()
    {
        // Wave 1 opens the move tutorial and sends no enemies until it has been worked through.
        string o = Fight(0) + Play("wait 5", "show UI/Tutorial/Move", "show Game/Enemies");
        Assert.Contains("\"Protect the castle from the skeletons!\"", o);
        Assert.DoesNotContain("(Clone)", o);
        Assert.Contains("\"Move back to defend the castle.\"", Play("press UI/Bottom/Right", "wait 1", "release UI/Bottom/Right", "wait 7", "show UI/Tutorial/Move"));
        Assert.Contains("\"The skeletons are coming!\"", Play("press UI/Bottom/Left", "wait 2", "release UI/Bottom/Left", "show UI/Tutorial/Move"));
        // These are real-time pauses, not game waits. Each check that follows expects the tutorial
        // message to have moved on after the pause.
        Thread.Sleep(2200);
        Assert.Contains("\"I must stop them before they reach the castle.\"", Play("wait 0.1", "show UI/Tutorial/Move"));
        Thread.Sleep(2200);
        Assert.Contains("\"Far enemies: the hero shoots the gun.\"", Play("wait 0.1", "show UI/Tutorial/Move"));
        Assert.Contains("\"Near enemies: the hero swings the sword.\"", PlayUntil("UI/Tutorial/Move", "sword", 30));
        Thread.Sleep(2200);
        Play("wait 0.1", "press UI/Bottom/Right", "wait 1", "release UI/Bottom/Right", "wait 1");
        Thread.Sleep(1200);
        Assert.Contains("\"Tap the skill button to use a skill!\"", Play("wait 0.1", "show UI/Tutorial/Move"));
        // Tapping the skill clears the skill prompt, leaving no Label under the move tutorial.
        Assert.DoesNotContain("Label", Play("click UI/Bottom/Skill0", "wait 0.1", "show UI/Tutorial/Move"));
        Assert.Contains("\"Dog Unlocked\"", PlayUntil("UI/Win", "Exit", 60));
        // From the win screen, Play goes through the ad popup and the story tap into wave 2 and
        // its summon tutorial.
        o = Play("click UI/Win/CharacterOpen/Exit", "click UI/Win/Result/Play", "click GameDataManager/ADPopup/Close", "wait 5", "click UI/Story", "wait 5",
            "show UI/Tutorial/Summon");
        Assert.Contains("\"A dog joins the fight!\"", o);
        Assert.Equal(3, HeartData.HeartNum());
        Thread.Sleep(2200);
        o = Play("wait 0.1", "show UI/Tutorial/Summon", "show UI/Bottom/Unit0");
        Assert.Contains("\"Summon the dog with points.\"", o);
        Assert.Matches("Message\\s+Label \"Tap here to summon the dog.\"[\\s\\S]*Hand", o);
        // The tutorial's tap summons the dog and moves the messages on.
        o = Play("click UI/Bottom/Unit0", "wait 0.1", "show UI/Tutorial/Summon", "show UI/Bottom/Unit0", "show Game/Units");
        Assert.Contains("\"Points fill up over time.\"", o);
        Assert.Contains("\"Go, dog!\"", o);
        Assert.Contains("Dog(Clone)", o);
        Assert.Contains("\"Mummy Unlocked\"", PlayUntil("UI/Win", "Exit", 60));
    }

    [Fact]
    public void EffectsPinTheCastleRiseTheImmortalHeartAndShowTheHealersHeal()
    {
        // Saved right slot 6 is the skill that adds the heart under the ImmortalTimer.
        PlayerPrefs.SetString("equipright".Encryption(), "6".Encryption());
        Fight(6);
        // The castle is pinned 0.5 right of the screen's left edge, compared to 3 decimal places.
        Assert.Equal(Camera.main.ScreenToWorldPoint(Vector3.zero).x + 0.5f, GameObject.Find("Game/Castle").transform.position.x, 3);
        Assert.Matches("ImmortalTimer\\s+Heart", Play("wait 4", "click UI/Bottom/Skill1", "wait 0.1", "show Game/Hero/Player/ImmortalTimer"));
        // The heart is gone after 1.2 s.
        Assert.DoesNotContain("Heart", Play("wait 1.2", "show Game/Hero/Player/ImmortalTimer"));
        PlayUntil("UI/Bottom/Unit3", "Full", 20);
        // Unit 3 heals, and each heal sprite shows b001.
        Assert.Matches("Heal\\s+Heal0 \\[b001\\]\\s+Heal1 \\[b001\\]\\s+Heal2 \\[b001\\]", Play("click UI/Bottom/Unit3", "wait 1", "show Game/Units"));
    }
}
