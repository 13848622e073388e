/*
 * Code-behind of a window that localizes itself in the same way as DownloadTimesDetailView. After
 * InitializeComponent, it clears its merged dictionaries through LanguageService and adds the
 * dictionary that matches the current culture.
 */
using System;
using System.Threading;
using System.Windows;

namespace Quaneno.Web.Plugin
{
    /// <summary>
    /// View of download Chip
    /// </summary>
    public partial class OTPWritingTimesView : Window
    {
        #region Constructors

        public OTPWritingTimesView()
        {
            InitializeComponent();
            // The dictionary is chosen by CurrentCulture, not CurrentUICulture, so the language
            // follows the regional format setting.
            var language = Thread.CurrentThread.CurrentCulture.Name;
            LanguageService.ClearLanguageResource(Resources.MergedDictionaries);
            var resources = Application.LoadComponent(new Uri(LanguageService.GetLanguageSourceString(language), UriKind.Relative)) as ResourceDictionary;
            Resources.MergedDictionaries.Add(resources);
        }

        #endregion
    }
}
