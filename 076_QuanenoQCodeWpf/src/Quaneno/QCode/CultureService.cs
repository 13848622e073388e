/*
 * Switches the UI language among a fixed list of culture names by swapping the merged language
 * resource dictionary, setting the current thread's cultures and storing the choice in
 * ApplicationSetting. Initialize applies the saved culture at start, or adopts the thread's UI
 * culture when nothing is saved. All changes go through the CurrentCulture setter, which ignores
 * unlisted or unchanged names and raises CurrentCultureChanged once the new dictionary is in
 * place.
 */
using Quaneno.QCode.Wpf.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Quaneno.QCode
{
    public class CultureService
    {
        /// <summary>
        /// The first entry is the starting culture; any name outside this list is ignored by the
        /// setter.
        /// </summary>
        public static IList<string> Languages { get; } = new List<string>()
        {
            "en-US","zh-TW", "zh-CN"
        };

        public static void Initialize()
        {
            // The setter ignores a saved name equal to the current "en-US" or not in Languages, so
            // state is left as it was in those cases.
            if(!string.IsNullOrWhiteSpace( ApplicationSetting.CurrentCulture))
            {
                CurrentCulture = ApplicationSetting.CurrentCulture;
                System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo;
                System.Threading.Thread.CurrentThread.CurrentUICulture = CultureInfo;
            }
            else
            {
                // A thread UI culture such as "fr-FR" is not in Languages and is ignored, leaving
                // the starting culture in place.
                CurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
            }
           
        }

        /// <summary>
        /// Built from _CurrentCulture on each read, so before the field changes it names the old
        /// dictionary, and afterwards the new one.
        /// </summary>
        private static string URI => $"pack://application:,,,/Quaneno.QCode.Wpf;component/Resource/Language/{CurrentCulture}.xaml";

        public static event Action<string>? CurrentCultureChanged;

        static string _CurrentCulture = Languages.First();
        public static string CurrentCulture
        {
            get { return _CurrentCulture; }
            set
            {
                if (_CurrentCulture != value && Languages.Contains(value))
                {
                    if (!string.IsNullOrWhiteSpace(_CurrentCulture))
                    {
                        // Runs while _CurrentCulture still holds the old name, so the dictionary
                        // being replaced is the one taken out.
                        ResourceHelp.RemoveMergedResource(string.Format(URI , _CurrentCulture));
                    }
                    _CurrentCulture = value;
                    CultureInfo = CultureInfo.GetCultureInfo(value);
                    ParserService.CurrentCulture = value;
                    ResourceHelp.AddResourceDictionary( new Uri(URI));
                    if (ApplicationSetting.CurrentCulture != value)
                    {
                        ApplicationSetting.CurrentCulture = value;
                    }
                    // Raised last, so handlers already see the new CultureInfo, thread cultures
                    // and loaded resources.
                    CurrentCultureChanged?.Invoke(value);
                }
            }
        }
        static CultureInfo _CultureInfo = CultureInfo.GetCultureInfo(Languages.First());
        public static CultureInfo CultureInfo
        {
            get => _CultureInfo;
            // Besides storing the value, sets both cultures of the thread that changes the
            // language; other threads keep theirs.
            private set
            {
                _CultureInfo = value;
                System.Threading.Thread.CurrentThread.CurrentCulture = value;
                System.Threading.Thread.CurrentThread.CurrentUICulture = value;
            }
        }
    }
}
