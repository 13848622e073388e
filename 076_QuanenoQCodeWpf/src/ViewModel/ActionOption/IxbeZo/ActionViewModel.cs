/*
 * Gives both signal view models fixed preset names, SVS for single and MVS for multi, and one
 * initial file entry named X each, then exposes the selected tab index with change notification.
 */
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Single;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.ActionOption.IxbeZo
{
    /// <summary>
    /// View model for the IxbeZo action dialog, with a single-signal tab and, when pins exist, a
    /// multi-signal tab.
    /// </summary>
    class ActionViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        int _selectedTabIndex;

        public SinglePWMSignalViewModel Single { get; }

        public MultisignalViewModel Multi { get; }

        public ActionViewModel(IList<Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi.PWMPin> pins,int count)
        {
            this.Single = new SinglePWMSignalViewModel();
            this.Single.SignalSetting.PresetName = "SVS";
            this.Single.AddFile("X", null);
            // Multi stays null when pins is empty, so anything bound to it must allow null.
            if (pins.Count > 0)
            {
                this.Multi = new MultisignalViewModel(pins,count);
                this.Multi.SignalSetting.PresetName = "MVS";
                this.Multi.AddFile("X", null);
            }
        }

        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set
            {
                if (_selectedTabIndex != value)
                {
                    _selectedTabIndex = value;
                    this.RaisePropertyChanged("SelectedTabIndex");
                }
            }
        }

        /// <summary>
        /// OK sets DialogResult to true on the window passed as the command parameter, which closes
        /// a window opened with ShowDialog.
        /// </summary>
        public ICommand OKCommand { get; } = new RelayCommand<Window>(w => { w.DialogResult = true; });
    }
}
