/*
 * Builds the menu scenes out of plain GameObjects, filling component fields directly or by name
 * through Build. Register hands EngineHost one builder per scene. Each builder first calls
 * Persistent, which makes the GameDataManager tree with its popups, loading panel, menu music and
 * senders unless a GameDataManager already exists. The scene builders then make their own roots
 * and wire each manager to the labels, buttons, tweens and popups it uses, hiding popups once they
 * are finished. Shop also wires two tab buttons whose click handlers swap the unit and skill
 * pages.
 */
using System;
using Spine.Unity;
using UnityEngine;
using static Build;

/// <summary>
/// The menu scenes as the editor holds them: Splash, Title, WORLD, SHOP and ENDING, and the objects
/// kept across scenes (GameDataManager with its popups and loading panel, the menu music, the score
/// and purchase-log senders). Art is left out: a sprite is its name.
/// </summary>
static class MenuScenes
{
    public static void Register()
    {
        // Scene names as EngineHost will load them. Each builder runs Persistent before building
        // its own objects.
        EngineHost.RegisterScene("Splash", Splash);
        EngineHost.RegisterScene("Title", Title);
        EngineHost.RegisterScene("WORLD", World);
        EngineHost.RegisterScene("SHOP", Shop);
        EngineHost.RegisterScene("ENDING", Ending);
    }

    // ---- small builders of these scenes ----

    /// <summary>
    /// A popup with no script of its own: inactive, and its "Close" button hides it.
    /// </summary>
    static GameObject Popup(string path, Transform parent)
    {
        GameObject popup = Obj(path, parent);
        // The lambda captures popup, so each Close button hides its own popup. Button passes the
        // handler on as UIEventListener's onClick.
        Button("Close", popup.transform, go => popup.SetActive(false));
        return Off(popup);
    }

    static tk2dTextMesh Text(string path, Transform parent) { return Add<tk2dTextMesh>(path, parent); }

    static tk2dUIItem Item(string path, Transform parent) { return Add<tk2dUIItem>(path, parent); }

    static tk2dSpriteAnimator Animator(string path, Transform parent, string[] clips)
    {
        tk2dSpriteAnimator animator = Add<tk2dSpriteAnimator>(path, parent);
        // Every clip added here loops. With SkillIndex the clip names are 0 to 8, one per skill
        // index.
        foreach (string clip in clips) animator.clips.Add(new tk2dSpriteAnimationClip { name = clip, loop = true });
        return animator;
    }

    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    /// <summary>
    /// Nine clip names for the skill animators, so clip k carries the name of skill k.
    /// </summary>
    static readonly string[] SkillIndex = { "0", "1", "2", "3", "4", "5", "6", "7", "8" };

    // ---- kept across scenes ----

