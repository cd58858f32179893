/*
 * Downloads an asset bundle from url2 through Unity's cache as soon as the object wakes, then
 * loads the bundle's first scene additively. While the download runs, it shows the size and
 * percentage on a progress panel each frame. The stop flag, set by stopDonwloading, ends the
 * progress loop and skips loading; ResumeDownload clears the flag and starts a fresh coroutine.
 * The loaded bundle is kept in a field so restart can unload it along with everything loaded from
 * it.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AssetDownloader : MonoBehaviour
{
    public Transform spawnPos;
    public string url2;

    public GameObject levelObjects;
    public GameObject loadingScreen;
    public GameObject LoadingProgressPanel;

    public Text DownloadSize;
    public Text DownloadPercent;
    public Slider slider;

    public GameObject ErrorPanel;

    /// <summary>
    /// LoadBundle reads this once per frame; when it is true, LoadBundle leaves the progress loop
    /// and skips showing the level.
    /// </summary>
    private bool stop;

    AssetBundle assetBundle;

    void Awake()
    {
        Load();    
    }

    public void Load()
    {
        StartCoroutine(LoadBundle());
    }

    public void stopDonwloading()
    {
        stop = true;
    }
    public void ResumeDownload()
    {
        stop = false;
        StartCoroutine(LoadBundle());
    }

    IEnumerator LoadBundle()
    {
        // Waits until the cache system is ready, because LoadFromCacheOrDownload depends on it.
        while (!Caching.ready)
        {
            yield return null;
        }

        // The second argument is the cache version: a bundle already cached for this URL and
        // version is loaded from disk instead of being downloaded.
        WWW www = WWW.LoadFromCacheOrDownload(url2, 1);

        while (!www.isDone)
        {
            if (assetBundle == null)
            {
                LoadingProgressPanel.SetActive(true);
            }

            // If the connection drops mid-download, this shows the error panel, waits one frame
            // and leaves the loop; the code after the loop still runs.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                ErrorPanel.SetActive(true);
                Debug.Log("ERROR");
                yield return assetBundle;
                break;
            }

            // The division happens on integers before the float conversion, so the shown size is
            // in whole megabytes: 2,500,000 bytes gives 2.
            float downloadedMegaBytes = www.bytesDownloaded / 1000000;

            float downloadPercent = www.progress * 100;

            // Any progress above 88 percent is displayed as 100.
            if (downloadPercent > 88)
            {
                downloadPercent = 100.00f;
            }

            slider.value = downloadPercent;

            string downloadP = string.Format("{0:F2}", downloadPercent);

            DownloadPercent.text = downloadP + "%";
            


            Debug.Log(downloadedMegaBytes);

            DownloadSize.text = downloadedMegaBytes + "/33 MB";

            // The flag is checked after the UI update, so the last frame's progress stays visible
            // when paused.
            if (stop == true)
                break;

            yield return null;
        }

        // Reached either when the download finishes or when the loop is left early.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            assetBundle = www.assetBundle;

            if (assetBundle == null)
            {
                ErrorPanel.SetActive(true);
                Debug.Log("ERROR");
                Debug.Log("ITS NULL");
            }
            else
            {
                if (!stop)
                {
                    loadingScreen.SetActive(false);

                    levelObjects.SetActive(true);

                    yield return www;

                    if (assetBundle.isStreamedSceneAssetBundle)
                    {
                        string[] scenePaths = assetBundle.GetAllScenePaths();
                        // Only the first scene path is used; its file name without the extension
                        // becomes the scene name passed to the scene manager.
                        string sceneName = Path.GetFileNameWithoutExtension(scenePaths[0]);

                        Debug.Log(sceneName);

                        // Additive loading keeps the current scene and its level objects alive
                        // alongside the bundle's scene.
                        SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
                    }
                }
            }
        }
        else
        {
            if (!stop)
            {
                loadingScreen.SetActive(false);

                levelObjects.SetActive(true);

                // Waits for the request to complete before its assetBundle is read.
                yield return www;

                assetBundle = www.assetBundle;

                if (assetBundle == null)
                {
                    ErrorPanel.SetActive(true);
                    Debug.Log("ERROR");
                }
                else if (assetBundle.isStreamedSceneAssetBundle)
                {
                    string[] scenePaths = assetBundle.GetAllScenePaths();
                    string sceneName = Path.GetFileNameWithoutExtension(scenePaths[0]);

                    Debug.Log(sceneName);

                    SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
                }
            }
        }

        // Disposes the request whether or not a bundle was loaded; the bundle itself stays
        // referenced in assetBundle.
        www.Dispose();
    }

    public void clear()
    {
        // Removes all cached bundles, so the next Load downloads again.
        Caching.ClearCache();
    }

    public void restart()
    {
        if (assetBundle != null)
        {
            // Passing true also unloads every object that was loaded from the bundle.
            assetBundle.Unload(true);
        }
    }

    public void HomeButton()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
