using System.Collections.Generic;
using EMR.Winform.Theme;

namespace EMR.Winform
{
    /// <summary>
    /// Multi-language translation manager
    /// </summary>
    public class LocalizationManager
    {
        /// <summary>
        /// Translation source
        /// </summary>
        internal static Dictionary<string, string> TranslatedDic { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Load the translation source
        /// </summary>
        /// <param name="translationDic"></param>
        public static void AddTranslationSource(Dictionary<string, string> translationDic)
        {
            // A null source keeps the current translations and skips the theme refresh.
            if (translationDic == null) return;
            // Loading replaces the whole set rather than merging. An empty dictionary removes
            // every translation.
            TranslatedDic.Clear();
            foreach (var kv in translationDic)
            {
                AddTranslation(kv.Key, kv.Value);
            }

            // The refresh runs once, after the complete set is loaded.
            ThemeManager.Instance.RefreshTheme();
        }

        /// <summary>
        /// Add a translation record.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="translation"></param>
        internal static void AddTranslation(string source, string translation)
        {
            // An existing key is overwritten, so the last value wins. A null source throws.
            if (TranslatedDic.ContainsKey(source))
            {
                TranslatedDic[source] = translation;
            }
            else TranslatedDic.Add(source, translation);
        }

        /// <summary>
        /// Get the translated text(if not, return the original text).
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        internal static string GetText(string text)
        {
            // An unknown text is returned unchanged. A null text throws.
            return TranslatedDic.ContainsKey(text) ? TranslatedDic[text] : text;
        }
    }
}
