/*
 * Code-behind that loads the option view, sets the shared language culture from the current thread
 * and binds the warning text to a localized string.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using Quaneno.Gui.Wpf.Dialog.NYAction.ViewModel.IxbeZo.Option;
using Quaneno.Gui.Wpf.Dialog.PWMIO.View.Language;
using System.Windows.Controls;
using System.Windows.Data;

#pragma warning disable 1591

namespace Quaneno.Gui.Wpf.Dialog.NYAction.View.IxbeZo.Option
{
    public partial class OptionControl
    {

        public OptionControl()
        {
            InitializeComponent();
            LanguageService.Culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // XPath bindings read from XML data, so this key must name a node in the provider's
            // document.
            WarringMessage.SetBinding(TextBlock.TextProperty, new Binding { Source = LanguageService.LangProvider, XPath = "WarringFrameRate" });
        }


    }
}
