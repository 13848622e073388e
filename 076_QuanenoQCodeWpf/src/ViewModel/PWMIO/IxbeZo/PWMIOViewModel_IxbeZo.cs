/*
 * Holds the single-signal and multi-signal PWM view models for an IxbeZo dialog, chooses which tab
 * is shown, and closes the dialog through an OK command.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.File;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Single;

using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.PWMIO.IxbeZo
{
    class PWMIOViewModel_IxbeZo : ViewModelBase
    {
        public bool HW_PWM_Enabled { get; set; } = true;


        public PWMIOViewModel_IxbeZo(IList<PWMPin> pins, int count)
        {

            Single = new SinglePWMSignalViewModel();
            Single.SignalSetting.PresetName = "SPS";
            // Each signal model starts with one file entry named X that has no file behind it.
            Single.AddFile("X", (IPIOFile)null);
            
            // If the pin list is empty, Multi is never created and stays null.
            if (pins.Count > 0)
            {
                Multi = new MultisignalViewModel(pins, count);
                Multi.SignalSetting.PresetName = "MPS";
                Multi.AddFile("X", (IPIOFile)null);
            }
        }

        #region Property

        int _selectedTabIndex = -1;


        public int SelectedTabIndex
        {
            get
            {
                // While hardware PWM is off, the first tab is always reported. The stored index is
                // kept, so turning PWM back on shows the earlier choice again.
                if (!HW_PWM_Enabled)
                    return 0;
                return _selectedTabIndex;
            }
            set
            {
                if (_selectedTabIndex != value)
                {
                    _selectedTabIndex = value;
                    RaisePropertyChanged("SelectedTabIndex");
                }
            }
        }



        public SinglePWMSignalViewModel Single { get; }
        public MultisignalViewModel Multi { get; }

        #endregion

        #region OKCommand
        ICommand _OKCommand;
        public ICommand OKCommand { get { return _OKCommand ?? (_OKCommand = new RelayCommand<System.Windows.Window>(OK, false)); } }

        void OK(System.Windows.Window w)
        {
            // Setting DialogResult on a window shown with ShowDialog closes that window and
            // returns true to the caller.
            w.DialogResult = true;
        }

        #endregion

    }
}
