/*
 * Backs a dialog for choosing one FD type. FD starts at OPIN and accepts only values found in
 * FD_Items, which the owner fills. Enabled is a separate change-notifying flag. OKCommand closes
 * the window passed as its parameter by setting DialogResult to true.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.Option.FD
{
    internal class FDViewModel : ViewModelBase
    {
        private bool _enabled;
        private FDType _FD = FDType.OPIN;
        /// <summary>
        /// Assigning this raises no change notification, so a bound list only sees the value
        /// present when the binding reads it.
        /// </summary>
        public IList<FDType> FD_Items
        {
            get;
            set;
        }
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    RaisePropertyChanged("Enabled");
                }
            }
        }
        public FDType FD
        {
            get
            {
                return _FD;
            }
            set
            {
                if (_FD != value)
                {
                    // A value outside FD_Items is dropped silently. While FD_Items is null the
                    // null-conditional yields null rather than true, so every change is dropped.
                    if (FD_Items?.Contains(value) == true)
                    {
                        _FD = value;
                        RaisePropertyChanged("FD");
                    }
                }
            }
        }
        public ICommand OKCommand
        {
            get;
        } = new RelayCommand<Window>(
                        w =>
                        {
                            w.DialogResult = true;
                        }, false);
    }
}