    /// <summary>
    /// GameDataManager and what hangs on it. It sits in the first scene and keeps itself
    /// (DontDestroyOnLoad in its Start); a scene loaded while it exists does not build it again,
    /// just as MonoSingleton drops a second copy.
    /// </summary>
    static void Persistent()
    {
        // Skips the whole build when inst_noneCreate already finds a GameDataManager, so later
        // scenes reuse the first tree.
        if (MonoSingleton<GameDataManager>.inst_noneCreate != null) return;

        GameObject root = new GameObject("GameDataManager");
        Transform t = root.transform;
        root.AddComponent<AudioSource>();
        GameDataManager g = root.AddComponent<GameDataManager>();
        // One clip per SfxAudioClipName member, named after it. Enum.GetNames lists the names
        // sorted by their values, so when the values run 0, 1, 2 and so on, clip k matches value
        // k.
        g.SfxAudioClip = Array.ConvertAll(Enum.GetNames(typeof(GameDataManager.SfxAudioClipName)), Clip);

        // The loading panel has Normal and Battle variants, each with its own percent label, and
        // is stored hidden as pf_Loading.
        GameObject loading = Obj("Loading", t);
        LoadingManager lm = loading.AddComponent<LoadingManager>();
        lm.pb_loading = Add<UIProgressBar>("Bar", loading.transform);
        lm.go_Normal = Obj("Normal", loading.transform);
        lm.Label_loadingPercent = Label("Normal/Percent", loading.transform);
        lm.go_Battle = Obj("Battle", loading.transform);
        lm.Label_loadingPercentB = Label("Battle/Percent", loading.transform);
        g.pf_Loading = Off(loading);
        // A separate CashLoading object, stored hidden.
        g.go_CashLoading = Off(Obj("CashLoading", t));

        GameObject bag = Obj("BagPopup", t);
        Cross_BagPopup bagPopup = bag.AddComponent<Cross_BagPopup>();
        bagPopup.Btn_Buy = Button("Buy", bag.transform);
        bagPopup.Btn_EXIT = Button("Exit", bag.transform);
        g.BagPopup = Off(bag);

        // Script-less popups: each starts hidden and closes itself through its Close button.
        g.LifePopup = Popup("LifePopup", t);
        g.ADPopup = Popup("ADPopup", t);
        g.ALL_INIT_Popup = Popup("ALL_INIT_Popup", t);
        // An extra newPanel/Box child inside the all-init popup.
        Obj("newPanel/Box", g.ALL_INIT_Popup.transform);

        GameObject shop = Obj("ALL_SHOP_Popup", t);
        Cross_AllShopManager allShop = shop.AddComponent<Cross_AllShopManager>();
        // Two pages, Gold first and Skill second.
        allShop.go_Page = new[] { Obj("Gold", shop.transform), Obj("Skill", shop.transform) };
        allShop.btn_Close = Button("Close", shop.transform);
        g.ALL_SHOP_Popup = Off(shop);

        GameObject exit = Obj("EXIT_Popup", t);
        Obj("BLACK", exit.transform);
        g.btn_Exit_cancel = Button("Cancel", exit.transform);
        g.btn_Exit_Ok = Button("Ok", exit.transform);
        // The exit popup promotes another app each time it opens (AdManager); each one links to its store page.
        AdManager ads = Add<AdManager>("Ads", exit.transform);
        // Room for three ads, which must match the number of app ids below or the store into
        // go_ads runs past the end.
        ads.go_ads = new GameObject[3];
        string[] apps = { "com.example.zombierun", "com.example.puzzlepop", "com.example.towerknight" };
        for (int i = 0; i < apps.Length; i++)
        {
            GameObject ad = Obj(apps[i], ads.transform);
            // Each ad's store link is one fixed prefix followed by its app id.
            ad.AddComponent<AdScripts>().url = "https://play.google.com/store/apps/details?id=" + apps[i];
            // The buttons send AdScripts' messages, as NGUI's UIButtonMessage does.
            Button("Link", ad.transform, go => ad.SendMessage("OnLinkApp"));
            Button("Exit", ad.transform, go => ad.SendMessage("OnExit"));
            ads.go_ads[i] = Off(ad);
        }
        // The exit popup, with its ads inside, is stored hidden.
        g.EXIT_Popup = Off(exit);

        g.GoldPackagePopup = Popup("GoldPackagePopup", t);
        g.ADRemovePackagePopup = Popup("ADRemovePackagePopup", t);
        g.BagPackagePopup = Popup("BagPackagePopup", t);
        g.BikingPackagePopup = Popup("BikingPackagePopup", t);
        g.DirectPackagePopup = Popup("DirectPackagePopup", t);
        g.DirectPackagePopupA = Popup("DirectPackagePopupA", t);
        g.DirectPackagePopupB = Popup("DirectPackagePopupB", t);
        g.DirectPackagePopupC = Popup("DirectPackagePopupC", t);
        g.NetworkError = Popup("NetworkError", t);

        Add<BgmManager>("BgmManager", t).clip_BGM = Clip("bgm_menu");

        // The score and purchase-log senders post to the server stand-in; their keys are settings too.
        string server = (Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "").TrimEnd('/');
        ScoreManager score = Add<ScoreManager>("ScoreManager", t);
        score.PostScoreUrl = server + "/score/post";
        score.GetScoreUrl = server + "/score/get";
        // The score key comes from GAME_SCORE_KEY and the log key from GAME_LOG_KEY.
        score.secretKey = Environment.GetEnvironmentVariable("GAME_SCORE_KEY") ?? "";
        LogManager log = Add<LogManager>("LogManager", t);
        log.PostUrl = server + "/log";
        log.Key = Environment.GetEnvironmentVariable("GAME_LOG_KEY") ?? "";
    }

