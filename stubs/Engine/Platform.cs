// Stand-in for the game engine: saved values, the platform, web requests and asset bundles.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void SetString(string key, string value) => values[key] = value;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key) => values.TryGetValue(key, out object value) && value is string text ? text : string.Empty;
        public static int GetInt(string key) => values.TryGetValue(key, out object value) && value is int number ? number : 0;
    }

    public enum SystemLanguage
    {
        Arabic, Chinese, Dutch, English, French, German, Hebrew, Italian, Japanese, Korean,
        Portuguese, Russian, Spanish, Vietnamese, Unknown
    }

    public static class Application
    {
        /// <summary>The host may choose the folder and the language; the language comes from the machine's culture.</summary>
        public static string persistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "persistent")).FullName;
        public static SystemLanguage systemLanguage =
            Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out SystemLanguage language) ? language : SystemLanguage.Unknown;
    }

    /// <summary>An HTTP(S) GET; text is the body, or empty on failure.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<string> request;

        public WWW(string url) { request = Get(url); }

        public bool isDone => request.IsCompleted;
        public string text => request.IsCompleted ? request.Result : string.Empty;

        static async Task<string> Get(string url)
        {
            try { return await client.GetStringAsync(url); }
            catch (Exception) { return string.Empty; }
        }
    }

    /// <summary>A bundle loads from a file that is there and not empty; the scenes it holds are not read.</summary>
    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path) =>
            File.Exists(path) && new FileInfo(path).Length > 0 ? new AssetBundle { name = Path.GetFileName(path) } : null;
    }
}
