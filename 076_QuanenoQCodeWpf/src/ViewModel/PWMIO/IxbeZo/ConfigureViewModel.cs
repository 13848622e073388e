/*
 * Backs a configuration dialog for the IxbeZo PWM option. It exposes an OptionModel and an OK
 * command that closes the dialog with a positive result.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Option;

using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.PWMIO.IxbeZo
{
    public class ConfigureViewModel : ViewModelBase
    {
        public bool HW_PWM_Enabled
        {
            get { return Option.HW_PWM_Enabled; }
            set
            {
                // Turning hardware PWM on or off sets the convert option to the same value, so the
                // two stay in step for any change made through this property.
                if (Option.HW_PWM_Enabled != value)
                {
                    Option.HW_PWM_Enabled = value;
                    Option.Convert_Option_Enabled = value;
                }
            }
        }


        public OptionModel Option { get; } = new OptionModel();

        #region OKCommand
        ICommand _OKCommand;
        public ICommand OKCommand { get { return _OKCommand ?? (_OKCommand = new RelayCommand<System.Windows.Window>(OK, false)); } }

        void OK(System.Windows.Window w)
        {
            w.DialogResult = true;
        }

        #endregion    
    }
}