    // ---- scenes ----

    static void Splash()
    {
        // Persistent runs first here as in every scene, so the kept objects exist whichever scene
        // loads first.
        Persistent();
        SplashManager s = Add<SplashManager>(Obj("Splash", null));
        s.splash_camera = Add<Camera>(Obj("Main Camera", null));
        s.google_splash = Sprite("GoogleSplash", null, "splash_google").gameObject;
        s.zenlalix_splash = Sprite("StudioSplash", null, "splash_studio").gameObject;
        // The first fade-in plays at once; its end starts the second, whose end goes to the title.
        TweenAlpha first = Tween<TweenAlpha>(s.google_splash, 1.5f, s.Google_Splash_End);
        TweenAlpha second = Tween<TweenAlpha>(s.zenlalix_splash, 1.5f, s.Splash_End);
        // Both fades start fully transparent.
        first.from = second.from = 0f;
        // Only the first tween is enabled here, because Tween leaves each tween disabled.
        first.enabled = true;
    }

    static void Title()
    {
        Persistent();
        Cross_TitleManager title = Add<Cross_TitleManager>(Obj("Title", null));
        // The title's loading bar sits under the Title root.
        title.pb_Loading = Add<UIProgressBar>("LoadingBar", title.transform);
    }

    static void World()
    {
        Persistent();
        Transform ui = Obj("WORLD", null).transform;
        Cross_WorldMapManager m = ui.gameObject.AddComponent<Cross_WorldMapManager>();

        m.Label_WM_Title = Label("Top/Title", ui);
        m.Label_WM_Wave = Label("Top/Wave", ui);
        m.Label_PlayerLevel = Label("Top/Level", ui);
        m.Label_DieCount = Label("Top/DieCount", ui);

        // Daily, all-init, shop, coin shop, play.
        m.btn_Listener = new[] { Button("Menu/Daily", ui), Button("Menu/AllInit", ui), Button("Menu/Shop", ui), Button("Menu/CoinShop", ui), Button("Menu/Play", ui) };
        // Index 2 is Shop and index 4 is Play. These two buttons get a disabled pulse to 1.1
        // scale.
        Tween<TweenScale>(m.btn_Listener[2].gameObject, 0.5f).to = new Vector3(1.1f, 1.1f, 1f);
        Tween<TweenScale>(m.btn_Listener[4].gameObject, 0.5f).to = new Vector3(1.1f, 1.1f, 1f);
        m.DailyAlarm = Off(Obj("Menu/Daily/Alarm", ui));
        GameObject bagIcon = Obj("Menu/BagIcon", ui);
        // Button on the same path finds the BagIcon object just made, so its listener sits beside
        // Cross_BagIcon.
        bagIcon.AddComponent<Cross_BagIcon>().BuyBag = Button("Menu/BagIcon", ui);

        // The map: a background and ten themes of ten wave spots each.
        m.BG = new[] { Sprite("Map/BG", ui) };
        m.DragonMountain = Sprite("Map/DragonMountain", ui);
        m.ThemeObject = new GameObject[10];
        for (int theme = 0; theme < 10; theme++)
        {
            m.ThemeObject[theme] = Obj("Map/Theme" + theme, ui);
            for (int i = 0; i < 10; i++)
            {
                UISprite spot = Sprite("WAVE_Object/" + i, m.ThemeObject[theme].transform);
                // Spots run left to right, 100 apart from x = -450, and every odd spot is raised
                // by 60. Spot 3 sits at (-150, 60) and spot 9 at (450, 60).
                spot.transform.localPosition = new Vector3(-450 + 100 * i, i % 2 == 0 ? 0 : 60, 0);
                Label("Label", spot.transform);
                // Each spot's small box and clear icon start hidden.
                Off(Obj("small_box", spot.transform));
                Off(Obj("clear_icon", spot.transform));
            }
        }

        // The hero with the five guns and swords it may hold; its walk tween ends in WalkFinish.
        // A new player stands at the first wave spot; after a clear the map places it itself.
        GameObject player = Obj("Map/Player", ui, -450, -40);
        player.AddComponent<SkeletonAnimation>();
        // The 1.5 s walk tween is disabled until it is played.
        Tween<TweenPosition>(player, 1.5f, m.WalkFinish);
        m.tPlayer = player.transform;
        m.tGun = Obj("Gun", m.tPlayer).transform;
        m.tSword = Obj("Sword", m.tPlayer).transform;
        // Five of each weapon: Gun01 to Gun05 under Gun and Sword01 to Sword05 under Sword.
        for (int i = 1; i <= 5; i++)
        {
            Add<SkeletonAnimation>("Gun0" + i, m.tGun);
            Add<SkeletonAnimation>("Sword0" + i, m.tSword);
        }

        // The option menu slides in; its buttons are told apart by name.
        m.Btn_Option = Button("Option/Button", ui);
        m.Btn_OptionBack = Button("Option/Back", ui);
        // The back button starts hidden while the option button shows.
        Off(m.Btn_OptionBack.gameObject);
        Transform menu = Obj("Option/Menu", ui).transform;
        TweenPosition slide = Tween<TweenPosition>(menu.gameObject, 0.3f);
        slide.from = new Vector3(0, -300, 0);
        // The menu is placed at the tween's from value, 300 below its own origin, so it starts
        // where the slide begins.
        menu.localPosition = slide.from;
        m.tw_OPTION = new[] { slide };
        // Eight buttons in this order. BGM and SFX each get a sprite child next.
        m.Btn_Option_Listener = Array.ConvertAll(new[] { "BGM", "SFX", "NOTI", "ACHIVEMENT", "LEADERBOARD", "QA", "INIT", "EXIT" }, n => Button(n, menu));
        Add<UISprite>("BGM/Sprite", menu);
        Add<UISprite>("SFX/Sprite", menu);

        m.Tutorial = Obj("Tutorial", ui);
        m.NoticePopup = Popup("Popups/Notice", ui);
        Label("Label", m.NoticePopup.transform);
        m.Updete_Popup = Popup("Popups/Update", ui);

        // Options' "INIT": the popup that wipes the saved data.
        GameObject init = Obj("Popups/Init", ui);
        ResetPopup reset = init.AddComponent<ResetPopup>();
        // Yes and No are tk2dUIItems, unlike the NGUI buttons elsewhere in this scene.
        reset.btn_YES = Item("YES", init.transform);
        reset.btn_NO = Item("NO", init.transform);
        m.Init_Popup = Off(init);

        GameObject review = Obj("Popups/Review", ui);
        Review_Popup rp = review.AddComponent<Review_Popup>();
        rp.CloseButton = Button("Close", review.transform);
        rp.ReviewButton = Button("Review", review.transform);
        // The NotToday button fills DailyCheckButton.
        rp.DailyCheckButton = Button("NotToday", review.transform);
        m.ReviewPopup = Off(review);

        GameObject daily = Obj("Popups/Daily", ui);
        Cross_DailyManager dm = daily.AddComponent<Cross_DailyManager>();
        dm.TimeLeftLabel = Label("TimeLeft", daily.transform);
        dm.Btn_EXIT = Button("Exit", daily.transform);
        dm.tDayObject = new Transform[7];
        // Seven day slots, Day1 to Day7, each with two state objects, a GET button and two labels.
        for (int i = 0; i < 7; i++)
        {
            Transform day = dm.tDayObject[i] = Obj("Day" + (i + 1), daily.transform).transform;
            Obj("REWAREDED", day);
            Obj("NOGET", day);
            Button("GET", day);
            Label("GoldLabel", day);
            Label("Day_Label", day);
        }
        m.DailyPopup = Off(daily);
    }

