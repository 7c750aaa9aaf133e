/*
 * Builds the battle scene and the fighter and skill-icon prefabs it uses out of plain GameObjects,
 * filling component fields by name through Build's Add and Set. Register hands EngineHost a
 * builder for the "_game" scene and one builder per prefab path. Game later loads the unit and
 * icon prefabs by those same paths, so Register must have run first. Game builds the world, the
 * hero, the skills and the UI in an order where each component exists before another is given a
 * reference to it, and it hides most objects once their children are made. Ids reads the id arrays
 * that type units, enemies and skills.
 */
using System;
using SmoothMoves;
using Spine.Unity;
using TargetPro;
using UnityEngine;
using static Build;

/// <summary>
/// The battle scene "_game" as the editor holds it, and the prefabs it loads: the summoned units and the
/// wave enemies (Prefabs/Char/Enemy/&lt;name&gt;). The road runs along y = -10 in world units; the camera
/// sees x from -53 to 53. Allies are on layer 8 ("Player"), enemies on layer 9. Art is left out.
/// </summary>
static class BattleScene
{
    /// <summary>
    /// Layer numbers for the two sides. A tracker's mask is 1 shifted by one of them, so Ally gives
    /// 256 and Enemy gives 512.
    /// </summary>
    const int Ally = 8, Enemy = 9;
    /// <summary>
    /// World y of the road. Enemies spawn at this height, and the units' root, their end point, the
    /// hero and the back gate stand at it too.
    /// </summary>
    const float Ground = -10f;

    public static void Register()
    {
        EngineHost.RegisterScene("_game", Game);
        // The units that PlayerRespawner pools, typed by their ids as CharacterStats holds them.
        string[] ids = Ids(typeof(CharacterStats), "playerID");
        // Entry 0 of the id array belongs to the hero, since Game gives it to Player. Unit i
        // therefore takes id i + 1: Dog gets id 1 and Franken id 5. The array needs at least six
        // entries.
        string[] units = { "Dog", "Mummy", "Archer", "Healer", "Franken" };
        // Move speed and tracker range per unit, in the same order as units. The Archer sees 25
        // units away, the Healer 12 and the rest 8.
        float[] speed = { 0.2f, 0.1f, 0.12f, 0.12f, 0.08f }, range = { 8, 8, 25, 12, 8 };
        for (int i = 0; i < units.Length; i++)
        {
            // Copy of the index for the lambda. A for loop shares one i, so without the copy every
            // builder would run with i equal to 5 and read past the arrays.
            int n = i;
            // n == 3 marks the Healer, whose tracker then aims at its own side.
            EngineHost.RegisterPrefab("Prefabs/Char/Unit/" + units[n], () => Fighter(units[n], ids[n + 1], false, speed[n], range[n], n == 3));
        }
        // Every enemy of the enemy table, which is every name the stage table spawns.
        foreach (string name in Ids(typeof(EnemyStats), "enemyID"))
        {
            // The ranged enemies are the skeleton archers and the dragon, and the healer is
            // matched by its exact name. For "Skeleton_Dragon", archer is true, so it gets range
            // 25 here and speed 0.07 on the next line.
            bool archer = name.StartsWith("SkelArcher") || name == "Skeleton_Dragon", heals = name == "Skeleton_Healer";
            // Names holding "Dog" are tested first and move at 0.2. The king, the zombie and the
            // dragon move at 0.07, and every other enemy at 0.1.
            float s = name.Contains("Dog") ? 0.2f : name == "Skeleton_King" || name == "Skeleton_Zombie" || name == "Skeleton_Dragon" ? 0.07f : 0.1f;
            // name, s, archer and heals are fresh variables on each pass, so each builder keeps
            // its own values. Enemies that neither shoot nor heal get range 7.
            EngineHost.RegisterPrefab("Prefabs/Char/Enemy/" + name, () => Fighter(name, name, true, s, archer ? 25 : heals ? 12 : 7, heals));
        }
        // The skill buttons' icons: a gauge clip and the item count of the skill.
        for (int i = 0; i < 9; i++)
        {
            // Per-icon copy of the index, for the same capture reason as n above. Icon k goes with
            // skill k and with item type number k.
            int k = i;
            EngineHost.RegisterPrefab("Prefabs/UI/SkillIcon" + k, () =>
            {
                GameObject icon = new GameObject("SkillIcon" + k);
                // The count label sits on this child, so the scale tween set up next scales the
                // count and not the gauge clip or the shop button.
                Transform direct = Obj("Direct", icon.transform).transform;
                Tween<TweenScale>(direct.gameObject, 0.5f).to = new Vector3(1.2f, 1.2f, 1);
                Add<Cross_DirectItemCheck>(icon, "ClipSprite", Sprite("clip", icon.transform, "ingame_skill_bg_guage"),
                    "itemType", (Cross_ItemManager.ItemType)k, "Label_ItemCount", Label("Count", direct), "Btn_Shop", Button("Shop", icon.transform));
                Sprite("Icon", icon.transform, "skill_icon_" + k);
                return icon;
            });
        }
        // A bare object that each SkillButton loads as its Empty entry.
        EngineHost.RegisterPrefab("Prefabs/UI/SkillEmpty", () => new GameObject("SkillEmpty"));
    }

