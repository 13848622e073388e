using System;
using System.Collections.Generic;
using System.Globalization;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls
{
    /// <summary>
    /// The panel of an LvrViewModel. Its texts come from the option window language pack of the
    /// culture the owner passes to InitializeLanguage.
    /// </summary>
    public partial class LvrView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The same language packs as the option windows use.
        /// </summary>
        private Dictionary<string, string> UiLanguageDictionary => new Dictionary<string, string>
        {
            {"en-US", "/Quaneno;component/053_quanenochipsguimaskoptionwindows/src/languages/hwoptionui.en-us.xaml"},
            {"zh-CN", "/Quaneno;component/053_quanenochipsguimaskoptionwindows/src/languages/hwoptionui.zh-cn.xaml"},
            {"zh-TW", "/Quaneno;component/053_quanenochipsguimaskoptionwindows/src/languages/hwoptionui.zh-tw.xaml"}
        };

        public LvrView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Merges the language pack of the culture into the panel's resources; a culture without
        /// a pack takes en-US. A pack that cannot be loaded leaves the texts as they are.
        /// </summary>
        public void InitializeLanguage(string cultureString)
        {
            try
            {
                var culture = new CultureInfo(cultureString);
                var resourcePath = this.UiLanguageDictionary.ContainsKey(culture.Name) ? culture.Name : "en-US";
                var uri = new Uri(this.UiLanguageDictionary[resourcePath], UriKind.RelativeOrAbsolute);
                this.Resources.MergedDictionaries.Add(new System.Windows.ResourceDictionary { Source = uri });
            }
            catch (Exception ex)
            {
                _ = ex.Message;
            }
        }
    }
}