    static void Shop()
    {
        Persistent();
        // tk2dUIManager gets a root object of its own beside the shop's tk2d items.
        Obj("tk2dUIManager", null).AddComponent<tk2dUIManager>();

        Transform top = Obj("TopUI", null).transform;
        TopUIManager topUI = top.gameObject.AddComponent<TopUIManager>();
        topUI.txt_Coin = Label("Coin", top);
        topUI.txt_Stage = Label("Stage", top);
        topUI.btn_CoinShop = Button("CoinShop", top);
        topUI.btn_Back = Button("Back", top);

        // The unit upgrade popup: current against next level, and the price.
        Transform unitPopup = Obj("UnitPopup", null).transform;
        PlayerShopUpgradePopup up = unitPopup.gameObject.AddComponent<PlayerShopUpgradePopup>();
        up.go_Pop = Obj("Pop", unitPopup);
        Transform pop = up.go_Pop.transform;
        up.txt_CurrentLevel = Text("CurrentLevel", pop);
        up.txt_CurrentAttack = Text("CurrentAttack", pop);
        up.txt_CurrentShot = Text("CurrentShot", pop);
        up.txt_CurrentHp = Text("CurrentHp", pop);
        up.txt_NextLevel = Text("NextLevel", pop);
        up.txt_NextAttack = Text("NextAttack", pop);
        up.txt_NextShot = Text("NextShot", pop);
        up.txt_NextHp = Text("NextHp", pop);
        up.txt_Price = Text("Price", pop);
        up.btn_Back = Item("Back", pop);
        up.btn_Upgrade = Item("Upgrade", pop);
        up.clip_Upgrade = Clip("upgrade");
        // Only the inner Pop is hidden. The UnitPopup root and its script stay active.
        Off(up.go_Pop);

        // One row per unit (the hero first), typed by the unit ids as CharacterStats holds them.
        Transform units = Obj("Units", null).transform;
        // UnitWindow and its scroll area share the Units root.
        units.gameObject.AddComponent<UnitWindow>().scr_List = units.gameObject.AddComponent<tk2dUIScrollableArea>();
        string[] unitIds = Ids(typeof(CharacterStats), "playerID");
        // One row per player id, with the hero at index 0, and every row points to the shared
        // upgrade popup.
        for (int i = 0; i < unitIds.Length; i++)
        {
            Transform row = Obj("Unit" + i, units).transform;
            PlayerShopViewer viewer = row.gameObject.AddComponent<PlayerShopViewer>();
            viewer.type = unitIds[i];
            viewer.pop = up;
            viewer.txt_Attack = Add<SysFontText>("Attack", row);
            viewer.txt_Arrow = Add<SysFontText>("Arrow", row);
            viewer.txt_Hp = Add<SysFontText>("Hp", row);
            viewer.txt_Lv = Text("Lv", row);
            viewer.btn_Upgrade = Item("Upgrade", row);
            viewer.txt_Price = Text("Upgrade/Price", row);
            // The upgrade button first, then the Max object.
            viewer.go_Button = new[] { viewer.btn_Upgrade.gameObject, Obj("Max", row) };
        }

        // The skill page: nine skills (buy, upgrade, lock by wave) and the two equip slots.
        Transform skills = Obj("Skills", null).transform;
        SkillInfomanager info = skills.gameObject.AddComponent<SkillInfomanager>();
        info.anim_InfoSkill = Animator("Info", skills, SkillIndex);
        info.txt_Info = Text("Info/Text", skills);
        info.txt_Price = Text("Price", skills);
        info.anim_Skill = new[] { Animator("Slot/0", skills, SkillIndex), Animator("Slot/1", skills, SkillIndex) };
        info.btn_Cancle = new[] { Item("Cancel/0", skills), Item("Cancel/1", skills) };
        info.btn_Buy = Item("Buy", skills);
        info.btn_Upgrade = Item("Upgrade", skills);
        // Order: Buy, Upgrade, Max, Locked.
        info.go_Button = new[] { info.btn_Buy.gameObject, info.btn_Upgrade.gameObject, Obj("Max", skills), Obj("Locked", skills) };
        info.txt_Unlock = Text("Locked/Unlock", skills);
        // Waves to clear before each skill opens, as the win screen announces them.
        info.iUnLockLevel = new[] { 0, 4, 9, 17, 27, 36, 41, 47, 54 };
        info.go_SkillStats = new GameObject[0];
        // Both arrays hold nine slots and are filled by skill index in the loop below.
        info.btn_Skill = new tk2dUIItem[9];
        info.btn_Lock = new tk2dUIItem[9];
        string[] skillNames = Ids(typeof(SkillDataStats), "skillID");
        // Descriptions by skill index. A title and its lines are split by newlines.
        string[] skillInfo = {
            "Shotgun\nBlast the enemies\nin front of you", "Bats\nA swarm of bats\nbites the enemies",
            "Tornado\nA whirlwind sweeps\nthe road", "Blood Sea\nA sea of blood\nhurts every enemy",
            "Wall\nA wall holds\nthe enemies back", "Claymore\nA mine blows up\nthe first enemies",
            "", "Meteor Rain\nRocks rain down\non the enemies", "" };
        SkillStats[] stats = new SkillStats[9];
        for (int i = 0; i < 9; i++)
        {
            Transform s = Obj("List/" + i, skills).transform;
            info.btn_Skill[i] = s.gameObject.AddComponent<tk2dUIItem>();
            s.gameObject.AddComponent<tk2dSprite>();
            // Each list entry also carries a gray UISprite.
            s.gameObject.AddComponent<UISprite>().color = Color.gray;
            SkillStats st = stats[i] = s.gameObject.AddComponent<SkillStats>();
            // The skill table's rows are keyed by the encrypted skill names. A skill not bought
            // shows its lock button (named by its index), which opens the panel.
            st.type = skillNames[i].Encryption();
            st.strInfo = skillInfo[i];
            st.Label_Level = Label("Level", s);
            st.Label_Atk = Label("Atk", s);
            st.Label_Cooldown = Label("Cooldown", s);
            // The lock item is named by its index, 0 to 8.
            info.btn_Lock[i] = Item(i.ToString(), s);
            GameObject buy = Button("Buy", s).gameObject, upgrade = Button("Upgrade", s).gameObject;
            Label("Label_Gold", buy.transform);
            Label("Label_Gold", upgrade.transform);
            // ButtonType order: lock, buy, upgrade, Max.
            st.ButtonType = new[] { info.btn_Lock[i].gameObject, buy, upgrade, Obj("Max", s) };
        }
        // The skill page starts hidden, so the units page is the one shown at first.
        Off(skills.gameObject);

        // The skill buy / upgrade popup.
        Transform skillPopup = Obj("SkillPopup", null).transform;
        SkillUpgradePopup sp = skillPopup.gameObject.AddComponent<SkillUpgradePopup>();
        sp.go_Pop = Obj("Pop", skillPopup);
        // pop is reused for this popup's inner panel.
        pop = sp.go_Pop.transform;
        sp.txt_CurrentLevel = Text("CurrentLevel", pop);
        sp.txt_CurrentDamage = Text("CurrentDamage", pop);
        sp.txt_CurrentHitCount = Text("CurrentHitCount", pop);
        sp.txt_CurrentCoolTime = Text("CurrentCoolTime", pop);
        sp.txt_NextLevel = Text("NextLevel", pop);
        sp.txt_NextDamage = Text("NextDamage", pop);
        sp.txt_NextHitCount = Text("NextHitCount", pop);
        sp.txt_NextCoolTime = Text("NextCoolTime", pop);
        sp.txt_Price = Text("Price", pop);
        sp.btn_Upgrade = Item("Upgrade", pop);
        sp.btn_Back = Item("Back", pop);
        sp.clip_Upgrade = Clip("upgrade");
        // SHOP_MainPopupManager sits on the same root and holds the upgrade popup, a title text
        // and a skill icon animator.
        SHOP_MainPopupManager popups = skillPopup.gameObject.AddComponent<SHOP_MainPopupManager>();
        popups.popup_Skill = sp;
        popups.txt_Title = Text("Title", pop);
        popups.anim_Skill = Animator("Icon", pop, SkillIndex);
        Off(sp.go_Pop);

        // The weapon buy popup (opened by PopupBuy.OnPopup).
        Transform buyPopup = Obj("BuyPopup", null).transform;
        PopupBuy pb = buyPopup.gameObject.AddComponent<PopupBuy>();
        pb.go_Pop = Obj("Pop", buyPopup);
        pop = pb.go_Pop.transform;
        // Ten looping clips, five guns and then five swords.
        pb.animItemView = Animator("Item", pop, new[] { "gun01", "gun02", "gun03", "gun04", "gun05", "sw01", "sw02", "sw03", "sw04", "sw05" });
        pb.txt_Itemname = Text("Name", pop);
        pb.txt_Price = Text("Price", pop);
        pb.btn_Buy = Item("Buy", pop);
        pb.btn_Back = Item("Back", pop);
        pb.clip_Buy = Clip("buy");
        Off(pb.go_Pop);

        // Volume sliders.
        Transform sound = Obj("Sound", null).transform;
        VolumeController volume = sound.gameObject.AddComponent<VolumeController>();
        // Two sliders, Music and Effect, on the Sound root.
        volume.scrMusic = Add<tk2dUIScrollbar>("Music", sound);
        volume.scrSound = Add<tk2dUIScrollbar>("Effect", sound);

        // The tabs switch between units and skills; the skill tab first brings each entry up to date.
        Button("Tabs/Unit", null, go => { skills.gameObject.SetActive(false); units.gameObject.SetActive(true); });
        Button("Tabs/Skill", null, go =>
        {
            // stats is captured by the lambda, so all nine SkillStats refresh before the page
            // becomes visible.
            foreach (SkillStats st in stats) st.RefreshStats();
            units.gameObject.SetActive(false);
            skills.gameObject.SetActive(true);
        });
    }

    static void Ending()
    {
        Persistent();
        Transform ui = Obj("ENDING", null).transform;
        Cross_EndingScene e = ui.gameObject.AddComponent<Cross_EndingScene>();
        // The credits scroll from y = -400 to 400 over 7 s. The tween is left disabled and handed
        // to Cross_EndingScene as tp_Label.
        TweenPosition credits = Tween<TweenPosition>(Label("Credits", ui, "THANK YOU FOR PLAYING").gameObject, 7f);
        credits.from = new Vector3(0, -400, 0);
        credits.to = new Vector3(0, 400, 0);
        e.btn_Skip = Button("Skip", ui);
        e.sa_LOGO_Ko = Add<SkeletonAnimation>("Logo_Ko", ui);
        e.sa_LOGO_En = Add<SkeletonAnimation>("Logo_En", ui);
        // Both logo animations start hidden.
        Off(e.sa_LOGO_Ko.gameObject);
        Off(e.sa_LOGO_En.gameObject);
        UILabel soon = Label("ComingSoon", ui, "COMING SOON");
        // Alpha 0 makes the Coming Soon label invisible for now.
        soon.color = new Color(1, 1, 1, 0);
        e.Label_Comingsoon = new[] { soon };
        e.tp_Label = credits;
    }
}