    // ---- small builders of this scene ----

    static AudioClip[] Clips(params string[] names) { return Array.ConvertAll(names, n => new AudioClip { name = n }); }

    /// <summary>
    /// Loads by the paths Register gave EngineHost. The cast throws if what comes back is some
    /// other kind of object.
    /// </summary>
    static GameObject Prefab(string path) { return (GameObject)Resources.Load(path); }

    static TargetTracker Tracker(GameObject go, float range, int layer)
    {
        // Add reuses a TargetTracker already on go, so a second call on the same object overwrites
        // its range and mask instead of adding a tracker. That is why the hero's skill tracker and
        // the birds' tracker sit on objects of their own.
        return Add<TargetTracker>(go, "range", range, "targetLayers", 1 << layer);
    }

    /// <summary>
    /// A unit or an enemy: a Spine body, a target mark on its side's layer, a tracker of the side it fights
    /// (a healer: of its own side), an HP bar; enemies carry the capsule that traps and mines feel.
    /// </summary>
    static GameObject Fighter(string name, string id, bool enemy, float speed, float range, bool heals)
    {
        // The side decides the layer, and enemy trackers and ally trackers look for that layer.
        GameObject go = new GameObject(name) { layer = enemy ? Enemy : Ally };
        // fDeadLine is 50 for both sides. The HP bar is a child object named HP.
        CharacterData c = Add<CharacterData>(go, "sCharID", id, "isEnemy", enemy, "fMoveSpeed", speed, "fDeadLine", 50f,
            "SpineBoneAnim", Add<SkeletonAnimation>(go), "tTargetable", Add<Targetable>(go),
            "tTracker", Tracker(go, range, enemy != heals ? Ally : Enemy), "pgb_HP", Add<tk2dUIProgressBar>("HP", go.transform));
        // Only enemies get the capsule collider. Allies get no collider from this builder.
        if (enemy) go.AddComponent<CapsuleCollider>();
        if (heals)
        {
            // Three heal sprites stacked 2, 4 and 6 units above the fighter, under one parent that
            // is switched off and handed to CharacterData.
            GameObject heal = Obj("Heal", go.transform);
            Add<HealEffectController>(heal, "isEnemy", enemy, "go_Heal",
                new[] { Obj("Heal0", heal.transform, 0, 2), Obj("Heal1", heal.transform, 0, 4), Obj("Heal2", heal.transform, 0, 6) });
            // Iterating a Transform walks its direct children, which here are the three Heal
            // objects.
            foreach (Transform t in heal.transform) t.gameObject.AddComponent<tk2dSprite>();
            c.go_HealEffect = Off(heal);
        }
        return go;
    }

    // ---- the scene ----

