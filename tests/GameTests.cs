using System.IO;
using System.Linq;
using Chronos;
using Invector;
using Invector.CharacterController;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>The jobs a player starts, through the start program's scenes and commands.</summary>
public class GameTests
{
    /// <summary>
    /// Prefs are cleared before Game.Start so every test starts from the default hero, locks, sound
    /// and quality.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Game.Start();
    }

    static void Do(params string[] commands)
    {
        foreach (var command in commands) Game.Command(command);
    }

    /// <summary>
    /// Many checks expect an object to be inactive, so the lookup has to find inactive objects too.
    /// </summary>
    static bool Active(string name) => Engine.FindAny(name).activeInHierarchy;
    static string Text(string name) => Engine.FindAny(name).GetComponent<Text>().text;
    static int Scene => SceneManager.GetActiveScene().buildIndex;
    static GameController Controller => Object.FindObjectOfType<GameController>();

    /// <summary>From the menu into the level, until its chosen hero has started.</summary>
    static void Enter(int level, string hero = "EllieOnButton")
    {
        // The hero is chosen before the level button so that the level starts with it. The
        // 100-frame cap ends a load that never arrives instead of looping forever.
        Do("MainMenu " + hero, "MainMenu LevelButton " + level);
        for (int frames = 0; Scene != level && frames < 100; frames++) Engine.Frame();
        Do("wait 0.03");
    }

    [Fact]
    public void HeroChoiceIsSavedAndShown()
    {
        Do("MainMenu CarlosOnButton");
        // The key is spelled as the game stores it. Carlos saves 2 and Adam saves 1.
        Assert.Equal(2, PlayerPrefs.GetInt("Chracter"));
        Assert.Equal((true, false, false), (Active("CarlosModel"), Active("EllieModel"), Active("AdamModel")));
        Do("MainMenu AdmamOnButton");
        Assert.Equal(1, PlayerPrefs.GetInt("Chracter"));
        Assert.Equal((false, true), (Active("CarlosModel"), Active("AdamModel")));
    }

    [Fact]
    public void LevelLocksOpenWithTheTutorialOrTheLevelsCleared()
    {
        Assert.False(Active("Credits"));
        PlayerPrefs.SetInt("LevelsCleared", 1);
        Do("MainMenu updateLevels");
        Assert.Equal((false, true), (Active("LevelLock1"), Active("LevelLock2")));
        // The tutorial flag only takes effect here through a fresh Game.Start.
        PlayerPrefs.SetInt("TutorialCleard", 1);
        Game.Start();
        Assert.Equal((false, false), (Active("LevelLock1"), Active("LevelLock2")));
    }

    [Fact]
    public void LevelButtonLoadsThroughTheProgressBar()
    {
        Do("MainMenu LevelButton 1");
        Assert.True(Active("LoadingScreen"));
        var bar = Engine.FindAny("ProgressBar").GetComponent<Slider>();
        var shown = new System.Collections.Generic.List<float>();
        // The bar value is recorded on every frame until the scene leaves 0. Distinct keeps the
        // steps in order, however many frames each step lasts, so the bar never shows 1 before the
        // switch.
        for (int frames = 0; Scene == 0 && frames < 100; frames++, shown.Add(bar.value)) Engine.Frame();
        Assert.Equal(new[] { 0, 0.3f, 0.6f, 0.9f }, shown.Distinct());
        Assert.Equal(1, Scene);
        Assert.NotNull(GameObject.Find("Enemy"));
    }

    [Fact]
    public void SoundGoesOffAndOn()
    {
        Do("MainMenu SoundOff");
        // A saved 1 means the sound is off.
        Assert.Equal((1, true, true, false), (PlayerPrefs.GetInt("sound"), AudioListener.pause, Active("SoundOff"), Active("SoundOn")));
        Do("MainMenu SoundOn");
        Assert.Equal((0, false, false, true), (PlayerPrefs.GetInt("sound"), AudioListener.pause, Active("SoundOff"), Active("SoundOn")));
    }

    [Fact]
    public void QualityButtonsSetTheLevelAndFirstTimeQualityTheEffects()
    {
        Do("MainMenu SettingsButton 1");
        // The saved value is the level index plus one: index 1 saves 2, and index 2 saves 3.
        Assert.Equal((1, 2), (QualitySettings.GetQualityLevel(), PlayerPrefs.GetInt("QualitySettings")));
        Assert.Equal((false, true, false), (Active("LowQuality"), Active("MediumQuality"), Active("HighQuality")));
        Do("MainMenu FirstTimeQualityButtons 2");
        Assert.Equal((2, 3), (QualitySettings.GetQualityLevel(), PlayerPrefs.GetInt("QualitySettings")));
        Assert.Equal((false, true), (Active("MediumQuality"), Active("HighQuality")));
        // The first-time choice also turns bloom, AA and vignette on.
        Assert.Equal((1, 1, 1), (PlayerPrefs.GetInt("Bloom"), PlayerPrefs.GetInt("AA"), PlayerPrefs.GetInt("vignette")));
        Assert.True(Active("BloomOn") && Active("AAOn") && Active("VignetteOn"));
    }

    [Fact]
    public void EffectToggledTwiceEndsOff()
    {
        Do("MainMenu AO");
        Assert.Equal((1, true), (PlayerPrefs.GetInt("AO"), Active("AOOn")));
        Do("MainMenu AO");
        Assert.Equal((0, false), (PlayerPrefs.GetInt("AO"), Active("AOOn")));
    }

    [Fact]
    public void BoughtCountsAddUp()
    {
        Do("MainMenu HealthCountPlusOne", "MainMenu HealthCountPlusTen", "MainMenu HealthCountPlusNinety", "MainMenu BulletCountPlusOTen");
        // Together the three health buys must come to 110, and the one bullet buy to 10.
        Assert.Equal((110, 10), (PlayerPrefs.GetInt("InfiniteHealth"), PlayerPrefs.GetInt("InfiniteBullets")));
        Assert.True(Active("BoughtHealth") && Active("BoughtBullets"));
    }

    [Fact]
    public void SavedHeroIsSpawnedWithItsStartingGun()
    {
        Enter(1, "CarlosOnButton");
        Do("wait 0.6");
        Assert.Equal((true, false, true), (Active("Carlos"), Active("Ellie"), Active("AimCanvas")));
        Assert.True(Active("CarlosHandGun"));
    }

    [Fact]
    public void LevelTimerCountsDownThenPlaysTheGameOverCutscene()
    {
        Enter(1);
        // The 2-second timer reads 00:01 after 1 s. At 2.1 s the HUD is still up, and 3 s later
        // the cutscene has hidden it.
        Controller.LevelTimer = 2;
        Do("wait 1");
        Assert.Equal("TIME LEFT 00:01", Text("TimerText"));
        Do("wait 1.1");
        Assert.True(Active("HUD"));
        Do("wait 3");
        Assert.False(Active("HUD"));
    }

    [Fact]
    public void GameOverShowsDeathThenItsMenu()
    {
        Enter(1);
        Do("GameController GameOver", "wait 2");
        float blood = Engine.FindAny("Camera").GetComponent<CameraFilterPack_AAA_BloodOnScreen>().Blood_On_Screen;
        // Two seconds in, the blood amount must be 1.28, compared to 2 decimals.
        Assert.Equal(1.28f, blood, 2);
        // The death text must appear between 4.9 and 5.1 s after GameOver.
        Do("wait 2.9");
        Assert.False(Active("YouAreDead"));
        Do("wait 0.2");
        Assert.True(Active("YouAreDead"));
        Do("wait 5");
        Assert.True(Active("GameOverMenu"));
        Assert.True(Engine.FindAny("Camera").GetComponent<BlurOptimized>().enabled);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void InventorySlowsTheEnemyAndSoundClocksUntilClosed()
    {
        Enter(1);
        Do("GameController InventoryButton");
        Assert.Equal((true, false), (Active("EllieInventory"), Active("HUD")));
        // Opening the inventory slows the enemy and sound clocks to 0.3. On closing, only the
        // sound clock is checked to be back at 1.
        Assert.Equal(0.3f, Timekeeper.instance.Clock("enemy").localTimeScale);
        Assert.Equal(0.3f, Timekeeper.instance.Clock("sound").localTimeScale);
        Do("GameController InventoryClose");
        Assert.Equal((false, true), (Active("EllieInventory"), Active("HUD")));
        Assert.Equal(1, Timekeeper.instance.Clock("sound").localTimeScale);
    }

    [Fact]
    public void LowHealthGlowsAndTheHealthPackHealsOnlyWhenHurt()
    {
        Enter(1);
        var health = GameObject.Find("Ellie").GetComponent<vThirdPersonController>();
        // Health of 30 counts as low. Within 0.1 s both glows show.
        health.currentHealth = 30;
        Do("wait 0.1");
        Assert.True(Active("InventoryGlow") && Active("EllieHealthGlow"));
        Do("GameController InventoryButton", "GameController HealthPack EllieHealthPack");
        Assert.Equal(100, health.currentHealth);
        Assert.Equal((false, false, false), (Active("EllieHealthPack"), Active("InventoryGlow"), Active("EllieInventory")));
        // The pack is hidden by now, yet pressing it again must still report full health.
        Do("GameController HealthPack EllieHealthPack");
        Assert.Equal("YOUR HEALTH IS ALREADY FULL", Text("InfoText"));
    }

    [Fact]
    public void LevelClearsTwoSecondsAfterTheObjectivesWithItsTime()
    {
        Enter(1);
        // After the third decrement, the menu must appear between 4.9 and 5.1 s. Its time, 00:05,
        // must match the play-time text.
        Do("Objectives decrement", "Objectives decrement", "Objectives decrement", "wait 4.9");
        Assert.False(Active("LevelClearMenu"));
        Do("wait 0.2");
        Assert.True(Active("LevelClearMenu"));
        Assert.Equal(Text("PlayTimeText"), Text("LevelClearTime"));
        Assert.Equal("00:05", Text("LevelClearTime"));
        Assert.Equal((0, 1), (Time.timeScale, PlayerPrefs.GetInt("TutorialCleard")));
    }

    [Fact]
    public void PauseStopsTheGameAndResumeRestoresIt()
    {
        Enter(1);
        Do("GameController Pause");
        Assert.Equal((true, false, true, 0f), (Active("PauseMenu"), Active("HUD"), AudioListener.pause, Time.timeScale));
        Assert.True(Engine.FindAny("Camera").GetComponent<BlurOptimized>().enabled);
        Do("GameController PauseButtons 0");
        Assert.Equal((false, true, false, 1f), (Active("PauseMenu"), Active("HUD"), AudioListener.pause, Time.timeScale));
        Assert.Equal(1, Timekeeper.instance.Clock("enemy").localTimeScale);
    }

    [Theory]
    [InlineData("GameController LevelClear", "GameController levelClearButtons 0", 0)]
    [InlineData("GameController LevelClear", "GameController levelClearButtons 1", 2)]
    [InlineData("GameController GameOver", "GameController GameOverButtons 0", 1)]
    [InlineData("GameController GameOver", "GameController GameOverButtons 1", 0)]
    [InlineData("GameController Pause", "GameController PauseButtons 1", 1)]
    [InlineData("GameController Pause", "GameController PauseButtons 2", 0)]
    [InlineData("GameController Pause", "GameController NextLevelButton Level2", 2)]
    public void MenuButtonsLoadTheirScene(string menu, string button, int scene)
    {
        Enter(1);
        var old = Controller;
        // Every menu, including pause and game over, must leave timeScale at 1 and audio unpaused
        // once the next scene loads.
        Do(menu, button);
        Assert.True(Active("LoadingScreen"));
        Do("wait 1.2");
        // This goes through Object's bool conversion, which is false once the old controller has
        // been destroyed.
        Assert.False(old);
        Assert.Equal(scene, Scene);
        Assert.Equal((1f, false), (Time.timeScale, AudioListener.pause));
    }

    [Fact]
    public void EachGunIsEquippedAloneAndClosesTheInventory()
    {
        Enter(1);
        Do("wait 0.6");
        foreach (var gun in new[] { "Rifle", "ShotGun", "HandGun" })
        {
            Do("GameController InventoryButton", $"Ellie {gun}EquipButton", "wait 0.6");
            Assert.False(Active("EllieInventory"));
            var shown = new[] { "HandGun", "Rifle", "Shotgun", "RPG" }.Where(name => Active("Ellie" + name));
            // The names are compared without case because the button says ShotGun while the object
            // says Shotgun.
            Assert.Equal(gun.ToLower(), shown.Single().ToLower());
        }
    }

    [Fact]
    public void RpgOpensTheBuyPanelUntilBought()
    {
        Enter(1);
        Do("GameController InventoryButton", "Ellie RPGEquipButton", "wait 0.6");
        // An RPG that has not been bought opens the buy panel, and the inventory stays open.
        Assert.Equal((true, false, true), (Active("InappPanel"), Active("EllieRPG"), Active("EllieInventory")));
        Do("GameController RPGBUYButton", "wait 0.6");
        Assert.Equal((false, true, false), (Active("InappPanel"), Active("EllieRPG"), Active("EllieInventory")));
    }

    [Fact]
    public void WatchedAdGivesTheRpgUntilItsTimerEnds()
    {
        Enter(1);
        Do("GameController InventoryButton", "Ellie RPGEquipButton", "GameController watchAd", "wait 1");
        Assert.Equal((true, true, false), (Active("EllieRPG"), Active("RpgTimerText"), Active("InappPanel")));
        // The ad grants 30 s, so 00:29 shows after 1 s. Once it runs out, the rifle is back in
        // hand.
        Assert.Equal("RPG TIME 00:29", Text("RpgTimerText"));
        Do("wait 30");
        Assert.Equal((true, false, false), (Active("EllieRifle"), Active("EllieRPG"), Active("RpgTimerText")));
    }

    [Fact]
    public void NoAdToWatchShowsItsPanel()
    {
        Enter(1);
        Application.internetReachability = NetworkReachability.NotReachable;
        Do("GameController InventoryButton", "Ellie RPGEquipButton", "GameController watchAd", "wait 1");
        Assert.Equal((true, false), (Active("NoAdsPanel"), Active("EllieRPG")));
    }

    /// <summary>
    /// This also serves ScriptTests. Console output stays redirected after the test ends.
    /// </summary>
    internal static StringWriter Capture()
    {
        var log = new StringWriter();
        System.Console.SetOut(log);
        return log;
    }

    static int Count(StringWriter log, string text) => log.ToString().Split('\n').Count(line => line.Contains(text));

    [Fact]
    public void AdsStartTheNetworksAndShowOneBanner()
    {
        var log = Capture();
        Game.Start();
        foreach (var said in new[] { "Unity Ads: initialised for game unity-game", "Vungle: initialised with app vungle-app",
            "AdMob: initialised with banner unit banner-unit", "AdMob: interstitial loaded for unit interstitial-unit", "Chartboost: interstitial cached" })
            Assert.Contains(said, log.ToString());
        AdsManager.ShowAdmobBanner();
        Assert.Equal(1, Count(log, "shown, Normal at LowerCenter"));
        AdsManager.DestroyAdmobBanner();
        // A banner that has been destroyed can be shown again: one destroy, two shows.
        AdsManager.ShowAdmobBanner();
        Assert.Equal((1, 2), (Count(log, "destroyed"), Count(log, "shown, Normal at LowerCenter")));
    }

    [Fact]
    public void PauseShowsTheLoadedInterstitialAndLoadsTheNext()
    {
        Enter(1);
        var log = Capture();
        // Pause, resume, pause shows the interstitial twice. The last line logged must be the load
        // of the next one.
        Do("GameController Pause", "GameController PauseButtons 0", "GameController Pause");
        Assert.Equal(2, Count(log, "AdMob: interstitial shown"));
        Assert.EndsWith("AdMob: interstitial loaded for unit interstitial-unit", log.ToString().Trim());
    }

    [Fact]
    public void ExitEndsTheRun()
    {
        // Nothing after Exit runs, so SoundOff leaves sound at 0.
        Game.Run(new StringReader("MainMenu Exit\nMainMenu SoundOff\n"));
        Assert.True(Engine.QuitRequested);
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));
    }

    [Fact]
    public void LevelClearShowsTheKillsOncePerDeath()
    {
        Enter(1);
        // The first hit kills. The 10 that follow, dealt to a dead enemy, must not count a second
        // kill.
        Do("Enemy Damage 100", "Enemy Damage 10", "GameController LevelClear");
        Assert.Equal("1", Text("LevelClearKills"));
    }

    [Fact]
    public void LevelTwoDownloadsItsEnvironmentWithProgress()
    {
        Enter(2);
        Assert.True(Active("DownloadProgress"));
        Do("wait 0.05");
        Assert.EndsWith("%", Text("DownloadPercent"));
        // After 0.05 s some progress, as a percentage, must already show. By 0.25 s the
        // environment is loaded.
        Assert.NotEqual("0.00%", Text("DownloadPercent"));
        Do("wait 0.2");
        Assert.True(Active("Level2Ground") && Active("LevelObjects"));
        Assert.Equal((false, 2), (Active("DownloadScreen"), Scene));
    }

    [Fact]
    public void OfflineLevelTwoNeedsACachedBundle()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        Enter(2);
        Assert.True(Active("DownloadError"));
        Assert.Null(Engine.FindAny("Level2Ground"));
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Going online for 0.5 s caches the bundle. Offline, the next load must then use the cache
        // without error.
        Do("GameController PauseButtons 1", "wait 0.5");
        Application.internetReachability = NetworkReachability.NotReachable;
        Do("GameController PauseButtons 1", "wait 0.1");
        Assert.False(Active("DownloadError"));
        Assert.True(Active("Level2Ground"));
    }

    [Fact]
    public void StoppedDownloadLoadsNothingUntilResumed()
    {
        Enter(2);
        // Once stopped, the percentage must hold still for a whole second and nothing may load.
        Do("AssetDownloader stopDonwloading", "wait 0.02");
        string shown = Text("DownloadPercent");
        Do("wait 1");
        Assert.Equal(shown, Text("DownloadPercent"));
        Assert.Null(Engine.FindAny("Level2Ground"));
        Do("AssetDownloader ResumeDownload", "wait 0.2");
        Assert.True(Active("Level2Ground"));
    }

    [Fact]
    public void ClearedCacheDownloadsAgain()
    {
        Enter(2);
        Do("wait 0.5", "GameController PauseButtons 1", "wait 0.05");
        Assert.False(Active("DownloadProgress"));
        // Clearing the cache makes the next load show download progress again.
        Do("AssetDownloader clear", "GameController PauseButtons 1", "wait 0.05");
        Assert.True(Active("DownloadProgress"));
    }

    [Fact]
    public void RestartLetsTheBundleLoadAgain()
    {
        Enter(2);
        Do("wait 0.5", "AssetDownloader restart", "AssetDownloader Load", "wait 0.1");
        Assert.False(Active("DownloadError"));
        // After restart, Load must add a second copy of the ground.
        Assert.Equal(2, Engine.objects.Count(o => o.name == "Level2Ground"));
    }

    [Fact]
    public void HomeButtonGoesToTheMainMenu()
    {
        Enter(2);
        Do("AssetDownloader HomeButton", "wait 0.1");
        Assert.Equal(0, Scene);
        Assert.NotNull(GameObject.Find("MainMenu"));
    }
}
