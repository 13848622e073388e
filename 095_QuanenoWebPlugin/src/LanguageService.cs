/*
 * Maps a culture name to the pack URI of the plugin's language resource dictionary, and removes
 * such dictionaries from a merged collection. Only zh-TW and zh-CN have their own entries; every
 * other name falls to the en-US path.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;

namespace Quaneno.Web.Plugin
{
    internal static class LanguageService
    {
        public const string EnUs = "en-US";
        public const string ZhTw = "zh-TW";
        public const string ZhCn = "zh-CN";

        internal static void ClearLanguageResource(Collection<ResourceDictionary> mergedDictionaries)
        {
            // Iterates over a ToList copy, so items can be removed from the live collection
            // without breaking the enumeration.
            foreach (var item in mergedDictionaries.ToList())
            {
                // Dictionaries without a Source, such as ones declared inline, are never removed.
                if (item.Source == null)
                {
                    continue;
                }
                else
                {
                    // Only exact matches of the three known URI strings are removed, and other
                    // merged dictionaries stay.
                    if (item.Source.OriginalString == LanguageService.GetLanguageSourceString(LanguageService.ZhTw) ||
                        item.Source.OriginalString == LanguageService.GetLanguageSourceString(LanguageService.ZhCn) ||
                        item.Source.OriginalString == LanguageService.GetLanguageSourceString(LanguageService.EnUs))
                    {
                        mergedDictionaries.Remove(item);
                    }
                }
            }
        }

        internal static string GetLanguageSourceString(string language)
        {
            switch (language)
            {
                case LanguageService.ZhTw:
                    return "/Quaneno.Web.Plugin;component/Languages/WebUi.zh-TW.xaml";
                case LanguageService.ZhCn:
                    return "/Quaneno.Web.Plugin;component/Languages/WebUi.zh-CN.xaml";
                // For example, "fr-FR" and "zh-HK" both return the en-US path.
                default:
                    return "/Quaneno.Web.Plugin;component/Languages/WebUi.en-US.xaml";
            }
        }
    }
}