    static void Game()
    {
        // Read once up front. The loop that types the nine skills indexes it from 0 to 8, so it
        // must hold nine entries.
        string[] skillIds = Ids(typeof(SkillDataStats), "skillID");

        // With a null parent, Add makes or finds a root object named Main Camera. An orthographic
        // size of 30 shows 60 world units of height.
        Camera cam = Add<Camera>("Main Camera", null, "orthographicSize", 30f);
        cam.gameObject.AddComponent<CameraMove>();
        // Game and UI are the two roots that world objects and interface objects hang under.
        Transform game = Obj("Game", null).transform;
        Transform ui = Obj("UI", null).transform;
        Camera uiCam = Add<Camera>("Camera", ui);
        Add<StageBGMManager>("StageBGMManager", null).clip_BGM = Clips("bgm_battle1", "bgm_battle2");
        Obj("PlayerCheck", null).AddComponent<PlayerCheck>();
        Obj("FPS", null).AddComponent<FPSDisplay>();

        // ---- the world: background, castle, back gate, enemies ----
        GameObject[] themes = new GameObject[5];
        // Theme i selects ThemeType number i and the sprite bg_theme(i+1), so i = 0 uses
        // bg_theme1.
        for (int i = 0; i < 5; i++)
        {
            Transform theme = Obj("Background/Theme" + (i + 1), game).transform;
            ThemeColorChange colors = Add<ThemeColorChange>(theme.gameObject, "SelectType", (ThemeColorChange.ThemeType)i, "MainBG", Sprite("BG", theme, "bg_theme" + (i + 1)));
            // Fills ObjectA to ObjectF with a one-sprite array each. Set throws
            // MissingFieldException if ThemeColorChange lacks one of these names.
            foreach (char k in "ABCDEF") Set(colors, "Object" + k, new[] { Sprite("Object" + k, theme) });
            // Each theme is hidden once built, and the array goes to CastleManager as its
            // go_Castle.
            themes[i] = Off(theme.gameObject);
        }
        BackgroundManager back = Add<BackgroundManager>("Background", game);

        Transform top = Obj("Top", ui).transform;
        // The castle stands near the left edge at x = -48, 5 units above the road.
        GameObject castle = Obj("Castle", game, -48, -5);
        // Castle HP is shown twice: as NGUI bars under Top here, and as a tk2d bar in the world
        // assigned below.
        PlayerGateManager gate = Add<PlayerGateManager>(castle, "CastleSprite", Add<UISprite>(castle, "spriteName", "castle"),
            "ngui_pgb_HP", Add<UIProgressBar>("Castle/HP", top), "ngui_warning_pgb_HP", Add<UIProgressBar>("Castle/Warning", top),
            "Warning", Tween<TweenPosition>(Obj("Castle/Warning", top), 0.5f));
        // A world HP bar 12 units above the castle, with an HpViewer, switched off once built.
        GameObject castleHp = Obj("HP", castle.transform, 0, 12);
        gate.pgb_HP = Add<tk2dUIProgressBar>(castleHp);
        castleHp.AddComponent<HpViewer>();
        Off(castleHp);
        Add<CastleManager>(castle, "go_Castle", themes);
        Add<UIBatcher>(castle, "UI_Position", UIBatcher.POSITION.LEFT_CENTER, "isColliderDestroy", true);

        // The back gate: its trigger wakes the rock hand, which punches the enemies at the gate back.
        BackGate backGate = Add<BackGate>(Obj("BackGate", game, 0, Ground), "fOffset", 35f);
        GameObject rock = Obj("Rock", backGate.transform);
        GameObject handObj = Obj("Hand", rock.transform);
        Cross_BackGateHand hand = Add<Cross_BackGateHand>(handObj, "Head", Add<SkeletonAnimation>("Head", handObj.transform));
        Add<BoxCollider>(handObj, "size", new Vector3(6, 4, 1));
        // The hand rises from 4 units below its place over 0.6 s and calls hand.End when the tween
        // finishes. The scale tween grows it from half size in 0.3 s.
        hand.tw_position = Tween<TweenPosition>(handObj, 0.6f, hand.End);
        hand.tw_position.from = new Vector3(0, -4, 0);
        hand.tw_scale = Tween<TweenScale>(handObj, 0.3f);
        hand.tw_scale.from = new Vector3(0.5f, 0.5f, 1);
        // Rock and hand stay hidden. The trigger below holds the rock as go_ROCK.
        Off(rock);
        GameObject trigger = Obj("Trigger", backGate.transform);
        Add<BoxCollider>(trigger, "size", new Vector3(6, 4, 1));
        trigger.AddComponent<AudioSource>();
        Add<Cross_BackTriggerIn>(trigger, "go_ROCK", rock);

        // Enemies enter at x = 52, just inside the camera's right edge of 53, and are given the
        // castle's transform as tGate.
        EnemyRespawner enemies = Add<EnemyRespawner>("Enemies", game, "respawnPosition", new Vector3(52, Ground, 0), "tGate", castle.transform);

        // ---- the skills, typed as the skill table and the shop type them ----
        Transform hero = Obj("Hero", game, -40, Ground).transform;
        // Made with new GameObject rather than Obj, so no name lookup is involved. The Player
        // component is added now because the skills below need a reference to it. The later
        // Add<Player> finds this same component and only fills its fields.
        GameObject playerObj = new GameObject("Player") { layer = Ally };
        Player player = playerObj.AddComponent<Player>();
        Transform skills = Obj("Skills", null).transform;
        SkillData[] skill = new SkillData[9];
        // Slot i must match skill id i, because the loop below types slot i with skillIds[i].
        // Slots 1 to 3, 7 and 8 are area skills, with ranges from 30 to 40.
        skill[0] = Add<SKill_Shotgun>("Shotgun", skills, "player", player);
        skill[1] = Area("Bats", skills, player, 30);
        skill[2] = Area("Tornado", skills, player, 30);
        skill[3] = Area("BloodSea", skills, player, 35);
        // The wall is on the allies' layer and carries a Targetable, so it falls inside the mask
        // of the enemy trackers, which aim at layer 8.
        GameObject wall = Obj("Interrupt", skills);
        wall.layer = Ally;
        wall.AddComponent<Targetable>();
        Add<Interrupt>(wall, "player", player, "pgb_Gauge", Add<tk2dUIProgressBar>("Gauge", wall.transform), "_damage", "300".Encryption());
        skill[4] = wall.AddComponent<InteruptEffect>();
        // Slot 5 is the SkillData found on the claymore object that Mine builds.
        skill[5] = Mine(Obj("Claymore", skills), player).GetComponent<SkillData>();
        skill[6] = Add<Skill_Immotal>("Immortal", skills, "player", player);
        skill[7] = Area("IceRain", skills, player, 35);
        skill[8] = Area("Car", skills, player, 40);
        for (int i = 0; i < 9; i++)
        {
            // Each skill's type is the encrypted id at the same index, and its effect sound is
            // named skill0 to skill8.
            skill[i].type = skillIds[i].Encryption();
            skill[i].clip_Effect = Clips("skill" + i);
        }
        // An item fires a new claymore from this template; the other skills fire their own object again.
        SkillData[] copies = new SkillData[9];
        // The copy is a second, hidden mine. Add finds the SkillData that Mine already put on it
        // and gives it the template's type and sound. The other eight copy slots stay null.
        copies[5] = Add<SkillData>(Off(Mine(Obj("ClaymoreCopy", skills), player)), "type", skill[5].type, "clip_Effect", skill[5].clip_Effect);
        Add<SkillManager>(skills.gameObject, "skills", skill, "skills_copy", copies);

        // ---- the hero ----
        playerObj.transform.parent = hero;
        // A local x of 10 under the hero root at x = -40 puts the player at world x = -30 on the
        // road.
        playerObj.transform.localPosition = new Vector3(10, 0, 0);
        Transform p = playerObj.transform;
        // Three dust animations, each 2 units behind the player and each with its own audio
        // source.
        SkeletonAnimation[] dust = new SkeletonAnimation[3];
        for (int i = 0; i < dust.Length; i++)
        {
            dust[i] = Add<SkeletonAnimation>("Dust" + i, p);
            dust[i].transform.localPosition = new Vector3(-2, 0, 0);
            dust[i].gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "dust" };
        }
        // The shot flash sits at (8, 10) from the player. type_2 to type_5 are further positions
        // handed to ShotEffect.
        GameObject shotEffect = Obj("ShotEffect", p, 8, 10);
        ShotEffect shot = Add<ShotEffect>(shotEffect, "tShot", Obj("Flash", shotEffect.transform).transform, "tParent", p,
            "type_2", new Vector3(8, 10, 0), "type_3", new Vector3(9, 10, 0), "type_4", new Vector3(9, 10, 0), "type_5", new Vector3(10, 10, 0));
        shot.go_Smoke = Obj("Smoke", shotEffect.transform);
        shot.spr_Smoke = new[] { shot.go_Smoke.AddComponent<tk2dSprite>() };
        GameObject blast = Obj("ShotgunBlast", p, 10, 0);
        // The skill blast spans from fStart -30 to fEnd 30 and has two spark animators.
        Add<HitEffect>(blast, "_type", HitEffect.type.player, "fStart", -30f, "fEnd", 30f, "anim_Effect",
            new[] { Spark("Spark0", blast.transform), Spark("Spark1", blast.transform) });
        GameObject immortalTimer = Obj("ImmortalTimer", p, 0, 8);
        GameObject heart = Obj("Heart", immortalTimer.transform);
        heart.AddComponent<tk2dSprite>();
        Add<HeartEffect>(heart, "TargetPosition", new Vector3(0, 3, 0));
        // Made here so that p.Find("Shotgun") in the Player setup below finds it and switches it
        // off.
        Add<SkeletonAnimation>("Shotgun", p).gameObject.AddComponent<SpineCompleteHide>();
        GameObject tutoMove = Obj("Tutorial/Move", ui), tutoSummon = Obj("Tutorial/Summon", ui);
        Transform bottom = Obj("Bottom", ui).transform;
        GameObject blood = Obj("Blood", ui), revive = Obj("Revive", ui);
        // This second Add<Player> on the same object fills the component added earlier. Arguments
        // run left to right, so the Off calls inside hide each object as it is handed over. Entry
        // 0 of the player ids is the hero.
        Add<Player>(playerObj, "sCharID", Ids(typeof(CharacterStats), "playerID")[0], "fMoveSpeed", 0.3f,
            "SpineBoneAnim", Add<SkeletonAnimation>("Body", p), "SpineBoneGun", Add<SkeletonAnimation>("Gun", p), "SpineBoneSword", Add<SkeletonAnimation>("Sword", p),
            "boneAnim", playerObj.AddComponent<BoneAnimation>(), "pf_Dust", dust, "tTargetable", playerObj.AddComponent<Targetable>(),
            "tTracker", Tracker(playerObj, 30, Enemy), "tSkillTracker", Tracker(Obj("SkillTracker", p), 30, Enemy),
            "ngui_pgb_HP", Add<UIProgressBar>("Player/HP", top), "pgb_HP", Add<tk2dUIProgressBar>("HeroHP", game),
            "clip_Attack", Clips("sword"), "clip_Shot", Clips("gun"), "clipSkill", Clips("voice_skill"), "clip_Dying", new AudioClip { name = "dying" },
            "iHpRegenPerSecondsInitValue", 2, "fHPGrownValue", 1.1f,
            "MoveLeft", Add<BoxCollider>("Left", bottom).gameObject.AddComponent<UIEventListener>(),
            "MoveRight", Add<BoxCollider>("Right", bottom).gameObject.AddComponent<UIEventListener>(),
            "UICamera", uiCam, "go_ShotEffect", Off(shotEffect), "go_SkillShotGunEffect", Off(blast), "go_ShotGun", Off(p.Find("Shotgun").gameObject),
            "weapawn_Arrow", Add<PlayerShot>(Off(Obj("Bullet", p, 8, 10))), "eff_Blood", Add<BloodEffect>(blood), "go_bloodPopup", revive,
            "go_ImmortalTimer", Off(immortalTimer).transform, "Tutorial_Move", tutoMove, "Tutorial_Summon", tutoSummon,
            "Shot_Attack", Off(Obj("ShotAttack", ui)), "tf_EnemyMain", enemies.transform);

