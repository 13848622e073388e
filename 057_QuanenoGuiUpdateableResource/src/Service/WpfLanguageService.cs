/*
 * Maps LanguageType values to culture names and builds language resource paths of the form
 * dir/head_culture.xaml, which it loads as ResourceDictionary objects. SetWindowLanguage uses
 * these paths to swap an element's merged language dictionary. It removes each dictionary whose
 * source names a language file for the given head, then adds the one for the chosen language.
 * These methods report failure by returning null or by swallowing the exception, not by throwing.
 */
using Quaneno.Gui.UpdateableResource.Enum;
using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Gui.UpdateableResource.Service
{
    /// <summary>
    /// WPF services related to multiple states.
    /// </summary>
    public class WpfLanguageService
    {
        /// <summary>
        /// Match special string in the resource dictionary to achieve the purpose of changing the language
        /// </summary>
        public string ConverterLanguageString(LanguageType language)
        {
            // Values other than ZhTw and ZhCn, EnUs included, map to en-US.
            switch (language)
            {
                case LanguageType.ZhTw:
                    return "zh-TW";

                case LanguageType.ZhCn:
                    return "zh-CN";

                case LanguageType.EnUs:
                default:
                    return "en-US";
            }
        }

        /// <summary>
        /// Returns the file name of the resource file that matches the language
        /// </summary>
        public string GetUILanguageFileName(LanguageType language, string head)
        {
            // For example, head NYUDRUIMessage with ZhTw gives NYUDRUIMessage_zh-TW.xaml.
            return head + "_" + ConverterLanguageString(language) + ".xaml";
        }

        /// <summary>
        /// Return the relative path of the resource file that matches the language in the resource project
        /// </summary>
        public string GetUILanguagePath(LanguageType language, string languageDir, string head)
        {
            // With dir /Quaneno.Gui.UpdateableResource;component/Language and head NYUDRUIMessage,
            // ZhTw gives
            // /Quaneno.Gui.UpdateableResource;component/Language/NYUDRUIMessage_zh-TW.xaml.
            return $"{languageDir}/{GetUILanguageFileName(language, head)}";
        }

        /// <summary>
        /// Empties the original language resource dictionary in the Elemet and adds the rrsource of the language match in the parameter
        /// </summary>
        public void SetWindowLanguage(FrameworkElement element, LanguageType language, string dir, string head)
        {
            try
            {
                if (element == null) return;

                // One file name per enum value, so a dictionary for any language of this head is
                // recognised, not only the current one.
                var fileNames = System.Enum.GetValues(typeof(LanguageType))
                      .Cast<LanguageType>().Select(i => GetUILanguageFileName(i, head)).ToList();

                // Copied to a list because removing from MergedDictionaries while enumerating it
                // directly would throw.
                var resources = element.Resources.MergedDictionaries.ToList();

                foreach (var rd in resources)
                {
                    var needRemove = false;

                    foreach (var fileName in fileNames)
                    {
                        // Matching is a substring test: dictionaries without a Source are kept,
                        // and a source whose name merely ends with head_culture.xaml also counts.
                        if (rd.Source != null && rd.Source.OriginalString.Contains(fileName))
                        {
                            needRemove = true;
                            break;
                        }
                    }

                    if (needRemove)
                        element.Resources.MergedDictionaries.Remove(rd);
                }

                var newResource = GetResourceDictionary(language, dir, head);
                element.Resources.MergedDictionaries.Add(newResource);
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
            }
        }

        public ResourceDictionary GetResourceDictionary(LanguageType language, string dir, string head)
        {
            return GetResourceDictionary(GetUILanguagePath(language, dir, head));
        }

        public ResourceDictionary GetResourceDictionary(string path)
        {
            try
            {
                // RelativeOrAbsolute accepts both relative component paths and absolute URIs; a
                // malformed path returns null.
                var uri = new Uri(path, UriKind.RelativeOrAbsolute);
                return GetResourceDictionary(uri);
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Setting Source loads the XAML at once, so a missing or invalid resource fails here and
        /// gives null.
        /// </summary>
        public ResourceDictionary GetResourceDictionary(Uri path)
        {
            try
            {
                //load resource dictionary
                return new ResourceDictionary() { Source = path };
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Static form of ConverterLanguageString, usable without an instance.
        /// </summary>
        public static string ConvertLanguage(LanguageType type)
        {
            switch (type)
            {
                case LanguageType.ZhTw:
                    return "zh-TW";

                case LanguageType.ZhCn:
                    return "zh-CN";

                case LanguageType.EnUs:
                default:
                    return "en-US";
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive: null, zh-tw or any other culture name such as
        /// ja-JP gives EnUs.
        /// </summary>
        public static LanguageType ConvertLanguage(string language)
        {
            if (language != null)
                switch (language)
                {
                    case "zh-TW":
                        return LanguageType.ZhTw;

                    case "zh-CN":
                        return LanguageType.ZhCn;
                }

            return LanguageType.EnUs;
        }
    }
}
