using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Data;

using Quaneno.Globalization;
using Quaneno.Gui.Wpf;

namespace Quaneno.OTP_Writing_Times.Gui
{
    /// <summary>
    /// Main window after sign-in: the menu and the panels to set write times, query records and
    /// manage clients.
    /// </summary>
    public partial class DefaultForm : MainWindowBase
    {
        private CulturesHelper _culturesHelper;

        private CultureInfo _cultureInfos;

        /// <summary>
        /// The language document of the application, which the commands and dialogs read.
        /// </summary>
        public XmlDataProvider XmlLanguageDataProvider { get; } = Application.Current?.Resources["XmlLanguageDataProvider"] as XmlDataProvider ?? new XmlDataProvider { XPath = "LangSettings" };

        public DefaultForm()
        {
            InitializeComponent();
            CultureInfo = Thread.CurrentThread.CurrentCulture;
        }

        /// <summary>
        /// Switches this thread and the language document to the culture.
        /// </summary>
        public CultureInfo CultureInfo
        {
            get => _cultureInfos;
            internal set
            {
                if (_cultureInfos == null || _cultureInfos.LCID != value.LCID)
                {
                    _cultureInfos = value;
                    Thread.CurrentThread.CurrentCulture = value;
                    Thread.CurrentThread.CurrentUICulture = value;
                    if (_culturesHelper == null)
                    {
                        _culturesHelper = new CulturesHelper(new Dictionary<string, string>
                        {
                            { "en-US", Properties.Resources.Quaneno_OTPWritingTimes_Ui_Language_en_US },
                            { "zh-CN", Properties.Resources.Quaneno_OTPWritingTimes_Ui_Language_zh_CN },
                            { "zh-TW", Properties.Resources.Quaneno_OTPWritingTimes_Ui_Language_zh_TW },
                        }, XmlLanguageDataProvider);
                    }
                    else
                    {
                        _culturesHelper.ChangeCulture(null);
                    }
                }
            }
        }
    }
}
