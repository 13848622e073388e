/*
 * Backs the hardware option window for NY8 mask ROMs. It builds one editable grid row per pin that
 * has a special function, and shows or hides option controls according to the mask id. It keeps
 * the low-voltage-reset (LVR) choices in step with the chosen oscillator and writes pin settings
 * back to the NY8MaskRom. The OscFrequencyVm callbacks drive the shared state: a high-oscillator
 * change recomputes LVR limits from the per-mask tables, a low-oscillator change refreshes the
 * timer-source texts, and both re-check which rows may use the instruction-clock output. Grid rows
 * and _maskRom.Pins are matched by order and pin name, so SaveIoModelGroup depends on the rows
 * CreateIoModelGroup made. Ok checks the stored LVR voltage and the PB.2 PWM/buzzer overlap,
 * warns, and then calls OkAction.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.Service;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TrimOffset = Quaneno.Core.TrimOffset;
using InputVoltageLevel = Quaneno.Core.InputVoltageLevel;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    /// <summary>
    /// Every sub-view-model is a read-only field created with the instance, so the layout methods
    /// only toggle their visibility and enable flags and never replace them. Bindings to the ...Vm
    /// properties therefore keep pointing at the same objects for the life of the view-model.
    /// </summary>
    internal class HwOptionNy8ViewModel : AbstractHwOptionViewModel
    {
        #region Constant
        /// <summary>
        /// Timer0 external-clock label for ids that use the plain pin name;
        /// GetInternalTimerSourceText picks between this and ExCki0Text by mask id.
        /// </summary>
        private const string ExCkiText = "EX__CKI";
        /// <summary>
        /// Used instead of ExCkiText for Ny8A056, Ny8A054C and Ny8A054, the same three ids that
        /// IrCurrentChanged treats specially.
        /// </summary>
        private const string ExCki0Text = "EX__CKI0";
        /// <summary>
        /// Internal and external timer-source labels; GetInternalTimerSourceText picks
        /// InternalSourceText when LowOsc is InternalLrc and ExternalSourceText otherwise.
        /// </summary>
        private const string InternalSourceText = "I__LRC";
        private const string ExternalSourceText = "E__LXT";
        private const string PaPullHighStrengthText = "PA Pull-High Resistor";
        private const string PbPullHighStrengthText = "PB Pull-High Resistor";

        private const string ExCkiHeader = "EX__CKI to Inst. Clock";
        private const string ExCki0Header = "EX__CKI0 to Inst. Clock";

        /// <summary>
        /// Labels that GetHighFrequencyString and GetLowFrequencyString return for PowerOnClockVm
        /// and StartupClockVm. InternalLrcText holds the same text as InternalSourceText, so both
        /// label kinds read alike for the internal low oscillator.
        /// </summary>
        private const string InternalHrcText = "I__HRC";
        private const string ExternalHxtText = "E__HXT";
        private const string ExternalXtText = "E__XT";
        private const string InternalLrcText = "I__LRC";
        private const string ExternalLxtText = "E__LXT";

        private const string Bit16TimerText = "16-bit Timer";
        private const string Bit20TimerText = "20-bit Timer";

        /// <summary>
        /// Compared with IoModel.PinName, which CreateIoModelGroup builds as the port string, a dot
        /// and the pin number. This constant must use that same form or the PB.1 sink guards in
        /// OnCellChanged never match.
        /// </summary>
        private const string Pb1Text = "PB.1";
        /// <summary>
        /// Position of the PB.1 row inside _ioModelGroup as IrCurrentChanged uses it. Rows are
        /// added only for pins with special functions and in pin order, so this holds only while
        /// the masks that reach IrCurrentChanged keep exactly nine rows before PB.1.
        /// </summary>
        private const int Pb1Index = 9;
        /// <summary>
        /// Each PWM channel has two candidate pins. The first (Pin1) is selected by
        /// ItemSelectOption.Item1 and the second (Pin2) by Item2, both when CreateIoModelGroup
        /// seeds the choice and when SaveIoModelGroup applies it.
        /// </summary>
        private const string Pwm1IoHeader = "PWM1 Output Pin";
        private const string Pwm1IoPin1 = "PA.4";
        private const string Pwm1IoPin2 = "PB.3";

        private const string Pwm2IoHeader = "PWM2 Output Pin";
        private const string Pwm2IoPin1 = "PA.0";
        private const string Pwm2IoPin2 = "PB.2";

        private const string Pwm3IoHeader = "PWM3 Output Pin";
        private const string Pwm3IoPin1 = "PB.4";
        private const string Pwm3IoPin2 = "PA.3";

        private const string Pwm4IoHeader = "PWM4 Output Pin";
        private const string Pwm4IoPin1 = "PB.5";
        private const string Pwm4IoPin2 = "PA.2";

        private const string Pwm5IoHeader = "PWM5 Output Pin";
        private const string Pwm5IoPin1 = "PB.0";
        private const string Pwm5IoPin2 = "PA.1";

        /// <summary>
        /// Display entries for the 41 trim steps, from "+ 10%" down to "- 10%". The list runs in
        /// the same order as TrimOffsetEnumList, so position 20 ("+ 0%") pairs with
        /// TrimOffset.P0P0. Only that zero entry carries true as its flag. Being static, the list
        /// is shared by every instance.
        /// </summary>
        protected static readonly List<TrimOffsetItem> TrimOffsetStrings = new List<TrimOffsetItem>
        {
            new TrimOffsetItem("+ 10%" ,false),
            new TrimOffsetItem("+ 9.5%",false),
            new TrimOffsetItem("+ 9.0%",false),
            new TrimOffsetItem("+ 8.5%",false),
            new TrimOffsetItem("+ 8.0%",false),
            new TrimOffsetItem("+ 7.5%",false),
            new TrimOffsetItem("+ 7.0%",false),
            new TrimOffsetItem("+ 6.5%",false),
            new TrimOffsetItem("+ 6.0%",false),
            new TrimOffsetItem("+ 5.5%",false),
            new TrimOffsetItem("+ 5.0%",false),
            new TrimOffsetItem("+ 4.5%",false),
            new TrimOffsetItem("+ 4.0%",false),
            new TrimOffsetItem("+ 3.5%",false),
            new TrimOffsetItem("+ 3.0%",false),
            new TrimOffsetItem("+ 2.5%",false),
            new TrimOffsetItem("+ 2.0%",false),
            new TrimOffsetItem("+ 1.5%",false),
            new TrimOffsetItem("+ 1.0%",false),
            new TrimOffsetItem("+ 0.5%",false),
            new TrimOffsetItem("+ 0%" ,true),
            new TrimOffsetItem("- 0.5%",false),
            new TrimOffsetItem("- 1.0%",false),
            new TrimOffsetItem("- 1.5%",false),
            new TrimOffsetItem("- 2.0%",false),
            new TrimOffsetItem("- 2.5%",false),
            new TrimOffsetItem("- 3.0%",false),
            new TrimOffsetItem("- 3.5%",false),
            new TrimOffsetItem("- 4.0%",false),
            new TrimOffsetItem("- 4.5%",false),
            new TrimOffsetItem("- 5.0%",false),
            new TrimOffsetItem("- 5.5%",false),
            new TrimOffsetItem("- 6.0%",false),
            new TrimOffsetItem("- 6.5%",false),
            new TrimOffsetItem("- 7.0%",false),
            new TrimOffsetItem("- 7.5%",false),
            new TrimOffsetItem("- 8.0%",false),
            new TrimOffsetItem("- 8.5%",false),
            new TrimOffsetItem("- 9.0%",false),
            new TrimOffsetItem("- 9.5%",false),
            new TrimOffsetItem("- 10%" ,false),
        };

        /// <summary>
        /// Enum values in the same order as TrimOffsetStrings. Both lists have 41 entries, so an
        /// index found in one picks the matching entry of the other. The bare name TrimOffset means
        /// Quaneno.Core.TrimOffset here through the using alias.
        /// </summary>
        private static readonly List<TrimOffset> TrimOffsetEnumList = new List<TrimOffset>
        {
            TrimOffset.P10,
            TrimOffset.P9P5,
            TrimOffset.P9P0,
            TrimOffset.P8P5,
            TrimOffset.P8P0,
            TrimOffset.P7P5,
            TrimOffset.P7P0,
            TrimOffset.P6P5,
            TrimOffset.P6P0,
            TrimOffset.P5P5,
            TrimOffset.P5P0,
            TrimOffset.P4P5,
            TrimOffset.P4P0,
            TrimOffset.P3P5,
            TrimOffset.P3P0,
            TrimOffset.P2P5,
            TrimOffset.P2P0,
            TrimOffset.P1P5,
            TrimOffset.P1P0,
            TrimOffset.P0P5,
            TrimOffset.P0P0,
            TrimOffset.N0P5,
            TrimOffset.N1P0,
            TrimOffset.N1P5,
            TrimOffset.N2P0,
            TrimOffset.N2P5,
            TrimOffset.N3P0,
            TrimOffset.N3P5,
            TrimOffset.N4P0,
            TrimOffset.N4P5,
            TrimOffset.N5P0,
            TrimOffset.N5P5,
            TrimOffset.N6P0,
            TrimOffset.N6P5,
            TrimOffset.N7P0,
            TrimOffset.N7P5,
            TrimOffset.N8P0,
            TrimOffset.N8P5,
            TrimOffset.N9P0,
            TrimOffset.N9P5,
            TrimOffset.N10
        };

        /// <summary>
        /// Translates a position in an LvrConfig enable table into a voltage. It has 11 entries,
        /// the same as the flag count of every table below. GetLowestSupportedVoltage returns the
        /// entry at the first true flag: a table starting false, false, true gives index 2, which
        /// is Lvr3P0V. The last two entries are Lvr1P4V and then Lvr1P5V.
        /// </summary>
        private static readonly LvrVoltage[] LvrVoltageMapping = {LvrVoltage.LvrXP2V, LvrVoltage.LvrXP4V,
            LvrVoltage.Lvr3P0V, LvrVoltage.Lvr2P8V, LvrVoltage.Lvr2P4V ,LvrVoltage.Lvr2P2V,
            LvrVoltage.Lvr2P0V ,LvrVoltage.Lvr1P8V, LvrVoltage.Lvr1P6V
            ,LvrVoltage.Lvr1P4V, LvrVoltage.Lvr1P5V
        };

        /// <summary>
        /// LVR limits for an external high-frequency crystal, keyed by IrcFreq and used by Ny8A051
        /// and Ny8A052 through LvrHighExtTableMapping. Each key holds two LvrConfig: a default
        /// voltage plus 11 flags aligned with LvrVoltageMapping. Element 0 serves the Div2
        /// instruction clock and element 1 serves Div1. For Mhz24P576 both elements are the same:
        /// Lvr3P0V, with flags true from index 2 on.
        /// </summary>
        private static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTable = new Dictionary<IrcFreq, LvrConfig[]>()
            {
                {
                    IrcFreq.Mhz24P576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr3P0V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr3P0V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz32P768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr3P0V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true

                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz65P536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P2V, new[]
                            {
                                false, false, false, false, true, true, true, true, true, true, true

                            } ,true),
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz73P728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P0V, new[]
                            {
                                false, false, false, false, false, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz90P112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P8V, new[]
                            {
                                false, false, false, false, false, false, false, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            } ,true),
                    }
                },
                {
                    IrcFreq.Mhz131P072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P4V, new[]
                            {
                                false, false, false, false, false, false, false, false, false, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P2V, new[]
                            {
                                false, false, false, false, true, true, true, true, true, true, true
                            }, true),
                    }
                },
            };

        /// <summary>
        /// Limits for the internal high oscillator. Only Mhz32P768, Mhz90P112 and Mhz131P072 have
        /// rows, so ChangeLvrVoltageStatus handles any other HighIrcFreq with its all-enabled
        /// fallback and Lvr3P0V. Serves Ny8A051 and Ny8A052. Example: at Mhz131P072 with Div2,
        /// element 0 first allows index 9, and LvrVoltageMapping[9] is Lvr1P4V, the same as its
        /// default.
        /// </summary>
        private static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable = new Dictionary<IrcFreq, LvrConfig[]>()
            {
                {
                    IrcFreq.Mhz32P768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr3P0V, new[]
                            {
                                false, true, true, true, true, true, true, true, true, true, true

                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz90P112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P8V, new[]
                            {
                                false, false, false, false, false, false, false, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            } ,true),
                    }
                },
                {
                    IrcFreq.Mhz131P072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P4V, new[]
                            {
                                false, false, false, false, false, false, false, false, false, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P2V, new[]
                            {
                                false, false, false, false, true, true, true, true, true, true, true
                            }, true),
                    }
                },
            };

        /// <summary>
        /// External-crystal limits for Ny8A056, Ny8A056B and Ny8A058ARadio. Several rows differ
        /// from LvrHighExtTable. For example, Mhz131P072 with Div2 defaults to Lvr1P4V, but its
        /// flags start at index 8, which is Lvr1P6V.
        /// </summary>
        private static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTable56A = new Dictionary<IrcFreq, LvrConfig[]>()
            {
                {
                    IrcFreq.Mhz24P576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P8V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr3P0V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz32P768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr3P0V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true

                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz65P536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P8V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz73P728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P2V, new[]
                            {
                                false, false, false, false, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P8V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz90P112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P8V, new[]
                            {
                                false, false, false, false, false, false, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            } ,true),
                    }
                },
                {
                    IrcFreq.Mhz131P072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P4V, new[]
                            {
                                false, false, false, false, false, false, false, false, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
            };

        /// <summary>
        /// Internal-oscillator limits for Ny8A056 only. Its Mhz90P112 and Mhz131P072 flags start
        /// one position earlier than LvrIrcTable's, at index 6 and index 8, and the Div1 element at
        /// Mhz131P072 defaults to Lvr2P4V instead of Lvr2P2V.
        /// </summary>
        private static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable56A = new Dictionary<IrcFreq, LvrConfig[]>()
            {
                {
                    IrcFreq.Mhz32P768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr3P0V, new[]
                            {
                                false, true, true, true, true, true, true, true, true, true, true

                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz90P112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P8V, new[]
                            {
                                false, false, false, false, false, false, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            } ,true),
                    }
                },
                {
                    IrcFreq.Mhz131P072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P4V, new[]
                            {
                                false, false, false, false, false, false, false, false, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
            };

        /// <summary>
        /// External-crystal limits for Ny8A051B and Ny8A053B. Every row holds the same values as
        /// LvrHighExtTable56A, but it is a separate object, so editing it affects only these two
        /// ids.
        /// </summary>
        private static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTable53B = new Dictionary<IrcFreq, LvrConfig[]>()
            {
                {
                    IrcFreq.Mhz24P576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P8V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr3P0V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz32P768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr3P0V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true

                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz65P536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P8V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz73P728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P2V, new[]
                            {
                                false, false, false, false, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P8V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz90P112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P8V, new[]
                            {
                                false, false, false, false, false, false, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            } ,true),
                    }
                },
                {
                    IrcFreq.Mhz131P072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P4V, new[]
                            {
                                false, false, false, false, false, false, false, false, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
            };

        /// <summary>
        /// Internal-oscillator limits for Ny8A053B only; Ny8A051B uses LvrIrcTable51B instead. Its
        /// values match LvrIrcTable56A row for row.
        /// </summary>
        private static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable53B = new Dictionary<IrcFreq, LvrConfig[]>()
            {
                {
                    IrcFreq.Mhz32P768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr3P0V, new[]
                            {
                                false, true, true, true, true, true, true, true, true, true, true

                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz90P112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P8V, new[]
                            {
                                false, false, false, false, false, false, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            } ,true),
                    }
                },
                {
                    IrcFreq.Mhz131P072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P4V, new[]
                            {
                                false, false, false, false, false, false, false, false, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
            };

        /// <summary>
        /// Internal-oscillator limits for Ny8A051B. Mhz90P112 with Div2 defaults to Lvr1P6V, with
        /// its first allowed flag at index 7. The Mhz131P072 row has the same values as
        /// LvrIrcTable.
        /// </summary>
        private static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable51B = new Dictionary<IrcFreq, LvrConfig[]>()
            {
                {
                    IrcFreq.Mhz32P768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr3P0V, new[]
                            {
                                false, true, true, true, true, true, true, true, true, true, true

                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz90P112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P6V, new[]
                            {
                                false, false, false, false, false, false, false, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            } ,true),
                    }
                },
                {
                    IrcFreq.Mhz131P072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P4V, new[]
                            {
                                false, false, false, false, false, false, false, false, false, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P2V, new[]
                            {
                                false, false, false, false, true, true, true, true, true, true, true
                            }, true),
                    }
                },
            };

        /// <summary>
        /// External-crystal limits for Ny8A053C. It is the only external table whose Mhz131P072
        /// Div2 default is Lvr1P5V. Its flags there are true at indices 9 and 10, so Lvr1P4V and
        /// Lvr1P5V are both allowed.
        /// </summary>
        private static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTable53C = new Dictionary<IrcFreq, LvrConfig[]>()
            {
                {
                    IrcFreq.Mhz24P576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P8V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P8V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true

                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz32P768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P2V, new[]
                            {
                                false, false, false, false, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr3P0V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true

                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz65P536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P8V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz73P728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P2V, new[]
                            {
                                false, false, false, false, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P8V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz90P112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P4V, new[]
                            {
                                false, false, false, false, false, false, false, false, true, true, true

                            } ,true),
                        new LvrConfig(LvrVoltage.Lvr2P2V, new[]
                            {
                                false, false, false, false, true, true, true, true, true, true, true
                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz131P072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P5V, new[]
                            {
                                false, false, false, false, false, false, false, false, false, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P0V, new[]
                            {
                                false, false, false, false, false, true, true, true, true, true, true
                            }, true),
                    }
                },
            };

        /// <summary>
        /// Internal-oscillator limits, used for Ny8A053C in LvrIrcTableMapping. At Mhz131P072 with
        /// Div2 only the last flag is true, so GetLowestSupportedVoltage yields
        /// LvrVoltageMapping[10], which is Lvr1P5V and equal to the default.
        /// </summary>
        private static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable51C = new Dictionary<IrcFreq, LvrConfig[]>()
            {
                {
                    IrcFreq.Mhz32P768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P2V, new[]
                            {
                                false, false, false, false, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr3P0V, new[]
                            {
                                false, true, true, true, true, true, true, true, true, true, true

                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz90P112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P4V, new[]
                            {
                                false, false, false, false, false, false, false, false, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P2V, new[]
                            {
                                false, false, false, false, true, true, true, true, true, true, true
                            } ,true),
                    }
                },
                {
                    IrcFreq.Mhz131P072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P5V, new[]
                            {
                                false, false, false, false, false, false, false, false, false, false, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P0V, new[]
                            {
                                false, false, false, false, false, true, true, true, true, true, true
                            }, true),
                    }
                },
            };

        /// <summary>
        /// External-crystal limits shared by Ny8A062, Ny8A067 and Ny8A063. At Mhz24P576 both
        /// elements are Lvr2P8V with the same flags, so the instruction-clock divider does not
        /// change the result for that frequency.
        /// </summary>
        private static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTable53D = new Dictionary<IrcFreq, LvrConfig[]>()
            {
                {
                    IrcFreq.Mhz24P576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P8V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P8V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz32P768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr3P0V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true

                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz65P536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P2V, new[]
                            {
                                false, false, false, false, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P8V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz73P728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P0V, new[]
                            {
                                false, false, false, false, false, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P8V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz90P112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P6V, new[]
                            {
                                false, false, false, false, false, false, false, true, true, true, true
                            } ,true),
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz131P072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P4V, new[]
                            {
                                false, false, false, false, false, false, false, false, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P2V, new[]
                            {
                                false, false, false, false, true, true, true, true, true, true, true
                            }, true),
                    }
                },
            };

        /// <summary>
        /// Internal-oscillator limits for Ny8A062, Ny8A067 and Ny8A063. Mhz90P112 with Div2
        /// defaults to Lvr1P6V with flags from index 7, and Mhz131P072 with Div2 defaults to
        /// Lvr1P4V with flags from index 8.
        /// </summary>
        private static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable53D = new Dictionary<IrcFreq, LvrConfig[]>()
            {
                {
                    IrcFreq.Mhz32P768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr3P0V, new[]
                            {
                                false, true, true, true, true, true, true, true, true, true, true

                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz90P112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P6V, new[]
                            {
                                false, false, false, false, false, false, false, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            } ,true),
                    }
                },
                {
                    IrcFreq.Mhz131P072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P4V, new[]
                            {
                                false, false, false, false, false, false, false, false, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P2V, new[]
                            {
                                false, false, false, false, true, true, true, true, true, true, true
                            }, true),
                    }
                },
            };

        /// <summary>
        /// Internal-oscillator limits shared by the most ids: Ny8A056B, Ny8A0513B, Ny8A0513C,
        /// Ny8A0521B and Ny8A058ARadio. Mhz131P072 with Div2 defaults to Lvr1P6V and allows
        /// everything from index 7 on.
        /// </summary>
        private static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable51D = new Dictionary<IrcFreq, LvrConfig[]>()
            {
                {
                    IrcFreq.Mhz32P768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr3P0V, new[]
                            {
                                false, true, true, true, true, true, true, true, true, true, true

                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz90P112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P8V, new[]
                            {
                                false, false, false, false, false, false, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            } ,true),
                    }
                },
                {
                    IrcFreq.Mhz131P072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P6V, new[]
                            {
                                false, false, false, false, false, false, false, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P2V, new[]
                            {
                                false, false, false, false, true, true, true, true, true, true, true
                            }, true),
                    }
                },
            };

        /// <summary>
        /// External-crystal limits for Ny8A054C and Ny8A054. Its six frequency keys match those of
        /// the other external tables, so ExternalOscillatorClockConvert's results always find a row
        /// here.
        /// </summary>
        private static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTable54A = new Dictionary<IrcFreq, LvrConfig[]>()
            {
                {
                    IrcFreq.Mhz24P576, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P8V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr3P0V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz32P768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr3P0V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true

                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz65P536, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P2V, new[]
                            {
                                false, false, false, false, true, true, true, true, true, true, true

                            } ,true),
                        new LvrConfig(LvrVoltage.Lvr2P8V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz73P728, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P0V, new[]
                            {
                                false, false, false, false, false, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P8V, new[]
                            {
                                false, false, true, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz90P112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P8V, new[]
                            {
                                false, false, false, false, false, false, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            } ,true),
                    }
                },
                {
                    IrcFreq.Mhz131P072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P4V, new[]
                            {
                                false, false, false, false, false, false, false, false, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P2V, new[]
                            {
                                false, false, false, false, true, true, true, true, true, true, true
                            }, true),
                    }
                },
            };

        /// <summary>
        /// Internal-oscillator limits for Ny8A054C and Ny8A054. Like the other internal tables, it
        /// has three frequency keys with two configs each.
        /// </summary>
        private static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable54A = new Dictionary<IrcFreq, LvrConfig[]>()
            {
                {
                    IrcFreq.Mhz32P768, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr3P0V, new[]
                            {
                                false, true, true, true, true, true, true, true, true, true, true
                            }, true),
                    }
                },
                {
                    IrcFreq.Mhz90P112, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P8V, new[]
                            {
                                false, false, false, false, false, false, true, true, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P4V, new[]
                            {
                                false, false, false, true, true, true, true, true, true, true, true
                            } ,true),
                    }
                },
                {
                    IrcFreq.Mhz131P072, new LvrConfig[]
                    {
                        new LvrConfig(LvrVoltage.Lvr1P4V, new[]
                            {
                                false, false, false, false, false, false, false, false, true, true, true
                            }, true),
                        new LvrConfig(LvrVoltage.Lvr2P2V, new[]
                            {
                                false, false, false, false, true, true, true, true, true, true, true
                            }, true),
                    }
                },
            };

        /// <summary>
        /// Selects the external-crystal table per mask id. Ny8A0513B, Ny8A0513C and Ny8A0521B are
        /// not listed, so with an external crystal on those ids ChangeLvrVoltageStatus returns
        /// without touching LvrVm, and GetLvrConfig returns a NotSupport config. Several ids share
        /// one table object, so changing a table changes it for all of them.
        /// </summary>
        private static readonly Dictionary<MaskRomId, Dictionary<IrcFreq, LvrConfig[]>> LvrHighExtTableMapping = new Dictionary<MaskRomId, Dictionary<IrcFreq, LvrConfig[]>>
        {
            {MaskRomId.Ny8A051, LvrHighExtTable},
            {MaskRomId.Ny8A052, LvrHighExtTable},
            {MaskRomId.Ny8A054C, LvrHighExtTable54A},
            {MaskRomId.Ny8A056, LvrHighExtTable56A},
            {MaskRomId.Ny8A051B, LvrHighExtTable53B},
            {MaskRomId.Ny8A053B, LvrHighExtTable53B},
            {MaskRomId.Ny8A053C, LvrHighExtTable53C},
            {MaskRomId.Ny8A056B, LvrHighExtTable56A},
            {MaskRomId.Ny8A062, LvrHighExtTable53D},
            {MaskRomId.Ny8A054, LvrHighExtTable54A},
            {MaskRomId.Ny8A058ARadio, LvrHighExtTable56A},
            {MaskRomId.Ny8A067, LvrHighExtTable53D },
            {MaskRomId.Ny8A063, LvrHighExtTable53D },
        };

        /// <summary>
        /// Selects the internal-oscillator table per mask id. It lists 16 ids against 13 in
        /// LvrHighExtTableMapping; the extra three are Ny8A0513B, Ny8A0513C and Ny8A0521B. An id
        /// missing from the map that is consulted leaves the LVR controls unchanged in
        /// ChangeLvrVoltageStatus.
        /// </summary>
        private static readonly Dictionary<MaskRomId, Dictionary<IrcFreq, LvrConfig[]>> LvrIrcTableMapping = new Dictionary<MaskRomId, Dictionary<IrcFreq, LvrConfig[]>>
        {
            {MaskRomId.Ny8A051, LvrIrcTable},
            {MaskRomId.Ny8A052, LvrIrcTable},
            {MaskRomId.Ny8A054C, LvrIrcTable54A},
            {MaskRomId.Ny8A056, LvrIrcTable56A},
            {MaskRomId.Ny8A051B, LvrIrcTable51B},
            {MaskRomId.Ny8A053B, LvrIrcTable53B},
            {MaskRomId.Ny8A053C, LvrIrcTable51C},
            {MaskRomId.Ny8A056B, LvrIrcTable51D},
            {MaskRomId.Ny8A062, LvrIrcTable53D},
            {MaskRomId.Ny8A054, LvrIrcTable54A},
            {MaskRomId.Ny8A0513B, LvrIrcTable51D },
            {MaskRomId.Ny8A0513C, LvrIrcTable51D },
            {MaskRomId.Ny8A0521B, LvrIrcTable51D },
            {MaskRomId.Ny8A058ARadio, LvrIrcTable51D },
            {MaskRomId.Ny8A067, LvrIrcTable53D },
            {MaskRomId.Ny8A063, LvrIrcTable53D },
        };

        // mapping to the single control
        private static readonly Dictionary<string, string> PwmOutputPinMapping = new Dictionary<string, string>()
        {
            { Pwm1IoPin1, Pwm1IoPin2 },
            { Pwm1IoPin2, Pwm1IoPin1 },
            { Pwm2IoPin1, Pwm2IoPin2 },
            { Pwm2IoPin2, Pwm2IoPin1 },
            { Pwm3IoPin2, Pwm3IoPin1 },
            { Pwm3IoPin1, Pwm3IoPin2 },
            { Pwm4IoPin2, Pwm4IoPin1 },
            { Pwm4IoPin1, Pwm4IoPin2 }
        };

        /// <summary>
        /// Maps a PWM channel number to its first candidate pin, for channels 1 to 4. Channel 5 has
        /// no entry, so reading key 5 through the indexer would throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<int, string> PwmOutputDefaultPinMappint = new Dictionary<int, string>()
        {
            { 1, Pwm1IoPin1 },
            { 2, Pwm2IoPin1 },
            { 3, Pwm3IoPin1 },
            { 4, Pwm4IoPin1 }
        };
        #endregion
        #region Field
        /// <summary>
        /// The constructor argument cast with as, so it is null when the argument is not an
        /// NY8MaskRom. Every later read of _maskRom.Id or _maskRom.Pins would then throw
        /// NullReferenceException, so callers must pass an NY8MaskRom.
        /// </summary>
        private readonly NY8MaskRom _maskRom;

        /// <summary>
        /// Backing stores for the grid column visibilities. CreateIoModelGroup collapses the seven
        /// pin-function columns first and then shows each one again as soon as any row supports
        /// that function.
        /// </summary>
        private Visibility _resetColumnVisibility;
        private Visibility _irTxColumnVisibility;
        private Visibility _instClockColumnVisibility;
        private Visibility _analogColumnVisibility;
        private Visibility _pwmColumnVisibility;
        private Visibility _buzzerColumnVisibility;
        private Visibility _sinkColumnVisibility;
        private Visibility _timer0BorderVisibility;
        private Visibility _timer0SourceVisibility;
        private Visibility _pwmOptionColumnVisibility;

        /// <summary>
        /// Rows whose pins support ControlOutput, collected by CreateIoModelGroup.
        /// SetInstClockVisibility uses this list to show or hide the instruction-clock cell on only
        /// those rows without scanning the whole grid.
        /// </summary>
        private readonly List<IoModel> _supportInstClockIos = new List<IoModel>();

        /// <summary>
        /// One row per NY8 pin that has at least one special function, in the order of
        /// _maskRom.Pins; pins with no such function get no row. SaveIoModelGroup's row cursor and
        /// the fixed Pb1Index both rely on this order.
        /// </summary>
        private readonly ObservableCollection<IoModel> _ioModelGroup;
        #endregion

        #region UIField
        /// <summary>
        /// Sub-view-models created by field initializers. In C# these run before the base
        /// constructor, so LvrVm already exists whenever the IsEngineerMode override is called
        /// during construction.
        /// </summary>
        private readonly OscFrequencyViewModel _oscFrequencyVm = new OscFrequencyViewModel();
        private readonly LvrViewModel _lvrVm = new LvrViewModel();
        private readonly VddViewModel _vddVm = new VddViewModel();
        private readonly WatchDogViewModel _watchDogVm = new WatchDogViewModel();
        private readonly NoiseFilterViewModel _noiseFilterVm = new NoiseFilterViewModel();
        private readonly StartupTimeViewModel _startupTimeVm = new StartupTimeViewModel();
        /// <summary>
        /// Two Timer0 source view-models. GetInternalTimerSourceText fills Timer0SourceVm for ids
        /// at or above Ny8A056 and Timer0SourceStandAloneVm for the lower ids. Only
        /// ChangeToNy8A051A53ALayout makes the standalone one visible.
        /// </summary>
        private readonly Timer0SourceViewModel _timer0SourceVm = new Timer0SourceViewModel();
        private readonly Timer0SourceViewModel _timer0SourceStandAloneVm = new Timer0SourceViewModel();
        /// <summary>
        /// IrCurrentVm.IrCurrent feeds IrCurrentChanged and the PB.1 sink guards in OnCellChanged.
        /// Every layout enables it except ChangeToNy8A051B53BLayout, which enables it only for
        /// Ny8A053B.
        /// </summary>
        private readonly IrCurrentViewModel _irCurrentVm = new IrCurrentViewModel();
        private readonly PullHighResistorViewModel _paPullHighVm = new PullHighResistorViewModel();
        private readonly PullHighResistorViewModel _pbPullHighVm = new PullHighResistorViewModel();
        private readonly ExCkiSyncModeViewModel _exCkiSyncModeVm = new ExCkiSyncModeViewModel();
        /// <summary>
        /// PowerOnClockVm and StartupClockVm share a type, and the layouts show one or the other
        /// depending on the id. SaveForNy8A051C53C writes StartupClockVm's value into the same
        /// PowerOnClock field of the mask.
        /// </summary>
        private readonly PowerOnClockViewModel _powerOnClockVm = new PowerOnClockViewModel();
        private readonly PowerOnClockViewModel _startupClockVm = new PowerOnClockViewModel();
        /// <summary>
        /// ReadIoSourceVm and ReadOutputDataVm share a type. ChangeToNy8A056ALayout shows the first
        /// and ChangeToNy8A051B53BLayout the second, and SaveForNy8A051C53C stores the second into
        /// ReadIoSource.
        /// </summary>
        private readonly ReadIoSourceViewModel _readIoSourceVm = new ReadIoSourceViewModel();
        private readonly ReadIoSourceViewModel _readOutputDataVm = new ReadIoSourceViewModel();
        private readonly Timer16BitModeViewModel _timer16BitModeVm = new Timer16BitModeViewModel();
        /// <summary>
        /// Xtl32SpeedUpVm and BackupDisableVm share a type, and SetXtlSpeedUpStatus enables both
        /// only while LowOsc is ExternalLxt. SaveForNy8A051C53C stores BackupDisableVm's value into
        /// Xtl32KSpeedUp.
        /// </summary>
        private readonly Xtl32SpeedUpViewModel _xtl32SpeedUpVm = new Xtl32SpeedUpViewModel();
        private readonly Xtl32SpeedUpViewModel _backupDisableVm = new Xtl32SpeedUpViewModel();
        /// <summary>
        /// TriggerLevelVm and TriggerLevel51CVm act as alternates. ChangeToNy8A051B53BLayout shows
        /// the first for Ny8A053B and the second for the other ids it handles. PbTriggerLevelVm
        /// appears only for Ny8A054C, in ChangeToNy8A056ALayout.
        /// </summary>
        private readonly InputVoltageLevelOptionViewModel _triggerLevelVm = new InputVoltageLevelOptionViewModel();
        private readonly InputVoltageLevelOptionViewModel _triggerLevel51CVm = new InputVoltageLevelOptionViewModel();
        private readonly InputVoltageLevelOptionViewModel _pbTriggerLevelVm = new InputVoltageLevelOptionViewModel();
        /// <summary>
        /// Ok reads its BuzzerAtPb2 and PwmAtPb2 and warns when both are enabled. It is made
        /// visible only for Ny8A053B in ChangeToNy8A051B53BLayout.
        /// </summary>
        private readonly PwmBuzzerLocationOptionViewModel _pwmBuzzerLocationVm = new PwmBuzzerLocationOptionViewModel();
        /// <summary>
        /// Per-channel PWM pin choice: Item1 selects the first candidate pin and Item2 the second.
        /// CreateIoModelGroup seeds each one from the first pin's PwmOutput, and SaveIoModelGroup
        /// applies it to both pins only for Ny8A054C.
        /// </summary>
        private readonly PwmIoOptionViewModel _pwm1IoVm = new PwmIoOptionViewModel();
        private readonly PwmIoOptionViewModel _pwm2IoVm = new PwmIoOptionViewModel();
        private readonly PwmIoOptionViewModel _pwm3IoVm = new PwmIoOptionViewModel();
        private readonly PwmIoOptionViewModel _pwm4IoVm = new PwmIoOptionViewModel();
        private readonly PwmIoOptionViewModel _pwm5IoVm = new PwmIoOptionViewModel();
        private readonly BrownOutResetViewModel _brownOutResetVm = new BrownOutResetViewModel();
        private readonly NegativeEFTSensitivityViewModel _negativeEFTSensitivityVm = new NegativeEFTSensitivityViewModel();

        /// <summary>
        /// Forwards the flag to LvrVm after the base stores it, so the LVR control follows the
        /// window mode. The constructor sets it from its isEngineerMode argument.
        /// </summary>
        public override bool IsEngineerMode
        {
            get => base.IsEngineerMode;
            set
            {
                base.IsEngineerMode = value;
                LvrVm.IsEngineerMode = value;
            }
        }
        /// <summary>
        /// Read-only accessors for data binding. The instances behind them never change, so these
        /// properties raise no change notifications.
        /// </summary>
        public OscFrequencyViewModel OscFrequencyVm => _oscFrequencyVm;
        public LvrViewModel LvrVm => _lvrVm;
        public VddViewModel VddVm => _vddVm;
        public WatchDogViewModel WatchDogVm => _watchDogVm;
        public NoiseFilterViewModel NoiseFilterVm => _noiseFilterVm;
        public StartupTimeViewModel StartupTimeVm => _startupTimeVm;
        public Timer0SourceViewModel Timer0SourceVm => _timer0SourceVm;
        public Timer0SourceViewModel Timer0SourceStandAloneVm => _timer0SourceStandAloneVm;
        public IrCurrentViewModel IrCurrentVm => _irCurrentVm;
        public PullHighResistorViewModel PaPullHighVm => _paPullHighVm;
        public PullHighResistorViewModel PbPullHighVm => _pbPullHighVm;
        public ExCkiSyncModeViewModel ExCkiSyncModeVm => _exCkiSyncModeVm;
        public PowerOnClockViewModel PowerOnClockVm => _powerOnClockVm;
        public PowerOnClockViewModel StartupClockVm => _startupClockVm;
        public ReadIoSourceViewModel ReadIoSourceVm => _readIoSourceVm;
        public ReadIoSourceViewModel ReadOutputDataVm => _readOutputDataVm;
        public Timer16BitModeViewModel Timer16BitModeVm => _timer16BitModeVm;
        public Xtl32SpeedUpViewModel Xtl32SpeedUpVm => _xtl32SpeedUpVm;
        public Xtl32SpeedUpViewModel BackupDisableVm => _backupDisableVm;
        public InputVoltageLevelOptionViewModel TriggerLevelVm => _triggerLevelVm;
        public InputVoltageLevelOptionViewModel TriggerLevel51CVm => _triggerLevel51CVm;
        public InputVoltageLevelOptionViewModel PbTriggerLevelVm => _pbTriggerLevelVm;
        public PwmBuzzerLocationOptionViewModel PwmBuzzerLocationVm => _pwmBuzzerLocationVm;
        public PwmIoOptionViewModel Pwm1IoVm => _pwm1IoVm;
        public PwmIoOptionViewModel Pwm2IoVm => _pwm2IoVm;
        public PwmIoOptionViewModel Pwm3IoVm => _pwm3IoVm;
        public PwmIoOptionViewModel Pwm4IoVm => _pwm4IoVm;
        public PwmIoOptionViewModel Pwm5IoVm => _pwm5IoVm;
        public BrownOutResetViewModel BrownOutResetVm => _brownOutResetVm;
        public NegativeEFTSensitivityViewModel NegativeEFTSensitivityVm => _negativeEFTSensitivityVm;

        /// <summary>
        /// Each visibility setter returns early when the value is unchanged, so repeated layout
        /// passes raise no extra notifications. The string passed to RaisePropertyChanged must
        /// equal the property name, or the bound columns will not refresh.
        /// </summary>
        public Visibility ResetColumnVisibility
        {
            get { return _resetColumnVisibility; }
            set
            {
                if (_resetColumnVisibility == value)
                    return;
                _resetColumnVisibility = value;
                RaisePropertyChanged("ResetColumnVisibility");
            }
        }
        public Visibility IrTxColumnVisibility
        {
            get { return _irTxColumnVisibility; }
            set
            {
                if (_irTxColumnVisibility == value) return;
                _irTxColumnVisibility = value;
                RaisePropertyChanged("IrTxColumnVisibility");
            }
        }
        public Visibility InstClockColumnVisibility
        {
            get { return _instClockColumnVisibility; }
            set
            {
                if (_instClockColumnVisibility == value) return;
                _instClockColumnVisibility = value;
                RaisePropertyChanged("InstClockColumnVisibility");
            }
        }
        public Visibility AnalogColumnVisibility
        {
            get { return _analogColumnVisibility; }
            set
            {
                if (_analogColumnVisibility == value) return;
                _analogColumnVisibility = value;
                RaisePropertyChanged("AnalogColumnVisibility");
            }
        }

        public Visibility PwmColumnVisibility
        {
            get { return _pwmColumnVisibility; }
            set
            {
                if (_pwmColumnVisibility == value) return;
                _pwmColumnVisibility = value;
                RaisePropertyChanged("PwmColumnVisibility");
            }
        }

        public Visibility BuzzerColumnVisibility
        {
            get { return _buzzerColumnVisibility; }
            set
            {
                if (_buzzerColumnVisibility == value) return;
                _buzzerColumnVisibility = value;
                RaisePropertyChanged("BuzzerColumnVisibility");
            }
        }

        public Visibility SinkColumnVisibility
        {
            get { return _sinkColumnVisibility; }
            set
            {
                if (_sinkColumnVisibility == value) return;
                _sinkColumnVisibility = value;
                RaisePropertyChanged("SinkColumnVisibility");
            }
        }

        /// <summary>
        /// Set to Visible by ChangeToNy8A056ALayout and ChangeToNy8A051B53BLayout.
        /// ChangeToNy8A051A53ALayout collapses it and shows the standalone Timer0 control instead.
        /// </summary>
        public Visibility Timer0BorderVisibility
        {
            get { return _timer0BorderVisibility; }
            set
            {
                if (_timer0BorderVisibility == value) return;
                _timer0BorderVisibility = value;
                RaisePropertyChanged("Timer0BorderVisibility");
            }
        }

        /// <summary>
        /// Only ChangeToNy8A051A53ALayout sets this property, and it sets it to Visible.
        /// </summary>
        public Visibility Timer0SourceVisibility
        {
            get { return _timer0SourceVisibility; }
            set
            {
                if (_timer0SourceVisibility == value) return;
                _timer0SourceVisibility = value;
                RaisePropertyChanged("Timer0SourceVisibility");
            }
        }

        /// <summary>
        /// Visible only for Ny8A054C, through ChangeToNy8A056ALayout; the other two layouts
        /// collapse it. This matches SaveIoModelGroup, which applies the per-channel PWM pin choice
        /// only for Ny8A054C.
        /// </summary>
        public Visibility PwmOptionColumnVisibility
        {
            get { return _pwmOptionColumnVisibility; }
            set
            {
                if (_pwmOptionColumnVisibility == value) return;
                _pwmOptionColumnVisibility = value;
                RaisePropertyChanged("PwmOptionColumnVisibility");
            }
        }

        /// <summary>
        /// Bound to the pin grid. The collection instance is fixed, and rows are added to it only
        /// in CreateIoModelGroup.
        /// </summary>
        public ObservableCollection<IoModel> IoModelGroup => _ioModelGroup;
        #endregion

        #region Constructor       
        /// <summary>
        /// Wires the oscillator callbacks, applies the engineer-mode flag and then calls
        /// Initialize(config). The order matters because both callbacks read _maskRom and
        /// OscFrequencyVm, so they must be attached before anything changes the oscillator
        /// settings.
        /// </summary>
        public HwOptionNy8ViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false)
            : base(maskRom, config)
        {
            // Assigned first so that _maskRom.Id is available to every member that runs after this
            // line, including the callbacks.
            _maskRom = maskRom as NY8MaskRom;
            _ioModelGroup = new ObservableCollection<IoModel>();
            // Attached before IsEngineerMode and Initialize, so any oscillator change from here on
            // recomputes the LVR limits (high oscillator) or the timer-source texts (low
            // oscillator).
            OscFrequencyVm.OscFrequencyChangeAction = ChangeLvrVoltageStatus;
            OscFrequencyVm.LowOscChangeAction = GetInternalTimerSourceText;
            // Goes through the override, which also sets LvrVm.IsEngineerMode.
            IsEngineerMode = isEngineerMode;
            Initialize(config);
        }


        /// <summary>
        /// Layout with IR current and noise filter editable and Timer0 shown through the standalone
        /// control. The pull-high resistors, sync mode, both clock choices, both read-source
        /// controls, 16-bit timer mode, speed-up, backup disable, all trigger levels, PWM/buzzer
        /// location and the PWM option column are collapsed. It is the only layout that sets
        /// StartupTimeVm.LowestTimeVisibility and Timer0SourceVisibility.
        /// </summary>
        private void ChangeToNy8A051A53ALayout()
        {
            IrCurrentVm.IsEnable = true;
            NoiseFilterVm.IsEnable = true;
            PaPullHighVm.ControlVisibility = Visibility.Collapsed;
            PbPullHighVm.ControlVisibility = Visibility.Collapsed;
            StartupTimeVm.LowTimeVisibility = Visibility.Collapsed;
            StartupTimeVm.LowestTimeVisibility = Visibility.Collapsed;
            ExCkiSyncModeVm.ControlVisibility = Visibility.Collapsed;
            PowerOnClockVm.ControlVisibility = Visibility.Collapsed;
            StartupClockVm.ControlVisibility = Visibility.Collapsed;
            ReadIoSourceVm.ControlVisibility = Visibility.Collapsed;
            ReadOutputDataVm.ControlVisibility = Visibility.Collapsed;
            Timer16BitModeVm.ControlVisibility = Visibility.Collapsed;
            Xtl32SpeedUpVm.ControlVisibility = Visibility.Collapsed;
            BackupDisableVm.ControlVisibility = Visibility.Collapsed;
            Timer0SourceStandAloneVm.Timer0Visibility = Visibility.Visible;
            Timer0BorderVisibility = Visibility.Collapsed;
            Timer0SourceVisibility = Visibility.Visible;
            TriggerLevelVm.ControlVisibility = Visibility.Collapsed;
            TriggerLevel51CVm.ControlVisibility = Visibility.Collapsed;
            PbTriggerLevelVm.ControlVisibility = Visibility.Collapsed;
            PwmBuzzerLocationVm.ControlVisibility = Visibility.Collapsed;
            PwmOptionColumnVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Layout with the pull-high resistors, low startup time, sync mode, read-IO source, 16-bit
        /// timer mode and Xtl32 speed-up shown, using the bordered Timer0 section. Three choices
        /// depend on the id. Ny8A054C swaps PowerOnClockVm for StartupClockVm and also gets the PB
        /// trigger level and the PWM option column. Ny8A056 alone hides TriggerLevelVm.
        /// </summary>
        private void ChangeToNy8A056ALayout()
        {
            IrCurrentVm.IsEnable = true;
            NoiseFilterVm.IsEnable = true;
            PaPullHighVm.ControlVisibility = Visibility.Visible;
            PbPullHighVm.ControlVisibility = Visibility.Visible;
            StartupTimeVm.LowTimeVisibility = Visibility.Visible;
            ExCkiSyncModeVm.ControlVisibility = Visibility.Visible;
            PowerOnClockVm.ControlVisibility = _maskRom.Id == MaskRomId.Ny8A054C ? Visibility.Collapsed : Visibility.Visible;
            StartupClockVm.ControlVisibility = _maskRom.Id == MaskRomId.Ny8A054C ? Visibility.Visible : Visibility.Collapsed;
            ReadIoSourceVm.ControlVisibility = Visibility.Visible;
            ReadOutputDataVm.ControlVisibility = Visibility.Collapsed;
            Timer16BitModeVm.ControlVisibility = Visibility.Visible;
            Xtl32SpeedUpVm.ControlVisibility = Visibility.Visible;
            BackupDisableVm.ControlVisibility = Visibility.Collapsed;
            Timer0SourceStandAloneVm.Timer0Visibility = Visibility.Collapsed;
            Timer0BorderVisibility = Visibility.Visible;
            // Unlike ChangeToNy8A051B53BLayout, this layout does not reset VIH and VIL, so
            // TriggerLevelVm keeps whatever values it already holds.
            TriggerLevelVm.ControlVisibility = _maskRom.Id == MaskRomId.Ny8A056 ? Visibility.Collapsed : Visibility.Visible;
            TriggerLevel51CVm.ControlVisibility = Visibility.Collapsed;
            PbTriggerLevelVm.ControlVisibility = _maskRom.Id == MaskRomId.Ny8A054C ? Visibility.Visible : Visibility.Collapsed;
            PwmBuzzerLocationVm.ControlVisibility = Visibility.Collapsed;
            PwmOptionColumnVisibility = _maskRom.Id == MaskRomId.Ny8A054C ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Layout that takes the id as an argument. Ny8A053B is the only id checked: it gains IR
        /// current editing, backup disable, the main trigger level and the PWM/buzzer location
        /// control, while any other id gets TriggerLevel51CVm instead. Pull-high, PowerOnClockVm,
        /// ReadIoSourceVm, 16-bit timer and speed-up controls are collapsed, and StartupClockVm and
        /// ReadOutputDataVm are shown instead.
        /// </summary>
        private void ChangeToNy8A051B53BLayout(MaskRomId id)
        {
            NoiseFilterVm.IsEnable = true;
            PaPullHighVm.ControlVisibility = Visibility.Collapsed;
            PbPullHighVm.ControlVisibility = Visibility.Collapsed;
            StartupTimeVm.LowTimeVisibility = Visibility.Visible;
            ExCkiSyncModeVm.ControlVisibility = Visibility.Visible;
            PowerOnClockVm.ControlVisibility = Visibility.Collapsed;
            StartupClockVm.ControlVisibility = Visibility.Visible;
            ReadIoSourceVm.ControlVisibility = Visibility.Collapsed;
            ReadOutputDataVm.ControlVisibility = Visibility.Visible;
            Timer16BitModeVm.ControlVisibility = Visibility.Collapsed;
            Xtl32SpeedUpVm.ControlVisibility = Visibility.Collapsed;
            Timer0SourceStandAloneVm.Timer0Visibility = Visibility.Collapsed;
            Timer0BorderVisibility = Visibility.Visible;
            // Each single-element array test means the same as id == MaskRomId.Ny8A053B. There are
            // five such tests, so adding an id to only one of them changes only that one control.
            IrCurrentVm.IsEnable = new[] { MaskRomId.Ny8A053B }.Any(body => body == id);
            BackupDisableVm.ControlVisibility = new[] { MaskRomId.Ny8A053B }.Any(body => body == id) ? Visibility.Visible : Visibility.Collapsed;
            TriggerLevelVm.ControlVisibility = new[] { MaskRomId.Ny8A053B }.Any(body => body == id) ? Visibility.Visible : Visibility.Collapsed;
            // Both trigger-level view-models are enabled and reset to L04V for VIH and VIL on
            // every call. Applying this layout therefore discards any earlier trigger choices held
            // in these view-models.
            TriggerLevelVm.IsEnable = true;
            TriggerLevelVm.VIH = InputVoltageLevel.L04V;
            TriggerLevelVm.VIL = InputVoltageLevel.L04V;
            TriggerLevel51CVm.ControlVisibility = new[] { MaskRomId.Ny8A053B }.Any(body => body == id) ? Visibility.Collapsed : Visibility.Visible;
            TriggerLevel51CVm.IsEnable = true;
            TriggerLevel51CVm.VIH = InputVoltageLevel.L04V;
            TriggerLevel51CVm.VIL = InputVoltageLevel.L04V;
            PbTriggerLevelVm.ControlVisibility = Visibility.Collapsed;
            PwmBuzzerLocationVm.ControlVisibility = new[] { MaskRomId.Ny8A053B }.Any(body => body == id) ? Visibility.Visible : Visibility.Collapsed;
            PwmBuzzerLocationVm.IsEnable = true;
            PwmOptionColumnVisibility = Visibility.Collapsed;
        }
        #endregion

        #region Event
        /// <summary>
        /// Keeps the PB.1 row consistent with the IR current for Ny8A056, Ny8A054C and Ny8A054;
        /// other ids are left alone. It reaches the row through Pb1Index, not by name, so for these
        /// ids _ioModelGroup needs at least ten rows, or the indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void IrCurrentChanged()
        {
            if (_maskRom.Id == MaskRomId.Ny8A056 || _maskRom.Id == MaskRomId.Ny8A054C || _maskRom.Id == MaskRomId.Ny8A054)
            {
                // With Normal current the sink cell becomes editable again, but the sink type is
                // left as it is, so a Large type forced earlier stays until the user changes it.
                if (IrCurrentVm.IrCurrent == PwmCurrent.Normal)
                {
                    _ioModelGroup[Pb1Index].IsSinkEnable = true;
                }
                else
                {
                    // Any other current first forces Large and then locks the cell.
                    // SaveIoModelGroup then stores LargeSink Enable for PB.1 while the current is
                    // not Normal.
                    _ioModelGroup[Pb1Index].SinkType = SinkType.Large;
                    _ioModelGroup[Pb1Index].IsSinkEnable = false;
                }
            }
        }

        /// <summary>
        /// Translates an external crystal setting into the IrcFreq key used by the external LVR
        /// tables, with one case for each key those tables contain. For example, M12000 gives
        /// Mhz73P728 and selects the Mhz73P728 row.
        /// </summary>
        private IrcFreq ExternalOscillatorClockConvert(OscillatorClockType oscillatorClock)
        {
            switch (oscillatorClock)
            {
                case OscillatorClockType.M6000:
                    return IrcFreq.Mhz24P576;
                case OscillatorClockType.M8000:
                    return IrcFreq.Mhz32P768;
                case OscillatorClockType.M10000:
                    return IrcFreq.Mhz65P536;
                case OscillatorClockType.M12000:
                    return IrcFreq.Mhz73P728;
                case OscillatorClockType.M16000:
                    return IrcFreq.Mhz90P112;
                case OscillatorClockType.M20000:
                    return IrcFreq.Mhz131P072;
                // A setting without a case maps to Mhz32P768. Every LVR table here has that key,
                // so the lookup still finds a row.
                default:
                    return IrcFreq.Mhz32P768;
            }
        }

        /// <summary>
        /// Maps the Bin.Core.Options trim enum onto the Core enum. The Options type is written
        /// fully qualified because the bare name means Quaneno.Core.TrimOffset through the alias.
        /// For example, N35 becomes N3P5 and P100 becomes P10.
        /// </summary>
        private TrimOffset TrimOffsetConvert(Quaneno.Bin.Core.Options.TrimOffset trimOffse)
        {
            switch (trimOffse)
            {
                case Quaneno.Bin.Core.Options.TrimOffset.N100:
                    return TrimOffset.N10;
                case Quaneno.Bin.Core.Options.TrimOffset.N95:
                    return TrimOffset.N9P5;
                case Quaneno.Bin.Core.Options.TrimOffset.N90:
                    return TrimOffset.N9P0;
                case Quaneno.Bin.Core.Options.TrimOffset.N85:
                    return TrimOffset.N8P5;
                case Quaneno.Bin.Core.Options.TrimOffset.N80:
                    return TrimOffset.N8P0;
                case Quaneno.Bin.Core.Options.TrimOffset.N75:
                    return TrimOffset.N7P5;
                case Quaneno.Bin.Core.Options.TrimOffset.N70:
                    return TrimOffset.N7P0;
                case Quaneno.Bin.Core.Options.TrimOffset.N65:
                    return TrimOffset.N6P5;
                case Quaneno.Bin.Core.Options.TrimOffset.N60:
                    return TrimOffset.N6P0;
                case Quaneno.Bin.Core.Options.TrimOffset.N55:
                    return TrimOffset.N5P5;
                case Quaneno.Bin.Core.Options.TrimOffset.N50:
                    return TrimOffset.N5P0;
                case Quaneno.Bin.Core.Options.TrimOffset.N45:
                    return TrimOffset.N4P5;
                case Quaneno.Bin.Core.Options.TrimOffset.N40:
                    return TrimOffset.N4P0;
                case Quaneno.Bin.Core.Options.TrimOffset.N35:
                    return TrimOffset.N3P5;
                case Quaneno.Bin.Core.Options.TrimOffset.N30:
                    return TrimOffset.N3P0;
                case Quaneno.Bin.Core.Options.TrimOffset.N25:
                    return TrimOffset.N2P5;
                case Quaneno.Bin.Core.Options.TrimOffset.N20:
                    return TrimOffset.N2P0;
                case Quaneno.Bin.Core.Options.TrimOffset.N15:
                    return TrimOffset.N1P5;
                case Quaneno.Bin.Core.Options.TrimOffset.N10:
                    return TrimOffset.N1P0;
                case Quaneno.Bin.Core.Options.TrimOffset.N5:
                    return TrimOffset.N0P5;
                case Quaneno.Bin.Core.Options.TrimOffset.P0:
                    return TrimOffset.P0P0;
                case Quaneno.Bin.Core.Options.TrimOffset.P5:
                    return TrimOffset.P0P5;
                case Quaneno.Bin.Core.Options.TrimOffset.P10:
                    return TrimOffset.P1P0;
                case Quaneno.Bin.Core.Options.TrimOffset.P15:
                    return TrimOffset.P1P5;
                case Quaneno.Bin.Core.Options.TrimOffset.P20:
                    return TrimOffset.P2P0;
                case Quaneno.Bin.Core.Options.TrimOffset.P25:
                    return TrimOffset.P2P5;
                case Quaneno.Bin.Core.Options.TrimOffset.P30:
                    return TrimOffset.P3P0;
                case Quaneno.Bin.Core.Options.TrimOffset.P35:
                    return TrimOffset.P3P5;
                case Quaneno.Bin.Core.Options.TrimOffset.P40:
                    return TrimOffset.P4P0;
                case Quaneno.Bin.Core.Options.TrimOffset.P45:
                    return TrimOffset.P4P5;
                case Quaneno.Bin.Core.Options.TrimOffset.P50:
                    return TrimOffset.P5P0;
                case Quaneno.Bin.Core.Options.TrimOffset.P55:
                    return TrimOffset.P5P5;
                case Quaneno.Bin.Core.Options.TrimOffset.P60:
                    return TrimOffset.P6P0;
                case Quaneno.Bin.Core.Options.TrimOffset.P65:
                    return TrimOffset.P6P5;
                case Quaneno.Bin.Core.Options.TrimOffset.P70:
                    return TrimOffset.P7P0;
                case Quaneno.Bin.Core.Options.TrimOffset.P75:
                    return TrimOffset.P7P5;
                case Quaneno.Bin.Core.Options.TrimOffset.P80:
                    return TrimOffset.P8P0;
                case Quaneno.Bin.Core.Options.TrimOffset.P85:
                    return TrimOffset.P8P5;
                case Quaneno.Bin.Core.Options.TrimOffset.P90:
                    return TrimOffset.P9P0;
                case Quaneno.Bin.Core.Options.TrimOffset.P95:
                    return TrimOffset.P9P5;
                case Quaneno.Bin.Core.Options.TrimOffset.P100:
                    return TrimOffset.P10;
                // A value without a case, including an integer cast to the enum that matches no
                // name, becomes P0P0, the zero step.
                default:
                    return TrimOffset.P0P0;
            }
        }

        /// <summary>
        /// Stores the values of the alternate controls used by ChangeToNy8A051B53BLayout into the
        /// same mask fields that the primary controls feed: PowerOnClock, ReadIoSource and
        /// Xtl32KSpeedUp. If both sets are written, whichever write runs last decides the stored
        /// value.
        /// </summary>
        private void SaveForNy8A051C53C()
        {
            _maskRom.PowerOnClock = StartupClockVm.PowerOnClock;
            _maskRom.ReadIoSource = ReadOutputDataVm.ReadIoSource;
            _maskRom.Xtl32KSpeedUp = BackupDisableVm.Xtl32SpeedUp;
        }

        /// <summary>
        /// Builds the pin grid from maskRom.Pins. Each NY8 pin with a special function becomes a
        /// row whose cells appear per supported function, and whose starting IoType, analog flag
        /// and sink type come from the pin's stored options. It also decides which grid columns
        /// appear and seeds the PWM pin-choice view-models. Rows also go into _supportInstClockIos,
        /// and SaveIoModelGroup depends on the order they are added.
        /// </summary>
        private void CreateIoModelGroup(NY8MaskRom maskRom)
        {
            // Counts rows added, not pins. The background therefore alternates between the first
            // two entries of BackgroundBrushList even when pins are skipped.
            int index = 0;
            // Columns start collapsed and reappear when the first supporting row turns them on, so
            // a column with no supporting pin on this mask stays hidden.
            ResetColumnVisibility = Visibility.Collapsed;
            IrTxColumnVisibility = Visibility.Collapsed;
            InstClockColumnVisibility = Visibility.Collapsed;
            AnalogColumnVisibility = Visibility.Collapsed;
            SinkColumnVisibility = Visibility.Collapsed;
            PwmColumnVisibility = Visibility.Collapsed;
            BuzzerColumnVisibility = Visibility.Collapsed;
            foreach (MicronPin io in maskRom.Pins)
            {
                var niIo = io as NY8MicronPin;
                List<MicronPinFunction> functionList;
                // Pins that are not NY8MicronPin, or that have no special function, get no row.
                // Short-circuit evaluation means functionList is read only after
                // IsSupportSpecialFunction has filled it.
                if (niIo != null && IsSupportSpecialFunction(niIo, maskRom, out functionList))
                {
                    // Every cell starts Hidden and the type starts Normal; the checks below reveal
                    // cells and pick the IoType. Hidden keeps the space a cell takes in layout,
                    // unlike Collapsed, so unsupported cells leave a gap instead of shifting the
                    // row.
                    IoModel ioModel = new IoModel
                    {
                        PinName = $"{ConvertUtility.GetPortString(niIo.Port)}.{niIo.Feet}",
                        IoType = IoType.Normal,
                        AnalogVisibility = Visibility.Hidden,
                        BuzzerVisibility = Visibility.Hidden,
                        InstClockVisibility = Visibility.Hidden,
                        IrVisibility = Visibility.Hidden,
                        IsAnalogInput = niIo.AnalogInput == OptionSwitch.Enable,
                        IsSinkEnable = true,
                        PwmVisibility = Visibility.Hidden,
                        ResetVisibility = Visibility.Hidden,
                        SinkType = SinkType.Normal,
                        SinkVisibility = Visibility.Hidden,
                        BackgroundBrush = BackgroundBrushList[index % 2]
                    };
                    // The IoType checks run in the order Reset, IR, instruction clock, PWM,
                    // buzzer, and each may overwrite the one before. A pin stored with several of
                    // these options loads as the last one: with PwmOutput and BuzzerOutput both
                    // enabled it loads as Buzzer.
                    if (functionList.Contains(MicronPinFunction.Reset))
                    {
                        ioModel.ResetVisibility = Visibility.Visible;
                        ResetColumnVisibility = Visibility.Visible;
                        if (niIo.Type == MicronPinType.Reset)
                            ioModel.IoType = IoType.Reset;
                    }
                    if (functionList.Contains(MicronPinFunction.IrTx))
                    {
                        ioModel.IrVisibility = Visibility.Visible;
                        IrTxColumnVisibility = Visibility.Visible;
                        if (niIo.IrTx == OptionSwitch.Enable)
                            ioModel.IoType = IoType.Ir;
                    }
                    if (functionList.Contains(MicronPinFunction.ControlOutput))
                    {
                        ioModel.InstClockVisibility = Visibility.Visible;
                        InstClockColumnVisibility = Visibility.Visible;
                        if (niIo.Type == MicronPinType.InstClockOut)
                            ioModel.IoType = IoType.InstClockOut;
                        // Added whatever the current IoType is, so SetInstClockVisibility can
                        // later show or hide the cell and clear InstClockOut on just these rows.
                        _supportInstClockIos.Add(ioModel);
                    }
                    if (functionList.Contains(MicronPinFunction.AnalogInput))
                    {
                        ioModel.AnalogVisibility = Visibility.Visible;
                        AnalogColumnVisibility = Visibility.Visible;
                    }
                    // The sink cell appears for pins with a pull resistor function. When the mask
                    // supports open-drain or CMOS output it appears on every row, because those
                    // two tests do not depend on the pin.
                    if (functionList.Contains(MicronPinFunction.InputPullHighResistor) ||
                        functionList.Contains(MicronPinFunction.InputPullLowResistor) ||
                        maskRom.Supports(HardwareFunction.OpenDrainOutput) ||
                        maskRom.Supports(HardwareFunction.CmosOutput))
                    {
                        ioModel.SinkVisibility = Visibility.Visible;
                        SinkColumnVisibility = Visibility.Visible;
                        if (niIo.ConstantSink == OptionSwitch.Enable)
                            ioModel.SinkType = SinkType.Constant;
                        // Checked after ConstantSink, so a pin with both options enabled loads as
                        // Large.
                        if (niIo.LargeSink == OptionSwitch.Enable)
                            ioModel.SinkType = SinkType.Large;
                    }
                    //PWM option
                    if (functionList.Contains(MicronPinFunction.TimerModulationOrCaptureInput) && maskRom.Supports(HardwareFunction.AqOutput))
                    {
                        ioModel.PwmVisibility = Visibility.Visible;
                        PwmColumnVisibility = Visibility.Visible;
                        if (niIo.PwmOutput == OptionSwitch.Enable)
                            ioModel.IoType = IoType.Pwm;
                    }

                    //Buzzer option
                    if (functionList.Contains(MicronPinFunction.TimerDutyCycleOutput) && maskRom.Supports(HardwareFunction.AqOutput))
                    {
                        ioModel.BuzzerVisibility = Visibility.Visible;
                        BuzzerColumnVisibility = Visibility.Visible;
                        if (niIo.BuzzerOutput == OptionSwitch.Enable)
                            ioModel.IoType = IoType.Buzzer;
                    }

                    // Each PWM channel's choice is seeded only from its first candidate pin: Item1
                    // when that pin's PwmOutput is enabled, otherwise Item2. A channel with PWM
                    // off on both pins therefore loads as Item2. This runs for every mask, though
                    // the choice is shown and saved only for Ny8A054C.
                    if (ioModel.PinName == Pwm1IoPin1)
                    {
                        Pwm1IoVm.PwmIoOption = niIo.PwmOutput == OptionSwitch.Enable ? ItemSelectOption.Item1 : ItemSelectOption.Item2;
                    }

                    if (ioModel.PinName == Pwm2IoPin1)
                    {
                        Pwm2IoVm.PwmIoOption = niIo.PwmOutput == OptionSwitch.Enable ? ItemSelectOption.Item1 : ItemSelectOption.Item2;
                    }

                    if (ioModel.PinName == Pwm3IoPin1)
                    {
                        Pwm3IoVm.PwmIoOption = niIo.PwmOutput == OptionSwitch.Enable ? ItemSelectOption.Item1 : ItemSelectOption.Item2;
                    }

                    if (ioModel.PinName == Pwm4IoPin1)
                    {
                        Pwm4IoVm.PwmIoOption = niIo.PwmOutput == OptionSwitch.Enable ? ItemSelectOption.Item1 : ItemSelectOption.Item2;
                    }

                    if (ioModel.PinName == Pwm5IoPin1)
                    {
                        Pwm5IoVm.PwmIoOption = niIo.PwmOutput == OptionSwitch.Enable ? ItemSelectOption.Item1 : ItemSelectOption.Item2;
                    }
                    // The row is added only after all its cells and options are set, and index
                    // advances only for added rows.
                    _ioModelGroup.Add(ioModel);
                    index++;
                }
            }
        }

        /// <summary>
        /// Writes the grid rows back onto _maskRom.Pins by walking the pins in order with a
        /// separate row cursor. A pin gets a row only when its rebuilt name equals the PinName
        /// under the cursor, so pins skipped by CreateIoModelGroup are passed over unchanged. Each
        /// matched pin has its output switches cleared, its IoType re-applied, and its analog and
        /// sink flags written. For Ny8A054C the per-channel PWM choice then overrides PwmOutput.
        /// </summary>
        private void SaveIoModelGroup()
        {
            int index = 0;
            foreach (MicronPin microIo in _maskRom.Pins)
            {
                var io = microIo as NY8MicronPin;
                if (io != null)
                {
                    // Read before the name test. With an empty IoModelGroup, the first NY8 pin
                    // makes this indexer throw ArgumentOutOfRangeException, so at least one row
                    // must exist.
                    IoModel ioModel = IoModelGroup[index];
                    string pinName = $"{ConvertUtility.GetPortString(io.Port)}.{io.Feet}";
                    // A name mismatch means this pin has no row, so the cursor stays on the
                    // current row for the next pin.
                    if (ioModel.PinName == pinName)
                    {
                        // All three output switches are cleared first so that only the one chosen
                        // by IoType ends up enabled. Without this, a pin moved from PWM to buzzer
                        // would keep both switches on.
                        io.BuzzerOutput = OptionSwitch.Disable;
                        io.PwmOutput = OptionSwitch.Disable;
                        io.IrTx = OptionSwitch.Disable;
                        // Buzzer, Ir and Pwm set only their own switch. InstClockOut, Reset and
                        // the default case write io.Type, and the default case uses
                        // MicronPinType.Normal for Normal and any other IoType.
                        switch (ioModel.IoType)
                        {
                            case IoType.Buzzer:
                                io.BuzzerOutput = OptionSwitch.Enable;
                                break;
                            case IoType.InstClockOut:
                                io.Type = MicronPinType.InstClockOut;
                                break;
                            case IoType.Ir:
                                io.IrTx = OptionSwitch.Enable;
                                break;
                            case IoType.Pwm:
                                io.PwmOutput = OptionSwitch.Enable;
                                break;
                            case IoType.Reset:
                                io.Type = MicronPinType.Reset;
                                break;
                            default:
                                io.Type = MicronPinType.Normal;
                                break;
                        }
                        io.AnalogInput = ioModel.IsAnalogInput ? OptionSwitch.Enable : OptionSwitch.Disable;
                        // The sink type is stored as two switches with at most one enabled: Large
                        // enables LargeSink, Constant enables ConstantSink, and Normal disables
                        // both.
                        io.LargeSink = ioModel.SinkType == SinkType.Large ? OptionSwitch.Enable : OptionSwitch.Disable;
                        io.ConstantSink = ioModel.SinkType == SinkType.Constant ? OptionSwitch.Enable : OptionSwitch.Disable;

                        // Runs after the switch above, so for Ny8A054C the channel choice replaces
                        // the PwmOutput just written on each paired pin. Example: with Pwm1IoVm at
                        // Item2, PA.4 gets Disable and PB.3 gets Enable, even if PA.4's row was
                        // set to Pwm.
                        if (_maskRom.Id == MaskRomId.Ny8A054C)
                        {
                            if (ioModel.PinName == Pwm1IoPin1)
                            {
                                io.PwmOutput = Pwm1IoVm.PwmIoOption == ItemSelectOption.Item1 ? OptionSwitch.Enable : OptionSwitch.Disable;
                            }
                            if (ioModel.PinName == Pwm1IoPin2)
                            {
                                io.PwmOutput = Pwm1IoVm.PwmIoOption == ItemSelectOption.Item2 ? OptionSwitch.Enable : OptionSwitch.Disable;
                            }

                            if (ioModel.PinName == Pwm2IoPin1)
                            {
                                io.PwmOutput = Pwm2IoVm.PwmIoOption == ItemSelectOption.Item1 ? OptionSwitch.Enable : OptionSwitch.Disable;
                            }
                            if (ioModel.PinName == Pwm2IoPin2)
                            {
                                io.PwmOutput = Pwm2IoVm.PwmIoOption == ItemSelectOption.Item2 ? OptionSwitch.Enable : OptionSwitch.Disable;
                            }

                            if (ioModel.PinName == Pwm3IoPin1)
                            {
                                io.PwmOutput = Pwm3IoVm.PwmIoOption == ItemSelectOption.Item1 ? OptionSwitch.Enable : OptionSwitch.Disable;
                            }
                            if (ioModel.PinName == Pwm3IoPin2)
                            {
                                io.PwmOutput = Pwm3IoVm.PwmIoOption == ItemSelectOption.Item2 ? OptionSwitch.Enable : OptionSwitch.Disable;
                            }

                            if (ioModel.PinName == Pwm4IoPin1)
                            {
                                io.PwmOutput = Pwm4IoVm.PwmIoOption == ItemSelectOption.Item1 ? OptionSwitch.Enable : OptionSwitch.Disable;
                            }
                            if (ioModel.PinName == Pwm4IoPin2)
                            {
                                io.PwmOutput = Pwm4IoVm.PwmIoOption == ItemSelectOption.Item2 ? OptionSwitch.Enable : OptionSwitch.Disable;
                            }

                            if (ioModel.PinName == Pwm5IoPin1)
                            {
                                io.PwmOutput = Pwm5IoVm.PwmIoOption == ItemSelectOption.Item1 ? OptionSwitch.Enable : OptionSwitch.Disable;
                            }
                            if (ioModel.PinName == Pwm5IoPin2 )
                            {
                                io.PwmOutput = Pwm5IoVm.PwmIoOption == ItemSelectOption.Item2 ? OptionSwitch.Enable : OptionSwitch.Disable;
                            }
                        }

                        // Advances only after a matched pin and stops once every row has been
                        // used, so trailing pins without rows are never compared against an index
                        // past the end.
                        index++;
                        if (index == IoModelGroup.Count)
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Toggles a row's option when a grid cell is clicked. The column header selects the
        /// option, and each branch requires both the row's cell and its column to be Visible, so
        /// clicks on hidden cells do nothing. IoType holds one value, so choosing Reset, IR,
        /// instruction clock, PWM or buzzer replaces any other of these on the row; analog input
        /// and the sink kinds toggle separately.
        /// </summary>
        public override void OnCellChanged(DataGridCellInfo cellInfo)
        {
            var sender = cellInfo.Item as IoModel;
            if (sender == null)
                return;
            if (cellInfo.Column == null)
                return;
            // Reset, PWM, Buzzer, Analog Input, Large Sink and Constant Sink are matched with
            // object Equals, so the header must be exactly that string. IR and Inst Clock use
            // ToString().Contains; IR is tested first, so a header containing both would toggle
            // IR.
            if (cellInfo.Column.Header.Equals("Reset"))
            {
                if (sender.ResetVisibility != Visibility.Visible || ResetColumnVisibility != Visibility.Visible)
                    return;
                // Example: a row set to Pwm and clicked in the Reset column becomes Reset; clicked
                // there again, it becomes Normal.
                sender.IoType = (sender.IoType == IoType.Reset) ? IoType.Normal : IoType.Reset;
            }
            else if (cellInfo.Column.Header.ToString().Contains("IR"))
            {
                if (sender.IrVisibility != Visibility.Visible || IrTxColumnVisibility != Visibility.Visible)
                    return;
                // Clicking IR on a row that was Reset, PWM, buzzer or instruction clock switches
                // it to Ir, and SaveIoModelGroup later clears the other output switches to match.
                sender.IoType = (sender.IoType == IoType.Ir) ? IoType.Normal : IoType.Ir;
            }
            else if (cellInfo.Column.Header.ToString().Contains("Inst Clock"))
            {
                if (sender.InstClockVisibility != Visibility.Visible || InstClockColumnVisibility != Visibility.Visible)
                    return;
                // The cell is Visible only while SetInstClockVisibility allows it, that is, with
                // both internal oscillators selected.
                sender.IoType = (sender.IoType == IoType.InstClockOut) ? IoType.Normal : IoType.InstClockOut;
            }
            else if (cellInfo.Column.Header.Equals("PWM"))
            {
                if (sender.PwmVisibility != Visibility.Visible || PwmColumnVisibility != Visibility.Visible)
                    return;
                sender.IoType = (sender.IoType == IoType.Pwm) ? IoType.Normal : IoType.Pwm;
            }
            else if (cellInfo.Column.Header.Equals("Buzzer"))
            {
                if (sender.BuzzerVisibility != Visibility.Visible || BuzzerColumnVisibility != Visibility.Visible)
                    return;
                sender.IoType = (sender.IoType == IoType.Buzzer) ? IoType.Normal : IoType.Buzzer;
            }
            else if (cellInfo.Column.Header.Equals("Analog Input"))
            {
                if (sender.AnalogVisibility != Visibility.Visible || AnalogColumnVisibility != Visibility.Visible)
                    return;
                // Analog input is independent of IoType, so a row can be, for example, both Pwm
                // and analog.
                sender.IsAnalogInput = !sender.IsAnalogInput;
            }
            else if (cellInfo.Column.Header.Equals("Large Sink"))
            {
                if (sender.SinkVisibility != Visibility.Visible || SinkColumnVisibility != Visibility.Visible)
                    return;
                // While the IR current is QuarterTime, PB.1's sink type is locked here.
                // IrCurrentChanged also forces Large and disables the sink cell for any current
                // other than Normal.
                if (IrCurrentVm.IrCurrent == PwmCurrent.QuarterTime && sender.PinName == Pb1Text)
                    return;
                sender.SinkType = (sender.SinkType == SinkType.Large) ? SinkType.Normal : SinkType.Large;
            }
            else if (cellInfo.Column.Header.Equals("Constant Sink"))
            {
                if (sender.SinkVisibility != Visibility.Visible || SinkColumnVisibility != Visibility.Visible)
                    return;
                if (IrCurrentVm.IrCurrent == PwmCurrent.QuarterTime && sender.PinName == Pb1Text)
                    return;
                // Large and Constant share SinkType, so turning one on turns the other off: a
                // Large row clicked under Constant Sink becomes Constant.
                sender.SinkType = (sender.SinkType == SinkType.Constant) ? SinkType.Normal : SinkType.Constant;
            }
        }

        /// <summary>
        /// Runs as OscFrequencyVm.LowOscChangeAction. It refreshes the low-clock labels of both
        /// clock view-models and the Timer0 source texts from LowOsc. It then re-checks the
        /// instruction-clock cells and the speed-up and backup-disable controls, which both depend
        /// on LowOsc.
        /// </summary>
        private void GetInternalTimerSourceText()
        {
            PowerOnClockVm.LowFreqText = GetLowFrequencyString(OscFrequencyVm.LowOsc);
            StartupClockVm.LowFreqText = GetLowFrequencyString(OscFrequencyVm.LowOsc);
            // Ids whose enum value is at or above Ny8A056 fill the bordered Timer0SourceVm, and
            // the others fill the standalone one. This depends on the declaration order of
            // MaskRomId, so inserting an id can change which branch it takes.
            if (_maskRom.Id >= MaskRomId.Ny8A056)
            {
                Timer0SourceVm.InternalSourceText = OscFrequencyVm.LowOsc == OscMode.InternalLrc ? InternalSourceText : ExternalSourceText;
                if (_maskRom.Id == MaskRomId.Ny8A056 || _maskRom.Id == MaskRomId.Ny8A054C || _maskRom.Id == MaskRomId.Ny8A054)
                {
                    Timer0SourceVm.ExCkiText = ExCki0Text;
                }
                else
                {
                    Timer0SourceVm.ExCkiText = ExCkiText;
                }
            }
            else
            {
                // The standalone control always uses the plain EX__CKI label, whatever the id.
                Timer0SourceStandAloneVm.InternalSourceText = OscFrequencyVm.LowOsc == OscMode.InternalLrc ? InternalSourceText : ExternalSourceText;
                Timer0SourceStandAloneVm.ExCkiText = ExCkiText;
            }
            SetInstClockVisibility();
            SetXtlSpeedUpStatus();
        }

        /// <summary>
        /// Runs as OscFrequencyVm.OscFrequencyChangeAction. After refreshing the high-clock labels,
        /// it picks the frequency for the selected high oscillator, finds this mask's internal or
        /// external table, and pushes the allowed voltages and the default into LvrVm. Example:
        /// Ny8A051 on the internal oscillator at Mhz90P112 with Div1 uses LvrIrcTable element 1, so
        /// LvrVoltage becomes Lvr2P4V with indices from 3 on enabled.
        /// </summary>
        private void ChangeLvrVoltageStatus()
        {
            PowerOnClockVm.HighFreqText = GetHighFrequencyString(OscFrequencyVm.HighOsc);
            StartupClockVm.HighFreqText = GetHighFrequencyString(OscFrequencyVm.HighOsc);

            IrcFreq freq;
            bool isIrc;
            // HighCrystal is used for ExternalHxt and Crystal for ExternalXt. Every other mode,
            // InternalHrc included, counts as internal and uses HighIrcFreq.
            switch (OscFrequencyVm.HighOsc)
            {
                case OscMode.ExternalHxt:
                    freq = OscFrequencyVm.HighCrystal;
                    isIrc = false;
                    break;
                case OscMode.ExternalXt:
                    freq = OscFrequencyVm.Crystal;
                    isIrc = false;
                    break;
                default:
                    freq = OscFrequencyVm.HighIrcFreq;
                    isIrc = true;
                    break;
            }
            // Called here as well as from the low-oscillator action, because the instruction-clock
            // cells need both oscillators to be internal.
            SetInstClockVisibility();
            LvrConfig[] lvrConfigTable;
            // Fallback with all 11 voltages allowed, used only when the frequency has no row in
            // the selected table.
            bool[] lvrEnableTable = {true,   true,  true, true, true,
                    true,      true,     true,  true,  true, true };
            Dictionary<IrcFreq, LvrConfig[]> modelLvrTable;
            // An id missing from the chosen mapping returns here with LvrVm untouched, for example
            // Ny8A0513B with an external crystal, since that id appears only in
            // LvrIrcTableMapping.
            if (!isIrc)
            {
                if (!LvrHighExtTableMapping.TryGetValue(_maskRom.Id, out modelLvrTable))
                    return;
            }
            else
            {
                if (!LvrIrcTableMapping.TryGetValue(_maskRom.Id, out modelLvrTable))
                    return;
            }
            // A frequency with no row, such as an internal frequency other than the three internal
            // keys, enables every voltage and selects Lvr3P0V. Only Mhz16P384 with Div2 also turns
            // off index 0 (LvrXP2V), and that test reads HighIrcFreq even when an external crystal
            // is selected.
            if (!modelLvrTable.TryGetValue(freq, out lvrConfigTable))
            {
                if (OscFrequencyVm.HighIrcFreq == IrcFreq.Mhz16P384 && OscFrequencyVm.InstructionClock == InstructionClockSelection.Div2)
                {
                    lvrEnableTable[0] = false;
                }
                LvrVm.SetLvrEnable(lvrEnableTable);
                LvrVm.LvrVoltage = LvrVoltage.Lvr3P0V;
            }
            else
            {
                // Element 1 is used for Div1 and element 0 for any other instruction clock. The
                // config replaces both the enable table and the current voltage, so an earlier LVR
                // choice is overwritten on every high-oscillator change that finds a row.
                LvrConfig config = OscFrequencyVm.InstructionClock == InstructionClockSelection.Div1 ? lvrConfigTable[1] : lvrConfigTable[0];
                LvrVm.SetLvrEnable(config.EnableTable);
                LvrVm.LvrVoltage = config.DefaultLvr;
            }
        }

        /// <summary>
        /// Shows the instruction-clock cell on the supporting rows only when the high oscillator is
        /// InternalHrc and the low one is InternalLrc; otherwise the cells become Hidden.
        /// </summary>
        private void SetInstClockVisibility()
        {
            var visibility = Visibility.Hidden;
            if (OscFrequencyVm.HighOsc == OscMode.InternalHrc && OscFrequencyVm.LowOsc == OscMode.InternalLrc)
            {
                visibility = Visibility.Visible;
            }
            foreach (var ioModel in _supportInstClockIos)
            {
                ioModel.InstClockVisibility = visibility;
                // Hiding also turns any InstClockOut row back to Normal, so SaveIoModelGroup
                // cannot store the clock output while the cell is unavailable. Showing the cell
                // again does not restore the earlier choice.
                if (visibility == Visibility.Hidden && ioModel.IoType == IoType.InstClockOut)
                    ioModel.IoType = IoType.Normal;
            }
        }

        /// <summary>
        /// Enables the speed-up and backup-disable controls only while LowOsc is ExternalLxt. Each
        /// disabled control is forced to OptionSwitch.Disable, so an Enable left over from before
        /// cannot be saved after the low oscillator changes.
        /// </summary>
        private void SetXtlSpeedUpStatus()
        {
            Xtl32SpeedUpVm.IsEnable = OscFrequencyVm.LowOsc == OscMode.ExternalLxt;
            BackupDisableVm.IsEnable = OscFrequencyVm.LowOsc == OscMode.ExternalLxt;
            if (!Xtl32SpeedUpVm.IsEnable)
            {
                Xtl32SpeedUpVm.Xtl32SpeedUp = OptionSwitch.Disable;
            }
            if (!BackupDisableVm.IsEnable)
            {
                BackupDisableVm.Xtl32SpeedUp = OptionSwitch.Disable;
            }
        }

        /// <summary>
        /// Lists the pin functions that earn the pin a grid row, in a fixed order. The two timer
        /// functions count only when the mask supports AqOutput, so on masks without it a pin whose
        /// only functions are these gets no row. Returns true when the list is non-empty;
        /// functionList is a new list even when the result is false.
        /// </summary>
        private bool IsSupportSpecialFunction(NY8MicronPin pin, IMicronMaskRom maskRom, out List<MicronPinFunction> functionList)
        {
            functionList = new List<MicronPinFunction>();
            if (pin.Supports(MicronPinFunction.Reset))
                functionList.Add(MicronPinFunction.Reset);
            if (pin.Supports(MicronPinFunction.IrTx))
                functionList.Add(MicronPinFunction.IrTx);
            if (pin.Supports(MicronPinFunction.ControlOutput))
                functionList.Add(MicronPinFunction.ControlOutput);
            if (pin.Supports(MicronPinFunction.AnalogInput))
                functionList.Add(MicronPinFunction.AnalogInput);
            if (pin.Supports(MicronPinFunction.InputPullHighResistor))
                functionList.Add(MicronPinFunction.InputPullHighResistor);
            if (pin.Supports(MicronPinFunction.InputPullLowResistor))
                functionList.Add(MicronPinFunction.InputPullLowResistor);
            if (pin.Supports(MicronPinFunction.TimerModulationOrCaptureInput) && maskRom.Supports(HardwareFunction.AqOutput))
                functionList.Add(MicronPinFunction.TimerModulationOrCaptureInput);
            if (pin.Supports(MicronPinFunction.TimerDutyCycleOutput) && maskRom.Supports(HardwareFunction.AqOutput))
                functionList.Add(MicronPinFunction.TimerDutyCycleOutput);
            return functionList.Count != 0;
        }

        /// <summary>
        /// Finds the LVR config that Ok checks against: the internal map for InternalHrc and the
        /// external map for any other mode, then the row for freq. Element 0 is chosen for Div2 and
        /// element 1 otherwise. A missing id or frequency gives a new config with
        /// LvrVoltage.NotSupport and a null enable table instead of throwing.
        /// </summary>
        private LvrConfig GetLvrConfig(OscMode mode, IrcFreq freq, InstructionClockSelection instructionClock)
        {
            Dictionary<IrcFreq, LvrConfig[]> modelLvrTable;

            if (mode == OscMode.InternalHrc)
            {
                if (!LvrIrcTableMapping.TryGetValue(_maskRom.Id, out modelLvrTable))
                    return new LvrConfig(LvrVoltage.NotSupport, null, true);
            }
            else
            {
                if (!LvrHighExtTableMapping.TryGetValue(_maskRom.Id, out modelLvrTable))
                    return new LvrConfig(LvrVoltage.NotSupport, null, true);
            }

            LvrConfig[] lvrConfigs;
            // Example: Ny8A053C on an external crystal at Mhz131P072 with Div1 yields
            // LvrHighExtTable53C element 1, whose default is Lvr2P0V.
            if (modelLvrTable.TryGetValue(freq, out lvrConfigs))
                return instructionClock != InstructionClockSelection.Div2 ? lvrConfigs[1] : lvrConfigs[0];
            return new LvrConfig(LvrVoltage.NotSupport, null, true);
        }

        /// <summary>
        /// Returns the voltage at the first enabled flag by mapping that position through
        /// LvrVoltageMapping. The NotSupport test comes first because configs made by GetLvrConfig
        /// for missing entries carry a null EnableTable, which the loop would dereference.
        /// </summary>
        private LvrVoltage GetLowestSupportedVoltage(LvrConfig lvrConfig)
        {
            if (lvrConfig.DefaultLvr == LvrVoltage.NotSupport)
            {
                return LvrVoltage.NotSupport;
            }
            // -1 marks that no flag was found, so an all-false table returns NotSupport.
            int lowestIndex = -1;
            for (int i = 0; i < lvrConfig.EnableTable.Length; i++)
            {
                if (lvrConfig.EnableTable[i])
                {
                    lowestIndex = i;
                    break;
                }
            }

            if (-1 == lowestIndex)
            {
                return LvrVoltage.NotSupport;
            }
            // Every table here has 11 flags, the same as the mapping's length. Example:
            // LvrIrcTable51C at Mhz131P072 with Div2 has only its last flag set, so lowestIndex is
            // 10 and the result is Lvr1P5V.
            return LvrVoltageMapping[lowestIndex];
        }

        /// <summary>
        /// Compares two voltages by their numeric enum values and returns true when the current one
        /// is below the lowest allowed one. Two values are substituted first: a current Lvr1P5V is
        /// compared as LvrXP0V, and a lowest LvrXP4V is compared as NotSupport. The result
        /// therefore depends on the declaration order of LvrVoltage.
        /// </summary>
        private bool CheckLvrVoltage(LvrVoltage currentVoltage, LvrVoltage lowestVoltage)
        {
            int current = (int)currentVoltage;
            int lowest = (int)lowestVoltage;

            // 1.5V's index is 8 but its lowest voltage is smaller than 1.4V
            if (currentVoltage == LvrVoltage.Lvr1P5V)
            {
                current = (int)LvrVoltage.LvrXP0V;
            }

            // Only these two special values are remapped; every other pair is compared directly by
            // enum value.
            if (lowestVoltage == LvrVoltage.LvrXP4V)
            {
                lowest = (int)LvrVoltage.NotSupport;
            }
            // NotSupport means not support, so return false
            return current < lowest;
        }

        /// <summary>
        /// Label for a high oscillator mode. A mode without a case gives an empty string, and that
        /// is what the clock view-models receive.
        /// </summary>
        private string GetHighFrequencyString(OscMode oscMode)
        {
            switch (oscMode)
            {
                case OscMode.InternalHrc:
                    return InternalHrcText;
                case OscMode.ExternalHxt:
                    return ExternalHxtText;
                case OscMode.ExternalXt:
                    return ExternalXtText;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Label for a low oscillator mode, with an empty string for modes that have no case.
        /// </summary>
        private string GetLowFrequencyString(OscMode oscMode)
        {
            switch (oscMode)
            {
                case OscMode.InternalLrc:
                    return InternalLrcText;
                case OscMode.ExternalLxt:
                    return ExternalLxtText;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Decides for Ok whether the saved LVR voltage warrants the warning: it returns true when
        /// compVoltage is treated as lower than the table default. Special cases come first:
        /// Lvr1P5V never warns, LvrXP4V and LvrXP2V always warn, Lvr2P1V does not warn against a
        /// Lvr1P6V default, and Lvr1P4V always warns against a Lvr1P5V default. Every other pair
        /// compares enum values.
        /// </summary>
        private bool CompareLvrVoltage(LvrVoltage compVoltage, LvrVoltage defaultVoltage)
        {
            // Checked before every other case, so Lvr1P5V returns false against any default.
            if (compVoltage == LvrVoltage.Lvr1P5V)
            {
                return false;
            }

            if (compVoltage == LvrVoltage.LvrXP4V || compVoltage == LvrVoltage.LvrXP2V)
            {
                return true;
            }

            if (compVoltage == LvrVoltage.Lvr2P1V && defaultVoltage == LvrVoltage.Lvr1P6V)
                return false;

            // Example: a saved Lvr1P4V against the Lvr1P5V default of LvrIrcTable51C at Mhz131P072
            // with Div2 returns true here, and Ok warns.
            if (compVoltage == LvrVoltage.Lvr1P4V && defaultVoltage == LvrVoltage.Lvr1P5V)
                return true;

            // The plain comparison uses the numeric order of LvrVoltage, so its outcome depends on
            // how that enum is declared.
            return compVoltage < defaultVoltage;
        }

        /// <summary>
        /// Linear search by the port-dot-number PinName form. Returns the first row with that name,
        /// or null when none matches, so callers must check for null.
        /// </summary>
        private IoModel GetIoModelByPinName(string pinName)
        {
            foreach (IoModel ioModel in _ioModelGroup)
            {
                if (pinName == ioModel.PinName)
                {
                    return ioModel;
                }
            }
            return null;
        }

        /// <summary>
        /// Saves, then checks the stored settings and shows up to two warnings before calling
        /// OkAction. Neither warning returns early, so OkAction runs whether or not a warning was
        /// shown.
        /// </summary>
        protected override void Ok()
        {
            // Runs before the checks, which then read HighOsc, IrcFreq, HighXTFreq,
            // InstructionClock and LvrVoltage from _maskRom.
            Save(string.Empty);

            // check default lvr
            IrcFreq lvrAppFreq = _maskRom.HighOsc == OscMode.InternalHrc ? _maskRom.IrcFreq : _maskRom.HighXTFreq;
            // The frequency is IrcFreq for InternalHrc and HighXTFreq otherwise, but ExternalXt is
            // forced to Mhz4P096. No table here has that key, so GetLvrConfig returns NotSupport
            // and the check falls back to Lvr3P0V.
            if (_maskRom.HighOsc == OscMode.ExternalXt)
            {
                lvrAppFreq = IrcFreq.Mhz4P096;
            }
            LvrConfig lvrConfig = GetLvrConfig(
                _maskRom.HighOsc,
                lvrAppFreq,
                _maskRom.InstructionClock);

            // A NotSupport config, whether from a missing id or a missing frequency, is checked
            // against Lvr3P0V, the same voltage ChangeLvrVoltageStatus selects when a frequency
            // has no row.
            if (lvrConfig.DefaultLvr == LvrVoltage.NotSupport)
            {
                lvrConfig.DefaultLvr = LvrVoltage.Lvr3P0V;
            }

            // Example: Ny8A051 on InternalHrc at Mhz131P072 with Div2 gets the default Lvr1P4V
            // from LvrIrcTable. A saved LvrXP4V then returns true from CompareLvrVoltage and shows
            // warning W0000.
            if (CompareLvrVoltage(_maskRom.LvrVoltage, lvrConfig.DefaultLvr))
            {
                MessageService.ShowWarning(MessageService.GetMessageString("W0000"), MessageService.GetMessageString("M0000"));
            }

            // Checked for every id, even when PwmBuzzerLocationVm is collapsed. When the buzzer
            // and PWM are both enabled at PB.2, warning W0004 is shown.
            if (PwmBuzzerLocationVm.BuzzerAtPb2 == OptionSwitch.Enable && PwmBuzzerLocationVm.PwmAtPb2 == OptionSwitch.Enable)
            {
                MessageService.ShowWarning(MessageService.GetMessageString("W0004"), MessageService.GetMessageString("M0004"));
            }
            // Reached on every path, after any warnings.
            OkAction();
        }

        #endregion
    }
}
