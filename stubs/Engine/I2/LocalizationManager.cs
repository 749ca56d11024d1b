// Stand-in for the I2 Localization plug-in: the members the game calls. The game's language data
// lived in the engine's assets; here the host hands it in as CSV text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace I2.Loc
{
    public interface ILocalizationParamsManager
    {
        string GetParameterValue(string Param);
    }

    public static class LocalizationManager
    {
        static readonly string[] RightToLeft = { "Hebrew", "Arabic", "Persian", "Urdu" };
        static string[] languages = new string[0];
        static Dictionary<string, string[]> terms = new Dictionary<string, string[]>();
        static string currentLanguage = string.Empty;

        public static List<ILocalizationParamsManager> ParamManagers = new List<ILocalizationParamsManager>();

        /// <summary>
        /// The game's language data: a first row "Key" then a column a language, then a row a term
        /// with its text in each language. A quoted cell may hold commas.
        /// </summary>
        public static void LoadLanguageData(string csv)
        {
            string[][] rows = csv.Split('\n').Select(r => r.TrimEnd('\r')).Where(r => r.Length > 0).Select(Cells).ToArray();
            languages = rows[0].Skip(1).ToArray();
            terms = rows.Skip(1).ToDictionary(r => r[0], r => r.Skip(1).ToArray());
        }

        /// <summary>A language that the data has keeps the data's own name for it.</summary>
        public static string CurrentLanguage
        {
            get => currentLanguage;
            set
            {
                int index = LanguageIndex(value, false);
                currentLanguage = index < 0 ? value : languages[index];
            }
        }

        public static bool IsRight2Left => RightToLeft.Contains(WithoutRegion(currentLanguage), StringComparer.OrdinalIgnoreCase);

        public static bool HasLanguage(string Language, bool AllowDiscartingRegion, bool Initialize) =>
            LanguageIndex(Language, AllowDiscartingRegion) >= 0;

        /// <summary>Asks localized components to refresh; this game has none.</summary>
        public static void LocalizeAll(bool Force) { }

        /// <summary>
        /// The term's text in the current language, or null; each {[NAME]} is filled by the first
        /// parameter manager that has a value for it.
        /// </summary>
        public static string GetTermTranslation(string Term, bool FixForRTL, int maxLineLengthForRTL, bool ignoreNumbers)
        {
            int index = LanguageIndex(currentLanguage, true);
            if (!terms.TryGetValue(Term, out string[] texts) || index < 0 || index >= texts.Length)
                return null;
            string text = Regex.Replace(texts[index], @"\{\[(.*?)\]\}", m =>
                ParamManagers.Select(p => p.GetParameterValue(m.Groups[1].Value)).FirstOrDefault(v => v != null) ?? m.Value);
            return FixForRTL && IsRight2Left ? InDisplayOrder(text, maxLineLengthForRTL, ignoreNumbers) : text;
        }

        static int LanguageIndex(string language, bool allowDiscardingRegion)
        {
            int index = Array.FindIndex(languages, l => string.Equals(l, language, StringComparison.OrdinalIgnoreCase));
            if (index < 0 && allowDiscardingRegion)
                index = Array.FindIndex(languages, l => string.Equals(WithoutRegion(l), WithoutRegion(language), StringComparison.OrdinalIgnoreCase));
            return index;
        }

        // "English (Canada)" and "en-CA" without their regions.
        static string WithoutRegion(string language) => Regex.Replace(language, @"\s*\(.*\)$|-\w+$", string.Empty);

        // Right-to-left text put in display order a line at a time, runs of digits kept left to right.
        static string InDisplayOrder(string text, int maxLineLength, bool ignoreNumbers)
        {
            List<string> lines = new List<string> { string.Empty };
            foreach (string word in text.Split(' '))
            {
                string line = lines[lines.Count - 1];
                if (maxLineLength > 0 && line.Length > 0 && line.Length + 1 + word.Length > maxLineLength)
                    lines.Add(word);
                else
                    lines[lines.Count - 1] = line.Length > 0 ? line + " " + word : word;
            }
            return string.Join("\n", lines.Select(line =>
            {
                string reversed = Reverse(line);
                return ignoreNumbers ? reversed : Regex.Replace(reversed, @"\d+", m => Reverse(m.Value));
            }));
        }

        static string Reverse(string text)
        {
            char[] chars = text.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }

        static string[] Cells(string row) =>
            Regex.Matches(row, "(?<=^|,)(\"(?:[^\"]|\"\")*\"|[^,]*)").Cast<Match>()
                 .Select(m => m.Value.StartsWith("\"") ? m.Value.Substring(1, m.Value.Length - 2).Replace("\"\"", "\"") : m.Value).ToArray();
    }
}
