/*
 * Backs a PWM configuration dialog with one frame-rate choice and a list of checkable pins, each
 * tagged with a signal name. The rate is held as an index into the fixed two-entry
 * PWMW_FrameRateList, and HW_PWM_FrameRate converts a rate value to and from that index. AddPin
 * fills the list, and OKCommand closes the dialog by setting DialogResult on the window it
 * receives.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.QCode.Wpf.ViewModel.QIOTable.NX1
{
    public class ConfigureViewModel : ViewModelBase
    {
        /// <summary>
        /// Writing a rate present in the list, e.g. 62500, selects its index 1; any other value is
        /// ignored.
        /// </summary>
        public int HW_PWM_FrameRate
        {
            get => PWMW_FrameRateList[this.PWM_FrameRate_SelectIndex];
            set
            {
                if (PWMW_FrameRateList.Contains(value))
                    this.PWM_FrameRate_SelectIndex = PWMW_FrameRateList.IndexOf(value);
            }
        }

        int _PWM_Frame_Rate_SelectIndex;
        public int PWM_FrameRate_SelectIndex
        {
            get => _PWM_Frame_Rate_SelectIndex;
            set
            {
                // Repeats of the current index and values at or past Count are dropped without
                // notification.
                if (_PWM_Frame_Rate_SelectIndex != value && value < PWMW_FrameRateList.Count)
                {
                    _PWM_Frame_Rate_SelectIndex = value;
                    RaisePropertyChanged("PWM_FrameRate_SelectIndex");
                }
            }
        }
        ObservableCollection<PwmPinModel> _PinCollection = new ObservableCollection<PwmPinModel>();
        public ObservableCollection<PwmPinModel> PinCollection
        {
            get => _PinCollection;
            set
            {
                if (_PinCollection != value)
                {
                    _PinCollection = value;
                    RaisePropertyChanged("PinCollection");
                }
            }
        }
        public void AddPin(Core.IoPin pin, string signal, bool check)
        {
            PinCollection.Add(new PwmPinModel()
            { Pin = pin, Signal = signal, Checked = check });
        }
        /// <summary>
        /// Plain property that raises no change notification when it is set.
        /// </summary>
        public string Title { get; set; }

        ICommand _OKCommand;
        public ICommand OKCommand
        {
            get => _OKCommand
                ?? (_OKCommand = new RelayCommand<Window>(w => w.DialogResult = true));
        }
        /// <summary>
        /// NX1's rates differ from the IxbeZo list, which uses 7800 instead of 7812.
        /// </summary>
        public IList<int> PWMW_FrameRateList { get; } = new List<int>() { 7812, 62500 }.AsReadOnly();
    }
    public class PwmPinModel : ViewModelBase
    {
        /// <summary>
        /// A pin with Signal "3" formats as "PWM3(", then the pin formatted with "F", then ")".
        /// </summary>
        public string Text => "PWM" + this.Signal + "(" + this.Pin.ToString("F") + ")";
        public Core.IoPin Pin { set; get; }
        public string Signal { set; get; }

        bool _Checked;
        public bool Checked
        {
            get => _Checked;
            set
            {
                if (_Checked != value)
                {
                    _Checked = value;
                    RaisePropertyChanged("Checked");
                }
            }
        }
    }
}
