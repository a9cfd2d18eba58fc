/*
 * Builds each scene's object tree in code, registering a builder with Engine for each scene index
 * from 0 to 6. Small helpers create named objects under a parent, add components and wire their
 * public fields to one another. Scene 0 creates only root-level manager objects. Scenes 1 to 6 lay
 * out panels, popups and fixed-size arrays for the game scripts. MainMenu also calls Persistent,
 * which adds the loader, audio, achievement, shop and reward objects at root level.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects as Unity would from the scene files: references filled, arrays
/// sized as the code indexes them, and the few inspector values the code needs.
/// Scenes: 0 opening, 1 main menu, 2 items, 3 survival, 4 duel, 5 packs, 6 rankings.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Each index must match the number passed to SceneManager.LoadScene; Program loads 0
        // first.
        Engine.RegisterScene(0, Opening);
        Engine.RegisterScene(1, MainMenu);
        Engine.RegisterScene(2, Items);
        Engine.RegisterScene(3, Survival);
        Engine.RegisterScene(4, Duel);
        Engine.RegisterScene(5, Packs);
        Engine.RegisterScene(6, Rankings);
    }

    static GameObject Go(string name, Transform parent, bool active = true)
    {
        var g = new GameObject(name);
        // A null parent makes the object a root, where Program's Find and Show start their walks.
        g.transform.SetParent(parent);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Each call makes a fresh GameObject, so components added this way each sit on their own
    /// object; components meant to share an object are added with gameObject.AddComponent.
    /// </summary>
    static T Add<T>(string name, Transform parent, bool active = true) where T : Component =>
        Go(name, parent, active).AddComponent<T>();

    static Text Txt(string name, Transform parent) => Add<Text>(name, parent);

    // A component that reads the Text on its own object, as SoulsText does.
    static T WithText<T>(string name, Transform parent) where T : Component
    {
        var g = Go(name, parent);
        // The Text goes onto the same object before T, so T finds it there.
        g.AddComponent<Text>();
        return g.AddComponent<T>();
    }

    static Sprite[] Sprites(string name, int count)
    {
        var sprites = new Sprite[count];
        // Names are numbered from 0: Sprites("Background", 3) gives Background0, Background1 and
        // Background2, the names Show prints.
        for (int i = 0; i < count; i++) sprites[i] = new Sprite { name = name + i };
        return sprites;
    }

    /// <summary>
    /// Clips last 1 by default; the soundtracks below pass 120.
    /// </summary>
    static AudioClip Clip(string name, float length = 1) => new AudioClip { name = name, length = length };

    /// <summary>A closed popup: hidden, transparent, with a title and a description.</summary>
    static T Pop<T>(string name, Transform parent, bool active = false) where T : PopUp
    {
        // Popups start inactive unless active is passed; GotRewardPopup is the only one created
        // active.
        var p = Add<T>(name, parent, active);
        p.canvasGroup = p.gameObject.AddComponent<CanvasGroup>();
        // Alpha 0 adds to inactivity, so a popup starts both hidden and transparent.
        p.canvasGroup.alpha = 0;
        p.title = Txt("Title", p.transform);
        p.description = Txt("Description", p.transform);
        return p;
    }

    /// <summary>
    /// Returns the GameObject, because the panels' loadingObject fields hold the object and callers
    /// reach its transform.
    /// </summary>
    static GameObject Loading(Transform parent) => Add<LoadingObject>("Loading", parent, false).gameObject;

    static Dresser Showcase(string name, Transform parent)
    {
        var dresser = Add<Dresser>(name, parent);
        // The SkeletonAnimation shares the Dresser's object, and callers copy it into their own
        // animation fields.
        dresser.skeletonAnimation = dresser.gameObject.AddComponent<SkeletonAnimation>();
        return dresser;
    }

    // The scene's camera background: one object a background, the one of backgroundId shown.
    static void Background(Transform parent)
    {
        var picker = Add<BackgroundPicker>("Background", parent);
        picker.isCamera = true;
        // Three camera backgrounds, Background0 to Background2, like the loader's three background
        // sprites.
        picker.bgObjects = new GameObject[3];
        for (int i = 0; i < 3; i++) picker.bgObjects[i] = Add<BGRotater>("Background" + i, picker.transform).gameObject;
    }

    static void Wallet(Transform parent)
    {
        WithText<SoulsText>("Souls", parent);
        WithText<JadesText>("Jades", parent);
    }

    static void Opening()
    {
        // The managers are roots with no parent, one object each.
        Add<SetupManager>("SetupManager", null);
        Add<ToolManager>("ToolManager", null);
        Add<HttpManager>("HttpManager", null);
        Add<AdManager>("AdManager", null);
        Add<MatchmakingManager>("MatchmakingManager", null);
        Add<OpeningSceneManager>("OpeningSceneManager", null);
    }

    // The persistent managers; returns the scene's shop popup.
    static PopUp Persistent()
    {
        var loaderCanvas = Go("LoaderCanvas", null).transform;
        var loader = Add<SceneLoader>("SceneLoader", loaderCanvas);
        loader.cg = loader.gameObject.AddComponent<CanvasGroup>();
        // The loader starts invisible and lets taps through; Tap refuses every tap while
        // blocksRaycasts is true, so this must start false.
        loader.cg.alpha = 0;
        loader.cg.blocksRaycasts = false;
        loader.loadingText = Txt("LoadingText", loader.transform);
        loader.pingPongEffect = Add<PingPongEffect>("LoadingIcon", loader.transform);
        // Speed 5 and strength 1 are inspector values.
        loader.pingPongEffect.speed = 5;
        loader.pingPongEffect.strength = 1;
        loader.bgPicker = Add<BackgroundPicker>("LoaderBackground", loader.transform);
        loader.bgPicker.image = loader.bgPicker.gameObject.AddComponent<Image>();
        loader.bgPicker.bgSprites = Sprites("Background", 3);

        var audio = Add<AudioManager>("AudioManager", null);
        // The manager's own object gets an AudioSource as well as the six named child sources
        // wired below.
        audio.gameObject.AddComponent<AudioSource>();
        audio.hitSource = Add<AudioSource>("HitSource", audio.transform);
        audio.swingSource = Add<AudioSource>("SwingSource", audio.transform);
        audio.weaponEffectSource = Add<AudioSource>("WeaponEffectSource", audio.transform);
        audio.soundtrackSource = Add<AudioSource>("SoundtrackSource", audio.transform);
        audio.effect1Source = Add<AudioSource>("Effect1Source", audio.transform);
        audio.effect2Source = Add<AudioSource>("Effect2Source", audio.transform);
        audio.buttonClip = Clip("Button");
        audio.scrollClip = Clip("Scroll");
        audio.slowContinuedClip = Clip("SlowContinued");
        audio.soundtrackList = new AudioClip[6];
        // Six soundtracks, Soundtrack0 to Soundtrack5, each 120 long.
        for (int i = 0; i < 6; i++) audio.soundtrackList[i] = Clip("Soundtrack" + i, 120);

        var achievementCanvas = Go("AchievementCanvas", null).transform;
        var achievements = Add<AchievementManager>("AchievementManager", achievementCanvas);
        achievements.popup = Pop<PopUp>("AchievementPopup", achievements.transform);
        // Duration 3 is an inspector value.
        achievements.duration = 3;

        var shopCanvas = Go("ShopCanvas", null).transform;
        var shop = Add<ShopManager>("ShopManager", shopCanvas);
        shop.popup = Pop<PopUp>("ShopPopup", shopCanvas);
        // The shop's loader starts inactive inside the shop popup.
        shop.loader = Go("ShopLoader", shop.popup.transform, false);
        // The buy button is an inactive template under Products, with its discount, amount, price
        // and image children wired and four sprites, ShopJades0 to ShopJades3.
        shop.prefab = Add<ShopBuyButton>("ShopBuyButton", Go("Products", shop.popup.transform).transform, false);
        shop.prefab.discountObject = Go("Discount", shop.prefab.transform);
        shop.prefab.discountText = Txt("DiscountText", shop.prefab.discountObject.transform);
        shop.prefab.jadeAmountText = Txt("JadeAmount", shop.prefab.transform);
        shop.prefab.priceText = Txt("Price", shop.prefab.transform);
        shop.prefab.image = Add<Image>("Image", shop.prefab.transform);
        shop.prefab.sprites = Sprites("ShopJades", 4);

        // The reward popup sits under its own root canvas and, unlike the other popups, starts
        // active.
        Pop<GotRewardPopup>("GotRewardPopup", Go("RewardCanvas", null).transform, true);
        // Returned so MainMenu can give the same popup to MainMenuPanel.storePop.
        return shop.popup;
    }

    static void MainMenu()
    {
        // Only MainMenu calls Persistent, so the persistent objects are built once, when scene 1
        // is built.
        PopUp shopPopup = Persistent();
        var menu = Go("MainMenu", null).transform;
        Background(menu);
        var panel = Add<MainMenuPanel>("MainMenuPanel", menu);
        panel.singleRanking = Txt("SingleRanking", panel.transform);
        panel.multiRanking = Txt("MultiRanking", panel.transform);
        panel.storePop = shopPopup;
        panel.loadingObject = Loading(panel.transform);

        var menuPanel = Add<MenuPanel>("MenuPanel", menu);
        menuPanel.animator = menuPanel.gameObject.AddComponent<Animator>();
        // StartingSequence drives the MenuPanel, whose Animator is added on the line above.
        Add<StartingSequence>("StartingSequence", menu).main = menuPanel;
        Wallet(menu);
        WithText<BestScoreText>("BestScore", menu);
        var badge = Add<Badge>("Badge", menu);
        badge.badgeImage = Add<Image>("BadgeImage", badge.transform);
        badge.bannerImage = Add<Image>("BannerImage", badge.transform);
        badge.multiplierText = Txt("Multiplier", badge.transform);
        badge.ratingText = Txt("Rating", badge.transform);

        var duel = Pop<MultiplayerInfoPopup>("MultiplayerInfoPopup", menu);
        duel.infoText = Txt("Info", duel.transform);
        duel.loadingObject = Loading(duel.transform);
        var namePopup = Pop<NameSetPopup>("NameSetPopup", menu);
        namePopup.nameText = Txt("Name", namePopup.transform);
        // The name popup and the duel popup reference each other, so both have to exist before
        // either link is set.
        namePopup.duelPopup = duel;
        duel.namePopup = namePopup;
    }

    static void Items()
    {
        var root = Go("Items", null).transform;
        Background(root);
        Wallet(root);
        var panel = Add<ItemsPanel>("ItemsPanel", root);
        var p = panel.transform;
        panel.itemNameText = Txt("ItemName", p);
        panel.itemDescriptionText = Txt("ItemDescription", p);
        panel.scoreMultiplierText = Txt("ScoreMultiplier", p);
        panel.equipButton = Go("EquipButton", p);
        panel.playButtons = Go("PlayButtons", p);
        panel.buyButton = Go("BuyButton", p);
        panel.loadingObject = Loading(p);
        // The Play Games sign-in spinner, with its text.
        Add<SocialLoadingText>("SocialLoadingText", panel.loadingObject.transform).text = Txt("Text", panel.loadingObject.transform);
        panel.playerDresser = Showcase("Showcase", p);
        panel.playerShowcaseAnim = panel.playerDresser.skeletonAnimation;

        // upgradePanels[0] is the container, and slots 1 to 4 are its children.
        panel.upgradePanels = new GameObject[5];
        panel.upgradePanels[0] = Go("UpgradePanels", p);
        string[] upgradeNames = { "", "Upgrade", "MaxLevel", "TierUpgrade", "MaxTier" };
        // The loop starts at 1, so the empty first name is never used.
        for (int i = 1; i < 5; i++) panel.upgradePanels[i] = Go(upgradeNames[i], panel.upgradePanels[0].transform);

        panel.tierButtons = new TierButton[4];
        for (int i = 0; i < 4; i++)
        {
            // Tier1 to Tier4, with texts T1 to T4 and a Lock child each.
            var tier = Add<TierButton>("Tier" + (i + 1), p);
            tier.image = tier.gameObject.AddComponent<Image>();
            tier.text = Txt("Text", tier.transform);
            tier.text.text = "T" + (i + 1);
            tier.lockObj = Go("Lock", tier.transform);
            panel.tierButtons[i] = tier;
        }

        var categories = Go("Categories", p).transform;
        // An inactive category button template that points back to the panel and has plain and
        // active background sprites.
        panel.categoryButtonPrefab = Add<CategoryButton>("CategoryButton", categories, false);
        panel.categoryButtonPrefab.itemsPanel = panel;
        panel.categoryButtonPrefab.icon = Add<Image>("Icon", panel.categoryButtonPrefab.transform);
        panel.categoryButtonPrefab.bg = panel.categoryButtonPrefab.gameObject.AddComponent<Image>();
        panel.categoryButtonPrefab.normalBg = new Sprite { name = "CategoryBg" };
        panel.categoryButtonPrefab.activatedBg = new Sprite { name = "CategoryBgActive" };

        var statPopup = Pop<StatDescriptionPopup>("StatDescriptionPopup", root);
        statPopup.dresser = Showcase("Showcase", statPopup.transform);
        statPopup.anim = statPopup.dresser.skeletonAnimation;
        // All four stat rows share the one description popup made above.
        panel.itemStatContainers = new ItemStat[4];
        for (int i = 0; i < 4; i++)
        {
            var stat = Add<ItemStat>("Stat" + i, p);
            stat.icon = Add<Image>("Icon", stat.transform);
            stat.value = Txt("Value", stat.transform);
            stat.descriptionPopup = statPopup;
            panel.itemStatContainers[i] = stat;
        }

        panel.buyPopup = Pop<BuyPopup>("BuyPopup", root);
        panel.upgradePopup = Pop<BuyPopup>("UpgradePopup", root);
        foreach (var buy in new[] { panel.buyPopup, panel.upgradePopup })
        {
            // The buy popup gets one button and the upgrade popup two; StoneImage below goes on
            // upgradePopup.buttons[1], which exists only because of the second.
            int count = buy == panel.buyPopup ? 1 : 2;
            buy.buttons = new Button[count];
            buy.amounts = new Text[count];
            for (int i = 0; i < count; i++)
            {
                buy.buttons[i] = Add<Button>("Button" + i, buy.transform);
                buy.amounts[i] = Txt("Amount", buy.buttons[i].transform);
            }
        }
        panel.upgradeStoneImage = Add<Image>("StoneImage", panel.upgradePopup.buttons[1].transform);
        panel.buyWithJadePopup = Pop<PopUp>("BuyWithJadePopup", root);
        panel.jadeBuyButton = Add<Button>("BuyButton", panel.buyWithJadePopup.transform);
        panel.jadePopupPriceAmount = Txt("Price", panel.jadeBuyButton.transform);
        panel.tierUpgradePopup = Pop<PopUp>("TierUpgradePopup", root);
        panel.tierUpgradeButton = Add<Button>("UpgradeButton", panel.tierUpgradePopup.transform);
    }

    static void Survival()
    {
        var root = Go("Survival", null).transform;
        var manager = Add<SurvivalManager>("SurvivalManager", root);
        manager.loadingObject = Loading(root);
        // This is the game's own CharacterController, with cooldowns of 10 for lightning and 20
        // for slow time.
        var player = Add<CharacterController>("Player", root);
        player.lightningCooldown = 10;
        player.slowTimeCooldown = 20;
        Add<NpcManager>("NpcManager", root);
        Add<InputManager>("InputManager", root);

        var effects = Add<WeaponEffectAssigner>("WeaponEffects", player.transform);
        effects.renderer = effects.gameObject.AddComponent<Renderer>();
        // Materials in order: Plain, Shiny, Gold, Lightning.
        effects.materials = new[] { new Material { name = "Plain" }, new Material { name = "Shiny" }, new Material { name = "Gold" }, new Material { name = "Lightning" } };
        effects.shinyEffect = effects.gameObject.AddComponent<_2dxFX_Shiny_Reflect>();
        effects.shinyEffect2 = effects.gameObject.AddComponent<_2dxFX_GoldFX>();
        effects.lightningEffect = effects.gameObject.AddComponent<_2dxFX_Lightning>();

        manager.hudPopUp = Pop<PopUp>("Hud", root);
        var hud = manager.hudPopUp.transform;
        manager.soulsGainedText = Txt("SoulsGained", hud);
        manager.scoreText = Txt("Score", hud);
        WithText<SoulsTextSurvival>("SoulsCounter", hud).survivalManager = manager;
        // Type 0 is the lightning timer and 1 the slow-time timer, each with a Fill and a FillSlow
        // image.
        for (int type = 0; type < 2; type++)
        {
            var timer = Add<CooldownTimer>(type == 0 ? "LightningCooldown" : "SlowTimeCooldown", hud);
            timer.type = type;
            timer.fill = Add<Image>("Fill", timer.transform);
            timer.fillSlow = Add<Image>("FillSlow", timer.transform);
        }

        manager.buffBar = Pop<PopUp>("BuffBar", root);
        manager.buffs = new GameObject[3];
        string[] buffNames = { "ProgressStone", "ScoreStone", "SoulStone" };
        // The buffs array holds the progress, score and soul stones in that order.
        for (int i = 0; i < 3; i++) manager.buffs[i] = Go(buffNames[i], manager.buffBar.transform);
        manager.soulStonePop = Pop<PopUp>("SoulStonePopup", root);
        manager.progressStonePop = Pop<PopUp>("ProgressStonePopup", root);
        manager.scoreStonePop = Pop<PopUp>("ScoreStonePopup", root);

        var settings = Pop<SettingsMenu>("SettingsMenu", root);
        settings.sound = Txt("Sound", settings.transform);
        settings.music = Txt("Music", settings.transform);
        settings.rangeMarkers = Txt("RangeMarkers", settings.transform);
        settings.blood = Txt("Blood", settings.transform);
        manager.settingsPop = settings;

        manager.gameOverPopUp = Pop<PopUp>("GameOver", root);
        // The game-over popup shows the last score and the best score.
        WithText<ScoreText>("LastScore", manager.gameOverPopUp.transform);
        WithText<BestScoreText>("BestScore", manager.gameOverPopUp.transform);
    }

    static void Duel()
    {
        var root = Go("Duel", null).transform;
        // The duel scene gets only an InputManager here.
        Add<InputManager>("InputManager", root);
    }

    static void Packs()
    {
        var root = Go("Packs", null).transform;
        Background(root);
        Wallet(root);
        var panel = Add<PacksPanel>("PacksPanel", root);
        var p = panel.transform;
        panel.audioSource = panel.gameObject.AddComponent<AudioSource>();
        panel.packOpenedClip = Clip("PackOpened");
        panel.buyPackPopup = Pop<PopUp>("BuyPackPopup", root);
        panel.shopPopUp = Pop<PopUp>("ShopPopup", root);
        var itemPopup = Pop<PopUp>("ItemPopup", root);

        panel.packButtons = new PackButton[4];
        for (int i = 0; i < 4; i++)
        {
            var pack = Add<PackButton>("Pack" + i, p);
            pack.priceText = Txt("Price", pack.transform);
            pack.amountText = Txt("Amount", pack.transform);
            panel.packButtons[i] = pack;
        }

        // packItems: 0 the jades, 1 to 10 the stones, 12 a dropped cloak, skin or pose.
        panel.packItemsCanvas = Go("OpenedPack", p).AddComponent<CanvasGroup>();
        panel.smallPackItems = new PackItemObject[10];
        // The 23 iterations fill both arrays: i from 0 to 9 gives SmallStone0 to 9 under the
        // panel, and i from 10 to 22 gives PackItem0 to 12 under OpenedPack. For example, i = 15
        // becomes PackItem5 in packItems[5].
        panel.packItems = new PackItemObject[13];
        for (int i = 0; i < 23; i++)
        {
            bool small = i < 10;
            var item = Add<PackItemObject>(small ? "SmallStone" + i : "PackItem" + (i - 10), small ? p : panel.packItemsCanvas.transform);
            item.amount = Txt("Amount", item.transform);
            item.image = item.gameObject.AddComponent<Image>();
            item.itemPopup = itemPopup;
            // Every item starts with no icons; only packItems[12] gets any, just below.
            item.itemIcons = new GameObject[0];
            if (small) panel.smallPackItems[i] = item; else panel.packItems[i - 10] = item;
        }
        var dropped = panel.packItems[12];
        // Icon order is skin, cloak, pose.
        dropped.itemIcons = new[] { Go("SkinIcon", dropped.transform), Go("CloakIcon", dropped.transform), Go("PoseIcon", dropped.transform) };
    }

    static void Rankings()
    {
        var root = Go("Rankings", null).transform;
        Background(root);
        var panel = Add<LeaderboardsPanel>("LeaderboardsPanel", root);
        var p = panel.transform;
        panel.loadingObject = Loading(p);
        panel.titleText = Txt("Title", p);
        panel.typeButtonText = Txt("TypeButton", p);
        panel.typeButtonText2 = Txt("TypeButton2", p);
        panel.dots = Txt("Dots", panel.loadingObject.transform);
        panel.textTimeLeft = Txt("TimeLeft", p);
        panel.rewardButton = Go("RewardsButton", p);

        var playerPopup = Pop<LeaderboardPlayerPopup>("LeaderboardPlayerPopup", root);
        playerPopup.dresser = Showcase("Showcase", playerPopup.transform);
        playerPopup.go = playerPopup.dresser.gameObject;
        // The popup's own row has no popup of its own, so pop is null.
        playerPopup.lbItem = Row("Row", playerPopup.transform, null);

        // LeaderboardsPanel fills exactly 99 rows.
        panel.gridObject = Go("Grid", p);
        // Row1 to Row99, each opening the shared player popup.
        for (int i = 0; i < 99; i++) Row("Row" + (i + 1), panel.gridObject.transform, playerPopup);

        foreach (bool daily in new[] { true, false })
        {
            // Built daily then weekly, each with six reward slots, Reward0 to Reward5.
            var rewards = Pop<RewardsListPopup>(daily ? "DailyRewards" : "WeeklyRewards", root);
            rewards.yourPercantageText = Txt("YourPercentage", rewards.transform);
            rewards.itemsList = new GameObject[6];
            for (int i = 0; i < 6; i++) rewards.itemsList[i] = Go("Reward" + i, rewards.transform);
            if (daily) panel.dailyRewards = rewards; else panel.weeklyRewards = rewards;
        }
    }

    static LeaderboardItem Row(string name, Transform parent, LeaderboardPlayerPopup popup)
    {
        var row = Add<LeaderboardItem>(name, parent);
        row.nameText = Txt("Name", row.transform);
        row.rank = Txt("Rank", row.transform);
        row.score = Txt("Score", row.transform);
        row.multiplier = Txt("Multiplier", row.transform);
        row.duelRanking = Txt("DuelRanking", row.transform);
        row.pop = popup;
        return row;
    }
}
