// Stands in for the Unity engine: Resources, TextAsset, PlayerPrefs, scene loading, WWW, Social.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset(string name, string text) { this.name = name; this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>The text asset ResourcesPath/path.txt, else the prefab registered under path, else null.</summary>
        public static Object Load(string path)
        {
            Object o;
            if (cache.TryGetValue(path, out o)) return o;
            string file = Path.Combine(EngineHost.ResourcesPath, path + ".txt");
            // Text assets come from .txt files under ResourcesPath and stay cached by path until
            // UnloadAsset or UnloadUnusedAssets drops them. Any other path gives only a prefab the
            // host registered, so no other kind of asset loads here, unlike Unity, which loads any
            // asset kind from the built Resources folders.
            if (File.Exists(file)) return cache[path] = new TextAsset(Path.GetFileName(path), File.ReadAllText(file));
            GameObject prefab;
            return EngineHost.prefabs.TryGetValue(path, out prefab) ? prefab : null;
        }

        /// <summary>Every text asset and prefab in the folder and its subfolders.</summary>
        public static Object[] LoadAll(string path)
        {
            var paths = new SortedSet<string>(StringComparer.Ordinal);
            string dir = Path.Combine(EngineHost.ResourcesPath, path);
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir, "*.txt", SearchOption.AllDirectories))
                    paths.Add(path + "/" + Path.GetRelativePath(dir, f).Replace('\\', '/').Replace(".txt", ""));
            foreach (string p in EngineHost.prefabs.Keys) if (p.StartsWith(path + "/")) paths.Add(p);
            return paths.Select(Load).Where(o => o != null).ToArray();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload is TextAsset)
                foreach (var k in cache.Where(p => p.Value == assetToUnload).Select(p => p.Key).ToList()) cache.Remove(k);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // This finishes at once with progress 1, unlike Unity, where the returned operation
            // completes over later frames.
            cache.Clear();
            return new AsyncOperation { isDone = true, progress = 1 };
        }
    }

    public class AsyncOperation
    {
        internal string level;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    /// <summary>Kept in PlayerPrefs.json under persistentDataPath, written at every change.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, string> s { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, int> i { get; set; } = new Dictionary<string, int>();
        }

        static Store store;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Store Data
        {
            get
            {
                if (store == null || loadedFrom != FilePath) Reload();
                return store;
            }
        }

        internal static void Reload()
        {
            loadedFrom = FilePath;
            store = File.Exists(loadedFrom) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(loadedFrom)) : new Store();
        }

        static void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            string tmp = loadedFrom + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(store));
            File.Move(tmp, loadedFrom, true);
        }

        static void Set<T>(Dictionary<string, T> d, string key, T value)
        {
            Data.s.Remove(key); Data.i.Remove(key);
            d[key] = value;
            // The file is rewritten at every Set, whereas Unity keeps changes in memory and writes
            // them to disk on Save or at quit.
            Write();
        }

        public static string GetString(string key, string defaultValue)
        {
            string v; return Data.s.TryGetValue(key, out v) ? v : defaultValue;
        }
        public static int GetInt(string key, int defaultValue)
        {
            int v; return Data.i.TryGetValue(key, out v) ? v : defaultValue;
        }
        public static void SetString(string key, string value) { Set(Data.s, key, value); }
        public static void SetInt(string key, int value) { Set(Data.i, key, value); }

        public static void DeleteAll()
        {
            var d = Data;
            d.s.Clear(); d.i.Clear();
            Write();
        }

        public static void Save() { if (Data != null) Write(); }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    /// <summary>A real HTTP request run in the background; isDone when the answer or the failure is in.</summary>
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool done;
        string body = "", err;

        public WWW(string url, WWWForm form)
            : this(url, new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.fields) }) { }

        /// <summary>POSTs the bytes; a "Content-Type" header sets the body's type.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
            : this(url, Post(url, postData, headers)) { }

        static HttpRequestMessage Post(string url, byte[] data, Dictionary<string, string> headers)
        {
            var req = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(data ?? new byte[0]) };
            if (headers != null)
                foreach (var h in headers)
                    if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    {
                        req.Content.Headers.Remove(h.Key);
                        req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
            return req;
        }

        WWW(string url, HttpRequestMessage req)
        {
            Task.Run(async () =>
            {
                try
                {
                    using (var res = await client.SendAsync(req))
                    {
                        body = await res.Content.ReadAsStringAsync();
                        if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
                    }
                }
                catch (Exception e) { err = e.Message; }
                finally { done = true; }
            });
        }

        public bool isDone { get { return done; } }
        public string error { get { return done ? err : null; } }
        public string text { get { return done ? body : ""; } }
    }

    public static class Social
    {
        class LocalUser : SocialPlatforms.ILocalUser
        {
            public string id { get { return Env("GAME_USER_ID", "player1"); } }
            public string userName { get { return Env("GAME_USER_NAME", "Player"); } }
            static string Env(string k, string d) { string v = Environment.GetEnvironmentVariable(k); return string.IsNullOrEmpty(v) ? d : v; }
        }

        /// <summary>The signed-in user, from GAME_USER_ID and GAME_USER_NAME.</summary>
        public static SocialPlatforms.ILocalUser localUser { get; } = new LocalUser();

        /// <summary>What was reported or shown, in order; the play services' own screens are not drawn.</summary>
        public static readonly List<string> Reported = new List<string>();
        /// <summary>
        /// The callback gets true at once and nothing is sent anywhere, whereas Unity's Social
        /// hands reports to the active social platform, whose answer decides success or failure.
        /// </summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Reported.Add(achievementID + "=" + progress); if (callback != null) callback(true); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Reported.Add(board + "=" + score); if (callback != null) callback(true); }
        public static void ShowAchievementsUI() { Reported.Add("achievements shown"); }
        public static void ShowLeaderboardUI() { Reported.Add("leaderboard shown"); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile { }
}

namespace UnityEngine.UI
{
    // Imported by the scripts; nothing in it is used.
    internal static class Marker { }
}

namespace UnityEngine.SceneManagement
{
    // Imported by the scripts; nothing in it is used.
    internal static class Marker { }
}
