/*
 * Code-behind of a window that, after loading its XAML, replaces its merged resource dictionaries
 * with the language dictionary that LanguageService picks from the current thread's culture name.
 */
using System;
using System.Windows;
using System.Threading;

namespace Quaneno.Web.Plugin
{
    public partial class DownloadTimesDetailView : Window
    {
        #region Constructors
        public DownloadTimesDetailView()
        {
            InitializeComponent();
            var language = Thread.CurrentThread.CurrentCulture.Name;
            // This runs after InitializeComponent, so the dictionaries declared in XAML already
            // exist when they are cleared and replaced.
            LanguageService.ClearLanguageResource(Resources.MergedDictionaries);
            var resources = Application.LoadComponent(new Uri(LanguageService.GetLanguageSourceString(language), UriKind.Relative)) as ResourceDictionary;
            Resources.MergedDictionaries.Add(resources);
        }
        #endregion
    }
}