        // ---- the allies' pools ----
        Transform unitRoot = Obj("Units", game, -46, Ground).transform;
        // Both parents are the Units root at x = -46, and the end position is x = 50. The five
        // prefabs come from Register's builders.
        PlayerRespawner respawner = Add<PlayerRespawner>("PlayerRespawner", game, "parent_Etc", unitRoot, "parent_Hero", unitRoot,
            "endPosition", new Vector3(50, Ground, 0), "pf_Dog", Prefab("Prefabs/Char/Unit/Dog"), "pf_Mummy", Prefab("Prefabs/Char/Unit/Mummy"),
            "pf_Archer", Prefab("Prefabs/Char/Unit/Archer"), "pf_Healer", Prefab("Prefabs/Char/Unit/Healer"), "pf_Franken", Prefab("Prefabs/Char/Unit/Franken"));

        // ---- the battle UI ----
        GameObject pause = Obj("Pause", ui);
        Add<OptionManager>(pause, "btn_Quit", Button("Quit", pause.transform), "btn_ReGame", Button("ReGame", pause.transform),
            "btn_UnPause", Button("UnPause", pause.transform), "Black", Obj("Black", pause.transform));
        Add<_GameUIManager>(ui.gameObject, "btn_Pause", Button("Pause", top), "go_Pause", Off(pause),
            "btn_Speed", Button("Speed", top), "text_Speed", Label("Speed/Label", top), "Label_Player", Label("Player/Level", top),
            "SpeedInfoPopup", Off(Sprite("SpeedInfo", ui).gameObject), "Label_SpeedInfo", Label("SpeedInfo/Label", ui),
            "Btn_Auto", Add<UIEventListener>(Sprite("Auto", top).gameObject), "AutoInfoPopup", Off(Sprite("AutoInfo", ui).gameObject));
        // Runs after the UI manager is filled, because that call is what creates Top/Auto.
        Off(top.Find("Auto").gameObject);
        // The points label starts at "0", and the manager itself starts disabled.
        RespawnPointManager points = Add<RespawnPointManager>("Point", top, "txt_Point", Label("Point", top, "0"));
        points.enabled = false;

