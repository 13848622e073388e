/*
 * Holds the bindable state for one option panel: an enable flag, an OptionSwitch value and a
 * visibility. Each setter raises PropertyChanged only when the value actually changes. Setting
 * CyberonVR also calls a callback supplied by the caller.
 */
using System;
using GalaSoft.MvvmLight;
using Quaneno.Core;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.ViewModel.UserControls
{
    public class CyberonVROptionViewModel : ViewModelBase
    {
        #region Fields

        private bool _isVREnable = false;
        private OptionSwitch _cyberonVR;
        private Visibility _cyberonVRVisibility;

        #endregion Fields

        #region Properties

        public bool IsVREnable
        {
            get { return _isVREnable; }
            set
            {
                if (_isVREnable == value) 
                    return;

                _isVREnable = value;
                RaisePropertyChanged(nameof(IsVREnable));
            }
        }

        public OptionSwitch CyberonVR
        {
            get { return _cyberonVR; }
            set
            {
                if (_cyberonVR == value)
                    return;

                _cyberonVR = value;
                RaisePropertyChanged(nameof(CyberonVR));
                // The callback runs after the change notification, and only when the value
                // differs. If no callback has been assigned, nothing is invoked.
                CyberonVrEnableChanged?.Invoke();
            }
        }

        /// <summary>
        /// The owner sets this to react to CyberonVR changes. It holds a single delegate, so
        /// assigning it replaces any earlier handler.
        /// </summary>
        public System.Action CyberonVrEnableChanged { get; set; }

        public Visibility CyberonVRVisibility
        {
            get => _cyberonVRVisibility;
            set
            {
                if (_cyberonVRVisibility == value)
                    return;

                _cyberonVRVisibility = value;
                RaisePropertyChanged(nameof(CyberonVRVisibility));
            }


        }

        #endregion Properties
    }
}
