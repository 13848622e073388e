/*
 * Backs a PWM configuration dialog with two independent frame-rate choices, labelled PB and PD,
 * and a list of checkable pins. Each choice is stored as an index into the fixed two-entry
 * PWMW_FrameRateList. The rate properties convert a rate value to and from that index, so the view
 * can bind either to the rate or to a selector position. Pins are appended through AddPin, and
 * OKCommand closes the dialog by setting DialogResult on the window passed as its parameter.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.QCode.Wpf.ViewModel.QIOTable.IxbeZo
{
    internal class ConfigureViewModel_IxbeZo : ViewModelBase
    {
        /// <summary>
        /// Reading returns the rate at the stored index, e.g. index 1 gives 62500. Writing looks
        /// the value up in the list: 62500 selects index 1, while a value not in the list, such as
        /// 7812, is ignored and the previous selection stays.
        /// </summary>
        public int PB_HW_PWM_FrameRate
        {
            // The getter indexes the list directly. A negative index is rejected by the
            // setter.
            get => PWMW_FrameRateList[this.PB_PWM_FrameRate_SelectIndex];
            set
            {
                if (PWMW_FrameRateList.Contains(value))
                    this.PB_PWM_FrameRate_SelectIndex = PWMW_FrameRateList.IndexOf(value);
            }
        }

        int _PB_PWM_Frame_Rate_SelectIndex;
        public int PB_PWM_FrameRate_SelectIndex
        {
            get => _PB_PWM_Frame_Rate_SelectIndex;
            set
            {
                // Values outside 0 to Count-1 and repeats of the current index are dropped without
                // notification, so the index always addresses an entry of the list.
                if (_PB_PWM_Frame_Rate_SelectIndex != value && value >= 0 && value < PWMW_FrameRateList.Count)
                {
                    _PB_PWM_Frame_Rate_SelectIndex = value;
                    RaisePropertyChanged("PB_PWM_FrameRate_SelectIndex");
                }
            }
        }

        /// <summary>
        /// Same value-to-index mapping as the PB rate, but against its own index, so the two
        /// selections change independently.
        /// </summary>
        public int PD_HW_PWM_FrameRate
        {
            get => PWMW_FrameRateList[this.PD_PWM_FrameRate_SelectIndex];
            set
            {
                if (PWMW_FrameRateList.Contains(value))
                    this.PD_PWM_FrameRate_SelectIndex = PWMW_FrameRateList.IndexOf(value);
            }
        }

        int _PD_PWM_Frame_Rate_SelectIndex;
        public int PD_PWM_FrameRate_SelectIndex
        {
            get => _PD_PWM_Frame_Rate_SelectIndex;
            set
            {
                if (_PD_PWM_Frame_Rate_SelectIndex != value && value >= 0 && value < PWMW_FrameRateList.Count)
                {
                    _PD_PWM_Frame_Rate_SelectIndex = value;
                    RaisePropertyChanged("PD_PWM_FrameRate_SelectIndex");
                }
            }
        }
        ObservableCollection<PwmPinModel_IxbeZo> _PinCollection = new ObservableCollection<PwmPinModel_IxbeZo>();
        public ObservableCollection<PwmPinModel_IxbeZo> PinCollection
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
        /// <summary>
        /// The new pin model keeps the given check state, and the collection notifies the bound
        /// view of the addition.
        /// </summary>
        public void AddPin(Core.IoPin pin, bool check)
        {
            PinCollection.Add(new PwmPinModel_IxbeZo()
            { Pin = pin, Checked = check });
        }
        ICommand _OKCommand;
        public ICommand OKCommand
        {
            // Created on first access and reused afterwards; setting DialogResult to true ends a
            // modal dialog with a positive result.
            get => _OKCommand
                ?? (_OKCommand = new RelayCommand<Window>(w => w.DialogResult = true));
        }
        public IList<int> PWMW_FrameRateList { get; } = new List<int>() { 7800, 62500 }.AsReadOnly();
    }
    public class PwmPinModel_IxbeZo : ViewModelBase
    {
        /// <summary>
        /// Shows the pin formatted with the "F" format string.
        /// </summary>
        public string Text => this.Pin.ToString("F") ?? "";
        public Core.IoPin Pin { set; get; }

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
