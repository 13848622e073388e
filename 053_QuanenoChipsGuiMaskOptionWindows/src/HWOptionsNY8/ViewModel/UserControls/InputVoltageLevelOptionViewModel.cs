/*
 * Holds the bindable state of an input voltage level option: the Schmit switch, the VIH and VIL
 * level choices, two visibilities, three margins, an enable flag, port text and four threshold
 * label strings. Each setter returns early on an unchanged value and otherwise raises
 * PropertyChanged by name. The Schmit setter is the only one with side effects: it sets IsEnable
 * to whether Schmit is On and then calls SchmitChangedAction.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class InputVoltageLevelOptionViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts On, which matches IsEnable starting true, so the two agree before any setter
        /// runs.
        /// </summary>
        private OptionSwitch _schmit = OptionSwitch.On;

        public OptionSwitch Schmit
        {
            get
            {
                return _schmit;
            }
            set
            {
                if (_schmit == value) return;
                _schmit = value;
                RaisePropertyChanged("Schmit");
                // Runs after the Schmit notification and before the callback, so the handler
                // called next already sees the updated IsEnable. Example: switching Schmit from On
                // to Off raises Schmit, sets IsEnable to false and raises IsEnable, then calls the
                // action.
                IsEnable = _schmit == OptionSwitch.On;
                SchmitChangedAction?.Invoke();
            }
        }
        /// <summary>
        /// A single delegate, not an event: assigning replaces the previous handler, and a null
        /// value makes the call above a no-op.
        /// </summary>
        public System.Action SchmitChangedAction { get; set; }

        /// <summary>
        /// VIH and VIL start at InputVoltageLevel's zero value and are independent; nothing here
        /// relates one to the other.
        /// </summary>
        private InputVoltageLevel _vIH;
        public InputVoltageLevel VIH
        {
            get
            {
                return _vIH;
            }
            set
            {
                if (_vIH == value) return;
                _vIH = value;
                RaisePropertyChanged("VIH");

            }
        }
        private InputVoltageLevel _vIL;

        public InputVoltageLevel VIL
        {
            get
            {
                return _vIL;
            }
            set
            {
                if (_vIL == value) return;
                _vIL = value;
                RaisePropertyChanged("VIL");
            }
        }


        /// <summary>
        /// Starts Collapsed, while ControlVisibility below starts Visible (the enum's zero value).
        /// The control therefore shows with its Schmit part hidden until that is set.
        /// </summary>
        private Visibility _schmitVisibility = Visibility.Collapsed;

        public Visibility SchmitVisibility
        {
            get
            {
                return _schmitVisibility;
            }
            set
            {
                if (_schmitVisibility == value) return;
                _schmitVisibility = value;
                RaisePropertyChanged("SchmitVisibility");
            }
        }
        private Visibility _controlVisibility;

        public Visibility ControlVisibility
        {
            get
            {
                return _controlVisibility;
            }
            set
            {
                if (_controlVisibility == value) return;
                _controlVisibility = value;
                RaisePropertyChanged("ControlVisibility");
            }
        }
        /// <summary>
        /// Margins start as a zero Thickness. Thickness equality compares all four sides, so a
        /// margin that differs in any one side counts as a change.
        /// </summary>
        private Thickness _marginSchmit;

        public Thickness MarginSchmit
        {
            get
            {
                return _marginSchmit;
            }
            set
            {
                if (_marginSchmit == value) return;
                _marginSchmit = value;
                RaisePropertyChanged("MarginSchmit");
            }
        }
        private Thickness _marginVIH;

        public Thickness MarginVIH
        {
            get
            {
                return _marginVIH;
            }
            set
            {
                if (_marginVIH == value) return;
                _marginVIH = value;
                RaisePropertyChanged("MarginVIH");
            }
        }
        private Thickness _marginVIL;

        public Thickness MarginVIL
        {
            get
            {
                return _marginVIL;
            }
            set
            {
                if (_marginVIL == value) return;
                _marginVIL = value;
                RaisePropertyChanged("MarginVIL");
            }
        }
        /// <summary>
        /// The Schmit setter writes IsEnable, but setting IsEnable directly does not change Schmit.
        /// </summary>
        private bool _isEnable = true;

        public bool IsEnable
        {
            get
            {
                return _isEnable;
            }
            set
            {
                if (_isEnable == value) return;
                _isEnable = value;
                RaisePropertyChanged("IsEnable");
            }
        }
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        private string _portText ="";

        public string PortText
        {
            get
            {
                return _portText;
            }
            set
            {
                if (_portText == value) return;
                _portText = value;
                RaisePropertyChanged("PortText");
            }
        }
        /// <summary>
        /// The four threshold texts are display strings with defaults. Nothing in this class parses
        /// them or ties them to VIH or VIL.
        /// </summary>
        private string _vihVoltageCMOSText = "0.7VDD";

        public string VihVoltageCMOSText
        {
            get
            {
                return _vihVoltageCMOSText;
            }
            set
            {
                if (_vihVoltageCMOSText == value) return;
                _vihVoltageCMOSText = value;
                RaisePropertyChanged("VihVoltageCMOSText");
            }
        }
        private string _vihVoltageTTLText = "0.5VDD";

        public string VihVoltageTTLText
        {
            get
            {
                return _vihVoltageTTLText;
            }
            set
            {
                if (_vihVoltageTTLText == value) return;
                _vihVoltageTTLText = value;
                RaisePropertyChanged("VihVoltageTTLText");
            }
        }
        private string _vilVoltageCMOSText = "0.3VDD";

        public string VilVoltageCMOSText
        {
            get
            {
                return _vilVoltageCMOSText;
            }
            set
            {
                if (_vilVoltageCMOSText == value) return;
                _vilVoltageCMOSText = value;
                RaisePropertyChanged("VilVoltageCMOSText");
            }
        }
        private string _vilVoltageTTLText = "0.2VDD";

        public string VilVoltageTTLText
        {
            get
            {
                return _vilVoltageTTLText;
            }
            set
            {
                if (_vilVoltageTTLText == value) return;
                _vilVoltageTTLText = value;
                RaisePropertyChanged("VilVoltageTTLText");
            }
        }

        /// <summary>
        /// Empty; all defaults come from the field initializers.
        /// </summary>
        public InputVoltageLevelOptionViewModel()
        {

        }
    }
}
