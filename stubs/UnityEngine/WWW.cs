// Stand-in for the Unity engine's WWW download, its cache and AssetBundle. A download reads a
// file:// URL or a path a chunk a frame; a stand-in bundle is a text file, one scene path a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        readonly string url;
        readonly int version;
        byte[] data;
        AssetBundle bundle;
        bool bundleRead;

        WWW(string url, int version)
        {
            this.url = url;
            this.version = version;
        }

        public int bytesDownloaded { get; private set; }
        public bool isDone { get; private set; }
        public float progress => isDone ? 1 : (float)bytesDownloaded / data.Length;

        /// <summary>Null until done, and for a file that could not be read.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!isDone || data == null) return null;
                if (!bundleRead) bundle = AssetBundle.Open(url, data);
                bundleRead = true;
                return bundle;
            }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            var www = new WWW(url, version);
            if (Caching.cache.TryGetValue((url, version), out www.data))
            {
                www.bytesDownloaded = www.data.Length;
                www.isDone = true;
                return www;
            }
            try
            {
                if (Application.internetReachability == NetworkReachability.NotReachable) throw new IOException("offline");
                www.data = File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
                Engine.downloads.Add(www);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                Debug.LogError($"Download of {url} failed: {e.Message}");
                www.isDone = true;
            }
            return www;
        }

        /// <summary>One frame of the download; it makes no progress while the network is down.</summary>
        internal void Read()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable) return;
            bytesDownloaded = Math.Min(data.Length, bytesDownloaded + Engine.DownloadBytesPerFrame);
            if (bytesDownloaded < data.Length) return;
            isDone = true;
            Caching.cache[(url, version)] = data;
            Engine.downloads.Remove(this);
        }

        /// <summary>Ends the download and drops its data; a bundle already read stays loaded.</summary>
        public void Dispose()
        {
            Engine.downloads.Remove(this);
            data = null;
        }
    }

    public static class Caching
    {
        internal static readonly Dictionary<(string, int), byte[]> cache = new Dictionary<(string, int), byte[]>();

        public static bool ready => true;

        public static bool ClearCache()
        {
            cache.Clear();
            return true;
        }
    }

    public class AssetBundle : Object
    {
        internal static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        string source;
        string[] scenePaths;

        /// <summary>A bundle from the same source can't be loaded twice until the first is unloaded.</summary>
        internal static AssetBundle Open(string source, byte[] data)
        {
            if (loaded.Any(b => b.source == source))
            {
                Debug.LogError($"The AssetBundle '{source}' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            var lines = Encoding.UTF8.GetString(data).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0);
            var bundle = new AssetBundle { source = source, scenePaths = lines.ToArray() };
            loaded.Add(bundle);
            return bundle;
        }

        public bool isStreamedSceneAssetBundle => scenePaths.Length > 0;

        public string[] GetAllScenePaths() => (string[])scenePaths.Clone();

        public void Unload(bool unloadAllLoadedObjects) => loaded.Remove(this);
    }
}
