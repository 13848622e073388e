/*
 * Code-behind for a WPF dialog window. After its XAML is loaded, it swaps in the language resource
 * dictionary that matches the current thread culture.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;


namespace Quaneno.Web.Plugin
{
    /// <summary>
    /// BugInfoView.xaml 的互動邏輯
    /// </summary>
    public partial class BugInfoView : Window
    {
        public BugInfoView()
        {
            InitializeComponent();

            string language = Thread.CurrentThread.CurrentCulture.Name;
            // Language dictionaries already merged are removed first, so only one set of localized
            // strings is present. Any culture other than zh-TW or zh-CN loads the en-US
            // dictionary.
            LanguageService.ClearLanguageResource(this.Resources.MergedDictionaries);
            ResourceDictionary dictionary = Application.LoadComponent(new Uri(LanguageService.GetLanguageSourceString(language), UriKind.Relative)) as ResourceDictionary;
            this.Resources.MergedDictionaries.Add(dictionary);
        }
    }
}