        // The rage button: three skulls fill from the deaths; the run starts from the hero.
        GameObject angry = Obj("Angry", top);
        angry.AddComponent<AudioSource>().clip = new AudioClip { name = "angry" };
        SkeletonAnimation run = Add<SkeletonAnimation>("AngryRun", p);
        run.gameObject.AddComponent<Cross_AngrySkill>();
        GameObject birds = Obj("Birds", p);
        birds.AddComponent<ParticleSystem>();
        Add<Cross_AngrySkillBtn>(angry, "Btn_AngrySkill", Add<UIEventListener>(angry), "AngryGauge", Add<UIProgressBar>("Gauge", angry.transform),
            "SkillOn", Off(Obj("SkillOn", angry.transform)), "Label_DieCount", Label("DieCount", angry.transform, "0/3"),
            "SkelSprite", new[] { Sprite("Skull0", angry.transform), Sprite("Skull1", angry.transform), Sprite("Skull2", angry.transform) },
            "tParent", p, "Spine_Angry", run, "tweenAngry", Tween<TweenPosition>(run.gameObject, 1.5f),
            "go_AngrySprite", Off(Obj("AngrySprite", ui)), "NGUICamera", uiCam,
            "BirdEvent", Add<Cross_BirdEvent>(birds, "tTracker", Tracker(birds, 25, Enemy)));
        // Set after Add because the AngrySprite object only exists once the argument list above
        // has made it. Transform.Find also reaches it while it is inactive.
        angry.GetComponent<Cross_AngrySkillBtn>().AngrySprite = Tween<TweenColor>(ui.Find("AngrySprite").gameObject, 0.5f);
        // A disabled pulse to 1.1 scale on the rage button.
        Tween<TweenScale>(angry, 0.5f).to = new Vector3(1.1f, 1.1f, 1);
        // The run animation and the birds are hidden after every reference to them has been handed
        // over.
        Off(run.gameObject);
        Off(birds);

