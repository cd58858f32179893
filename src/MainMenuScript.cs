/*
 * Runs the main menu: hero selection, level loading with a progress bar, sound muting,
 * graphics-quality choices, post-effect toggles and shop purchases, each saved through
 * PlayerPrefs. Start resets the stored hero to 0 and hides all level locks once the tutorial flag
 * is 1, while updateLevels unlocks levels by the count of cleared levels. LevelButton shows the
 * loading screen and starts a coroutine that loads the scene asynchronously and holds activation
 * until progress reaches 0.9. The effect toggles flip private flags that start false on every
 * load, so the first call in a session turns an effect on; FirstTimeQualityButtons depends on
 * that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuScript : MonoBehaviour
{
    /// <summary>
    /// Each hero array holds the objects shown while that hero is selected. After any of the three
    /// hero buttons, exactly one array is active.
    /// </summary>
    public GameObject[] EllieObjects;
    public GameObject[] AdamObjects;
    public GameObject[] CarlosObjects;

    /// <summary>
    /// Indexed in level order. updateLevels hides entries 0 through LevelsCleared minus one, and
    /// Start hides every entry once the tutorial is cleared.
    /// </summary>
    public GameObject[] LevelLocks;


    AsyncOperation ao; //We call the operation in the Coroutine “as soon as it runs”
    public GameObject LoadingScreen;
    public Slider ProgressBar;
    public bool isFakeLoadingBar;

    /// <summary>
    /// Mute and unmute indicators. SoundOff and SoundOn keep exactly one of them active.
    /// </summary>
    public GameObject SoundOfff, SoundOnn;

    int LevelToBe;

    /// <summary>
    /// Each flag starts false whenever this script loads and is not read back from PlayerPrefs. So
    /// the first call of its toggle method in a session turns that effect on.
    /// </summary>
    bool bloom, antialising, screenSpaceReflection, AmbientOclusion, motionBlur, vignette;

    public GameObject bloombutton, antialisingbutton, screenSpaceReflectionbutton, AmbientOclusionbutton, motionBlurbutton, vignettebutton;

    /// <summary>
    /// Quality highlight objects. Low, Medium, High and SettingsButton leave just one of them
    /// active.
    /// </summary>
    public GameObject low, medium, high;

    public GameObject AllGameObjects;
    public GameObject QualityPanel;

    public GameObject BoughtHealth, BoughtBullets;

    public void ShowAD()
    {
        AdsManager.ShowAd();
    }
    void Start()
    {
        // GetInt returns 0 for a missing key, so the locks stay visible until TutorialCleard is
        // exactly 1.
        if (PlayerPrefs.GetInt("TutorialCleard") == 1)
        {
            foreach (var lvlLock in LevelLocks)
            {
                lvlLock.SetActive(false);
            }
        }
        // Resets the stored hero to 0, the same value EllieOnButton writes, without changing which
        // hero objects are active.
        PlayerPrefs.SetInt("Chracter",0);

        // Unpauses audio on every menu load, whatever the stored sound key says.
        AudioListener.pause =false;

        print("playerpref" + PlayerPrefs.GetInt("LevelsCleared"));

        GameObject Credits;
        // GameObject.Find only returns active objects, so the Credits object must be active when
        // the scene starts for this lookup and hide to work.
        Credits = GameObject.Find("Credits");
        Credits.SetActive(false);
        
    }

    /// <summary>
    /// Shows only Adam's objects and stores hero index 1. EllieOnButton stores 0 and CarlosOnButton
    /// stores 2.
    /// </summary>
    public void AdmamOnButton()
    {
        foreach (var heroObject in AdamObjects)
        {
            heroObject.SetActive(true);
        }

        foreach (var heroObject in EllieObjects)
        {
            heroObject.SetActive(false);
        }

        foreach (var heroObject in CarlosObjects)
        {
            heroObject.SetActive(false);
        }

        PlayerPrefs.SetInt("Chracter",1);

    }
    public void EllieOnButton()
    {
        foreach (var heroObject in AdamObjects)
        {
            heroObject.SetActive(false);
        }

        foreach (var heroObject in EllieObjects)
        {
            heroObject.SetActive(true);
        }

        foreach (var heroObject in CarlosObjects)
        {
            heroObject.SetActive(false);
        }

        PlayerPrefs.SetInt("Chracter",0);
    }
    public void CarlosOnButton()
    {
        foreach (var heroObject in AdamObjects)
        {
            heroObject.SetActive(false);
        }

        foreach (var heroObject in EllieObjects)
        {
            heroObject.SetActive(false);
        }

        foreach (var heroObject in CarlosObjects)
        {
            heroObject.SetActive(true);
        }
        PlayerPrefs.SetInt("Chracter",2);
    }
    /// <summary>
    /// Shows the loading screen and bar but starts no load; only LevelButton begins loading a
    /// scene.
    /// </summary>
    public void PlayButton()
    {
        LoadingScreen.SetActive(true);
        ProgressBar.gameObject.SetActive(true);
    }

    /// <summary>
    /// LevelNumber goes unchanged to LoadSceneAsync, so it is a build index.
    /// </summary>
    public void LevelButton(int LevelNumber)
    {
        LoadingScreen.SetActive(true);
        ProgressBar.gameObject.SetActive(true);
        StartCoroutine(LoadlevelWithProgress(LevelNumber));
    }

    public void Exit()
    {
        Application.Quit();
    }
    

    IEnumerator LoadlevelWithProgress(int levelindex)
    {
        // The one-second wait lets the loading screen appear before the load begins.
        yield return new WaitForSeconds(1f);
        print("async");
        ao = SceneManager.LoadSceneAsync(levelindex);
        // With activation off, Unity stops the load at progress 0.9, so isDone cannot become true
        // until the check below turns activation back on.
        ao.allowSceneActivation = false;
        while (!ao.isDone)
        {
            ProgressBar.value = ao.progress;
            // Once progress sits at 0.9, the load may finish. The loop keeps feeding the bar until
            // isDone, when the new scene replaces this one.
            if (ao.progress == 0.9f)
            {
                ao.allowSceneActivation = true;
            }

            print(ao.progress);
            yield return null;
        }
    }

    public void MoreGamesButton()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Alpha+Gamers");
    }

    public void LikeButton()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.resident.zombies.survival");
    }

    public void SoundOff()
    {
        // The stored value runs opposite to the method name: 1 marks muted, and SoundOn writes 0.
        PlayerPrefs.SetInt("sound", 1);
        AudioListener.pause = true;
        SoundOnn.SetActive(false);
        SoundOfff.SetActive(true);
    }
    public void SoundOn()
    {
        PlayerPrefs.SetInt("sound", 0);

        AudioListener.pause = false;
        SoundOfff.SetActive(false);
        SoundOnn.SetActive(true);
    }

    public void updateLevels()
    {
        // Reads LevelsCleared on each pass. For a value of 3 it hides LevelLocks[0] through
        // LevelLocks[2]. The value must not exceed LevelLocks.Length, or the indexing throws.
        for (int i = 0; i < PlayerPrefs.GetInt("LevelsCleared"); i++)
        {
            LevelLocks[i].SetActive(false);
            
        }

    }
    /// <summary>
    /// Maps button 0, 1 or 2 to the same Unity quality index and stores that index plus one, so the
    /// QualitySettings key holds 1 to 3. Any other value changes nothing.
    /// </summary>
    public void SettingsButton(int button)
    {
        if (button == 0)
        {
            low.SetActive(true);
            medium.SetActive(false);
            high.SetActive(false);
            QualitySettings.SetQualityLevel(0);
            PlayerPrefs.SetInt("QualitySettings", 1);

        }else if (button == 1)
        {
            low.SetActive(false);
            medium.SetActive(true);
            high.SetActive(false);
            QualitySettings.SetQualityLevel(1);
            PlayerPrefs.SetInt("QualitySettings", 2);

        } else if (button == 2)
        {
            low.SetActive(false);
            medium.SetActive(false);
            high.SetActive(true);
            QualitySettings.SetQualityLevel(2);
            PlayerPrefs.SetInt("QualitySettings", 3);
        }


    }

    /// <summary>
    /// Low only sets the quality. Medium and High also call Bloom, AA and Vignette, which toggle
    /// rather than set, so those effects end up on only if their flags were false, as they are
    /// after a fresh load. For example, pressing High twice in one session turns bloom on and then
    /// off.
    /// </summary>
    public void FirstTimeQualityButtons(int button)
    {
        if (button == 0)
        {
            QualitySettings.SetQualityLevel(0);
            PlayerPrefs.SetInt("QualitySettings", 1);
            Low();
        }
        else if (button == 1)
        {
            QualitySettings.SetQualityLevel(1);
            PlayerPrefs.SetInt("QualitySettings", 2);
            Bloom();
            AA();
            Vignette();
            Medium();
        }
        else if (button == 2)
        {
            QualitySettings.SetQualityLevel(2);
            PlayerPrefs.SetInt("QualitySettings", 3);
            Bloom();
            AA();
            Vignette();
            High();
        }


    }


    /// <summary>
    /// Low, Medium and High only move the highlight; they change neither the quality level nor
    /// PlayerPrefs.
    /// </summary>
    public void Low()
    {

        low.SetActive(true);
        medium.SetActive(false);
        high.SetActive(false);
    }
    
    public void Medium()
    {
        medium.SetActive(true);
        high.SetActive(false);
        low.SetActive(false);
    }
    
    public void High()
    {
        high.SetActive(true);
        low.SetActive(false);
        medium.SetActive(false);
    }
     /// <summary>
     /// Flips bloom, writes it to the Bloom key as 1 or 0, and shows or hides its button indicator
     /// to match. AO, SSR, AA, MotionBlur and Vignette work the same way with the keys AO, SSR, AA,
     /// MB and vignette.
     /// </summary>
     public void Bloom()
    {
        bloom = !bloom;

        if(bloom)



         {
            PlayerPrefs.SetInt("Bloom", 1);
            bloombutton.SetActive(true);

        }
        
        else
        {
            {
                PlayerPrefs.SetInt("Bloom", 0);
                bloombutton.SetActive(false);

            }
        }
    }
     public void AO()
     {
         AmbientOclusion = !AmbientOclusion;

         if(AmbientOclusion)



         {
             PlayerPrefs.SetInt("AO", 1);
             AmbientOclusionbutton.SetActive(true);

         }
        
         else
         {
             {
                 PlayerPrefs.SetInt("AO", 0);
                 AmbientOclusionbutton.SetActive(false);

             }
         }
     }
     public void SSR()
     {
         screenSpaceReflection = !screenSpaceReflection;

         if(screenSpaceReflection)



         {
             PlayerPrefs.SetInt("SSR", 1);
             screenSpaceReflectionbutton.SetActive(true);

         }
        
         else
         {
             {
                 PlayerPrefs.SetInt("SSR", 0);
                 screenSpaceReflectionbutton.SetActive(false);

             }
         }
     }
     public void AA()
     {
         antialising = !antialising;

         if(antialising)



         {
             PlayerPrefs.SetInt("AA", 1);
             antialisingbutton.SetActive(true);

         }
        
         else
         {
             {
                 PlayerPrefs.SetInt("AA", 0);
                 antialisingbutton.SetActive(false);

             }
         }
     }
     public void MotionBlur()
     {
         motionBlur = !motionBlur;

         if(motionBlur)



         {
             PlayerPrefs.SetInt("MB", 1);
             motionBlurbutton.SetActive(true);

         }
        
         else
         {
             {
                 PlayerPrefs.SetInt("MB", 0);
                 motionBlurbutton.SetActive(false);

             }
         }
     }
     public void Vignette()
     {
         vignette = !vignette;

         if(vignette)



         {
             PlayerPrefs.SetInt("vignette", 1);
             vignettebutton.SetActive(true);

         }
        
         else
         {
             {
                 PlayerPrefs.SetInt("vignette", 0);
                 vignettebutton.SetActive(false);

             }
         }
     }


    public void HealthCountPlusOne()
    {
        // GetInt returns 0 for an unset key, so the first purchase stores 1 and later purchases
        // add to the running count.
        PlayerPrefs.SetInt("InfiniteHealth", PlayerPrefs.GetInt("InfiniteHealth") + 1);
        BoughtHealth.SetActive(true);


    }
    public void BulletCountPlusOne()
    {
        PlayerPrefs.SetInt("InfiniteBullets", PlayerPrefs.GetInt("InfiniteBullets") + 1);
        BoughtBullets.SetActive(true);
    }

    /// <summary>
    /// Same pattern as the single purchases, in steps of 10.
    /// </summary>
    public void HealthCountPlusTen()
    {
        PlayerPrefs.SetInt("InfiniteHealth", PlayerPrefs.GetInt("InfiniteHealth") + 10);
        BoughtHealth.SetActive(true);
    }
    public void BulletCountPlusOTen()
    {
        PlayerPrefs.SetInt("InfiniteBullets", PlayerPrefs.GetInt("InfiniteBullets") + 10);
        BoughtBullets.SetActive(true);
    }

    /// <summary>
    /// Adds 99 to the stored count; BulletCountPlusNinety does the same for bullets.
    /// </summary>
    public void HealthCountPlusNinety()
    {
        PlayerPrefs.SetInt("InfiniteHealth", PlayerPrefs.GetInt("InfiniteHealth") + 99);
        BoughtHealth.SetActive(true);
    }
    public void BulletCountPlusNinety()
    {
        PlayerPrefs.SetInt("InfiniteBullets", PlayerPrefs.GetInt("InfiniteBullets") + 99);
        BoughtBullets.SetActive(true);
    }
}
