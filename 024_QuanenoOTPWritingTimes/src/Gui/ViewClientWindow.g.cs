#pragma warning disable CS1591

namespace Quaneno.OTP_Writing_Times.Gui {
    using System;
    
    
    /// <summary>
    /// ViewClientWindow
    /// </summary>
    public partial class ViewClientWindow : Quaneno.Gui.Wpf.MainWindowBase, System.Windows.Markup.IComponentConnector {
        
        private bool _contentLoaded;
        
        /// <summary>
        /// XmlLanguageDataProvider
        /// </summary>
        public System.Windows.Data.XmlDataProvider XmlLanguageDataProvider { get; internal set; }
        
        public ViewClientWindow() {
            this.InitializeComponent();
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
            System.Uri resourceLocater = new System.Uri("/Quaneno;component/024_quanenootpwritingtimes/src/gui/viewclientwindow.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\..\..\Versions\Report\Gui\Dialog\ViewClientWindow.xaml"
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