        // Summon buttons: price, cooldown and the wave they open at (shown 1-based), by RespawnButton.TYPE.
        int[] price = { 10, 15, 20, 40, 65 }, lockLevel = { 2, 3, 4, 6, 5 };
        float[] delay = { 3, 5, 5, 8, 10 };
        UIProgressBar[] unitBars = new UIProgressBar[5];
        for (int i = 0; i < 5; i++)
        {
            Transform b = Obj("Unit" + i, bottom).transform;
            GameObject message = Off(Obj("Message", b));
            Label("Label", message.transform);
            Obj("spawn", b).AddComponent<ParticleSystem>();
            // Each button object carries its own gauge and listener. The gauge is kept in unitBars
            // for the revive popup.
            Add<RespawnButton>(b.gameObject, "pgb_Gauge", unitBars[i] = b.gameObject.AddComponent<UIProgressBar>(), "btn_Gauge", b.gameObject.AddComponent<UIEventListener>(),
                "iPoint", price[i], "fDelay", delay[i], "type", (RespawnButton.TYPE)i, "iLockLevel", lockLevel[i],
                "txt_Point", Label("Point", b), "txt_Level", Label("Level", b), "txt_LOCK", Label("Lock", b), "clip_Respawn", Clips("summon"),
                "Black", Obj("Black", b), "Full", Obj("Full", b), "twScale", Tween<TweenScale>(Obj("Icon", b), 0.2f),
                "Message", message, "Hand", Off(Obj("Hand", b)));
        }

        // Skill buttons: a tap (or keypad 1 / 2) fires the equipped skill when the gauge is full.
        UIProgressBar[] skillBars = new UIProgressBar[2];
        for (int i = 0; i < 2; i++)
        {
            Transform b = Obj("Skill" + i, bottom).transform;
            b.gameObject.AddComponent<BoxCollider>();
            Off(Obj("Hand", b));
            Obj("spawn", b).AddComponent<ParticleSystem>();
            SkillManager manager = skills.GetComponent<SkillManager>();
            // The cast gives the conditional a delegate type, which two bare method groups lack.
            // Button 0 then calls Skill_0 and button 1 calls Skill_1.
            Add<UIEventListener>(b.gameObject, "onClick", i == 0 ? (UIEventListener.VoidDelegate)manager.Skill_0 : manager.Skill_1);
            GameObject[] icons = new GameObject[9];
            // Both buttons load all nine icon prefabs that Register gave EngineHost.
            for (int k = 0; k < 9; k++) icons[k] = Prefab("Prefabs/UI/SkillIcon" + k);
            Add<SkillButton>(b.gameObject, "ButtonNumber", i, "skills", icons, "pgb_Skill", skillBars[i] = b.gameObject.AddComponent<UIProgressBar>(),
                "skill_level", Label("Level", b), "Empty", Prefab("Prefabs/UI/SkillEmpty"));
        }
        // The bottom bar is hidden after both rows of buttons inside it are made.
        Off(bottom.gameObject);

        // ---- intro, results and popups ----
        GameObject story = Obj("Story", ui);
        // A click hides the clicked object, which here is the story panel itself.
        Add<UIEventListener>(story, "onClick", (UIEventListener.VoidDelegate)(go => go.SetActive(false)));
        Label("Label", story.transform, "TAP TO FIGHT");
        Off(story);
        SkeletonAnimation countDown = Add<SkeletonAnimation>("CountDown", ui);
        Off(countDown.gameObject);

        GameObject lose = Obj("Lose", ui);
        Obj("Black", lose.transform);
        // This is the BloodEffect the Player already holds, and this call fills its lose-screen
        // fields.
        Add<BloodEffect>(blood, "SideSprite", new[] { Sprite("Left", blood.transform, "r01"), Sprite("Right", blood.transform, "r01") },
            "go_Lose", Off(lose), "txt_Point", Label("Point", lose.transform), "txt_Score", Label("Score", lose.transform),
            "btn_Regame", Button("Regame", lose.transform), "btn_Quit", Button("Quit", lose.transform), "btn_SHOP", Button("Shop", lose.transform),
            "btn_ADVIEW", Button("ADView", lose.transform), "clip_BGM", Clips("lose"),
            "go_CastleDestroy_back", Off(Obj("CastleDestroyBack", ui)), "go_CastleDestroy", Off(Obj("CastleDestroy", ui)));
        // The castle-destroy tween starts from triple scale and runs for 1 s, and its target is
        // left at the tween's own value.
        Tween<TweenScale>(ui.Find("CastleDestroy").gameObject, 1f).from = new Vector3(3, 3, 1);
        Off(blood);

