/*
 * Backing data for the oscillator option dialogs of several chip families, one view model per
 * family, bound by WPF. Most classes store small integer codes (Mode, Time, SourceMode) and expose
 * enum properties such as Clock and TimeBase that convert to and from those codes.
 * NX1OscillatorViewModel is the largest. Its HighClock choice decides which of five LVR voltage
 * groups is visible, and the combined LVR property reads and writes that group. It also forwards
 * clock changes to an optional SPI0 supply sub-model, which the constructor picks from the chip
 * type. Its low and high clock sources are linked so that choosing a crystal on one resets the
 * other to its default.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Wpf.View.Option;


namespace Quaneno.QCode.Wpf.ViewModel.Option.Oscillator
{
    /// <summary>
    /// Settings for IxbeZo chips. Mode 2 means C_2MHz and any other Mode means C_1MHz. Time codes
    /// 1, 3 and 4 pick F_0_250, TimeBase_0_5Ms and F_0_0625, and every other code picks
    /// TimeBase_2Ms. Code 1 is only accepted from TimeBase while Enabled_128 is true.
    /// </summary>
    public class IxbeZoOscillatorViewModel : ViewModelBase
    {
        public bool ExtOSC => false;

        private int _mode;
        public int Mode
        {
            get { return _mode; }
            set
            {
                if (_mode != value)
                {
                    _mode = value;
                    RaisePropertyChanged(() => Mode);
                    RaisePropertyChanged(() => Enabled_128);
                    // When Mode becomes 1, Enabled_128 turns false, so a stored Time of 1
                    // (F_0_250) moves to 2, which reads as TimeBase_2Ms. Only Mode 1 triggers this
                    // step.
                    if (value == 1 && Time == 1)
                        Time = 2;
                }
            }
        }

        /// <summary>
        /// Starts at 2, which TimeBase reads as TimeBase_2Ms.
        /// </summary>
        private int _time = 2;
        public int Time
        {
            get { return _time; }
            set
            {
                if (_time != value)
                {
                    _time = value;
                    RaisePropertyChanged(() => Time);
                }
            }
        }

        public bool Enabled_128 => Mode == 2;

        public ClockMode Clock
        {
            // Mode starts at 0, which reads as C_1MHz. Setting any clock other than C_2MHz stores
            // Mode 1.
            get { return Mode == 2 ? ClockMode.C_2MHz : ClockMode.C_1MHz; }
            set { Mode = value == ClockMode.C_2MHz ? 2 : 1; }
        }
        public TimeBaseMode TimeBase
        {
            get
            {
                switch (Time)
                {
                    default:
                        return TimeBaseMode.TimeBase_2Ms;
                    case 1:
                        return TimeBaseMode.F_0_250;
                    case 3:
                        return TimeBaseMode.TimeBase_0_5Ms;
                    case 4:
                        return TimeBaseMode.F_0_0625;
                }
            }
            // F_0_250 is stored as 1 only while Enabled_128 is true. Otherwise it falls back to 2,
            // as does any unlisted value. Example: with Mode 1, setting F_0_250 gives Time 2, and
            // TimeBase then reads TimeBase_2Ms.
            set { Time = value == TimeBaseMode.F_0_0625 ? 4 : value == TimeBaseMode.TimeBase_0_5Ms ? 3 : value == TimeBaseMode.F_0_250 ? (Enabled_128 ? 1 : 2) : 2; }
        }

        private bool _LVR_Halt;
        public bool LVR_Halt
        {
            get { return _LVR_Halt; }
            set
            {
                if (_LVR_Halt != value)
                {
                    _LVR_Halt = value;
                    RaisePropertyChanged(() => LVR_Halt);
                }
            }
        }

        public string Message => MessageService.GetMessage(121);

    }

    /// <summary>
    /// Settings for NX1 chips: a low clock and a high clock with their sources, an LVR voltage tied
    /// to the high clock, sleep and touch options, and an optional SPI0 supply sub-model. The
    /// setters cascade. HighClock raises every LVR visibility flag and notifies SPI0_VDD, a crystal
    /// choice on one clock source resets the other, and TouchMode drives Sleep, which drives the
    /// LVR halt option.
    /// </summary>
    public class NX1OscillatorViewModel : ViewModelBase
    {
        /// <summary>
        /// Unlike the other dialogs' OK commands, this one is created with the instance. It closes
        /// the window passed as the parameter by setting DialogResult to true.
        /// </summary>
        public ICommand OKCommand { get; } = new RelayCommand<Window>(w => w.DialogResult = true);

        /// <summary>
        /// NX12Series is copied from chip.MIC. The four ContainsID checks run in turn, so if a chip
        /// type matches more than one, the last match wins. With no match, SPI0_VDD stays null and
        /// SPI0_VDD_Visible is false.
        /// </summary>
        public NX1OscillatorViewModel(ChipBody chip)
        {
            NX12Series = chip.MIC;
            if (Spi0VddViewModel_NX11P21A.ContainsID(chip.ChipType))
                SPI0_VDD = new Spi0VddViewModel_NX11P21A();
            if (Spi0VddViewModel_NX11S.ContainsID(chip.ChipType))
                SPI0_VDD = new Spi0VddViewModel_NX11S();
            if (Spi0VddViewModel_NX12M5xA.ContainsID(chip.ChipType))
                SPI0_VDD = new Spi0VddViewModel_NX12M5xA();
            if (Spi0VddViewModel_NX11M.ContainsID(chip.ChipType))
                SPI0_VDD = new Spi0VddViewModel_NX11M();
        }
        public Spi0VddViewModel SPI0_VDD { get; }
        public bool SPI0_VDD_Visible => SPI0_VDD != null;

        public bool NX12Series { get; }


        /// <summary>
        /// One property over the five LVR fields. The getter returns the field whose visibility
        /// flag is true first, in the order 12, 16, 24, 32 NX11, and otherwise falls back to
        /// LVR32_NX12. The setter stores a value only into a visible group whose list contains it,
        /// so a voltage from another clock's list is ignored. For example, with HighClock at
        /// C_24MHz, setting LVR_16_3_00 changes nothing.
        /// </summary>
        public VoltageMode LVR
        {
            get
            {
                if (LVR12_Visible)
                    return LVR12;
                if (LVR16_Visible)
                    return LVR16;
                if (LVR24_Visible)
                    return LVR24;
                if (LVR32_NX11_Visible)
                    return LVR32_NX11;
                return LVR32_NX12;
            }
            set
            {
                if (LVR12_Visible && LVR12_List.Contains(value))
                {
                    LVR12 = value;
                    return;
                }
                if (LVR16_Visible && LVR16_List.Contains(value))
                {
                    LVR16 = value;
                    return;
                }
                if (LVR24_Visible && LVR24_List.Contains(value))
                {
                    LVR24 = value;
                    return;
                }
                if (LVR32_NX11_Visible && LVR32_NX11_List.Contains(value))
                {
                    LVR32_NX11 = value;
                    return;
                }
                if (LVR32_NX12_Visible && LVR32_NX12_List.Contains(value))
                {
                    LVR32_NX12 = value;
                    return;
                }
            }
        }

        /// <summary>
        /// Each read of these static list properties builds a new list. They are used only for
        /// membership tests in the LVR setter.
        /// </summary>
        private static IList<VoltageMode> LVR32_NX11_List => new List<VoltageMode>()
        {
            VoltageMode.LVR_32_NX11_4_00,
            VoltageMode.LVR_32_NX11_3_70,
            VoltageMode.LVR_32_NX11_3_50,
            VoltageMode.LVR_32_NX11_3_00,
            VoltageMode.LVR_32_NX11_2_50,
        };

        private VoltageMode _LVR32_NX11 = VoltageMode.LVR_32_NX11_3_50;
        public VoltageMode LVR32_NX11
        {
            get { return _LVR32_NX11; }
            set
            {
                if (_LVR32_NX11 != value)
                {
                    _LVR32_NX11 = value;
                    RaisePropertyChanged(() => LVR32_NX11);
                }
            }
        }
        /// <summary>
        /// At C_32MHz this flag and LVR32_NX12_Visible split on NX12Series, so exactly one of the
        /// two is true.
        /// </summary>
        public bool LVR32_NX11_Visible => HighClock == ClockMode.C_32MHz && !NX12Series;

        private static IList<VoltageMode> LVR32_NX12_List => new List<VoltageMode>()
        {
            VoltageMode.LVR_32_NX12_4_15,
            VoltageMode.LVR_32_NX12_4_00,
            VoltageMode.LVR_32_NX12_3_75,
            VoltageMode.LVR_32_NX12_3_50,
            VoltageMode.LVR_32_NX12_3_25,
        };

        private VoltageMode _LVR32_NX12 = VoltageMode.LVR_32_NX12_3_75;
        public VoltageMode LVR32_NX12
        {
            get { return _LVR32_NX12; }
            set
            {
                if (_LVR32_NX12 != value)
                {
                    _LVR32_NX12 = value;
                    RaisePropertyChanged(() => LVR32_NX12);
                }
            }
        }
        public bool LVR32_NX12_Visible => HighClock == ClockMode.C_32MHz  && NX12Series;

        private static IList<VoltageMode> LVR24_List => new List<VoltageMode>()
        {
            VoltageMode.LVR_24_3_75,
            VoltageMode.LVR_24_3_25,
            VoltageMode.LVR_24_3_00,
            VoltageMode.LVR_24_2_75,
            VoltageMode.LVR_24_2_50
        };

        private VoltageMode _LVR24 = VoltageMode.LVR_24_3_00;
        public VoltageMode LVR24
        {
            get { return _LVR24; }
            set
            {
                if (_LVR24 != value)
                {
                    _LVR24 = value;
                    RaisePropertyChanged(() => LVR24);
                }
            }
        }
        public bool LVR24_Visible => HighClock == ClockMode.C_24MHz;

        private static IList<VoltageMode> LVR16_List => new List<VoltageMode>()
        {
            VoltageMode.LVR_16_3_5,
            VoltageMode.LVR_16_3_25,
            VoltageMode.LVR_16_3_00,
            VoltageMode.LVR_16_2_75,
            VoltageMode.LVR_16_2_50,
        };

        private VoltageMode _LVR_16 = VoltageMode.LVR_16_3_00;
        public VoltageMode LVR16
        {
            get { return _LVR_16; }
            set
            {
                if (_LVR_16 != value)
                {
                    _LVR_16 = value;
                    RaisePropertyChanged(() => LVR16);
                }
            }
        }
        public bool LVR16_Visible => HighClock == ClockMode.C_16MHz;


        private static IList<VoltageMode> LVR12_List => new List<VoltageMode>()
        {
            VoltageMode.LVR_12_3_50,
            VoltageMode.LVR_12_3_00,
            VoltageMode.LVR_12_2_50,
            VoltageMode.LVR_12_2_00,
            VoltageMode.LVR_12_1_50,
        };

        private VoltageMode _LVR12 = VoltageMode.LVR_12_2_50;
        public VoltageMode LVR12
        {
            get { return _LVR12; }
            set
            {
                if (_LVR12 != value)
                {
                    _LVR12 = value;
                    RaisePropertyChanged(() => LVR12);
                }
            }
        }
        public bool LVR12_Visible => HighClock == ClockMode.C_12MHz;


        /// <summary>
        /// The value LowClockSource is reset to when the high source becomes CRYSTAL_16M.
        /// </summary>
        public OscillatorMode DefaultLowClockSource { get; set; } = OscillatorMode.RC_32K;

        private OscillatorMode _lowClockSource = OscillatorMode.RC_32K;
        public OscillatorMode LowClockSource
        {
            get { return _lowClockSource; }
            set
            {
                // Values outside LowClockSources are ignored. Choosing CRYSTAL_32K resets the high
                // source to DefaultHighClockSource. The high setter resets the low source only
                // when it picks CRYSTAL_16M, so with the default values these setters never leave
                // both crystal sources selected.
                if (_lowClockSource != value && LowClockSources.Contains(value))
                {
                    _lowClockSource = value;
                    if (_lowClockSource == OscillatorMode.CRYSTAL_32K)
                        HighClockSource = DefaultHighClockSource;
                    RaisePropertyChanged(() => LowClockSource);
                    RaisePropertyChanged(() => VisibledLowClockMessage);
                }
            }
        }

        private List<OscillatorMode> _lowClockSources;
        public virtual IList<OscillatorMode> LowClockSources
        {
            // Built on the first read from the value EXT_OSC has at that moment, then cached, so
            // later changes to EXT_OSC do not rebuild it. With EXT_OSC true (its default), both
            // RC_32K and CRYSTAL_32K are offered; otherwise only RC_32K is. Callers receive a
            // read-only wrapper.
            get { return (_lowClockSources ?? (_lowClockSources = EXT_OSC ? new List<OscillatorMode>() { OscillatorMode.RC_32K, OscillatorMode.CRYSTAL_32K } : new List<OscillatorMode>() { OscillatorMode.RC_32K })).AsReadOnly(); }
        }

        public bool VisibledLowClockMessage => LowClockSource == OscillatorMode.CRYSTAL_32K;

        /// <summary>
        /// Subclasses can replace this list. The HighClock setter rejects any value that is not in
        /// it.
        /// </summary>
        protected virtual List<ClockMode> HighClockOptions { get; } = new List<ClockMode>() { ClockMode.C_12MHz, ClockMode.C_16MHz, ClockMode.C_24MHz, ClockMode.C_32MHz };

        public ClockMode DefaultHighClock { get; set; } = ClockMode.C_32MHz;

        protected virtual List<TimeBaseMode> TimeBaseOptions { get; } = new List<TimeBaseMode>() { TimeBaseMode.F_1_000, TimeBaseMode.F_0_125, TimeBaseMode.TimeBase_8Ms };

        public TimeBaseMode DefaultTimeBase { get; set; } = TimeBaseMode.TimeBase_8Ms;

        protected ClockMode _lowClock = ClockMode.C_32KHz;
        public ClockMode LowClock
        {
            get { return _lowClock; }
            set
            {
                if (_lowClock != value)
                {
                    _lowClock = value;
                    RaisePropertyChanged(() => LowClock);
                }
            }
        }

        /// <summary>
        /// The value HighClockSource is reset to when the low source becomes CRYSTAL_32K.
        /// </summary>
        public OscillatorMode DefaultHighClockSource { get; set; } = OscillatorMode.RC_16M;

        private OscillatorMode _highClockSource = OscillatorMode.RC_16M;
        public OscillatorMode HighClockSource
        {
            get { return _highClockSource; }
            set
            {
                if (_highClockSource != value && HighClockSources.Contains(value))
                {
                    _highClockSource = value;
                    if (_highClockSource == OscillatorMode.CRYSTAL_16M)
                        LowClockSource = DefaultLowClockSource;
                    RaisePropertyChanged(() => HighClockSource);
                    RaisePropertyChanged(() => VisibledHighClockMessage);       
                }
            }
        }

        private List<OscillatorMode> _highClockSources;
        protected virtual IList<OscillatorMode> HighClockSources
        {
            // Cached the same way as LowClockSources. RC_16M is always offered, and CRYSTAL_16M is
            // added when EXT_OSC is true at the first read.
            get { return (_highClockSources ?? (_highClockSources = EXT_OSC ? new List<OscillatorMode>() { OscillatorMode.RC_16M, OscillatorMode.CRYSTAL_16M } : new List<OscillatorMode>() { OscillatorMode.RC_16M})).AsReadOnly(); }
        }
        /// <summary>
        /// While the crystal source is active, reading this also updates HighClockMessage: C_24MHz
        /// and C_12MHz ask for a 12 MHz crystal, and any other clock asks for 16 MHz. HighClock and
        /// HighClockSource both raise this property, so the message refreshes when a binding reads
        /// it again.
        /// </summary>
        public bool VisibledHighClockMessage
        {
            get
            {
                if (HighClockSource == OscillatorMode.CRYSTAL_16M)
                {
                    HighClockMessage = HighClock == ClockMode.C_24MHz || HighClock == ClockMode.C_12MHz ? "External crystal should be 12MHz" : "External crystal should be 16MHz";        
                    return true;
                }
                return false;
            }
        }

        private string _highClockMessage = string.Empty;
        public string HighClockMessage
        {
            get { return _highClockMessage; }
            set
            {
                if (_highClockMessage != value)
                {
                    _highClockMessage = value;
                    RaisePropertyChanged(() => HighClockMessage);
                }
            }
        }


        private ClockMode _highClock = ClockMode.C_32MHz;
        public ClockMode HighClock
        {
            get { return _highClock; }
            set
            {
                // Values outside HighClockOptions are ignored. After the value is stored, all five
                // LVR visibility flags are raised, since the visible group follows the clock. The
                // SPI0 sub-model, when present, is told about the new clock.
                if (_highClock != value && HighClockOptions.Contains(value))
                {
                    _highClock = value;
                    RaisePropertyChanged(() => HighClock);
                    RaisePropertyChanged(() => VisibledHighClockMessage);
                    RaisePropertyChanged(() => LVR32_NX11_Visible);
                    RaisePropertyChanged(() => LVR32_NX12_Visible);
                    RaisePropertyChanged(() => LVR24_Visible);
                    RaisePropertyChanged(() => LVR16_Visible);
                    RaisePropertyChanged(() => LVR12_Visible);
                    if (SPI0_VDD != null)
                        SPI0_VDD.ClockChange(value);
                }
            }
        }

        private bool _enabled_12M = true;
        public bool Enabled_12M
        {
            get { return _enabled_12M; }
            set
            {
                if (_enabled_12M != value)
                {
                    _enabled_12M = value;
                    // Turning this on moves any clock other than 12 or 24 MHz to C_12MHz, and a
                    // clock already at 12 or 24 MHz is kept. Turning it off leaves HighClock
                    // alone.
                    if (_enabled_12M && HighClock != ClockMode.C_12MHz && HighClock != ClockMode.C_24MHz)
                        HighClock = ClockMode.C_12MHz;
                    RaisePropertyChanged(() => Enabled_12M);
                }
            }
        }

        private bool _enabled_16M = true;
        public bool Enabled_16M
        {
            get { return _enabled_16M; }
            set
            {
                if (_enabled_16M != value)
                {
                    _enabled_16M = value;
                    // Turning this on moves any clock other than 16 or 32 MHz to C_16MHz, and a
                    // clock already at 16 or 32 MHz is kept. Turning it off leaves HighClock
                    // alone.
                    if (_enabled_16M && HighClock != ClockMode.C_16MHz && HighClock != ClockMode.C_32MHz)
                        HighClock = ClockMode.C_16MHz;
                    RaisePropertyChanged(() => Enabled_16M);
                }
            }
        }

        /// <summary>
        /// Defaults to true. It also decides both clock-source lists, but only through the value it
        /// has when each list is first built.
        /// </summary>
        private bool _ext_OSC = true;
        public bool EXT_OSC
        {
            get { return _ext_OSC; }
            set
            {
                if (_ext_OSC != value)
                {
                    _ext_OSC = value;
                    RaisePropertyChanged(() => EXT_OSC);
                    RaisePropertyChanged(() => Enabled_EXTOSC);
                }
            }
        }

        public bool Enabled_EXTOSC => !EXT_OSC;

        /// <summary>
        /// Visibled_0_625ms always reads as the inverse of this flag.
        /// </summary>
        public bool Visibled_0_25ms { get; set; }
        public bool Visibled_0_625ms => !Visibled_0_25ms;

        private Quaneno.QCode.Core.SleepMode _sleep = Quaneno.QCode.Core.SleepMode.AllOff;
        public Quaneno.QCode.Core.SleepMode Sleep
        {
            get { return _sleep; }
            set
            {
                if (_sleep != value)
                {
                    _sleep = value;
                    RaisePropertyChanged(() => Sleep);
                    // LVR halt only applies with SleepMode.AllOff. Any other sleep mode forces it
                    // off.
                    if (value != Quaneno.QCode.Core.SleepMode.AllOff)
                        LVR_Halt = false;


                }
            }
        }

        private bool _TouchMode;
        public bool TouchMode
        {
            get { return _TouchMode; }
            set
            {
                if (_TouchMode != value)
                {
                    _TouchMode = value;
                    RaisePropertyChanged(() => TouchMode);
                    // Touch mode requires Halt_Touch sleep, which in turn clears LVR_Halt through the
                    // Sleep setter.
                    if (value)
                        Sleep = Quaneno.QCode.Core.SleepMode.Halt_Touch;
                }
            }
        }

        public bool NormalMode => !TouchMode;

        private int _LVR_Halt_Option = 2;
        public int LVR_Halt_Option
        {
            // Outside SleepMode.AllOff this reads as 2 (off), whatever is stored. Changing Sleep does
            // not raise this property, so bindings refresh only when it is set.
            get { return Sleep == Quaneno.QCode.Core.SleepMode.AllOff ? _LVR_Halt_Option : 2; }
            set
            {
                if (_LVR_Halt_Option != value)
                {
                    _LVR_Halt_Option = value;
                    RaisePropertyChanged(() => LVR_Halt_Option);
                }
            }
        }
        /// <summary>
        /// Stored through LVR_Halt_Option: true writes 1 and false writes 2. Reads go through the
        /// option getter, so LVR_Halt reads false whenever Sleep is not AllOff.
        /// </summary>
        public bool LVR_Halt { get { return LVR_Halt_Option == 1; } set { LVR_Halt_Option = value ? 1 : 2; } }
    }

    /// <summary>
    /// Settings for NY5 chips. Like IxbeZo, it stores Mode and Time codes, plus a SourceMode that
    /// picks RC or crystal, but its Time codes map to different time bases.
    /// </summary>
    public class NY5OscillatorViewModel : ViewModelBase
    {
        public string Pin { get; set; }
        public bool ExtOSC { get; set; }

        /// <summary>
        /// Label text with Pin inserted. For example, Pin "PA0" gives "Source (EXT:PA0)".
        /// </summary>
        public string SourceText => string.Format("Source (EXT:{0})", Pin);

        private int _sourceMode;
        public int SourceMode
        {
            get { return _sourceMode; }
            set
            {
                if (_sourceMode != value)
                {
                    _sourceMode = value;
                    RaisePropertyChanged(() => SourceMode);
                }
            }
        }

        private int _mode;
        public int Mode
        {
            get { return _mode; }
            set
            {
                if (_mode != value)
                {
                    _mode = value;
                    RaisePropertyChanged(() => Mode);
                    RaisePropertyChanged(() => Time128Enabled);
                    // When Mode becomes 1, a stored Time of 1 (F_0_250) moves to 3, which this
                    // class reads as TimeBase_0_5Ms.
                    if (value == 1 && Time == 1)
                        Time = 3;
                }
            }
        }

        private int _time;
        public int Time
        {
            get { return _time; }
            set
            {
                if (_time != value)
                {
                    _time = value;
                    RaisePropertyChanged(() => Time);
                }
            }
        }

        public bool Time128Enabled => Mode == 2;

        public bool Time128Visible => true;

        public OscillatorMode Source
        {
            // SourceMode 2 reads as CRYSTAL. The initial 0, 1 or any other code reads as RC.
            // Setting any source other than CRYSTAL stores 1.
            get { return SourceMode == 2 ? OscillatorMode.CRYSTAL : OscillatorMode.RC; }
            set { SourceMode = value == OscillatorMode.CRYSTAL ? 2 : 1; }
        }

        public ClockMode Clock
        {
            get { return Mode == 2 ? ClockMode.C_2MHz : ClockMode.C_1MHz; }
            set { Mode = value == ClockMode.C_2MHz ? 2 : 1; }
        }

        public TimeBaseMode TimeBase
        {
            get
            {
                // The mapping here differs from IxbeZo: the default and 3 mean 0.5 ms and 2 means
                // 2 ms. Time starts at 0, which reads as 0.5 ms.
                switch (Time)
                {
                    default:
                        return TimeBaseMode.TimeBase_0_5Ms;
                    case 1:
                        return TimeBaseMode.F_0_250;
                    case 2:
                        return TimeBaseMode.TimeBase_2Ms;
                    case 4:
                        return TimeBaseMode.F_0_0625;
                }
            }
            // Unlike IxbeZo, 0.25 ms is accepted whatever the Mode is. Any unlisted time base
            // becomes 3 (0.5 ms).
            set { Time = value == TimeBaseMode.F_0_0625 ? 4 : value == TimeBaseMode.TimeBase_2Ms ? 2 : value == TimeBaseMode.F_0_250 ? 1 : 3; }
        }
    }

    /// <summary>
    /// Settings for NY7 chips. The clock and time base are stored directly as enums, but each is
    /// read back through a filter that allows only two results.
    /// </summary>
    public class NY7OscillatorViewModel : ViewModelBase
    {
        public bool ClockVisibled { get; set; } = false;

        private ClockMode _clock = ClockMode.C_4MHz;
        public ClockMode Clock
        {
            // Only C_2MHz passes through, and any other stored clock reads as C_4MHz. The setter
            // still stores and raises whatever value it receives.
            get { return _clock == ClockMode.C_2MHz ? _clock : ClockMode.C_4MHz; }
            set
            {
                if (_clock != value)
                {
                    _clock = value;
                    RaisePropertyChanged(() => Clock);
                }
            }
        }

        private TimeBaseMode _timeBase = TimeBaseMode.TimeBase_2Ms;
        public TimeBaseMode TimeBase
        {
            // Only F_0_0625 passes through, and every other stored value reads as TimeBase_2Ms.
            get { return _timeBase == TimeBaseMode.F_0_0625 ? _timeBase : TimeBaseMode.TimeBase_2Ms; }
            set
            {
                if (_timeBase != value)
                {
                    _timeBase = value;
                    RaisePropertyChanged(() => TimeBase);
                }
            }
        }
    }

    /// <summary>
    /// Settings for NY9T chips, with a single time-base choice kept as a Time code.
    /// </summary>
    public class NY9TOscillatorViewModel : ViewModelBase
    {
        private int _time;
        public int Time
        {
            get { return _time; }
            set
            {
                if (_time != value)
                {
                    _time = value;
                    RaisePropertyChanged(() => Time);
                }
            }
        }

        /// <summary>
        /// Time 2 reads as F_4_000 and any other code as TimeBase_8Ms. Time starts at 0, so it
        /// reads as TimeBase_8Ms until it is set. Writing stores 2 for F_4_000 and 1 for anything
        /// else.
        /// </summary>
        public TimeBaseMode TimeBase { get { return Time == 2 ? TimeBaseMode.F_4_000 : TimeBaseMode.TimeBase_8Ms; } set { Time = value == TimeBaseMode.F_4_000 ? 2 : 1; } }
    }

}
