using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.Gui.Wpf.Dialog.NYAction.ViewModel.IxbeZo.Option;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.ActionOption.IxbeZo
{
    /// <summary>
    /// View model for the IxbeZo configure dialog; the dialog edits Option and OK closes it with a
    /// true result.
    /// </summary>
    public class ConfigureViewModel
    {
        public OptionModel Option { get; } = new OptionModel();

        public ICommand OKCommand { get; } = new RelayCommand<Window>(w => { w.DialogResult = true; });

        public ConfigureViewModel()
        {

        }

    }
}