        // Win builds the result, unlock and reward popups and returns the hidden WinEffect.
        WinEffect win = Win(Obj("Win", ui).transform);

        GameObject package = Obj("Package", revive.transform);
        // The revive popup gets skill slot 6, the immortal skill, along with the two skill bars
        // and the five unit bars.
        Add<RevivePopup>(revive, "txt_Count", Label("Count", revive.transform), "btn_HP", Button("HP", revive.transform),
            "btn_OK", Button("OK", revive.transform), "btn_NO", Button("NO", revive.transform), "go_BuyBlood", Obj("BuyBlood", revive.transform),
            "eff_Blood", blood.GetComponent<BloodEffect>(), "player", player, "skill", skill[6], "go_Win", win.gameObject,
            "pgb_Skill", skillBars, "pgb_Unit", unitBars, "PackagePopup", Off(package),
            "BuyPackage", Button("Buy", package.transform), "ClosePackage", Button("Close", package.transform));
        Off(revive);

        // Both tutorial types use the same field names, so one builder serves both.
        Tutorial<Tutorial_Move>(tutoMove);
        Tutorial<Tutorial_Summon>(tutoSummon);
        Obj("Sprite", tutoMove.transform);
        // The Tutorial parent was made implicitly when Tutorial/Move and Tutorial/Summon were
        // created.
        Add<TutorialManager>(ui.Find("Tutorial").gameObject, "go_Tuto", new[] { tutoMove, tutoSummon });

