// The build's scenes, built in code as loading the Unity scene files would: each object, component,
// reference and wired UnityEvent that the scripts read.
using System;
using System.IO;
using System.Linq;
using Chronos;
using CinemaDirector;
using Invector;
using Invector.CharacterController;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Scenes
{
    public static void Register()
    {
        // The order of these calls sets the build indexes: MainMenu is 0, which Game.Start loads,
        // Level1 is 1 and Level2 is 2.
        Engine.AddScene("MainMenu", MainMenu);
        Engine.AddScene("Level1", Level1);
        Engine.AddScene("Level2", Level2);
        // This scene takes no index; Engine.Load finds it only by name, and only while a loaded
        // AssetBundle lists a scene path whose file name is Level2Environment.
        Engine.AddBundleScene("Level2Environment", Level2Environment);
    }

    /// <summary>
    /// Parents without keeping the world position, then sets the object's own active flag; a child
    /// of an inactive parent stays inactive in the hierarchy whatever its own flag, so it wakes
    /// only once every ancestor is active.
    /// </summary>
    static GameObject Obj(string name, bool active = true, GameObject parent = null)
    {
        var o = new GameObject(name);
        if (parent != null) o.transform.SetParent(parent.transform, false);
        o.SetActive(active);
        return o;
    }

    static T Add<T>(string name, bool active = true, GameObject parent = null) where T : Component, new() =>
        Obj(name, active, parent).AddComponent<T>();

    /// <summary>
    /// Sets the world position after any parenting and hands back the same object so calls can
    /// nest; with the hero left at the origin, At(head, 0, 1.7, 0) puts the head 1.7 above the
    /// hero.
    /// </summary>
    static GameObject At(GameObject o, float x, float y, float z)
    {
        o.transform.position = new Vector3(x, y, z);
        return o;
    }

    static void MainMenu()
    {
        // The dictionary indexer throws KeyNotFoundException if settings.txt lacks any of these
        // four keys, so building the menu stops there.
        var ads = Add<AdsManager>("AdsManager");
        ads.admobInterstitialID = Game.Settings["admobInterstitialID"];
        ads.admobBannerID = Game.Settings["admobBannerID"];
        ads.unityAdID = Game.Settings["unityAdID"];
        ads.vungleAppID = Game.Settings["vungleAppID"];

        var menu = Add<MainMenuScript>("MainMenu");
        menu.EllieObjects = new[] { Obj("EllieModel") };
        menu.AdamObjects = new[] { Obj("AdamModel", false) };
        menu.CarlosObjects = new[] { Obj("CarlosModel", false) };
        menu.LevelLocks = new[] { Obj("LevelLock1"), Obj("LevelLock2") };
        menu.LoadingScreen = Obj("LoadingScreen", false);
        menu.ProgressBar = Add<Slider>("ProgressBar", false, menu.LoadingScreen);
        menu.SoundOnn = Obj("SoundOn");
        menu.SoundOfff = Obj("SoundOff", false);
        menu.bloombutton = Obj("BloomOn", false);
        menu.antialisingbutton = Obj("AAOn", false);
        menu.screenSpaceReflectionbutton = Obj("SSROn", false);
        menu.AmbientOclusionbutton = Obj("AOOn", false);
        menu.motionBlurbutton = Obj("MotionBlurOn", false);
        menu.vignettebutton = Obj("VignetteOn", false);
        menu.low = Obj("LowQuality", false);
        menu.medium = Obj("MediumQuality", false);
        menu.high = Obj("HighQuality", false);
        menu.AllGameObjects = Obj("AllGameObjects");
        menu.QualityPanel = Obj("QualityPanel", false);
        menu.BoughtHealth = Obj("BoughtHealth", false);
        menu.BoughtBullets = Obj("BoughtBullets", false);
        Obj("Credits");
    }

    /// <summary>What every level holds: the game controller with its heroes, menus, cameras and clocks.</summary>
    static GameController Level()
    {
        // Timeline.deltaTime reads Timekeeper.instance, which the Timekeeper sets in its Awake, so
        // each level needs this object; the "enemy" clock is made on first use with a time scale
        // of 1.
        Add<Timekeeper>("Timekeeper");
        var controller = Obj("GameController");
        controller.AddComponent<Timeline>().clockKey = "enemy";
        var game = controller.AddComponent<GameController>();
        // Level1 and Level2 both build through this method, so both name Level2 as the level to
        // load next.
        game.LevelLoadName = "Level2";
        game.LevelTimer = 300;
        var hud = Obj("HUD");
        game.GameObjectsToOff = new[] { hud };
        game.text = Add<Text>("TimerText", true, hud);
        game.LevelClearText = Add<Text>("PlayTimeText", true, hud);
        game.infoText = Add<Text>("InfoText", true, hud);
        game.RpgTimerText = Add<Text>("RpgTimerText", false, hud);
        game.AimCanvas = Obj("AimCanvas", false);
        game.levelClearMenu = Obj("LevelClearMenu", false);
        game.LevelClearShowText = Add<Text>("LevelClearTime", true, game.levelClearMenu);
        game.LevelClearZombieKillText = Add<Text>("LevelClearKills", true, game.levelClearMenu);
        game.GameOverMenu = Obj("GameOverMenu", false);
        game.PauseMenu = Obj("PauseMenu", false);
        game.Camera = CameraObject("Camera", true);
        game.Camera.tag = "MainCamera";
        game.GameOverCam = CameraObject("GameOverCam", false);
        game.LoadingScreen = Obj("LoadingScreen", false);
        game.ProgressBar = Add<Slider>("ProgressBar", false, game.LoadingScreen);
        game.GameOverCutscene = Add<Cutscene>("GameOverCutscene");
        // The stub Cutscene, once played, waits these 3 seconds through WaitForSeconds and then
        // fires timelineEnd, which calls GameOver.
        game.GameOverCutscene.duration = 3;
        game.GameOverCutscene.timelineEnd.AddListener(game.GameOver);
        game.urDeadImage = Obj("YouAreDead", false);
        game.InventoryGlow = Obj("InventoryGlow", false);
        game.tutorialDialogBox = Obj("TutorialDialog", false);
        game.inappPanel = Obj("InappPanel", false);
        game.NoAdsAvailablePanel = Obj("NoAdsPanel", false);
        game.Door = Add<vSimpleDoor>("Door");
        // Characters, Inventory and HealthGlow all follow this order, so index 0 is Ellie, 1 Adam
        // and 2 Carlos in each array.
        var heroes = new[] { "Ellie", "Adam", "Carlos" };
        game.Characters = heroes.Select(Hero).ToArray();
        game.Inventory = heroes.Select(hero => Obj(hero + "Inventory", false)).ToArray();
        // Each inventory gets a child pack named after it, so EllieInventory holds
        // EllieHealthPack; the pack's own flag is active, but it stays hidden while its inventory
        // is inactive.
        foreach (var inventory in game.Inventory) Obj(inventory.name.Replace("Inventory", "HealthPack"), true, inventory);
        game.HealthGlow = heroes.Select(hero => Obj(hero + "HealthGlow", false)).ToArray();
        return game;
    }

    static GameObject CameraObject(string name, bool active)
    {
        var camera = Obj(name, active);
        camera.AddComponent<BlurOptimized>().enabled = false;
        camera.AddComponent<CameraFilterPack_AAA_BloodOnScreen>();
        return camera;
    }

    static GameObject Hero(string name)
    {
        // Every hero starts inactive, and Engine.Frame collects behaviours only from objects
        // active in the hierarchy, so none of these scripts awakes until something activates its
        // hero.
        var hero = Obj(name, false);
        hero.tag = "Player";
        hero.AddComponent<SphereCollider>();
        hero.AddComponent<vThirdPersonController>();
        var shooter = hero.AddComponent<vShooterManager>();
        var guns = new[] { "HandGun", "Rifle", "Shotgun", "RPG" };
        // Thirty rounds for each of the four guns, so vAmmoManager.UpdateTotalAmmo sums them to
        // 120.
        hero.AddComponent<vAmmoManager>().ammos.AddRange(guns.Select(gun => new vAmmo { weaponName = gun, count = 30 }));
        hero.AddComponent<vShooterMeleeInput>();
        hero.AddComponent<Animator>();
        var weapons = hero.AddComponent<WeaponInventory>();
        weapons.ShooterManager = shooter;
        weapons.PickGunFromStart = WeaponInventory.PickGun.HandGun;
        // One inactive child weapon per gun, named hero plus gun, as in EllieRifle; the tuple
        // below takes them by index, so it must keep the order of guns.
        var held = guns.Select(gun => Add<vShooterWeapon>(name + gun, false, hero)).ToArray();
        (weapons.HandGun, weapons.Rifle, weapons.Shotgun, weapons.RPG) = (held[0], held[1], held[2], held[3]);
        var light = hero.AddComponent<FlashLightScript>();
        light.headBonePosition = At(Obj(name + "Head", true, hero), 0, 1.7f, 0).transform;
        light.HandBonePosition = At(Obj(name + "Hand", true, hero), 0.3f, 1.2f, 0.4f).transform;
        light.flashLight = Obj(name + "FlashLight", true, light.headBonePosition.gameObject);
        var ik = hero.AddComponent<IKControl>();
        ik.ikActive = true;
        ik.rightHandObj = At(Obj(name + "RightGrip", true, hero), 0.3f, 1.2f, 0.5f).transform;
        ik.LeftHandObj = At(Obj(name + "LeftGrip", true, hero), -0.1f, 1.3f, 0.8f).transform;
        return hero;
    }

    static void Level1()
    {
        var game = Level();
        var objectives = Add<Counter>("Objectives");
        objectives.OnCounterReachesZero.AddListener(game.LevelClearWithDelay);

        var enemy = At(Obj("Enemy"), 0, 0, 20);
        enemy.AddComponent<NavMeshAgent>();
        enemy.AddComponent<Animator>();
        enemy.AddComponent<SphereCollider>();
        enemy.AddComponent<RagdollHelper>();
        var ai = enemy.AddComponent<NewEnemyAi>();
        ai.Health = 100;
        // The enemy is given Ellie's transform, index 0 of Characters.
        ai.Player = game.Characters[0].transform;
        ai.ShootButtonGlow = Obj("ShootButtonGlow", false);
        // This is a world position: the enemy stands at (0, 0, 20), so its eyes sit 1.5 above it.
        ai.VisionCenterPoint = At(Obj("EnemyEyes", true, enemy), 0, 1.5f, 20).transform;
        ai.MaxAngle = 45;
        ai.MaxRadius = 10;
        ai.WalkPoints = new[] { At(Obj("WalkPoint1"), 10, 0, 20).transform, At(Obj("WalkPoint2"), -10, 0, 20).transform };
        ai.heardSoundPosition = At(Obj("NoisePoint"), 0, 0, 10).transform;
        // The enemy's death decrements the Objectives counter, and the counter reaching zero calls
        // LevelClearWithDelay, as wired above.
        ai.OnDeath.AddListener(objectives.decrement);

        var zombie = At(Obj("Zombie"), 20, 0, -20);
        zombie.AddComponent<v_AIController>();
        Add<SphereCollider>("ZombieSense", true, zombie).radius = 3;
        var check = zombie.AddComponent<CheckForPlayerGun>();
        check.trigger1.AddListener(game.dialogboxOn);
        check.trigger2.AddListener(() => game.infoText.text = "FIND A GUN");
        check.trigger3.AddListener(() => game.infoText.text = "THE ZOMBIE HEARD YOU");

        var ammo = Add<AmmoCollect>("AmmoPickup");
        ammo.weaponName = "Rifle";
        ammo.ammoAmount = 30;
        var platform = Obj("LiftPlatform");
        var lift = Add<Lift>("Lift");
        lift.LiftUp.AddListener(() => platform.transform.position = Vector3.zero);
        lift.LiftDown.AddListener(() => platform.transform.position = Vector3.up * 5);
        var door = Add<OpenFinalDOor>("FinalDoor");
        // The final door starts locked; its DoorLocked event writes a message to infoText, and
        // DoorOpend calls the controller's OpenDoor.
        door.IsLocked = true;
        door.DoorLocked.AddListener(() => game.infoText.text = "THE DOOR IS LOCKED");
        door.DoorOpend.AddListener(game.OpenDoor);
        Add<ChangePositionOnStart>("Key").Positions = new[] { At(Obj("KeySpot1"), 5, 0, 5).transform, At(Obj("KeySpot2"), -5, 0, 15).transform };
        Add<EmisiveColor>("Beacon").mat = new Material();
    }

    static void Level2()
    {
        var game = Level();
        var downloader = Add<AssetDownloader>("AssetDownloader");
        game.assetDownloader = downloader;
        var url = Game.Settings["url2"];
        downloader.url2 = url.Contains("://") || Path.IsPathRooted(url) ? url : Path.Combine(AppContext.BaseDirectory, url);
        downloader.spawnPos = Obj("SpawnPos").transform;
        downloader.levelObjects = Obj("LevelObjects", false);
        downloader.loadingScreen = Obj("DownloadScreen");
        // The size and percent texts and the slider below have their own flags active, but they
        // stay hidden until this panel is activated.
        downloader.LoadingProgressPanel = Obj("DownloadProgress", false, downloader.loadingScreen);
        downloader.DownloadSize = Add<Text>("DownloadSize", true, downloader.LoadingProgressPanel);
        downloader.DownloadPercent = Add<Text>("DownloadPercent", true, downloader.LoadingProgressPanel);
        downloader.slider = Add<Slider>("DownloadSlider", true, downloader.LoadingProgressPanel);
        downloader.ErrorPanel = Obj("DownloadError", false);
    }

    /// <summary>The scene that Level2's downloaded bundle holds.</summary>
    static void Level2Environment()
    {
        // Built only when Level2Environment loads, either on top of Level2's objects or in place
        // of them, as the load mode decides.
        Obj("Level2Ground");
        var ammo = Add<AmmoCollect>("AmmoCrate");
        ammo.weaponName = "Shotgun";
        ammo.ammoAmount = 10;
    }
}
