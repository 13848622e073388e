/*
 * Holds the bindable state of the VDD option: the selected voltage, a replaceable trim list with
 * its selected index, a 3V enable flag, and a verify-trim choice with a warning visibility.
 * Changing VddVoltage calls VddChanged after notifying. VerifyTrimOnePercent and
 * SelectedVerifyTrimIndex both write VerifyTrimWarningVisibilty, so whichever changed last decides
 * whether the warning shows.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class VddViewModel : ViewModelBase
    {
        private VddVoltage _vddVoltage;

        public VddVoltage VddVoltage
        {
            get
            {
                return _vddVoltage;
            }
            set
            {
                if (_vddVoltage == value) return;
                _vddVoltage = value;
                RaisePropertyChanged("VddVoltage");
                // Called after the notification and only on a real change; a null VddChanged is
                // skipped.
                VddChanged?.Invoke();
            }
        }

        private List<TrimOffsetItem> _trimOptions;

        /// <summary>
        /// No equality check, so every assignment raises TrimOptions. Changing items inside the
        /// existing List raises nothing, because List&lt;T&gt; does not report changes.
        /// </summary>
        public List<TrimOffsetItem> TrimOptions
        {
            get
            {
                return _trimOptions;
            }
            set
            {
                _trimOptions = value;
                RaisePropertyChanged("TrimOptions");
            }
        }

        private int _selectedTrimIndex;

        /// <summary>
        /// Not checked against the size of TrimOptions, and replacing the list leaves this index as
        /// it was.
        /// </summary>
        public int SelectedTrimIndex
        {
            get
            {
                return _selectedTrimIndex;
            }
            set
            {
                if (_selectedTrimIndex == value) return;
                _selectedTrimIndex = value;
                RaisePropertyChanged("SelectedTrimIndex");
            }
        }

        private bool _is3VEnable = true;

        public bool Is3VEnable
        {
            get
            {
                return _is3VEnable;
            }
            set
            {
                if (_is3VEnable == value) return;
                _is3VEnable = value;
                RaisePropertyChanged("Is3VEnable");
            }
        }

        public System.Action VddChanged
        {
            get; set;
        }

        private bool _verifyTrimOnePercent;
        public bool VerifyTrimOnePercent
        {
            get
            {
                return _verifyTrimOnePercent;
            }
            set
            {
                if (_verifyTrimOnePercent == value) return;
                _verifyTrimOnePercent = value;
                RaisePropertyChanged("VerifyTrimOnePercent");
                // Example: setting this to true shows the warning. Setting SelectedVerifyTrimIndex
                // to 2 afterwards hides it again, because that setter overwrites the same value.
                VerifyTrimWarningVisibilty = _verifyTrimOnePercent ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        /// <summary>
        /// A fixed list of three entries; position 0 holds the "1%" item.
        /// </summary>
        public List<TrimOffsetItem> VerifyTrimOptions { get; } = new List<TrimOffsetItem>()
        {
            new TrimOffsetItem("1%", false),
            new TrimOffsetItem("2%", false),
            new TrimOffsetItem("3%", true),
        };

        private Visibility _verifyTrimWarningVisibilty = Visibility.Collapsed;

        public Visibility VerifyTrimWarningVisibilty
        {
            get
            {
                return _verifyTrimWarningVisibilty;
            }
            set
            {
                if (_verifyTrimWarningVisibilty == value) return;
                _verifyTrimWarningVisibilty = value;
                RaisePropertyChanged("VerifyTrimWarningVisibilty");
            }
        }
        private int _selectedVerifyTrimIndex;

        public int SelectedVerifyTrimIndex
        {
            get
            {
                return _selectedVerifyTrimIndex;
            }
            set
            {
                if (_selectedVerifyTrimIndex == value) return;
                _selectedVerifyTrimIndex = value;
                RaisePropertyChanged("SelectedVerifyTrimIndex");
                // Only index 0 shows the warning. SelectedVerifyTrimIndex starts at 0 but the
                // warning starts Collapsed, because the field initializer bypasses this setter and
                // assigning 0 again returns early.
                VerifyTrimWarningVisibilty = _selectedVerifyTrimIndex == 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
