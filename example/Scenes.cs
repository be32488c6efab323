/*
 * Builds each scene's objects in code. Register maps build indexes to builder methods. Each
 * builder creates GameObjects through Go and Add, places them with At, and wires the game's
 * components by assigning their public fields, or other fields by reflection through Set. Indexes
 * 2 to 4 all use Season, so the three season scenes are built the same way. Season fills OnToggle,
 * which the host's toggle command reads, and hooks the cutscene director's stopped event to
 * CheckTimeLine. Enemy and Projectile hand their built templates to Engine.Prefab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Playables;
using UnityEngine.UI;
using UPersian.Components;
using UPersian.Components.Example;
using Object = UnityEngine.Object;

/// <summary>
/// The scene builders, standing in for Unity's scene files: each creates a scene's objects, adds the
/// game's components and sets their inspector values. Build indexes: 0 menu, 1 loading, 2 to 4 the
/// seasons, 5 the samples.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// What each toggle's On Value Changed calls, by the toggle's object name.
    /// </summary>
    public static readonly Dictionary<string, Action> OnToggle = new Dictionary<string, Action>();

    public static void Register()
    {
        Engine.AddScene(0, "Menu", Menu);
        // The builders are passed as delegates, so nothing is created here. Each time the Loading
        // scene is built, it gets a new Loading object whose ImgLoad is a new LoadingBar image.
        Engine.AddScene(1, "Loading", () => Add<Loading>("Loading").ImgLoad = Add<Image>("LoadingBar"));
        // Subtracting one from i names indexes 2, 3 and 4 Season1, Season2 and Season3.
        for (var i = 2; i <= 4; i++)
            Engine.AddScene(i, "Season" + (i - 1), Season);
        Engine.AddScene(5, "Samples", Samples);
    }

    /// <summary>
    /// The parent is set before localPosition, so the zero position is relative to the parent.
    /// Active state is applied last, so an inactive object still has its components and position
    /// first.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, bool active = true, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component =>
        Go(name, parent, active, typeof(T)).GetComponent<T>();

    /// <summary>
    /// Sets the position relative to the parent and returns the same component, so a call can be
    /// chained inside an assignment.
    /// </summary>
    static T At<T>(T component, float x, float y, float z) where T : Component
    {
        component.transform.localPosition = new Vector3(x, y, z);
        return component;
    }

    static GameObject At(GameObject go, float x, float y, float z) => At(go.transform, x, y, z).gameObject;

    /// <summary>
    /// Unlike Go, a panel is inactive unless true is passed, so most panels start hidden.
    /// </summary>
    static GameObject Panel(string name, Transform parent, bool active = false) => Go(name, parent, active, typeof(RectTransform));

    static Sprite Sprite(string name) => new Sprite { name = name };

    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// White with alpha 0, so the image starts fully transparent.
    /// </summary>
    static Image Faded(string name, Transform parent)
    {
        var image = Add<Image>(name, parent);
        image.color = new Color(1, 1, 1, 0);
        return image;
    }

    /// <summary>
    /// Sets a private serialized field, as the inspector does.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    static void Purchase()
    {
        var purchase = Add<InAppPurchaseController>("Purchase");
        // Makes three products: skus coins100, coins500 and coins1000, worth 100, 500 and 1000
        // coins.
        purchase.skus = new[] { 100, 500, 1000 }.Select(c => new Product { sku = "coins" + c, coin = c }).ToList();
        purchase.waitPanel = Panel("WaitPanel", purchase.transform, true);
    }

    /// <summary>
    /// Makes three buttons named with suffixes 1 to 3, such as BowLock1, each with an Icon child
    /// and a Lock child.
    /// </summary>
    static Button[] LockButtons(string name, Transform parent) => Enumerable.Range(1, 3).Select(i =>
    {
        var button = Add<Button>(name + i, parent);
        Go("Icon", button.transform);
        Go("Lock", button.transform);
        return button;
    }).ToArray();

    static void Menu()
    {
        Purchase();
        var canvas = Go("Canvas").transform;
        var menu = Add<MenuController>("MenuController");
        menu.MenuPnl = Panel("MenuPnl", canvas, true);
        menu.SelectLvlPnl = Panel("SelectLvlPnl", canvas);
        menu.SeasonPanel = Panel("SeasonPanel", canvas, true);
        menu.AboutPanel = Panel("AboutPanel", canvas);
        menu.AboutAnimator = menu.AboutPanel.AddComponent<Animator>();
        // Each pair maps a field name to an object name. The bow panel goes into the UpgradePnl
        // field but its object is named UpgradeBowPnl. Every panel starts at local x -800, the
        // same value given to moveUpgradePnlOffX, while moveUpgradePnlX is 0.
        foreach (var (field, panel) in new[] { ("UpgradePnl", "UpgradeBowPnl"), ("UpgradeSpearPnl", "UpgradeSpearPnl"), ("UpgradeShieldPnl", "UpgradeShieldPnl") })
        {
            var go = Panel(panel, canvas);
            go.transform.localPosition = new Vector3(-800, 0, 0);
            // Set reaches the field by reflection whether it is public or not.
            Set(menu, field, go);
        }
        menu.moveUpgradePnlX = 0;
        menu.moveUpgradePnlOffX = -800;
        foreach (var message in new[] { "MessagePnlBuy", "MessagePnlNotCoin", "MessageMaxLevel", "MessagePnlShieldBuy", "MessagePnlSpearBuy", "MessagePnlExit" })
            Set(menu, message, Panel(message, canvas));
        menu.UnLockBtn = Sprite("UnLockBtn");
        menu.LockBtn = Sprite("LockBtn");
        menu.YellowBtn = Sprite("YellowBtn");
        // Reads the UpgradePnl, UpgradeSpearPnl and UpgradeShieldPnl fields that the loop above
        // assigned, so that loop must run first.
        menu.UpgradeBowLockImage = LockButtons("BowLock", menu.UpgradePnl.transform);
        menu.UpgradeSpearLockImage = LockButtons("SpearLock", menu.UpgradeSpearPnl.transform);
        menu.UpgradeShieldLockImage = LockButtons("ShieldLock", menu.UpgradeShieldPnl.transform);
        menu.SeasonsBtn = Enumerable.Range(1, 3).Select(i => Add<Image>("Season" + i, menu.SelectLvlPnl.transform)).ToArray();
        menu.SeasonsPanel = Enumerable.Range(1, 3).Select(i => Panel("Season" + i + "Pnl", menu.SeasonPanel.transform)).ToArray();
        menu.Levels = Enumerable.Range(1, 18).Select(i =>
        {
            // Integer division places the levels: levels 1 to 6 go to Season1Pnl, 7 to 12 to
            // Season2Pnl, and 13 to 18 to Season3Pnl. For example, Level7 gives (7-1)/6 = 1.
            var level = Add<BtnLevel>("Level" + i, menu.SeasonsPanel[(i - 1) / 6].transform);
            level.LvlImage = level.gameObject.AddComponent<Image>();
            level.LevelText = Add<Text>("Text", level.transform);
            level.lockObject = Go("Lock", level.transform);
            return level;
        }).ToArray();
        menu.CoinText = Add<Text>("CoinText", canvas);
        menu.ShopCoinTxt = Add<Text>("ShopCoinTxt", canvas);
        // BowModel starts active and SpearModel inactive.
        menu.Weapons = new[] { Go("BowModel"), Go("SpearModel", null, false) };
        menu.ArrowPrices = new[] { 100, 250, 500 };
        menu.ShieldColors = new[] { new Color(0.6f, 0.4f, 0.2f), new Color(0.7f, 0.7f, 0.7f), new Color(1, 0.8f, 0) };
        menu.ShieldMat = new Material { name = "Shield" };
        menu.CoinKeys = new CoinKey[0];

        Add<LoadingUI>("LoadingUI", canvas).ImgLoad = Add<Image>("LoadingUIBar", canvas);

        var list = Add<ListSoldier>("ListSoldier", canvas);
        list.gameObject.AddComponent<Image>().sprite = Sprite("Bow");
        list.SpriteSoldier = new[] { Sprite("Bow"), Sprite("Sword") };
        var change = Add<ChangeSoldier>("ChangeSoldier", canvas);
        change.GaugetxtSoldier = Add<Image>("Gauge", canvas);
        change.SpriteSoldier = new[] { Sprite("GaugeBow"), Sprite("GaugeSword") };
        change.AllImagePlayer = new[] { Add<Image>("Player1", canvas), Add<Image>("Player2", canvas) };
        change.SelectedPlayer = change.AllImagePlayer[0];
        // ImageTextPlayer is the same Image that ListSoldier's object carries, so both components
        // refer to one image.
        change.ImageTextPlayer = list.GetComponent<Image>();
        change.AllSpritePlayer = new[] { Sprite("PlayerBow"), Sprite("PlayerSword") };
        change.SpriteTextPlayer = new[] { Sprite("TextBow"), Sprite("TextSword") };
        change.ImageTextPlayer2 = new[] { Add<Image>("Player1Text", canvas), Add<Image>("Player2Text", canvas) };
    }

    static GameObject Enemy(string name, int health, GameObject arrow = null)
    {
        // Makes an enemy template tagged Enemy on layer 8, the layer that the player's ShootLayer
        // mask selects. Passing no arrow makes IsBowEnemy false and leaves ArrowPrefab null.
        var enemy = Go(name, null, true, typeof(NavMeshAgent), typeof(Animator), typeof(AudioSource), typeof(CapsuleCollider), typeof(EnemyController));
        enemy.tag = "Enemy";
        enemy.layer = 8;
        var controller = enemy.GetComponent<EnemyController>();
        controller.Health = health;
        controller.HitAudio = enemy.GetComponent<AudioSource>();
        controller.HitClip = Clip("Hit");
        controller.DeadClip = new[] { Clip("Dead1"), Clip("Dead2") };
        controller.IsBowEnemy = arrow != null;
        controller.ArrowPrefab = arrow;
        controller.ShootForce = 2;
        // DefaultArrow is a child placed 1 up and 0.5 forward from the enemy.
        controller.DefaultArrow = At(Go("ArrowPos", enemy.transform).transform, 0, 1, 0.5f);
        return Engine.Prefab(enemy);
    }

    static GameObject Projectile<T>(string name) where T : Component
    {
        // A projectile template has a Rigidbody, a 0.2 by 0.2 by 1 box collider and the given
        // component.
        var go = Go(name, null, true, typeof(Rigidbody), typeof(BoxCollider), typeof(T));
        go.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 1);
        return Engine.Prefab(go);
    }

    static void Season()
    {
        Purchase();
        var check = Add<CheckTimeLine>("CheckTimeLine");
        var controllers = Go("Controllers");
        var canvas = Go("Canvas", controllers.transform).transform;
        var game = Add<GameController>("GameController", controllers.transform);
        // Makes 18 levels for i = 0 to 17. DefenceTime is 20 + 2i, so it runs from 20 to 54, and
        // DifficultyPercent is 5i, so it runs from 0 to 85. The delay range at i = 0 is 4 to 6,
        // and at i = 17 it is 1.45 to 2.6. The floors of 1 and 2 would only take effect from i =
        // 20.
        game.LevelDifficulties = Enumerable.Range(0, 18).Select(i => new LevelDifficulty
        {
            DefenceTime = 20 + 2 * i,
            Delay = new RangedFloat { Min = Math.Max(1, 4 - 0.15f * i), Max = Math.Max(2, 6 - 0.2f * i) },
            DifficultyPercent = 5 * i
        }).ToArray();
        game.GameOverPnl = Panel("GameOverPnl", canvas);
        game.WinPnl = Panel("WinPnl", canvas);
        game.PausePnl = Panel("PausePnl", canvas);
        game.NotEnoughCoinPnl = Panel("NotEnoughCoinPnl", canvas);
        // ShopPnl is created here as a child of the canvas, which the Find call for ShopCoinTxt
        // below relies on.
        Set(game, "ShopPnl", Panel("ShopPnl", canvas));
        game.KillTxt = Add<RtlText>("KillTxt", canvas);
        game.KillTxt.text = "کشته : 0";
        game.CoinTxt = Add<RtlText>("CoinTxt", game.WinPnl.transform);
        game.rewardTxt = Add<RtlText>("RewardTxt", game.WinPnl.transform);
        game.Stars = Enumerable.Range(1, 3).Select(i => Add<Image>("Star" + i, game.WinPnl.transform)).ToArray();
        game.ArrowPoint = Go("ArrowPoint", canvas);
        game.RightHand = Go("RightHand", canvas);
        // RightHand starts active and LeftHand inactive.
        game.LeftHand = Go("LeftHand", canvas, false);
        game.InvertTouchToggle = Add<Toggle>("InvertTouch", game.PausePnl.transform);
        game.ArrowPointToggle = Add<Toggle>("ArrowPointToggle", game.PausePnl.transform);
        // Of the three pause-panel toggles, only ArrowPointToggle is set on here.
        game.ArrowPointToggle.isOn = true;
        game.LeftHandToggle = Add<Toggle>("LeftHandToggle", game.PausePnl.transform);
        // The keys match the object names given to Add, so "toggle InvertTouch on" finds its
        // entry. The dictionary is static, so each Season build overwrites these entries with the
        // new scene's GameController methods.
        OnToggle["InvertTouch"] = game.InvertTouch;
        OnToggle["ArrowPointToggle"] = game.SetPoint;
        OnToggle["LeftHandToggle"] = game.SetLeftHand;
        game.TopHalfTimer = Add<Image>("TopHalfTimer", canvas);
        game.ButomHalfTimer = Add<Image>("ButomHalfTimer", canvas);
        game.PowerImage = new[] { Add<Image>("PowerFill", canvas), Add<Image>("PowerFillLeft", canvas) };
        // Both power fill images start empty.
        foreach (var image in game.PowerImage)
            image.fillAmount = 0;
        game.CurrentCoinTxt = Add<Text>("CurrentCoinTxt", canvas);
        game.ShopCoinTxt = Add<Text>("ShopCoinTxt", Find(canvas, "ShopPnl"));
        game.KillAllPowerBorder = Faded("KillAllBorder", canvas);
        game.winLoseAudioSource = Add<AudioSource>("WinLoseAudio", controllers.transform);
        game.MusicAudioSource = Add<AudioSource>("Music", controllers.transform);
        game.MusicAudioSource.Play();
        game.loseClip = Clip("Lose");
        game.KillPowerClip = Clip("KillPower");
        game.HeydarClip = Clip("Heydar");
        game.timerTxt = Add<Text>("Timer", canvas);
        game.PowerRate = 5;
        game.PowerArrowForce = 50;
        // PowerArrowPos sits 10 units above the Controllers origin.
        game.PowerArrowPos = At(Go("PowerArrowPos", controllers.transform).transform, 0, 10, 0);
        Add<AvoidRotate>("TouchArea", canvas);

        var camera = At(Add<CameraController>("MainCamera", controllers.transform), 0, 1.5f, 0);
        camera.tag = "MainCamera";
        camera.gameObject.AddComponent<Camera>();
        // The borders are set by reflection: -20 to 20 horizontally and -45 to 45 vertically.
        Set(camera, "HorizontalBorder", new RangedFloat { Min = -20, Max = 20 });
        Set(camera, "VerticalBorder", new RangedFloat { Min = -45, Max = 45 });
        Set(camera, "ChangePosition", true);
        camera.Positions = new[] { new Vector3(0, 1.5f, 0) };
        // AimTarget sits 10 ahead at camera height. It is the camera's Target and, further down,
        // ShootArrow's Aim.
        camera.Target = At(Go("AimTarget", controllers.transform).transform, 0, 1.5f, 10).gameObject;

        var arrow = Projectile<Arrow>("Arrow");
        // The same Arrow template serves ShootArrow and, through its Arrow component, the
        // GameController's PowerArrow.
        game.PowerArrow = arrow.GetComponent<Arrow>();
        var shoot = Add<ShootArrow>("Player", controllers.transform);
        shoot.Arrow = arrow;
        shoot.SpearPrefab = Projectile<Arrow>("Spear");
        // Bow, WeaponPos and SpearPos are children of the camera, so their positions are relative
        // to it.
        shoot.Bow = At(Go("Bow", camera.transform), 0.3f, -0.2f, 0.5f);
        shoot.WeaponPos = At(Go("WeaponPos", camera.transform).transform, 0.3f, -0.2f, 0.6f);
        shoot.SpearPos = At(Go("SpearPos", camera.transform).transform, 0.3f, -0.3f, 0.6f);
        shoot.FireRateImage = Add<Image>("FireRate", canvas);
        shoot.BowSprite = Sprite("Bow");
        shoot.SpearSprite = Sprite("Spear");
        shoot.ChangeWeaponImg = Add<Image>("ChangeWeaponImg", game.RightHand.transform);
        shoot.ChangeWeaponImgLeft = Add<Image>("ChangeWeaponImgLeft", game.LeftHand.transform);
        shoot.BowMat = new Material { name = "Bow" };
        shoot.BowColors = new[] { new Color32(150, 100, 50, 255), new Color32(190, 190, 190, 255), new Color32(255, 200, 0, 255) };
        shoot.Aim = camera.Target.transform;
        shoot.ShootSound = shoot.gameObject.AddComponent<AudioSource>();
        shoot.Clips = new[] { Clip("ArrowShot"), Clip("SpearShot") };
        // The mask 1 << 8 equals 256 and selects only layer 8, where Enemy puts its enemies.
        shoot.ShootLayer = 1 << 8;
        // PlayerHealthController sits on the same Player object as ShootArrow.
        var health = shoot.gameObject.AddComponent<PlayerHealthController>();
        health.HeartBeat = Add<AudioSource>("HeartBeat", controllers.transform);
        health.HealthImage = Add<Image>("HealthFill", canvas);
        health.SheildImage = Add<Image>("ShieldFill", canvas);
        health.BorderHealth = Faded("BorderHealth", canvas);
        // Creates one fake arrow under the Bow, with a Rigidbody, a BoxCollider, a force range of
        // 10 to 20, and _parent pointing back at the Bow.
        game.FakeArrows = new[] { Add<FakeArrow>("FakeArrow", shoot.Bow.transform) };
        game.FakeArrows[0].gameObject.AddComponent<Rigidbody>();
        game.FakeArrows[0].gameObject.AddComponent<BoxCollider>();
        game.FakeArrows[0].Force = new RangedFloat { Min = 10, Max = 20 };
        game.FakeArrows[0]._parent = shoot.Bow.transform;

        var spawn = Add<EnemySpawn>("EnemySpawn", controllers.transform);
        // Makes four templates: enemies with health 1, 2 and 3, and an archer with health 1 that
        // fires EnemyArrow projectiles.
        spawn.Enemies = new[] { Enemy("Enemy", 1), Enemy("StrongEnemy", 2), Enemy("HeavyEnemy", 3), Enemy("Archer", 1, Projectile<EnemyArrow>("EnemyArrow")) };
        spawn.EnemyTarget = At(Go("EnemyTarget").transform, 0, 1, 4);
        // Places three spawn points at x -3, 0 and 3, at height 1 and 40 units ahead, as children
        // of the spawner.
        spawn.SpawnPoints = new[] { -3f, 0, 3 }.Select(x => At(Go("SpawnPoint", spawn.transform).transform, x, 1, 40)).ToArray();
        var ground = Add<BoxCollider>("Ground");
        ground.tag = "Ground";
        ground.size = new Vector3(200, 0.2f, 200);
        // The ground is 0.2 tall and centred at y -0.1, so its top face lies at y 0.
        At(ground, 0, -0.1f, 0);
        var wall = At(Add<BoxCollider>("PlayerHealth"), 0, 2, 3);
        wall.tag = "PlayerHealth";
        // The wall is centred at z 3 and is 2 deep, so it spans z 2 to 4. The EnemyTarget at z 4
        // therefore lies on its far face.
        wall.size = new Vector3(20, 6, 2);

        var timeLine = Go("TimeLine");
        var director = timeLine.AddComponent<PlayableDirector>();
        director.playableAsset = new PlayableAsset { name = "Cutscene", duration = 12 };
        // The director's stopped event is the link shown here from the 12-second cutscene to
        // CheckTimeLine.EnableGameController.
        director.stopped += d => check.EnableGameController();
        check.Controllers = controllers;
        check.TimeLine = timeLine;
        check.PlayableDirector = director;
        // SkipButton starts inactive, under the TimeLine object.
        check.SkipButton = Go("SkipButton", timeLine.transform, false);
        Cutscene(timeLine.transform);
    }

    /// <summary>
    /// Searches only direct children. First throws if no child has the name.
    /// </summary>
    static Transform Find(Transform parent, string name) => Enumerable.Range(0, parent.childCount).Select(parent.GetChild).First(c => c.name == name);

    static void Cutscene(Transform timeLine)
    {
        var text = Add<TextAnimation>("CutsceneText", timeLine);
        text.TextMeshPro = text.gameObject.AddComponent<TextMeshProUGUI>();
        text.gameObject.AddComponent<AudioSource>();
        Set(text, "Text", "از ایران دفاع کنید");

        // Two waypoints at x 2, at z 20 and 30, which Soldier1 is given below.
        var points = new[] { 20f, 30 }.Select(z => At(Go("Point", timeLine).transform, 2, 1, z)).ToArray();
        // Soldier1 starts at (2, 1, 5) with a 3 by 2 by 3 box collider.
        var soldier = At(Go("Soldier1", timeLine, true, typeof(NavMeshAgent), typeof(Animator), typeof(BoxCollider), typeof(MoveToPoint)), 2, 1, 5);
        soldier.GetComponent<BoxCollider>().size = new Vector3(3, 2, 3);
        soldier.GetComponent<MoveToPoint>().points = points;
        // The sword is a child of Soldier1, placed one unit in front of it.
        At(Go("Sword", soldier.transform, true, typeof(BoxCollider), typeof(attackSwordDie)).transform, 0, 0, 1);

        var archer = At(Go("Soldier2", timeLine, true, typeof(NavMeshAgent), typeof(Animator), typeof(BoxCollider), typeof(MoveToPoint1)), -2, 1, 5);
        // Soldier2 starts at x -2 with a single waypoint at z 10 and fires the CutsceneArrow
        // template.
        archer.GetComponent<MoveToPoint1>().points = new[] { At(Go("Point", timeLine).transform, -2, 1, 10) };
        archer.GetComponent<MoveToPoint1>().Arrow = Projectile<ArrowDieEnemy>("CutsceneArrow");

        // The cutscene enemy is built in place rather than as a prefab, and its layer is never set
        // to 8. It starts at z 40 with health 1 and targets Soldier1.
        var enemy = At(Go("CutsceneEnemy", timeLine, true, typeof(NavMeshAgent), typeof(Animator), typeof(AudioSource), typeof(CapsuleCollider), typeof(EnemyController)), 2, 1, 40);
        enemy.tag = "Enemy";
        var controller = enemy.GetComponent<EnemyController>();
        controller.Health = 1;
        controller.Target = soldier.transform;
    }

    static void Samples()
    {
        Add<TapselTest>("TapselTest");
        var example = Go("UPersianText", null, true, typeof(RtlText), typeof(UPersianTextExample));
        // Sets upText by reflection to the RtlText on the same object.
        Set(example.GetComponent<UPersianTextExample>(), "upText", example.GetComponent<RtlText>());
        var wheel = Go("Wheel", null, true, typeof(Rigidbody), typeof(Renderer), typeof(ExampleWheelController));
        // Gravity is off, so the wheel's Rigidbody is not pulled down.
        wheel.GetComponent<Rigidbody>().useGravity = false;
        wheel.GetComponent<Renderer>().material = new Material { name = "MotionVectors" };
        wheel.GetComponent<ExampleWheelController>().acceleration = 1;
        wheel.GetComponent<ExampleWheelController>().motionVectorRenderer = wheel.GetComponent<Renderer>();
        // The fire at (5, 0, 5) and the hose at (0, 0, 5) both have their particle systems started
        // at build time.
        var fire = At(Go("Fire", null, true, typeof(ParticleSystem), typeof(BoxCollider), typeof(ExtinguishableFire)), 5, 0, 5);
        fire.GetComponent<ParticleSystem>().Play();
        var hose = At(Go("Hose", null, true, typeof(ParticleSystem), typeof(ParticleCollision)), 0, 0, 5);
        hose.GetComponent<ParticleSystem>().Play();
        Add<DecalDestroyer>("Decal");
        // The PickUp box at (-5, 0, 5) carries TriggerRemove. The Player object, tagged Player
        // with gravity off, starts 5 units behind it along z.
        At(Add<BoxCollider>("PickUp"), -5, 0, 5).gameObject.AddComponent<TriggerRemove>();
        var player = At(Go("Player", null, true, typeof(Rigidbody), typeof(BoxCollider)), -5, 0, 0);
        player.tag = "Player";
        player.GetComponent<Rigidbody>().useGravity = false;
    }
}
