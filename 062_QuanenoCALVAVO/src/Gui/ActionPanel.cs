/*
 * Defines a WPF user control that loads its layout from a relative XAML resource when constructed
 * and holds one ContextMenuItem in the SettingMenuItem dependency property. Warning CS1591, which
 * flags public members without XML documentation, is turned off for the file.
 */
#pragma warning disable CS1591

namespace Quaneno.CALVAVO.Gui
{
    
    
    /// <summary>
    /// ActionPanel
    /// </summary>
    public class ActionPanel : global::System.Windows.Controls.UserControl, global::System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Makes InitializeComponent load the XAML at most once per instance; Connect also sets it.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// The property is registered with a default of null, so SettingMenuItem reads null until
        /// something assigns it.
        /// </summary>
        static internal global::System.Windows.DependencyProperty SettingMenuItemProperty = global::System.Windows.DependencyProperty.Register("SettingMenuItem", typeof(global::Quaneno.CALVAVO.Core.ContextMenuItem), typeof(ActionPanel), new global::System.Windows.FrameworkPropertyMetadata(null));
        /// <summary>
        /// SettingMenuItem Dependency Property
        /// </summary>
        internal global::Quaneno.CALVAVO.Core.ContextMenuItem SettingMenuItem
        {
            get
            {
                return (global::Quaneno.CALVAVO.Core.ContextMenuItem)this.GetValue(SettingMenuItemProperty);
            }
            set
            {
                this.SetValue(SettingMenuItemProperty, value);
            }
        }

        public ActionPanel()
        {
            // The layout is loaded before callers can set SettingMenuItem.
            this.InitializeComponent();
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            global::System.Uri resourceLocater = new global::System.Uri("/Quaneno.CALVAVO;component/gui/panel/actionpanel.xaml", global::System.UriKind.Relative);
            global::System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal global::System.Delegate _CreateDelegate(global::System.Type delegateType, string handler)
        {
            // Binds the named instance method on this control to the given delegate type.
            return global::System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
                // The connectionId and target arguments are ignored, so no XAML elements are
                // attached to fields here.
                this._contentLoaded = true;
        }
    }
}