        // GameInterface gets the respawners, the player, the background, the bottom bar, the
        // popups, both cameras and the win screen. UnitIcon is given an empty array.
        Add<GameInterface>(game.gameObject, "managerEnemyRespawner", enemies, "managerPlayerRespawner", respawner, "managerPlayer", player,
            "managerBack", back, "managerUI", bottom.gameObject, "go_RevivePop", revive, "managerTuto", ui.Find("Tutorial").GetComponent<TutorialManager>(),
            "managerPoint", points, "clip_Start", Clips("start"), "gate_Back", backGate, "mainCam", cam, "NGUI_CAMERA", uiCam,
            "managerCastleManager", castle.GetComponent<CastleManager>(), "go_CountDown", countDown.gameObject, "sa_CountDown", countDown,
            "NewMonster", Off(Obj("NewMonster", ui)), "go_Story", story, "winEffect", win, "UnitIcon", new GameObject[0]);
    }

    static tk2dSpriteAnimator Spark(string name, Transform parent)
    {
        tk2dSpriteAnimator a = Add<tk2dSpriteAnimator>(name, parent);
        // Two clips of 0.3 s, named pHit and eHit.
        a.clips.Add(new tk2dSpriteAnimationClip { name = "pHit", length = 0.3f });
        a.clips.Add(new tk2dSpriteAnimationClip { name = "eHit", length = 0.3f });
        return a;
    }

    /// <summary>
    /// A skill that hits what its tracker holds every half second while it lasts (bats and the other area
    /// skills).
    /// </summary>
    static Skill_Bats Area(string path, Transform parent, Player player, float range)
    {
        GameObject go = Obj(path, parent);
        go.AddComponent<ParticleSystem>();
        // Each area skill gets its own tracker, aimed at enemies with the given range.
        return Add<Skill_Bats>(go, "player", player, "tTracker", Tracker(go, range, Enemy));
    }

    /// <summary>
    /// The claymore: a mine laid under the hero that the first enemy capsule sets off.
    /// </summary>
    static GameObject Mine(GameObject go, Player player)
    {
        // A 2 by 2 box with a 10-unit enemy tracker and an explosion child that starts hidden.
        Add<BoxCollider>(go, "size", new Vector3(2, 2, 1));
        go.AddComponent<Renderer>();
        Add<Claymore>(go, "player", player, "go_ExplorerEffect", Off(Obj("Explosion", go.transform)),
            "tTracker", Tracker(go, 10, Enemy), "clip_Explosion", new AudioClip { name = "explosion" }, "_damage", "80".Encryption());
        // A SkillData added after Claymore. Both the skill slot and the copy slot reach the mine
        // through GetComponent or Add on it.
        go.AddComponent<SkillData>();
        return go;
    }

    static void Tutorial<T>(GameObject go) where T : MonoBehaviour
    {
        Transform t = go.transform;
        GameObject hand = Obj("Hand", t);
        Tween<TweenPosition>(hand, 0.5f);
        // The child objects are made inside the argument list, and the Circle tweens below find
        // them by name.
        Add<T>(go, "Circle1", Obj("Circle1", t), "Circle2", Obj("Circle2", t), "Hand", hand, "Title", Obj("Title", t),
            "black", Obj("Black", t), "Talk", Obj("Talk", t));
        Tween<TweenScale>(t.Find("Circle1").gameObject, 0.5f).to = new Vector3(1.2f, 1.2f, 1);
        Tween<TweenScale>(t.Find("Circle2").gameObject, 0.5f).to = new Vector3(1.2f, 1.2f, 1);
        Label("Title/Label", t);
        Label("Talk/Label", t);
        Off(go);
    }

    /// <summary>
    /// The win screen with its result popup and the unlock, chapter and reward-box popups it opens.
    /// </summary>
    static WinEffect Win(Transform w)
    {
        GameObject result = Obj("Result", w);
        Obj("Black", result.transform);
        GameObject ch = Popup("CharacterOpen", w), sk = Popup("SkillOpen", w), wp = Popup("WeaponOpen", w);
        // Five unit spine slots, UNIT_1 to UNIT_5, start hidden in the character popup.
        for (int i = 1; i <= 5; i++) Off(Obj("MAIN/SPINE_DATA/UNIT_" + i, ch.transform));
        Sprite("MAIN/SkillICON", sk.transform);
        Label("MAIN/TEXT/Label2", sk.transform);
        // The weapon popup gets a GUN section and a SWORD section, each hidden. Only the icon name
        // differs between them.
        foreach (string kind in new[] { "GUN", "SWORD" })
        {
            Sprite("MAIN/" + kind + "/" + (kind == "GUN" ? "GunICON" : "SwordICON"), wp.transform);
            Label("MAIN/" + kind + "/Label", wp.transform);
            Label("MAIN/" + kind + "/Label2", wp.transform);
            Off(wp.transform.Find("MAIN/" + kind).gameObject);
        }
        GameObject newObject = Obj("NewObject", w), reward = Obj("Reward", w);
        GameObject[] rewards = new GameObject[11];
        // Eleven reward items, Item1 to Item11, each hidden and each with a label.
        for (int i = 0; i < 11; i++)
        {
            rewards[i] = Off(Obj("Item" + (i + 1), reward.transform));
            Label("Label", rewards[i].transform);
        }
        // The result popup, the chapter panel, the new-object popup and the reward popup are
        // handed over hidden. The three unlock popups arrive already hidden from Popup.
        WinEffect win = Add<WinEffect>(w.gameObject, "WinGuard", Obj("Guard", w), "WinChapter", Off(Obj("Chapter", w)),
            "Label_WinChapterTitle", Label("Chapter/Title", w), "Label_WinChapterNum", Label("Chapter/Num", w),
            "txt_Get", Label("Get", result.transform), "ResultPopup", Off(result),
            "btn_Quit", Button("Quit", result.transform), "btn_Play", Button("Play", result.transform), "btn_Shop", Button("Shop", result.transform),
            "btn_ChPopupShop", Button("Shop", ch.transform), "btn_WpPopupShop", Button("Shop", wp.transform), "btn_SkPopupShop", Button("Shop", sk.transform),
            "clip_win", Clips("win"), "newObjectPopup", Off(newObject), "Btn_NewObjectExit", Button("Exit", newObject.transform),
            "CharacterOpenPopup", ch, "Btn_ChPopupExit", Button("Exit", ch.transform), "SkillOpenPopup", sk, "Btn_SkPopupExit", Button("Exit", sk.transform),
            "WeaponOpenPopup", wp, "Btn_WeaponPopupExit", Button("Exit", wp.transform),
            "RewardOpenPopup", Off(reward), "Reward_Box", Add<SkeletonAnimation>("Box", reward.transform), "go_RewardObject", rewards,
            "Label_Reward", Label("Label", reward.transform), "Btn_GetReward", Button("Get", reward.transform),
            "SmokeParticle", Add<ParticleSystem>(Off(Obj("Smoke", reward.transform))),
            "audioBoxShow", new AudioClip { name = "box_show" }, "audioBoxOpen", new AudioClip { name = "box_open" });
        Off(w.gameObject);
        return win;
    }

    /// <summary>
    /// An unlock popup: its title, its text, and (for the weapon popup) a section per weapon kind.
    /// </summary>
    static GameObject Popup(string name, Transform parent)
    {
        // Both labels hang under MAIN, and the popup is returned hidden.
        GameObject popup = Obj(name, parent);
        Label("MAIN/TITLE_INFO/Label_Name", popup.transform);
        Label("MAIN/TEXT/Label", popup.transform);
        return Off(popup);
    }
}
