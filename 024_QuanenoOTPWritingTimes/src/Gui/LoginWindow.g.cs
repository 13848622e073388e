#pragma warning disable CS1591

namespace Quaneno.OTP_Writing_Times.Gui {
    using System;
    
    
    /// <summary>
    /// LoginWindow
    /// </summary>
    public partial class LoginWindow : Quaneno.Gui.Wpf.MainWindowBase, System.Windows.Markup.IComponentConnector {
        
        private Quaneno.Globalization.CulturesHelper _culturesHelper;
        
        private System.Globalization.CultureInfo _cultureInfos;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// XmlLanguageDataProvider
        /// </summary>
        public System.Windows.Data.XmlDataProvider XmlLanguageDataProvider { get; private set; } = new System.Windows.Data.XmlDataProvider()
        {
            XPath = "LangSettings"
        };
        
        public LoginWindow() {
            this.InitializeComponent();
            CultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
            SourceInitialized += (sender, args) => {
                var locker = new Quaneno.Security.Locker();
                locker.Unlock += (Quaneno.Security.OfficeType office) => Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    if (DataContext is ViewModel viewModel)
                        viewModel.QuanenoUnlock = true;
                }), System.Windows.Threading.DispatcherPriority.Send);
                locker.Check();
            };
        }
        
        /// <summary>
        /// 文化设置
        /// </summary>
        public System.Globalization.CultureInfo CultureInfo {
            get => _cultureInfos;
            internal set {
                if (_cultureInfos == null || _cultureInfos.LCID != value.LCID) {
                    _cultureInfos = value;
                    System.Threading.Thread.CurrentThread.CurrentCulture = value;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = value;
                    if (_culturesHelper == null) {
                        _culturesHelper = new Quaneno.Globalization.CulturesHelper(new System.Collections.Generic.Dictionary<string, string>
                        {
                            {"en-US", Quaneno.OTP_Writing_Times.Properties.Resources.Quaneno_OTPWritingTimes_Ui_Language_en_US},
                            {"zh-CN", Quaneno.OTP_Writing_Times.Properties.Resources.Quaneno_OTPWritingTimes_Ui_Language_zh_CN},
                            {"zh-TW", Quaneno.OTP_Writing_Times.Properties.Resources.Quaneno_OTPWritingTimes_Ui_Language_zh_TW},
                        }, XmlLanguageDataProvider);
                    } else {
                        _culturesHelper.ChangeCulture(null);
                    }
                }
            }
        }
        
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
            base.OnClosing(e);
            XmlLanguageDataProvider = null;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Quaneno;component/024_quanenootpwritingtimes/src/gui/loginwindow.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\..\..\Versions\Report\Gui\Dialog\LoginWindow.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore CS1591
