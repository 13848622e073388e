/*
 * Holds the oscillator settings of a mask-option panel as bindable properties and decides which
 * frequency choices are offered. Every setter ignores an unchanged value, stores the new one and
 * raises a change notification. Setting HighOsc switches two groups of enable flags together
 * according to the mode: the eight internal frequencies and the six EHXT frequencies. It then
 * calls the shared frequency callback. Frequency and clock setters call the same callback only
 * when they matter to the current mode, and LowOsc has its own callback. The remaining properties
 * are layout and visibility state for the view. The shared callback is also handed to a nested
 * divider view model.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    /// <summary>
    /// Callbacks are plain delegates assigned from outside. While they are null, the setters only
    /// store values and notify.
    /// </summary>
    public class OscFrequencyViewModel : ViewModelBase
    {
        /// <summary>
        /// The mode chosen here gates the rest of the class. It sets the enable flags below and
        /// decides which of HighIrcFreq, HighCrystal and Crystal pass their changes on to the
        /// callback.
        /// </summary>
        public OscMode HighOsc
        {
            get { return _highOsc;}
            set
            {
                // Assigning the value already held does nothing. The field starts at the enum's
                // zero value, so if the first assignment equals it, every enable flag keeps its
                // initial false.
                if(_highOsc == value) { return;}

                _highOsc = value;
                // The HighOsc notification is raised before the flags change, so a handler
                // listening for it still reads the previous flag values.
                RaisePropertyChanged(() => HighOsc);

                // set should show HSIOSC or not
                if (value == OscMode.Ceramic)
                {
                    // In Ceramic mode, all eight internal frequencies from 1 to 32 MHz become
                    // selectable and all six EHXT frequencies are turned off. Each flag setter
                    // raises its own notification only if that flag actually flips.
                    Is1MHzEnabled = true;
                    Is2MHzEnabled = true;
                    Is4MHzEnabled = true;
                    Is8MHzEnabled = true;
                    Is16MHzEnabled = true;
                    Is20MHzEnabled = true;
                    Is24MHzEnabled = true;
                    Is32MHzEnabled = true;

                    Is6MHzEHXTEnabled = false;
                    Is8MHzEHXTEnabled = false;
                    Is10MHzEHXTEnabled = false;
                    Is12MHzEHXTEnabled = false;
                    Is16MHzEHXTEnabled = false;
                    Is20MHzEHXTEnabled = false;
                }
                else if (value == OscMode.Crystal)
                {
                    // Crystal is the mirror image: the internal list is switched off and the EHXT
                    // list from 6 to 20 MHz is switched on.
                    Is1MHzEnabled = false;
                    Is2MHzEnabled = false;
                    Is4MHzEnabled = false;
                    Is8MHzEnabled = false;
                    Is16MHzEnabled = false;
                    Is20MHzEnabled = false;
                    Is24MHzEnabled = false;
                    Is32MHzEnabled = false;

                    Is6MHzEHXTEnabled = true;
                    Is8MHzEHXTEnabled = true;
                    Is10MHzEHXTEnabled = true;
                    Is12MHzEHXTEnabled = true;
                    Is16MHzEHXTEnabled = true;
                    Is20MHzEHXTEnabled = true;

                }
                else
                {
                    // Any other mode, such as VHRCoscillate, turns off both lists, leaving all
                    // fourteen flags false.
                    Is1MHzEnabled = false;
                    Is2MHzEnabled = false;
                    Is4MHzEnabled = false;
                    Is8MHzEnabled = false;
                    Is16MHzEnabled = false;
                    Is20MHzEnabled = false;
                    Is24MHzEnabled = false;
                    Is32MHzEnabled = false;

                    Is6MHzEHXTEnabled = false;
                    Is8MHzEHXTEnabled = false;
                    Is10MHzEHXTEnabled = false;
                    Is12MHzEHXTEnabled = false;
                    Is16MHzEHXTEnabled = false;
                    Is20MHzEHXTEnabled = false;
                }

                // The callback runs last, after all flags are settled, so it sees a consistent set
                // of enable flags. It runs on every real change of HighOsc, whatever the new mode.
                OscFrequencyChangeAction?.Invoke();
            }
        }

        /// <summary>
        /// Starts at Ceramic and never touches the enable flags. A change only notifies and then
        /// runs LowOscChangeAction.
        /// </summary>
        public OscMode LowOsc
        {
            get { return _lowOsc; }
            set
            {
                if (_lowOsc == value) { return; }

                _lowOsc = value;
                RaisePropertyChanged(() => LowOsc);

                // Runs only when a real change passed the guard, and only if a callback was
                // assigned.
                LowOscChangeAction?.Invoke();
            }
        }

        /// <summary>
        /// Passes changes to the callback only while HighOsc is Ceramic. For example, with HighOsc
        /// at Crystal, a new value here is stored and notified, but the callback is not called.
        /// </summary>
        public IrcFreq HighIrcFreq
        {
            get { return _highIrcFreq; }
            set
            {
                if (_highIrcFreq == value) { return; }

                _highIrcFreq = value;
                RaisePropertyChanged(() => HighIrcFreq);

                // set should show HSIOSC or not
                if (OscFrequencyChangeAction != null && HighOsc == OscMode.Ceramic)
                {
                    OscFrequencyChangeAction();
                }
            }
        }
        /// <summary>
        /// Works like HighIrcFreq, but for Crystal mode: the callback fires only while HighOsc is
        /// Crystal.
        /// </summary>
        public IrcFreq HighCrystal
        {
            get { return _highCrystal; }
            set
            {
                if (_highCrystal == value) { return; }

                _highCrystal = value;
                RaisePropertyChanged(() => HighCrystal);


                // set should show HSIOSC or not
                if (OscFrequencyChangeAction != null && HighOsc == OscMode.Crystal)
                {
                    OscFrequencyChangeAction();
                }
            }
        }

        /// <summary>
        /// Calls the callback only while HighOsc is VHRCoscillate. In Ceramic or Crystal mode, a
        /// change is just stored and notified.
        /// </summary>
        public IrcFreq Crystal
        {
            get { return _crystal; }
            set
            {
                if (_crystal == value) { return; }

                _crystal = value;
                RaisePropertyChanged(() => Crystal);

                // set should show HSIOSC or not
                if (OscFrequencyChangeAction != null && HighOsc == OscMode.VHRCoscillate)
                {
                    OscFrequencyChangeAction();
                }
            }
        }
        /// <summary>
        /// Unlike the three frequency properties above, a change here only notifies and never calls
        /// the callback.
        /// </summary>
        public IrcFreq IVRCFreq
        {
            get { return _iVRCFreq; }
            set
            {
                if (_iVRCFreq == value) { return; }

                _iVRCFreq = value;
                RaisePropertyChanged(() => IVRCFreq);
            }
        }
        /// <summary>
        /// Starts at high6M and, like IVRCFreq, only notifies on change.
        /// </summary>
        public IrcFreq DefaultVHRCOption
        {
            get { return _defaultVHRCOption; }
            set
            {
                if (_defaultVHRCOption == value) { return; }

                _defaultVHRCOption = value;
                RaisePropertyChanged(() => DefaultVHRCOption);
            }
        }
        public InstructionClockSelection InstructionClock
        {
            get { return _instructionClock; }
            set
            {
                if (_instructionClock == value) { return; }

                _instructionClock = value;
                RaisePropertyChanged(() => InstructionClock);

                // Unlike the frequency properties, the instruction clock calls the callback on
                // every real change, regardless of HighOsc.
                OscFrequencyChangeAction?.Invoke();
            }
        }

        /// <summary>
        /// Enable2T starts true and Enable8T starts false. Nothing else in this class writes either
        /// flag, and neither one triggers a callback.
        /// </summary>
        public bool Enable2T
        {
            get { return _enable2T ; }
            set 
            {
                if (_enable2T== value) { return; }

                _enable2T = value;
                RaisePropertyChanged(() => Enable2T);
            }
        }

        public bool Enable8T
        {
            get { return _enable8T; }
            set
            {
                if (_enable8T == value) { return; }

                _enable8T = value;
                RaisePropertyChanged(() => Enable8T);
            }
        }

        /// <summary>
        /// The internal-frequency flags start false. Within this class, only the HighOsc setter
        /// writes them, always as a group of eight.
        /// </summary>
        public bool Is1MHzEnabled
        {
            get { return _is1MHzEnabled; }
            set
            {
                if (_is1MHzEnabled == value) { return; }

                _is1MHzEnabled = value;
                RaisePropertyChanged(() => Is1MHzEnabled);
            }
        }

        public bool Is2MHzEnabled
        {
            get { return _is2MHzEnabled; }
            set
            {
                if (_is2MHzEnabled == value) { return; }

                _is2MHzEnabled = value;
                RaisePropertyChanged(() => Is2MHzEnabled);
            }
        }

        public bool Is4MHzEnabled
        {
            get { return _is4MHzEnabled; }
            set
            {
                if (_is4MHzEnabled == value) { return; }

                _is4MHzEnabled = value;
                RaisePropertyChanged(() => Is4MHzEnabled);
            }
        }

        public bool Is8MHzEnabled
        {
            get { return _is8MHzEnabled; }
            set
            {
                if (_is8MHzEnabled == value) { return; }

                _is8MHzEnabled = value;
                RaisePropertyChanged(() => Is8MHzEnabled);
            }
        }

        public bool Is16MHzEnabled
        {
            get { return _is16MHzEnabled; }
            set
            {
                if (_is16MHzEnabled == value) { return; }

                _is16MHzEnabled = value;
                RaisePropertyChanged(() => Is16MHzEnabled);
            }
        }

        public bool Is20MHzEnabled
        {
            get { return _is20MHzEnabled; }
            set
            {
                if (_is20MHzEnabled == value) { return; }

                _is20MHzEnabled = value;
                RaisePropertyChanged(() => Is20MHzEnabled);
            }
        }

        public bool Is24MHzEnabled
        {
            get { return _is24MHzEnabled; }
            set
            {
                if (_is24MHzEnabled == value) { return; }

                _is24MHzEnabled = value;
                RaisePropertyChanged(() => Is24MHzEnabled);
            }
        }

        public bool Is32MHzEnabled
        {
            get { return _is32MHzEnabled; }
            set
            {
                if (_is32MHzEnabled == value) { return; }

                _is32MHzEnabled = value;
                RaisePropertyChanged(() => Is32MHzEnabled);
            }
        }

        /// <summary>
        /// The EHXT flags are the second group switched by HighOsc; they are on only in Crystal
        /// mode.
        /// </summary>
        public bool Is6MHzEHXTEnabled
        {
            get { return _is6MHzEHXTEnabled; }
            set
            {
                if (_is6MHzEHXTEnabled == value) { return; }

                _is6MHzEHXTEnabled = value;
                RaisePropertyChanged(() => Is6MHzEHXTEnabled);
            }
        }

        public bool Is8MHzEHXTEnabled
        {
            get { return _is8MHzEHXTEnabled; }
            set
            {
                if (_is8MHzEHXTEnabled == value) { return; }

                _is8MHzEHXTEnabled = value;
                RaisePropertyChanged(() => Is8MHzEHXTEnabled);
            }
        }

        public bool Is10MHzEHXTEnabled
        {
            get { return _is10MHzEHXTEnabled; }
            set
            {
                if (_is10MHzEHXTEnabled == value) { return; }

                _is10MHzEHXTEnabled = value;
                RaisePropertyChanged(() => Is10MHzEHXTEnabled);
            }
        }

        public bool Is12MHzEHXTEnabled
        {
            get { return _is12MHzEHXTEnabled; }
            set
            {
                if (_is12MHzEHXTEnabled == value) { return; }

                _is12MHzEHXTEnabled = value;
                RaisePropertyChanged(() => Is12MHzEHXTEnabled);
            }
        }

        public bool Is16MHzEHXTEnabled
        {
            get { return _is16MHzEHXTEnabled; }
            set
            {
                if (_is16MHzEHXTEnabled == value) { return; }

                _is16MHzEHXTEnabled = value;
                RaisePropertyChanged(() => Is16MHzEHXTEnabled);
            }
        }

        public bool Is20MHzEHXTEnabled
        {
            get { return _is20MHzEHXTEnabled; }
            set
            {
                if (_is20MHzEHXTEnabled == value) { return; }

                _is20MHzEHXTEnabled = value;
                RaisePropertyChanged(() => Is20MHzEHXTEnabled);
            }
        }

        /// <summary>
        /// when MHz24 is not stable and can not do EXT, use this variable to disable EHXT selection
        /// </summary>
        public bool DisableEHxt
        {
            // Stored and notified only. The HighOsc setter does not read it, so the EHXT flags set
            // there are not affected by it.
            get { return _disableEHxt; }
            set
            {
                if (_disableEHxt == value) { return; }

                _disableEHxt = value;
                RaisePropertyChanged(() => DisableEHxt);
            }
        }

        /// <summary>
        /// Text shown for the external range, with its default fixed here; callers may replace it.
        /// </summary>
        private string _extRangeText = "455 KHz ~ 6 MHz";
        public string ExtRangeText
        {
            get { return _extRangeText; }
            set
            {
                if (_extRangeText == value) { return; }

                _extRangeText = value;
                RaisePropertyChanged(() => ExtRangeText);
            }
        }

        /// <summary>
        /// Row numbers for each frequency option. Together with the matching MHz_x_Col property,
        /// each one gives the option's cell.
        /// </summary>
        public int MHz_1_Row
        {
            get { return _MHz_1_Row; }
            set
            {
                if (_MHz_1_Row == value) { return; }

                _MHz_1_Row = value;
                RaisePropertyChanged(() => MHz_1_Row);
            }
        }
        public int MHz_2_Row
        {
            get { return _MHz_2_Row; }
            set
            {
                if (_MHz_2_Row == value) { return; }

                _MHz_2_Row = value;
                RaisePropertyChanged(() => MHz_2_Row);
            }
        }
        public int MHz_4_Row
        {
            get { return _MHz_4_Row; }
            set
            {
                if (_MHz_4_Row == value) { return; }

                _MHz_4_Row = value;
                RaisePropertyChanged(() => MHz_4_Row);
            }
        }
        public int MHz_8_Row
        {
            get { return _MHz_8_Row; }
            set
            {
                if (_MHz_8_Row == value) { return; }

                _MHz_8_Row = value;
                RaisePropertyChanged(() => MHz_8_Row);
            }
        }
        public int MHz_16_Row
        {
            get { return _MHz_16_Row; }
            set
            {
                if (_MHz_16_Row == value) { return; }

                _MHz_16_Row = value;
                RaisePropertyChanged(() => MHz_16_Row);
            }
        }
        public int MHz_20_Row
        {
            get { return _MHz_20_Row; }
            set
            {
                if (_MHz_20_Row == value) { return; }

                _MHz_20_Row = value;
                RaisePropertyChanged(() => MHz_20_Row);
            }
        }
        public int MHz_24_Row
        {
            get { return _MHz_24_Row; }
            set
            {
                if (_MHz_24_Row == value) { return; }

                _MHz_24_Row = value;
                RaisePropertyChanged(() => MHz_24_Row);
            }
        }
        public int MHz_32_Row
        {
            get { return _MHz_32_Row; }
            set
            {
                if (_MHz_32_Row == value) { return; }

                _MHz_32_Row = value;
                RaisePropertyChanged(() => MHz_32_Row);
            }
        }
        public int MHz_13_6_Row
        {
            get { return _MHz_13_6_Row; }
            set
            {
                if (_MHz_13_6_Row == value) { return; }

                _MHz_13_6_Row = value;
                RaisePropertyChanged(() => MHz_13_6_Row);
            }
        }
        public int MHz_14_4_Row
        {
            get { return _MHz_14_4_Row; }
            set
            {
                if (_MHz_14_4_Row == value) { return; }

                _MHz_14_4_Row = value;
                RaisePropertyChanged(() => MHz_14_4_Row);
            }
        }
        public int MHz_19_2_Row
        {
            get { return _MHz_19_2_Row; }
            set
            {
                if (_MHz_19_2_Row == value) { return; }

                _MHz_19_2_Row = value;
                RaisePropertyChanged(() => MHz_19_2_Row);
            }
        }
        public int MHz_20_8_Row
        {
            get { return _MHz_20_8_Row; }
            set
            {
                if (_MHz_20_8_Row == value) { return; }

                _MHz_20_8_Row = value;
                RaisePropertyChanged(() => MHz_20_8_Row);
            }
        }

        /// <summary>
        /// Column numbers paired with the row properties above. The default cells are listed at the
        /// backing fields.
        /// </summary>
        public int MHz_1_Col
        {
            get { return _MHz_1_Col; }
            set
            {
                if (_MHz_1_Col == value) { return; }

                _MHz_1_Col = value;
                RaisePropertyChanged(() => MHz_1_Col);
            }
        }
        public int MHz_2_Col
        {
            get { return _MHz_2_Col; }
            set
            {
                if (_MHz_2_Col == value) { return; }

                _MHz_2_Col = value;
                RaisePropertyChanged(() => MHz_2_Col);
            }
        }
        public int MHz_4_Col
        {
            get { return _MHz_4_Col; }
            set
            {
                if (_MHz_4_Col == value) { return; }

                _MHz_4_Col = value;
                RaisePropertyChanged(() => MHz_4_Col);
            }
        }
        public int MHz_8_Col
        {
            get { return _MHz_8_Col; }
            set
            {
                if (_MHz_8_Col == value) { return; }

                _MHz_8_Col = value;
                RaisePropertyChanged(() => MHz_8_Col);
            }
        }
        public int MHz_16_Col
        {
            get { return _MHz_16_Col; }
            set
            {
                if (_MHz_16_Col == value) { return; }

                _MHz_16_Col = value;
                RaisePropertyChanged(() => MHz_16_Col);
            }
        }
        public int MHz_20_Col
        {
            get { return _MHz_20_Col; }
            set
            {
                if (_MHz_20_Col == value) { return; }

                _MHz_20_Col = value;
                RaisePropertyChanged(() => MHz_20_Col);
            }
        }
        public int MHz_24_Col
        {
            get { return _MHz_24_Col; }
            set
            {
                if (_MHz_24_Col == value) { return; }

                _MHz_24_Col = value;
                RaisePropertyChanged(() => MHz_24_Col);
            }
        }
        public int MHz_32_Col
        {
            get { return _MHz_32_Col; }
            set
            {
                if (_MHz_32_Col == value) { return; }

                _MHz_32_Col = value;
                RaisePropertyChanged(() => MHz_32_Col);
            }
        }
        public int MHz_13_6_Col
        {
            get { return _MHz_13_6_Col; }
            set
            {
                if (_MHz_13_6_Col == value) { return; }

                _MHz_13_6_Col = value;
                RaisePropertyChanged(() => MHz_13_6_Col);
            }
        }
        public int MHz_14_4_Col
        {
            get { return _MHz_14_4_Col; }
            set
            {
                if (_MHz_14_4_Col == value) { return; }

                _MHz_14_4_Col = value;
                RaisePropertyChanged(() => MHz_14_4_Col);
            }
        }
        public int MHz_19_2_Col
        {
            get { return _MHz_19_2_Col; }
            set
            {
                if (_MHz_19_2_Col == value) { return; }

                _MHz_19_2_Col = value;
                RaisePropertyChanged(() => MHz_19_2_Col);
            }
        }
        public int MHz_20_8_Col
        {
            get { return _MHz_20_8_Col; }
            set
            {
                if (_MHz_20_8_Col == value) { return; }

                _MHz_20_8_Col = value;
                RaisePropertyChanged(() => MHz_20_8_Col);
            }
        }


        /// <summary>
        /// Starts as a uniform margin of 3 on every side. Thickness supports ==, so the guard
        /// ignores an equal margin.
        /// </summary>
        public Thickness MHz_24_Margin
        {
            get { return _MHz_24_Margin; }
            set
            {
                if (_MHz_24_Margin == value) { return; }

                _MHz_24_Margin = value;
                RaisePropertyChanged(() => MHz_24_Margin);
            }
        }
        /// <summary>
        /// MHz_20_Visibility starts at the enum's zero value, Visible. The visibilities for 24, 32,
        /// 13.6, 14.4, 19.2 and 20.8 MHz start Collapsed.
        /// </summary>
        public Visibility MHz_20_Visibility
        {
            get { return _MHz_20_Visibility; }
            set
            {
                if (_MHz_20_Visibility == value) { return; }

                _MHz_20_Visibility = value;
                RaisePropertyChanged(() => MHz_20_Visibility);
            }
        }

        public Visibility MHz_24_Visibility
        {
            get { return _MHz_24_Visibility; }
            set
            {
                if (_MHz_24_Visibility == value) { return; }

                _MHz_24_Visibility = value;
                RaisePropertyChanged(() => MHz_24_Visibility);
            }
        }

        public Visibility MHz_32_Visibility
        {
            get { return _MHz_32_Visibility; }
            set
            {
                if (_MHz_32_Visibility == value) { return; }

                _MHz_32_Visibility = value;
                RaisePropertyChanged(() => MHz_32_Visibility);
            }
        }
        public Visibility MHz_13_6_Visibility
        {
            get { return _MHz_13_6_Visibility; }
            set
            {
                if (_MHz_13_6_Visibility == value) { return; }

                _MHz_13_6_Visibility = value;
                RaisePropertyChanged(() => MHz_13_6_Visibility);
            }
        }
        public Visibility MHz_14_4_Visibility
        {
            get { return _MHz_14_4_Visibility; }
            set
            {
                if (_MHz_14_4_Visibility == value) { return; }

                _MHz_14_4_Visibility = value;
                RaisePropertyChanged(() => MHz_14_4_Visibility);
            }
        }
        public Visibility MHz_19_2_Visibility
        {
            get { return _MHz_19_2_Visibility; }
            set
            {
                if (_MHz_19_2_Visibility == value) { return; }

                _MHz_19_2_Visibility = value;
                RaisePropertyChanged(() => MHz_19_2_Visibility);
            }
        }
        public Visibility MHz_20_8_Visibility
        {
            get { return _MHz_20_8_Visibility; }
            set
            {
                if (_MHz_20_8_Visibility == value) { return; }

                _MHz_20_8_Visibility = value;
                RaisePropertyChanged(() => MHz_20_8_Visibility);
            }
        }

        /// <summary>
        /// Starts Collapsed, so the 8T choice stays hidden until a caller shows it. This is
        /// independent of Enable8T.
        /// </summary>
        public Visibility Visibility8T
        {
            get { return _visibility8T;}
            set
            {
                if( _visibility8T == value) { return; }

                _visibility8T = value;
                RaisePropertyChanged(() => Visibility8T);
            }
        }


        /// <summary>
        /// HighIrcFreqVisibility and ControlVisibility start Visible, the enum's zero value.
        /// DividerBorderVisibility and IVRCFreqVisibility start Collapsed.
        /// </summary>
        public Visibility HighIrcFreqVisibility
        {
            get { return _highIrcFreqVisibility; }
            set
            {
                if (_highIrcFreqVisibility == value) { return;}
                _highIrcFreqVisibility = value;
                RaisePropertyChanged(() => HighIrcFreqVisibility);
            }
        }

        public Visibility DividerBorderVisibility
        {
            get { return _dividerBorderVisibility; }
            set
            {
                if (_dividerBorderVisibility == value) { return; }
                _dividerBorderVisibility= value;
                RaisePropertyChanged(() => DividerBorderVisibility);
            }
        }
        public Visibility IVRCFreqVisibility
        {
            get { return _iVRCFreqVisibility; }
            set
            {
                if (_iVRCFreqVisibility == value) { return; }

                _iVRCFreqVisibility = value;
                RaisePropertyChanged(() => IVRCFreqVisibility);
            }
        }

        public Visibility ControlVisibility
        {
            get { return _controlVisibility; }
            set
            {
                if(_controlVisibility == value ) { return; }

                _controlVisibility = value;
                RaisePropertyChanged(() => ControlVisibility);
            }
        }

        /// <summary>
        /// Exposed read-only so the view can bind to the nested divider panel; the instance cannot
        /// be replaced from outside.
        /// </summary>
        public HighIrcFrequencyWithDividerViewModel HighIrcFreqWithDividerVm
        {
            get { return _highIrcFreqWithDividerVm; }
        }

        /// <summary>
        /// Has no equality guard and raises no notification, so every assignment, including null,
        /// is passed on.
        /// </summary>
        public System.Action OscFrequencyChangeAction
        {
            get { return _oscFrequencyChangeAction; }
            set
            {
                _oscFrequencyChangeAction = value;
                // Keeps the nested divider view model on the same delegate, so both call one
                // callback. Assigning null clears it in both.
                HighIrcFreqWithDividerVm.OscFrequencyChangeAction = value;
            }
        }

        /// <summary>
        /// A plain auto-property: assigning it raises no notification, and LowOsc calls it only
        /// when it is set.
        /// </summary>
        public System.Action LowOscChangeAction { get; set; }


        #region private variable

        /// <summary>
        /// _highOsc has no initializer and starts at the enum's zero value, while _lowOsc starts at
        /// Ceramic.
        /// </summary>
        private OscMode _highOsc;
        private OscMode _lowOsc = OscMode.Ceramic;
        private IrcFreq _highIrcFreq;
        private IrcFreq _highCrystal;
        private IrcFreq _crystal;
        private IrcFreq _iVRCFreq;
        private IrcFreq _defaultVHRCOption = IrcFreq.high6M;
        private InstructionClockSelection _instructionClock;

        private bool _enable2T = true;
        private bool _enable8T;

        private bool _is1MHzEnabled;
        private bool _is2MHzEnabled;
        private bool _is4MHzEnabled;
        private bool _is8MHzEnabled;
        private bool _is16MHzEnabled;
        private bool _is20MHzEnabled;
        private bool _is24MHzEnabled;
        private bool _is32MHzEnabled;


        private bool _is6MHzEHXTEnabled;
        private bool _is8MHzEHXTEnabled;
        private bool _is10MHzEHXTEnabled;
        private bool _is12MHzEHXTEnabled;
        private bool _is16MHzEHXTEnabled;
        private bool _is20MHzEHXTEnabled;
        private bool _disableEHxt;

        /// <summary>
        /// Default cells as (row, column) are: 1 MHz (0,0), 2 MHz (0,1), 4 MHz (1,0), 8 MHz (1,1),
        /// 16 MHz (2,0) and 20 MHz (2,1). Some options share a cell: 24 MHz also sits at (2,1), 32
        /// MHz at (0,1), and 13.6, 14.4, 19.2 and 20.8 MHz all at (0,0). Each of these shares its
        /// cell with a visible option but starts Collapsed, so one option shows per cell until the
        /// visibilities change.
        /// </summary>
        private int _MHz_1_Row;
        private int _MHz_2_Row;
        private int _MHz_4_Row = 1;
        private int _MHz_8_Row = 1;
        private int _MHz_16_Row = 2;
        private int _MHz_20_Row = 2;
        private int _MHz_24_Row = 2;
        private int _MHz_32_Row;
        private int _MHz_13_6_Row;
        private int _MHz_14_4_Row;
        private int _MHz_19_2_Row;
        private int _MHz_20_8_Row;

        private int _MHz_1_Col;
        private int _MHz_2_Col = 1;
        private int _MHz_4_Col;
        private int _MHz_8_Col = 1;
        private int _MHz_16_Col;
        private int _MHz_20_Col = 1;
        private int _MHz_24_Col = 1;
        private int _MHz_32_Col = 1;
        private int _MHz_13_6_Col;
        private int _MHz_14_4_Col;
        private int _MHz_19_2_Col;
        private int _MHz_20_8_Col;

        /// <summary>
        /// Only the 24 MHz option has a margin property here.
        /// </summary>
        private Thickness _MHz_24_Margin = new Thickness(3);
        private Visibility _MHz_20_Visibility;
        private Visibility _MHz_24_Visibility = Visibility.Collapsed;
        private Visibility _MHz_32_Visibility = Visibility.Collapsed;
        private Visibility _MHz_13_6_Visibility = Visibility.Collapsed;
        private Visibility _MHz_14_4_Visibility = Visibility.Collapsed;
        private Visibility _MHz_19_2_Visibility = Visibility.Collapsed;
        private Visibility _MHz_20_8_Visibility = Visibility.Collapsed;

        private Visibility _highIrcFreqVisibility;
        private Visibility _controlVisibility;

        private Visibility _visibility8T = Visibility.Collapsed;
        private Visibility _dividerBorderVisibility = Visibility.Collapsed;
        private Visibility _iVRCFreqVisibility = Visibility.Collapsed;

        /// <summary>
        /// Initialized inline so it exists before the first assignment to OscFrequencyChangeAction,
        /// whose setter writes to it.
        /// </summary>
        private HighIrcFrequencyWithDividerViewModel _highIrcFreqWithDividerVm = new HighIrcFrequencyWithDividerViewModel();

        /// <summary>
        /// Backing field for the shared callback; it is written only through the
        /// OscFrequencyChangeAction setter.
        /// </summary>
        System.Action _oscFrequencyChangeAction;
        #endregion
    }
}
