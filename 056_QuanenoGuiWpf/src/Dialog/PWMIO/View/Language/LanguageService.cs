/*
 * Keeps one process-wide XML data provider for UI strings and a helper that maps a culture to one
 * of three language resources (en-US, zh-TW, zh-CN) and loads it into that provider. Setting
 * Culture drives the switch; every control binding to LangProvider reads the current language.
 */
using Quaneno.Gui.Properties;
using Quaneno.Globalization;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.View.Language
{
    class LanguageService
    {
        public static XmlDataProvider LangProvider { get; } = new XmlDataProvider()
        { XPath = "LangSettings" };

        private static CulturesHelper Helper { get; } = new CulturesHelper(
            new Dictionary<string, string>()
            {
                { "en-US", Properties.Resources.PWM_Ui_Language_en_US },
                { "zh-TW", Properties.Resources.PWM_Ui_Language_zh_TW },
                { "zh-CN", Properties.Resources.PWM_Ui_Language_zh_CN },
            }, LangProvider);

        static CultureInfo _Culture = null;
        public static CultureInfo Culture
        {
            set
            {
                // The setter compares the value against the culture that the helper last reported,
                // not against the value last passed in.
                if (_Culture != value)
                {
                    Helper.ChangeCulture(value);
                    // This keeps whatever culture the helper reports after the change, which can
                    // differ from the value requested.
                    _Culture = Helper.CultureInfo;
                }
            }
            get { return _Culture; }
        }
    }
}
