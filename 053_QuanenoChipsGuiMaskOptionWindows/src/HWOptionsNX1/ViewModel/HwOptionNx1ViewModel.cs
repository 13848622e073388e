/*
 * Shows the hardware options of one chip body, an Nx1MaskRom, in a set of child view models and
 * writes them back into that body. Load fills every control from the body. When given a path, it
 * instead fills them from a configure file, which is decoded into a fresh body after its kind,
 * chip family and data are checked. Load also builds one IoModel row per pin that supports the Io
 * function. Save copies the controls back into the body held in _maskRom, sets each pin's reset
 * type from its row, and can write a configure file. Static tables keyed by body ID and high IRC
 * clock give the five LVR levels on offer, with labels and LvrVoltage values kept at matching
 * positions. Supply and clock changes are hooked so regulator levels, LVR labels and the SPI flash
 * voltage follow them, and Ok checks the UART baud rate before handing on to the base Ok.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Quaneno.Configure;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.View.UserControls;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.ViewModel.UserControls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.View;
using Quaneno.Chips.Gui.Service;
using PwmCurrent = Quaneno.Core.PwmCurrent;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.ViewModel
{
    public partial class HwOptionNx1ViewModel : AbstractHwOptionViewModel
    {
        /// <summary>
        /// Lists, for each pin name in the port-dot-foot shape CreateIoModelGroup builds, the
        /// special functions that pin can take. A pin can carry more than one, as PA.5 does with
        /// ADC and IR. Pins absent from the table, such as PB.8, have none here.
        /// </summary>
        private static readonly Dictionary<string, List<IoType>> _specialFunctionMapping = new Dictionary<string, List<IoType>>()
        {
            { "PA.0", new List<IoType> { IoType.Adc } },
            { "PA.1", new List<IoType> { IoType.Adc } },
            { "PA.2", new List<IoType> { IoType.Adc } },
            { "PA.3", new List<IoType> { IoType.Adc } },
            { "PA.4", new List<IoType> { IoType.Adc, IoType.Timer } },
            { "PA.5", new List<IoType> { IoType.Adc, IoType.Ir } },
            { "PA.6", new List<IoType> { IoType.Adc, IoType.Ir } },
            { "PA.7", new List<IoType> { IoType.Adc, IoType.Ir } },
            { "PA.8", new List<IoType> { IoType.Pwm } },
            { "PA.9", new List<IoType> { IoType.Pwm } },
            { "PA.10", new List<IoType> { IoType.Pwm } },
            { "PA.11", new List<IoType> { IoType.Pwm } },
            { "PA.12", new List<IoType> { IoType.I2C } },
            { "PA.13", new List<IoType> { IoType.I2C } },
            { "PA.14", new List<IoType> { IoType.Timer } },
            { "PA.15", new List<IoType> { IoType.ExtInt } },
            { "PB.0", new List<IoType> { IoType.Spi0 } },
            { "PB.1", new List<IoType> { IoType.Spi0 } },
            { "PB.2", new List<IoType> { IoType.Spi0 } },
            { "PB.3", new List<IoType> { IoType.Spi0 } },
            { "PB.4", new List<IoType> { IoType.Spi0 } },
            { "PB.5", new List<IoType> { IoType.Spi0 } },
            { "PB.6", new List<IoType> { IoType.Osc } },
            { "PB.7", new List<IoType> { IoType.Osc } },
            { "PB.9", new List<IoType> { IoType.Spi1 } },
            { "PB.10", new List<IoType> { IoType.Spi1 } },
            { "PB.11", new List<IoType> { IoType.Spi1 } },
            { "PB.12", new List<IoType> { IoType.Pwm } },
            { "PB.13", new List<IoType> { IoType.Pwm } },
            { "PB.14", new List<IoType> { IoType.Pwm } },
            { "PB.15", new List<IoType> { IoType.Pwm } },
            { "PC.0", new List<IoType> { IoType.Sdc } },
            { "PC.1", new List<IoType> { IoType.Sdc } },
            { "PC.2", new List<IoType> { IoType.Sdc } },
            { "PC.3", new List<IoType> { IoType.Sdc } },
            { "PC.4", new List<IoType> { IoType.Sdc } },
            { "PC.5", new List<IoType> { IoType.Sdc } },
            { "PC.6", new List<IoType> { IoType.Sdc } },
            { "PC.7", new List<IoType> { IoType.Sdc } }
        };
        /// <summary>
        /// Gives the short label of a pin's special function, keyed by pin name, an underscore and
        /// the suffix from _specialFuncSuffixMapping. GetSpecialFuncText builds exactly this key,
        /// so an entry is reached only if its suffix part matches one of those suffixes. The same
        /// label can recur across functions, as CLK does for SPI0, SPI1 and SDC.
        /// </summary>
        private static readonly Dictionary<string, string> _specialFuncNameMapping = new Dictionary<string, string>()
        {
            { "PA.0_ADC", "CH0" },
            { "PA.1_ADC", "CH1" },
            { "PA.2_ADC", "CH2" },
            { "PA.3_ADC", "CH3" },
            { "PA.4_ADC", "CH4" },
            { "PA.5_ADC", "CH5" },
            { "PA.6_ADC", "CH6" },
            { "PA.7_ADC", "CH7" },
            { "PA.4_TIMER", "T0" },
            { "PA.5_IR", "IR0" },
            { "PA.6_IR", "TX1" },
            { "PA.7_IR", "RX1" },
            { "PA.8_PWM", "PWM0" },
            { "PA.9_PWM", "PWM1" },
            { "PA.10_PWM", "PWM2" },
            { "PA.11_PWM", "PWM3" },
            { "PA.12_I2C", "SDA" },
            { "PA.13_I2C", "SCL" },
            { "PA.14_TIMER", "T1/T2" },
            { "PB.0_SPI0", "CSb" },
            { "PB.1_SPI0", "CLK" },
            { "PB.2_SPI0", "SIO0" },
            { "PB.3_SPI0", "SIO1" },
            { "PB.4_SPI0", "SIO2" },
            { "PB.5_SPI0", "SIO3" },
            { "PB.6_OSC", "Xin" },
            { "PB.7_OSC", "Xout" },
            { "PB.9_SPI1", "CLK" },
            { "PB.10_SPI1", "DO" },
            { "PB.11_SPI1", "DI" },
            { "PB.12_PWM", "PWM4" },
            { "PB.13_PWM", "PWM5" },
            { "PB.14_PWM", "PWM6" },
            { "PB.15_PWM", "PWM7" },
            { "PC.0_SDC", "CLK" },
            { "PC.1_SDC", "CMD" },
            { "PC.2_SDC", "IO0" },
            { "PC.3_SDC", "IO1" },
            { "PC.4_SDC", "IO2" },
            { "PC.5_SDC", "IO3" },
            { "PC.6_SDC", "CD" },
            { "PC.7_SDC", "WP" }
        };
        /// <summary>
        /// Turns a function type into the key suffix used with _specialFuncNameMapping. ExtInt has
        /// no entry here, so GetSpecialFuncText yields an empty label for PA.15's ExtInt function.
        /// </summary>
        private static readonly Dictionary<IoType, string> _specialFuncSuffixMapping = new Dictionary<IoType, string>()
        {
            { IoType.Adc, "ADC" },
            { IoType.I2C, "I2C" },
            { IoType.Ir, "IR" },
            { IoType.Osc, "OSC" },
            { IoType.Pwm, "PWM" },
            { IoType.Sdc, "SDC" },
            { IoType.Spi0, "SPI0" },
            { IoType.Spi1, "SPI1" },
            { IoType.Timer, "TIMER" }
        };
        /// <summary>
        /// Groups pins that belong together. Each key lists the other members of its group, and the
        /// relation is symmetric: PB.9 lists PB.10 and PB.11, and each of those lists PB.9 back.
        /// Adding a pin to a group means adding it to every member's list and giving it its own
        /// entry. PC.0 to PC.5 form one group of six, and PC.6 and PC.7 a pair of their own.
        /// </summary>
        private static readonly Dictionary<string, List<string>> _pinSyncMapping = new Dictionary<string, List<string>>
        {
            { "PA.12", new List<string> { "PA.13" } },
            { "PA.13", new List<string> { "PA.12" } },
            { "PB.1", new List<string> { "PB.2", "PB.3" } },
            { "PB.2", new List<string> { "PB.1", "PB.3" } },
            { "PB.3", new List<string> { "PB.1", "PB.2" } },
            { "PB.4", new List<string> { "PB.5" } },
            { "PB.5", new List<string> { "PB.4" } },
            { "PB.9", new List<string> { "PB.10", "PB.11" } },
            { "PB.10", new List<string> { "PB.9", "PB.11" } },
           { "PB.11", new List<string> { "PB.9", "PB.10" } },
            { "PC.0", new List<string> { "PC.1", "PC.2", "PC.3", "PC.4", "PC.5" } },
            { "PC.1", new List<string> { "PC.0", "PC.2", "PC.3", "PC.4", "PC.5" } },
            { "PC.2", new List<string> { "PC.0", "PC.1", "PC.3", "PC.4", "PC.5" } },
            { "PC.3", new List<string> { "PC.0", "PC.1", "PC.2", "PC.4", "PC.5" } },
            { "PC.4", new List<string> { "PC.0", "PC.1", "PC.2", "PC.3", "PC.5" } },
            { "PC.5", new List<string> { "PC.0", "PC.1", "PC.2", "PC.3", "PC.4" } },
            { "PC.6", new List<string> { "PC.7" } },
            { "PC.7", new List<string> { "PC.6" } }
        };
        /// <summary>
        /// Labels of the five LVR levels offered at each high IRC clock, highest first. Position
        /// matters: slot 2 is the default, which InitializeLvrVoltageVm paints with _defaultBrush
        /// and falls back to. Each label must sit at the same position as its LvrVoltage in
        /// _clockLvrVoltageNX11PMapping, because the label is what is shown but the enum at that
        /// position is what is saved.
        /// </summary>
        private static readonly Dictionary<SystemClock, List<String>> _clockLvrOptionNX11PMapping
            = new Dictionary<SystemClock, List<string>>()
        {
            { SystemClock.HighIrc12MHz, new List<string>() { "2.0 V", "1.9 V", "1.8 V", "1.7 V", "1.6 V" } },
            { SystemClock.HighIrc16MHz, new List<string>() { "2.2 V", "2.1 V", "2.0 V", "1.9 V", "1.8 V" } },
            { SystemClock.HighIrc24MHz, new List<string>() { "2.6 V", "2.5 V", "2.4 V", "2.3 V", "2.2 V" } },
            { SystemClock.HighIrc32MHz, new List<string>() { "2.9 V", "2.8 V", "2.7 V", "2.6 V", "2.5 V" } }
        };

        /// <summary>
        /// Matches the NX11P table except at 32 MHz, where the levels run one step higher, from 3.0
        /// V down to 2.6 V. It must stay aligned position for position with
        /// _clockLvrVoltageNX12PMapping.
        /// </summary>
        private static readonly Dictionary<SystemClock, List<String>> _clockLvrOptionNX12PMapping
            = new Dictionary<SystemClock, List<string>>()
        {
            { SystemClock.HighIrc12MHz, new List<string>() { "2.0 V", "1.9 V", "1.8 V", "1.7 V", "1.6 V" } },
            { SystemClock.HighIrc16MHz, new List<string>() { "2.2 V", "2.1 V", "2.0 V", "1.9 V", "1.8 V" } },
            { SystemClock.HighIrc24MHz, new List<string>() { "2.6 V", "2.5 V", "2.4 V", "2.3 V", "2.2 V" } },
            { SystemClock.HighIrc32MHz, new List<string>() { "3.0 V", "2.9 V", "2.8 V", "2.7 V", "2.6 V" } }
        };

        private static readonly Dictionary<SystemClock, List<String>> _clockLvrOptionNX12FMapping
            = new Dictionary<SystemClock, List<string>>()
        {
            { SystemClock.HighIrc12MHz, new List<string>() { "1.8 V", "1.65 V", "1.5 V", "1.35 V", ""} },
            { SystemClock.HighIrc16MHz, new List<string>() { "1.8 V", "1.65 V", "1.5 V", "1.35 V", ""} },
            { SystemClock.HighIrc24MHz, new List<string>() { "1.8 V", "1.65 V", "1.5 V", "1.35 V", ""} },
            { SystemClock.HighIrc32MHz, new List<string>() { "1.8 V", "1.65 V", "1.5 V", "1.35 V", ""} }
        };

        /// <summary>
        /// Picks the label table for a body ID. Its keys must match those of
        /// _lvrVoltageBodyMapping: InitializeLvrVoltageVm takes labels from here and the selection
        /// from there, and SaveLvrVoltageVm reads only the other table. A body missing here keeps
        /// the single fixed level Load sets. The three NX11E bodies share the NX12P table.
        /// </summary>
        private static readonly Dictionary<MaskRomId, Dictionary<SystemClock, List<string>>> _lvrOptionBodyMapping
            = new Dictionary<MaskRomId, Dictionary<SystemClock, List<string>>>()
        {
            { MaskRomId.NX11P_2, _clockLvrOptionNX11PMapping },
            { MaskRomId.NX11P_3, _clockLvrOptionNX11PMapping },
            { MaskRomId.NX11P_4, _clockLvrOptionNX11PMapping },
            { MaskRomId.NX11P_5, _clockLvrOptionNX11PMapping },
            { MaskRomId.NX11P_40, _clockLvrOptionNX11PMapping },
            { MaskRomId.NX11P_41, _clockLvrOptionNX11PMapping },
            { MaskRomId.NX11P_42, _clockLvrOptionNX11PMapping },
            { MaskRomId.NX11P_70, _clockLvrOptionNX11PMapping },
            { MaskRomId.NX11P_71, _clockLvrOptionNX11PMapping },
            { MaskRomId.NX12P_2, _clockLvrOptionNX12PMapping },
            { MaskRomId.NX12P_20, _clockLvrOptionNX12PMapping },
            { MaskRomId.NX12P_21, _clockLvrOptionNX12PMapping },
            { MaskRomId.NX12P_22, _clockLvrOptionNX12PMapping },
            { MaskRomId.NX12P_40, _clockLvrOptionNX12PMapping },
            { MaskRomId.NX12P_41, _clockLvrOptionNX12PMapping },
            { MaskRomId.NX12P_42, _clockLvrOptionNX12PMapping },
            { MaskRomId.NX12P_70, _clockLvrOptionNX12PMapping },
            { MaskRomId.NX12P_71, _clockLvrOptionNX12PMapping },
            { MaskRomId.NX12P_1, _clockLvrOptionNX12PMapping },
            { MaskRomId.NX12P_6, _clockLvrOptionNX12PMapping },
            { MaskRomId.NX12P_7, _clockLvrOptionNX12PMapping },
            { MaskRomId.NX12P_72, _clockLvrOptionNX12PMapping },
            { MaskRomId.NX11E_1L, _clockLvrOptionNX12PMapping },
            { MaskRomId.NX11E_1H, _clockLvrOptionNX12PMapping },
            { MaskRomId.NX11E_2L, _clockLvrOptionNX12PMapping },
        };

        /// <summary>
        /// LvrVoltage values stored in the body for each slot of the matching label list;
        /// SaveLvrVoltageVm writes voltageValueList[slot]. Example: at 24 MHz, slot 3 saves Lvr23,
        /// which is shown as "2.3 V".
        /// </summary>
        private static readonly Dictionary<SystemClock, List<LvrVoltage>> _clockLvrVoltageNX11PMapping
            = new Dictionary<SystemClock, List<LvrVoltage>>()
        {
            { SystemClock.HighIrc12MHz, new List<LvrVoltage>(){ LvrVoltage.Lvr20, LvrVoltage.Lvr19, LvrVoltage.Lvr18, LvrVoltage.Lvr17, LvrVoltage.Lvr16 } },
            { SystemClock.HighIrc16MHz, new List<LvrVoltage>(){ LvrVoltage.Lvr22, LvrVoltage.Lvr21, LvrVoltage.Lvr20, LvrVoltage.Lvr19, LvrVoltage.Lvr18 } },
            { SystemClock.HighIrc24MHz, new List<LvrVoltage>(){ LvrVoltage.Lvr26, LvrVoltage.Lvr25, LvrVoltage.Lvr24, LvrVoltage.Lvr23, LvrVoltage.Lvr22 } },
            { SystemClock.HighIrc32MHz, new List<LvrVoltage>(){ LvrVoltage.Lvr29, LvrVoltage.Lvr28, LvrVoltage.Lvr27, LvrVoltage.Lvr26, LvrVoltage.Lvr25 } }
        };

        /// <summary>
        /// Enum counterpart of _clockLvrOptionNX12PMapping. At 32 MHz, slot 0 saves Lvr30 to match
        /// the "3.0 V" label.
        /// </summary>
        private static readonly Dictionary<SystemClock, List<LvrVoltage>> _clockLvrVoltageNX12PMapping
            = new Dictionary<SystemClock, List<LvrVoltage>>()
        {
            { SystemClock.HighIrc12MHz, new List<LvrVoltage>(){ LvrVoltage.Lvr20, LvrVoltage.Lvr19, LvrVoltage.Lvr18, LvrVoltage.Lvr17, LvrVoltage.Lvr16 } },
            { SystemClock.HighIrc16MHz, new List<LvrVoltage>(){ LvrVoltage.Lvr22, LvrVoltage.Lvr21, LvrVoltage.Lvr20, LvrVoltage.Lvr19, LvrVoltage.Lvr18 } },
            { SystemClock.HighIrc24MHz, new List<LvrVoltage>(){ LvrVoltage.Lvr26, LvrVoltage.Lvr25, LvrVoltage.Lvr24, LvrVoltage.Lvr23, LvrVoltage.Lvr22 } },
            { SystemClock.HighIrc32MHz, new List<LvrVoltage>(){ LvrVoltage.Lvr30, LvrVoltage.Lvr29, LvrVoltage.Lvr28, LvrVoltage.Lvr27, LvrVoltage.Lvr26 } }
        };

        private static readonly Dictionary<SystemClock, List<LvrVoltage>> _clockLvrVoltageNX12FMapping
            = new Dictionary<SystemClock, List<LvrVoltage>>()
        {
            { SystemClock.HighIrc12MHz, new List<LvrVoltage>(){ LvrVoltage.Lvr19, LvrVoltage.Lvr18, LvrVoltage.Lvr17, LvrVoltage.Lvr16, LvrVoltage.Lvr16 } },
            { SystemClock.HighIrc16MHz, new List<LvrVoltage>(){ LvrVoltage.Lvr19, LvrVoltage.Lvr18, LvrVoltage.Lvr17, LvrVoltage.Lvr16, LvrVoltage.Lvr16 } },
            { SystemClock.HighIrc24MHz, new List<LvrVoltage>(){ LvrVoltage.Lvr19, LvrVoltage.Lvr18, LvrVoltage.Lvr17, LvrVoltage.Lvr16, LvrVoltage.Lvr16 } },
            { SystemClock.HighIrc32MHz, new List<LvrVoltage>(){ LvrVoltage.Lvr19, LvrVoltage.Lvr18, LvrVoltage.Lvr17, LvrVoltage.Lvr16, LvrVoltage.Lvr16 } },
            { SystemClock.HighIcr40MHz, new List<LvrVoltage>(){ LvrVoltage.Lvr19, LvrVoltage.Lvr18, LvrVoltage.Lvr17, LvrVoltage.Lvr16, LvrVoltage.Lvr16 } },
            { SystemClock.HighIrc48MHz, new List<LvrVoltage>(){ LvrVoltage.Lvr19, LvrVoltage.Lvr18, LvrVoltage.Lvr17, LvrVoltage.Lvr16, LvrVoltage.Lvr16 } }
        };

        /// <summary>
        /// Chooses the enum table by body ID and is kept key for key with _lvrOptionBodyMapping.
        /// When an ID is missing, SaveLvrVoltageVm leaves the body's LvrVoltage untouched and
        /// InitializeLvrVoltageVm keeps whichever slot was already selected.
        /// </summary>
        private static readonly Dictionary<MaskRomId, Dictionary<SystemClock, List<LvrVoltage>>> _lvrVoltageBodyMapping
            = new Dictionary<MaskRomId, Dictionary<SystemClock, List<LvrVoltage>>>()
        {
            { MaskRomId.NX11P_2, _clockLvrVoltageNX11PMapping },
            { MaskRomId.NX11P_3, _clockLvrVoltageNX11PMapping },
            { MaskRomId.NX11P_4, _clockLvrVoltageNX11PMapping },
            { MaskRomId.NX11P_5, _clockLvrVoltageNX11PMapping },
            { MaskRomId.NX11P_40, _clockLvrVoltageNX11PMapping },
            { MaskRomId.NX11P_41, _clockLvrVoltageNX11PMapping },
            { MaskRomId.NX11P_42, _clockLvrVoltageNX11PMapping },
            { MaskRomId.NX11P_70, _clockLvrVoltageNX11PMapping },
            { MaskRomId.NX11P_71, _clockLvrVoltageNX11PMapping },
            { MaskRomId.NX12P_2, _clockLvrVoltageNX12PMapping },
            { MaskRomId.NX12P_20, _clockLvrVoltageNX12PMapping },
            { MaskRomId.NX12P_21, _clockLvrVoltageNX12PMapping },
            { MaskRomId.NX12P_22, _clockLvrVoltageNX12PMapping },
            { MaskRomId.NX12P_40, _clockLvrVoltageNX12PMapping },
            { MaskRomId.NX12P_41, _clockLvrVoltageNX12PMapping },
            { MaskRomId.NX12P_42, _clockLvrVoltageNX12PMapping },
            { MaskRomId.NX12P_70, _clockLvrVoltageNX12PMapping },
            { MaskRomId.NX12P_71, _clockLvrVoltageNX12PMapping },
            { MaskRomId.NX12P_1, _clockLvrVoltageNX12PMapping },
            { MaskRomId.NX12P_6, _clockLvrVoltageNX12PMapping },
            { MaskRomId.NX12P_7, _clockLvrVoltageNX12PMapping },
            { MaskRomId.NX12P_72, _clockLvrVoltageNX12PMapping },
            { MaskRomId.NX11E_1L, _clockLvrVoltageNX12PMapping },
            { MaskRomId.NX11E_1H, _clockLvrVoltageNX12PMapping },
            { MaskRomId.NX11E_2L, _clockLvrVoltageNX12PMapping },
        };

        /// <summary>
        /// Header texts given to the enable/disable and SPI child view models during Load.
        /// </summary>
        private const string LvrEnableString = "LVR";
        private const string LvrInHaltModeString = "LVR (Halt Mode)";
        private const string WdtEnableString = "WDT";
        private const string IRamEnableString = "IRAM";
        private const string VrRamSavingString = "VR RAM Saving";
        private const string VrAdaptString = "VR Adapt";
        /// <summary>
        /// The one fixed LVR level Load shows for bodies without an LVR table: 2.8 V when the body
        /// supports ForV10, otherwise 2.7 V.
        /// </summary>
        private const string Voltage2_7V = "2.7 V";
        private const string Voltage2_8V = "2.8 V";
        private const string Spi0AccessModeString = "SPI0";
        private const string Spi1AccessModeString = "SPI1";

        /// <summary>
        /// Header and option texts for the two three-choice controls. Options one, two and three
        /// map to the enum values in the Get…FromOption methods further down, so the text order has
        /// to follow that mapping.
        /// </summary>
        private const string PwmCurrentHeaderString = "PWM Current";
        private const string PwmCurrentNormalString = "Normal";
        private const string PwmCurrentLargeString = "Large";
        private const string PwmCurrentUltraString = "Ultra";

        private const string SpeakerImpedanceHeaderString = "Speaker (ohms)";
        private const string SpeakerImpedance4ohmString = "4";
        private const string SpeakerImpedance8ohmString = "8";
        private const string SpeakerImpedance16ohmString = "16";

        /// <summary>
        /// Foregrounds for the LVR level labels, shared by every instance: black for ordinary
        /// slots, light salmon for slot 4 (the lowest level), and blue for the default slot 2 and
        /// for the single fixed level.
        /// </summary>
        private static Brush _normalBrush = new SolidColorBrush(Colors.Black);
        private static Brush _warningBrush = new SolidColorBrush(Colors.LightSalmon);
        private static Brush _defaultBrush = new SolidColorBrush(Colors.Blue);
        private static Brush _disableBrush = new SolidColorBrush(Colors.DarkGray);

        /// <summary>
        /// Child view models are created once per instance and exposed read-only, so bindings keep
        /// the same objects; Load refills their values rather than replacing them.
        /// </summary>
        private readonly OscOptionsViewModel _oscOptionsVm = new OscOptionsViewModel();
        private readonly VddOptionViewModel _vddVoltageVm = new VddOptionViewModel();
        private readonly EnableDisableViewModel _lvrEnableVm = new EnableDisableViewModel();
        private readonly EnableDisableViewModel _lvrInHaltModeVm = new EnableDisableViewModel();
        private readonly LdoVoltageViewModel _ldoVoltageVm = new LdoVoltageViewModel();
        private readonly EnableDisableViewModel _wdtEnableVm = new EnableDisableViewModel();
        private readonly EnableDisableViewModel _iRamEnableVm = new EnableDisableViewModel();
        private readonly CyberonVROptionViewModel _cyberonVRVm = new CyberonVROptionViewModel();
        private readonly EnableDisableViewModel _vrRamSavingVm = new EnableDisableViewModel();
        private readonly EnableDisableViewModel _vrAdaptVm = new EnableDisableViewModel();
        private readonly LvrVoltageViewModel _lvrVoltageVm = new LvrVoltageViewModel();
        private readonly InputVoltageOptionViewModel _inputVoltageVm = new InputVoltageOptionViewModel();
        private readonly ALDOOptionViewModel _ALDOVm = new ALDOOptionViewModel();
        /// <summary>
        /// One row per Io-capable pin, in the order of the body's pin list. SaveIoModelGroup
        /// matches rows to pins by that position, so rows must not be added, removed or reordered
        /// outside CreateIoModelGroup.
        /// </summary>
        private readonly ObservableCollection<IoModel> _ioModelGroup = new ObservableCollection<IoModel>();
        private readonly SpiFlashVoltageViewModel _spiFlashVoltageVm = new SpiFlashVoltageViewModel();
        private readonly SpiOptionViewModel _spi0AccessModeVm = new SpiOptionViewModel();
        private readonly SpiOptionViewModel _spi1AccessModeVm = new SpiOptionViewModel();
        private readonly IspOptionViewModel _ispOptionVm = new IspOptionViewModel();
        private readonly CustomThreeOptionViewModel _pwmCurrentVm = new CustomThreeOptionViewModel();
        private readonly CustomThreeOptionViewModel _speakerImpedanceVm = new CustomThreeOptionViewModel();

        /// <summary>
        /// The body this window edits, held as an Nx1MaskRom. It is assigned in the constructor,
        /// where a body of another type gives null, and its option fields are written only by Save.
        /// </summary>
        private Nx1MaskRom _maskRom;
        private Visibility _adcColumnVisibility;
        private Visibility _extIntColumnVisibility;
        private Visibility _timerColumnVisibility;
        private Visibility _i2CColumnVisibility;
        private Visibility _pwmColumnVisibility;
        private Visibility _irColumnVisibility;
        private Visibility _spi0ColumnVisibility;
        private Visibility _spi1ColumnVisibility;
        private Visibility _oscColumnVisibility;
        private Visibility _sdcColumnVisibility;
        private Visibility _vrBorderVisibility;
        private Visibility _ioOptionVisibility;

        #region Public Property
        /// <summary>
        /// Each visibility property here raises PropertyChanged only when the value actually
        /// changes, passing the property's own name as text. That string has to follow any rename,
        /// or the bound element stops updating.
        /// </summary>
        public Visibility AdcColumnVisibility
        {
            get { return _adcColumnVisibility; }
            set
            {
                if (_adcColumnVisibility == value)
                {
                    return;
                }

                _adcColumnVisibility = value;
                RaisePropertyChanged("AdcColumnVisibility");
            }
        }

        public Visibility ExtIntColumnVisibility
        {
            get { return _extIntColumnVisibility; }
            set
            {
                if (_extIntColumnVisibility == value)
                {
                    return;
                }

                _extIntColumnVisibility = value;
                RaisePropertyChanged("ExtIntColumnVisibility");
            }
        }

        public Visibility TimerColumnVisibility
        {
            get { return _timerColumnVisibility; }
            set
            {
                if (_timerColumnVisibility == value)
                {
                    return;
                }

                _timerColumnVisibility = value;
                RaisePropertyChanged("TimerColumnVisibility");
            }
        }

        public Visibility I2CColumnVisibility
        {
            get { return _i2CColumnVisibility; }
            set
            {
                if (_i2CColumnVisibility == value)
                {
                    return;
                }

                _i2CColumnVisibility = value;
                RaisePropertyChanged("I2CColumnVisibility");
            }
        }

        public Visibility PwmColumnVisibility
        {
            get { return _pwmColumnVisibility; }
            set
            {
                if (_pwmColumnVisibility == value)
                {
                    return;
                }

                _pwmColumnVisibility = value;
                RaisePropertyChanged("PwmColumnVisibility");
            }
        }

        public Visibility IrColumnVisibility
        {
            get { return _irColumnVisibility; }
            set
            {
                if (_irColumnVisibility == value)
                {
                    return;
                }

                _irColumnVisibility = value;
                RaisePropertyChanged("IrColumnVisibility");
            }
        }

        public Visibility Spi0ColumnVisibility
        {
            get { return _spi0ColumnVisibility; }
            set
            {
                if (_spi0ColumnVisibility == value)
                {
                    return;
                }

                _spi0ColumnVisibility = value;
                RaisePropertyChanged("Spi0ColumnVisibility");
            }
        }

        public Visibility Spi1ColumnVisibility
        {
            get { return _spi1ColumnVisibility; }
            set
            {
                if (_spi1ColumnVisibility == value)
                {
                    return;
                }

                _spi1ColumnVisibility = value;
                RaisePropertyChanged("Spi1ColumnVisibility");
            }
        }

        public Visibility OscColumnVisibility
        {
            get { return _oscColumnVisibility; }
            set
            {
                if (_oscColumnVisibility == value)
                {
                    return;
                }

                _oscColumnVisibility = value;
                RaisePropertyChanged("OscColumnVisibility");
            }
        }

        public Visibility SdcColumnVisibility
        {
            get { return _sdcColumnVisibility; }
            set
            {
                if (_sdcColumnVisibility == value)
                {
                    return;
                }

                _sdcColumnVisibility = value;
                RaisePropertyChanged("SdcColumnVisibility");
            }
        }

        /// <summary>
        /// Set by Load from IsSupportVr.
        /// </summary>
        public Visibility VrBorderVisibility
        {
            get { return _vrBorderVisibility; }
            set
            {
                if (_vrBorderVisibility == value)
                {
                    return;
                }

                _vrBorderVisibility = value;
                RaisePropertyChanged("VrBorderVisibility");
            }
        }

        /// <summary>
        /// Set by CreateIoModelGroup, collapsed when the body has no pin that supports Io.
        /// </summary>
        public Visibility IoOptionVisibility
        {
            get { return _ioOptionVisibility; }
            set
            {
                if (_ioOptionVisibility == value)
                {
                    return;
                }

                _ioOptionVisibility = value;
                RaisePropertyChanged("IoOptionVisibility");
            }
        }

        public OscOptionsViewModel OscOptionsVm
        {
            get { return _oscOptionsVm; }
        }

        public VddOptionViewModel VddVoltageVm
        {
            get { return _vddVoltageVm; }
        }

        public EnableDisableViewModel LvrEnableVm
        {
            get { return _lvrEnableVm; }
        }

        public EnableDisableViewModel LvrInHaltModeVm
        {
            get { return _lvrInHaltModeVm; }
        }

        public LdoVoltageViewModel LdoVoltageVm
        {
            get { return _ldoVoltageVm; }
        }

        public EnableDisableViewModel WdtEnableVm
        {
            get { return _wdtEnableVm; }
        }

        public EnableDisableViewModel IRamEnableVm
        {
            get { return _iRamEnableVm; }
        }

        public CyberonVROptionViewModel CyberonVRVm
        {
            get { return _cyberonVRVm; }
        }

        public EnableDisableViewModel VrRamSavingVm
        {
            get { return _vrRamSavingVm; }
        }

        public EnableDisableViewModel VrAdaptVm
        {
            get { return _vrAdaptVm; }
        }

        public LvrVoltageViewModel LvrVoltageVm
        {
            get { return _lvrVoltageVm; }
        }

        public InputVoltageOptionViewModel InputVoltageVm
        {
            get { return _inputVoltageVm; }
        }

        public ALDOOptionViewModel ALDOVm
        {
            get { return _ALDOVm; }
        }

        public ObservableCollection<IoModel> IoModelGroup
        {
            get { return _ioModelGroup; }
        }

        public SpiFlashVoltageViewModel SpiFlashVoltageVm
        {
            get { return _spiFlashVoltageVm; }
        }

        public SpiOptionViewModel Spi0AccessModeVm
        {
            get { return _spi0AccessModeVm; }
        }

        public SpiOptionViewModel Spi1AccessModeVm
        {
            get { return _spi1AccessModeVm; }
        }

        public IspOptionViewModel IspOptionVm
        {
            get { return _ispOptionVm; }
        }

        public CustomThreeOptionViewModel PwmCurrentVm
        {
            get { return _pwmCurrentVm; }
        }

        public CustomThreeOptionViewModel SpeakerImpedanceVm
        {
            get { return _speakerImpedanceVm; }
        }

        /// <summary>
        /// Optional listener that VddChanged calls with the new supply. It runs after the
        /// oscillator flag and the analog regulator level are updated and before the LDO level is.
        /// A null value is skipped, and it is never called for NX11TransparentUI bodies.
        /// </summary>
        public Action<VddVoltage> VddChangedAction { get; set; }

        #endregion

        public HwOptionNx1ViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config,
            bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
            : base(maskRom, config)
        {
            _maskRom = maskRom as Nx1MaskRom;
            // A supply change moves the regulator levels with it; Load sets the regulator levels
            // after the supply, so the stored levels are what loading shows.
            VddVoltageVm.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(VddOptionViewModel.Vdd))
                {
                    VddChanged();
                }
            };
            Initialize(config);
        }

        /// <summary>
        /// Fills the controls from the body, or from a configure file when a path is given. The
        /// file is decoded into a fresh body, so _maskRom changes only when Save runs.
        /// </summary>
        protected override void Load(string filePath)
        {
            // Starts from the edited body and is replaced by the decoded body when a path is
            // given, so every step below reads from whichever body was chosen.
            var maskRom = _maskRom;
            if (!string.IsNullOrEmpty(filePath))
            {
                var configureFile = ConfigureFileManager.Read(filePath).ConfigureFile;
                // Both NX1 configure file kinds are accepted. Any other kind is refused with E0000
                // before anything on screen changes.
                if (!(configureFile is NX1ConfigureFile) && !(configureFile is NX1FConfigureFile))
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }

                // A file saved for another chip family is refused before it is decoded.
                IMicronMaskRom body = (IMicronMaskRom)MaskRomManager.GetBody(_maskRom.Id);
                if (body.Family != configureFile.ChipFamily)
                {
                    throw new ArgumentException(string.Format(MessageService.GetMessageString("E0001"), MessageService.Replace("NX1")));
                }

                // LoadFrom fills the fresh body from the file's data through the ref parameter, so
                // the result is re-checked as an Nx1MaskRom next. A false result refuses the file
                // with E0000.
                if (!ConfigBlockConverter.LoadFrom(configureFile.Data, ref body))
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }

                maskRom = body as Nx1MaskRom;
                if (maskRom == null)
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }

                // The voice recognition and ISP options travel beside the config block, as
                // CreateConfigure writes them.
                if (configureFile is NX1ConfigureFile nx1File)
                {
                    maskRom.CyberonVREnable = nx1File.ConfigBlockInfo.CyberonVREnable;
                    maskRom.CyberonVRType = nx1File.ConfigBlockInfo.CyberonVRType;
                    maskRom.VrRamSaving = nx1File.ConfigBlockInfo.VrRamSaving;
                    maskRom.VrAdapt = nx1File.ConfigBlockInfo.VrAdapt;
                }
                else if (configureFile is NX1FConfigureFile nx1FFile)
                {
                    // Only this file kind carries the ISP type, SPI flash size index and UART baud
                    // rate. For the other kind, those keep whatever the decoded body holds.
                    maskRom.CyberonVREnable = nx1FFile.ConfigBlockInfo.CyberonVREnable;
                    maskRom.CyberonVRType = nx1FFile.ConfigBlockInfo.CyberonVRType;
                    maskRom.VrRamSaving = nx1FFile.ConfigBlockInfo.VrRamSaving;
                    maskRom.VrAdapt = nx1FFile.ConfigBlockInfo.VrAdapt;
                    maskRom.ISPType = nx1FFile.ConfigBlockInfo.ISPType;
                    maskRom.SpiFlashSizeIndex = nx1FFile.ConfigBlockInfo.SpiFlashSizeIndex;
                    maskRom.UARTBaudRate = nx1FFile.ConfigBlockInfo.UARTBaudRate;
                }

                // The rows are replaced only after the file has passed every check.
                _ioModelGroup.Clear();
            }

            // Rows are rebuilt from the chosen body; the order set here is the order
            // SaveIoModelGroup relies on.
            CreateIoModelGroup(maskRom);

            OscOptionsVm.HighOsc = maskRom.HighOsc;
            OscOptionsVm.LowOsc = maskRom.LowOsc;
            // The allowed clock choices are set before the loaded clock is assigned. Bodies
            // outside the two ID groups in that method keep the choices OscOptionsVm already had.
            SetNX1EFSystemClockEnableStatus();
            OscOptionsVm.HighIrc = maskRom.SystemClock;
            // Hooked after the loaded clock is in place, so loading keeps the stored LVR choice.
            OscOptionsVm.HighIrcChangedAction = HighIrcChanged;

            VddVoltageVm.Vdd = maskRom.VDD;

            LvrEnableVm.HeaderText = LvrEnableString;
            LvrEnableVm.Option = maskRom.LVREnable;
            LvrInHaltModeVm.HeaderText = LvrInHaltModeString;
            LvrInHaltModeVm.Option = maskRom.LvrInHaltMode;

            // Bodies without an LVR table show their one fixed level.
            LvrVoltageVm.VoltageItem0 = IsSupportMic() ? Voltage2_8V : Voltage2_7V;
            LvrVoltageVm.Item0Foreground = _defaultBrush;
            LvrVoltageVm.VoltageItem1Visibility = Visibility.Collapsed;
            LvrVoltageVm.VoltageItem2Visibility = Visibility.Collapsed;
            LvrVoltageVm.VoltageItem3Visibility = Visibility.Collapsed;
            LvrVoltageVm.VoltageItem4Visibility = Visibility.Collapsed;
            LvrVoltageVm.LvrVoltageIndex = SelectedVoltageIndex.Item0;
            // Replaces the fixed level with the five labels of the body's table, when one exists
            // for the loaded clock, and selects the stored level. NX11TransparentUI bodies get a
            // single 1.8 V level instead.
            InitializeLvrVoltageVm(maskRom);

            // Both regulator controls show the same stored LDO33Voltage; Save reads back only one
            // of them, chosen by body ID.
            LdoVoltageVm.LdoVoltage = maskRom.LDO33Voltage;
            ALDOVm.ALDOVoltage = maskRom.LDO33Voltage;

            WdtEnableVm.HeaderText = WdtEnableString;
            WdtEnableVm.Option = maskRom.WDTEnable;
            IRamEnableVm.HeaderText = IRamEnableString;
            IRamEnableVm.Option = maskRom.IRAMEnable;

            // The VR controls are enabled and shown only for bodies that support ForVr, but the
            // stored switch is loaded either way.
            CyberonVRVm.IsVREnable = IsSupportVr();
            CyberonVRVm.CyberonVRVisibility = IsSupportVr() ? Visibility.Visible : Visibility.Collapsed;
            CyberonVRVm.CyberonVR = maskRom.CyberonVREnable ? OptionSwitch.Enable : OptionSwitch.Disable;
            CyberonVRVm.CyberonVrEnableChanged = VrEnableChanged;
            VrRamSavingVm.HeaderText = VrRamSavingString;
            VrRamSavingVm.Option = maskRom.VrRamSaving ? OptionSwitch.Enable : OptionSwitch.Disable;
            VrAdaptVm.HeaderText = VrAdaptString;
            VrAdaptVm.Option = maskRom.VrAdapt ? OptionSwitch.Enable : OptionSwitch.Disable;
            // Called once by hand because the change hook was attached only after the loaded
            // switch was set. It makes VR Adapt editable exactly when the loaded VR switch is on.
            VrEnableChanged();
            VrBorderVisibility = IsSupportVr() ? Visibility.Visible : Visibility.Collapsed;

            InputVoltageVm.InputVoltage = maskRom.InputVoltage;

            // Maps the stored flash supply to a slot; a value that has no slot shows as Unknown.
            SpiFlashVoltageVm.SpiVoltageIndex = GetVoltageIndexFromVoltage(maskRom.SpiFlashVoltage);

            Spi0AccessModeVm.HeaderText = Spi0AccessModeString;
            // The stored SPI0 mode is split into two controls: Gpio selects GPIO, Quad selects SPI
            // with quad IO, and Normal selects SPI with normal IO. Save joins them back the same
            // way.
            Spi0AccessModeVm.SpiFunction = maskRom.Spi0AccessMode == SpiAccessMode.Gpio ? SpiFunctions.GPIO : SpiFunctions.SPI;
            Spi0AccessModeVm.IoMode = maskRom.Spi0AccessMode == SpiAccessMode.Quad ? SpiIoMode.QUAD : SpiIoMode.NORMAL;
            Spi1AccessModeVm.HeaderText = Spi1AccessModeString;
            // SPI1 never offers quad mode, and Spi1FunctioChanged turns it off again whenever the
            // function changes. Save writes only Gpio or Normal, so a stored Quad value reads back
            // as SPI and is saved as Normal.
            Spi1AccessModeVm.SupportQuadMode = false;
            Spi1AccessModeVm.SpiFunction = maskRom.Spi1AccessMode == SpiAccessMode.Gpio ? SpiFunctions.GPIO : SpiFunctions.SPI;
            Spi1AccessModeVm.SpiFunctionChangedAction = Spi1FunctioChanged;

            IspOptionVm.TargetMaskRom = maskRom;
            IspOptionVm.IspOption = maskRom.ISPOption;
            IspOptionVm.IspType = maskRom.ISPType;
            IspOptionVm.SelectedSpiFlashSizeIndex = maskRom.SpiFlashSizeIndex;
            // The baud rate becomes editable text here. Ok and Save parse it back and require a
            // value from 9600 to 1000000.
            IspOptionVm.BaudRateText = maskRom.UARTBaudRate.ToString();

            PwmCurrentVm.HeaderText = PwmCurrentHeaderString;
            PwmCurrentVm.OptionOneText = PwmCurrentNormalString;
            PwmCurrentVm.OptionTwoText = PwmCurrentLargeString;
            PwmCurrentVm.OptionThreeText = PwmCurrentUltraString;
            PwmCurrentVm.DefaultOption = OptionSelect.OptionOne;
            // Stored values outside the mapped cases fall back to each control's default choice:
            // option one (Normal) for current, option two (8 ohms) for the speaker.
            PwmCurrentVm.Option = GetOptionFromPwmCurrent(maskRom.PwmCurrent);

            SpeakerImpedanceVm.HeaderText = SpeakerImpedanceHeaderString;
            SpeakerImpedanceVm.OptionOneText = SpeakerImpedance4ohmString;
            SpeakerImpedanceVm.OptionTwoText = SpeakerImpedance8ohmString;
            SpeakerImpedanceVm.OptionThreeText = SpeakerImpedance16ohmString;
            SpeakerImpedanceVm.DefaultOption = OptionSelect.OptionTwo;
            SpeakerImpedanceVm.Option = GetOptionFromSpeakerImpedance(maskRom.SpeakerImpedance);
        }

        /// <summary>
        /// Copies every control back into _maskRom, the body given to the constructor, then writes
        /// a configure file when a path is given. The baud rate check can throw after the clock,
        /// supply, LVR, LDO, VR, SPI flash and ISP fields are already assigned. The PWM, speaker
        /// and pin settings, and the file itself, come only after that check.
        /// </summary>
        protected override void Save(string filePath)
        {
            _maskRom.HighOsc = OscOptionsVm.HighOsc;
            _maskRom.LowOsc = OscOptionsVm.LowOsc;
            _maskRom.SystemClock = OscOptionsVm.HighIrc;

            _maskRom.VDD = VddVoltageVm.Vdd;

            _maskRom.LvrInHaltMode = LvrInHaltModeVm.Option;
            // SaveLvrVoltageVm picks its enum list with OscOptionsVm.HighIrc, the clock currently
            // shown, so the saved level always belongs to that clock's list.
            SaveLvrVoltageVm();

            // These bodies save the analog regulator control's value; every other body saves the
            // LDO control's value.
            if (_maskRom.Id == MaskRomId.NX12P_71 || _maskRom.Id == MaskRomId.NX12P_1 ||
                _maskRom.Id == MaskRomId.NX12P_6 || _maskRom.Id == MaskRomId.NX12P_7 ||
                _maskRom.Id == MaskRomId.NX12P_72 || _maskRom.Id == MaskRomId.NX11E_1L ||
                _maskRom.Id == MaskRomId.NX11E_1H || _maskRom.Id == MaskRomId.NX11E_2L)
            {
                _maskRom.LDO33Voltage = ALDOVm.ALDOVoltage;
            }
            else
            {
                _maskRom.LDO33Voltage = LdoVoltageVm.LdoVoltage;
            }

            _maskRom.WDTEnable = WdtEnableVm.Option;
            _maskRom.IRAMEnable = IRamEnableVm.Option;

            _maskRom.CyberonVREnable = (CyberonVRVm.CyberonVR == OptionSwitch.Enable);

            _maskRom.VrRamSaving = VrRamSavingVm.Option == OptionSwitch.Enable;
            _maskRom.VrAdapt = VrAdaptVm.Option == OptionSwitch.Enable;

            _maskRom.InputVoltage = InputVoltageVm.InputVoltage;

            // The flash supply is written only for the multi-chip bodies and for NX11P_70, NX11P_2
            // and NX11P_3. Other bodies keep their stored value whatever the control shows.
            if (IsMcpBody() || _maskRom.Id == MaskRomId.NX11P_70 || _maskRom.Id == MaskRomId.NX11P_2 || _maskRom.Id == MaskRomId.NX11P_3)
                _maskRom.SpiFlashVoltage = GetVoltageFromVoltageIndex(SpiFlashVoltageVm.SpiVoltageIndex);

            if (Spi0AccessModeVm.SpiFunction == SpiFunctions.GPIO)
            {
                _maskRom.Spi0AccessMode = SpiAccessMode.Gpio;
            }
            else
            {
                _maskRom.Spi0AccessMode = Spi0AccessModeVm.IoMode == SpiIoMode.QUAD ? SpiAccessMode.Quad : SpiAccessMode.Normal;
            }

            _maskRom.Spi1AccessMode = Spi1AccessModeVm.SpiFunction == SpiFunctions.GPIO ? SpiAccessMode.Gpio : SpiAccessMode.Normal;

            _maskRom.ISPOption = IspOptionVm.IspOption;
            _maskRom.ISPType = IspOptionVm.IspType;
            _maskRom.SpiFlashSizeIndex = IspOptionVm.SelectedSpiFlashSizeIndex;

            try
            {
                // Base-10 parsing: text such as "115200" passes, "12ab" throws FormatException,
                // and a number past the Int32 range throws OverflowException. Those failures, and
                // out-of-range values such as 4800, all end in the catch below.
                _maskRom.UARTBaudRate = Convert.ToInt32(IspOptionVm.BaudRateText, 10);

                if (_maskRom.UARTBaudRate < 9600 || _maskRom.UARTBaudRate > 1000000)
                {
                    // The plain exception routes the out-of-range case into the same catch, so it
                    // shows the same E0003 message as unparsable text.
                    throw new Exception();
                }
            }
            catch
            {
                MessageService.ShowError(
                                MessageService.GetMessageString("E0003"),
                                MessageService.GetMessageString("M0007"));
                // Thrown again after the message box so the caller's save stops here.
                // CreateConfigureFile comes later, so no file is written.
                throw new Exception();
            }

            _maskRom.PwmCurrent = GetPwmCurrentFromOption(PwmCurrentVm.Option);
            _maskRom.SpeakerImpedance = GetSpeakerImpedanceFromOption(SpeakerImpedanceVm.Option);

            // Runs after the scalar options and may show one warning per pin for NX11TransparentUI
            // bodies.
            SaveIoModelGroup();

            // A null or empty path saves into the body only.
            if (!string.IsNullOrEmpty(filePath))
            {
                MaskOptionWindowManager.CreateConfigureFile(filePath, _maskRom);
            }
        }

        /// <summary>
        /// Rebuilds the IO table from the given body: one row per pin that is an Nx1MicronPin and
        /// supports Io, ticked as reset when the pin's type is Reset. The stripe brush is picked by
        /// the count of rows added, so stripes alternate across shown rows, not across the body's
        /// full pin list.
        /// </summary>
        private void CreateIoModelGroup(Nx1MaskRom maskRom)
        {
            _ioModelGroup.Clear();

            bool isVisible = false;
            var count = 0;
            foreach (var pin in maskRom.Pins)
            {
                var nx1Pin = pin as Nx1MicronPin;
                if (nx1Pin == null || !nx1Pin.Supports(MicronPinFunction.Io))
                {
                    continue;
                }

                isVisible = true;

                // The name is the port string, a dot, and the foot number, the same shape as the
                // keys of the pin tables above; a pin whose port string is "PA" and whose foot is
                // 12 becomes "PA.12".
                var iomodel = new IoModel
                {
                    PinName = string.Format("{0}.{1}",
                                            nx1Pin.Port.GetPortString(),
                                            nx1Pin.Feet),
                    IsReset = nx1Pin.Type == MicronPinType.Reset,
                    BackgroundBrush = BackgroundBrushList[count % 2],
                };
                _ioModelGroup.Add(iomodel);

                count++;
            }

            IoOptionVisibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Writes each row's reset tick back to its pin. It walks _maskRom.Pins with the same
        /// filter CreateIoModelGroup used and takes rows by a running count, so the n-th qualifying
        /// pin gets the n-th row. This works only while that body yields the same qualifying pins,
        /// in the same order, as the body the rows were built from; otherwise the indexer goes out
        /// of range.
        /// </summary>
        private void SaveIoModelGroup()
        {
            var count = 0;
            foreach (var pin in _maskRom.Pins)
            {
                var nx1Pin = pin as Nx1MicronPin;
                if (nx1Pin == null || !nx1Pin.Supports(MicronPinFunction.Io))
                {
                    continue;
                }

                var pinModel = _ioModelGroup[count];
                nx1Pin.Type = pinModel.IsReset ? MicronPinType.Reset : MicronPinType.Io;

                // For NX11TransparentUI bodies, each pin left as plain IO raises its own W0010
                // warning, and the Io type is still saved.
                if (_maskRom.Family == ChipFamily.NX11TransparentUI &&
                    nx1Pin.Type != MicronPinType.Reset)
                {
                    MessageService.ShowWarning(
                        MessageService.GetMessageString("W0010"),
                        MessageService.GetMessageString("M0006"));
                }

                count++;
            }
        }

        /// <summary>
        /// Fills the five LVR level labels for the body ID and the clock shown. With a body (from
        /// Load) it also selects that body's stored level; without one (after a clock change) it
        /// selects slot 2, the default. Lookups use _maskRom.Id and OscOptionsVm.HighIrc, so the
        /// clock must already be set on OscOptionsVm. A body or clock without a table leaves the
        /// labels and the selection as they were.
        /// </summary>
        private void InitializeLvrVoltageVm(Nx1MaskRom maskRom = null)
        {
            // This single 1.8 V branch is taken only when a body is passed.
            if (maskRom != null && maskRom.Family == ChipFamily.NX11TransparentUI)
            {
                LvrVoltageVm.VoltageItem0 = "1.8 V";
                LvrVoltageVm.Item0Foreground = _defaultBrush;
                LvrVoltageVm.VoltageItem1Visibility = Visibility.Collapsed;
                LvrVoltageVm.VoltageItem2Visibility = Visibility.Collapsed;
                LvrVoltageVm.VoltageItem3Visibility = Visibility.Collapsed;
                LvrVoltageVm.VoltageItem4Visibility = Visibility.Collapsed;

                return;
            }

            Dictionary<SystemClock, List<string>> lvrDic;
            if (!_lvrOptionBodyMapping.TryGetValue(_maskRom.Id, out lvrDic))
            {
                return;
            }

            List<string> voltageList;
            if (!lvrDic.TryGetValue(OscOptionsVm.HighIrc, out voltageList))
            {
                return;
            }

            LvrVoltageVm.VoltageItem0 = voltageList[0];
            LvrVoltageVm.VoltageItem1 = voltageList[1];
            LvrVoltageVm.VoltageItem2 = voltageList[2];
            LvrVoltageVm.VoltageItem3 = voltageList[3];
            LvrVoltageVm.VoltageItem4 = voltageList[4];

            // Slot 2 is painted as the default, and slot 4, the lowest level, gets the warning
            // colour.
            LvrVoltageVm.Item0Foreground = _normalBrush;
            LvrVoltageVm.Item1Foreground = _normalBrush;
            LvrVoltageVm.Item2Foreground = _defaultBrush;
            LvrVoltageVm.Item3Foreground = _normalBrush;
            LvrVoltageVm.Item4Foreground = _warningBrush;

            LvrVoltageVm.VoltageItem1Visibility = Visibility.Visible;
            LvrVoltageVm.VoltageItem2Visibility = Visibility.Visible;
            LvrVoltageVm.VoltageItem3Visibility = Visibility.Visible;
            LvrVoltageVm.VoltageItem4Visibility = Visibility.Visible;

            if (maskRom == null)
            {
                LvrVoltageVm.LvrVoltageIndex = SelectedVoltageIndex.Item2;
                return;
            }

            Dictionary<SystemClock, List<LvrVoltage>> lvrVoltageDic;
            if (!_lvrVoltageBodyMapping.TryGetValue(_maskRom.Id, out lvrVoltageDic))
            {
                return;
            }

            List<LvrVoltage> voltageValueList;
            if (!lvrVoltageDic.TryGetValue(OscOptionsVm.HighIrc, out voltageValueList))
            {
                return;
            }

            // Example: NX12P_2 at 24 MHz with a stored Lvr24 selects slot 2 ("2.4 V"); a stored
            // Lvr29, which is not in that list, also falls back to slot 2. The cast relies on
            // Item0 to Item4 being the values 0 to 4, just as SaveLvrVoltageVm does in reverse.
            var index = voltageValueList.IndexOf(maskRom.LvrVoltage);
            if (index == -1)
            {
                index = 2;
            }
            LvrVoltageVm.LvrVoltageIndex = (SelectedVoltageIndex)index;
        }

        /// <summary>
        /// Turns the selected slot back into an LvrVoltage from the list for the body ID and the
        /// clock shown; for example, NX11P_2 at 32 MHz in slot 4 saves Lvr25. Bodies or clocks
        /// without a list leave the stored LvrVoltage as it was.
        /// </summary>
        private void SaveLvrVoltageVm()
        {
            Dictionary<SystemClock, List<LvrVoltage>> lvrVoltageDic;
            if (!_lvrVoltageBodyMapping.TryGetValue(_maskRom.Id, out lvrVoltageDic))
            {
                return;
            }

            List<LvrVoltage> voltageValueList;
            if (!lvrVoltageDic.TryGetValue(OscOptionsVm.HighIrc, out voltageValueList))
            {
                return;
            }

            _maskRom.LvrVoltage = voltageValueList[(int)LvrVoltageVm.LvrVoltageIndex];
        }

        /// <summary>
        /// Toggles the reset tick of the clicked row when the cell lies in the column headed
        /// "Reset". A cell whose item is not an IoModel, a cell with no column, or a cell in any
        /// other column changes nothing. The header must equal "Reset" as a whole.
        /// </summary>
        public override void OnCellChanged(DataGridCellInfo cellInfo)
        {
            var model = cellInfo.Item as IoModel;
            if (model == null)
            {
                return;
            }

            if (cellInfo.Column == null)
            {
                return;
            }

            if (cellInfo.Column.Header.Equals("Reset"))
            {
                model.IsReset = !model.IsReset;
                return;
            }
        }

        /// <summary>
        /// Follows a supply change. It marks whether 4.5 V is chosen for the oscillator control and
        /// sets the analog regulator to 3.5 V at a 4.5 V supply and to 3.0 V for any other. It then
        /// tells VddChangedAction, and for bodies with both ForV10 and Ldo33 sets the LDO level the
        /// same way. NX11TransparentUI bodies are left as they are. It runs whenever VddVoltageVm
        /// reports a Vdd change, through the handler attached in the constructor.
        /// </summary>
        public void VddChanged()
        {
            if (_maskRom.Family == ChipFamily.NX11TransparentUI)
            {
                return;
            }

            OscOptionsVm.IsVdd45V = VddVoltageVm.Vdd == VddVoltage.Vdd45;

            ALDOVm.ALDOVoltage = VddVoltageVm.Vdd == VddVoltage.Vdd45
                                ? LdoVoltage.Voltage35 : LdoVoltage.Voltage30;

            if (VddChangedAction != null)
            {
                VddChangedAction(VddVoltageVm.Vdd);
            }

            if (_maskRom.Supports(HardwareFunction.ForV10) && _maskRom.Supports(HardwareFunction.Ldo33))
            {
                LdoVoltageVm.LdoVoltage = VddVoltageVm.Vdd == VddVoltage.Vdd45
                                          ? LdoVoltage.Voltage35 : LdoVoltage.Voltage30;
            }
        }

        /// <summary>
        /// True when the body supports ForVr; it decides the VR controls in Load and the default
        /// supply in GetDefaultVdd.
        /// </summary>
        public bool IsSupportVr()
        {
            return _maskRom.Supports(HardwareFunction.ForVr);
        }

        /// <summary>
        /// Tests ForV10; this decides between the fixed 2.8 V and 2.7 V LVR levels and gives the 32
        /// MHz default clock.
        /// </summary>
        private bool IsSupportMic()
        {
            return _maskRom.Supports(HardwareFunction.ForV10);
        }

        /// <summary>
        /// Looks up a pin's label for one function. The type gives a suffix, the key is pin name
        /// plus underscore plus suffix, and the label table gives the text. Example: Pwm on "PA.8"
        /// gives the key "PA.8_PWM" and the label "PWM0", while Timer on "PA.14" gives "T1/T2". Any
        /// failed step, such as a type with no suffix or a pin without that function, returns an
        /// empty string.
        /// </summary>
        private string GetSpecialFuncText(IoType type, string pinName)
        {
            string funcSuffix = string.Empty;
            if (!_specialFuncSuffixMapping.TryGetValue(type, out funcSuffix))
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(funcSuffix))
            {
                return string.Empty;
            }

            var funcKey = pinName + "_" + funcSuffix;

            var letter = string.Empty;
            if (!_specialFuncNameMapping.TryGetValue(funcKey, out letter))
            {
                return string.Empty;
            }

            return letter;
        }

        /// <summary>
        /// Runs when another high IRC clock is picked. It relabels the LVR levels for that clock,
        /// resets the choice to the default slot, and shows the body's stored SPI flash supply
        /// again, replacing any unsaved choice in that control.
        /// </summary>
        private void HighIrcChanged()
        { 
            InitializeLvrVoltageVm(null);
            InitializeSpiFlashVoltageVm();
        }

        /// <summary>
        /// Default supply: 4.5 V for bodies that support ForVr, 3.6 V for the rest.
        /// </summary>
        private VddVoltage GetDefaultVdd()
        {
            if (IsSupportVr())
            {
                return VddVoltage.Vdd45;
            }

            return VddVoltage.Vdd36;
        }

        /// <summary>
        /// The two ID groups are the same as in SetNX1EFSystemClockEnableStatus, and each group's
        /// default is the highest clock it enables: 48 MHz for the first, and 40 MHz for the
        /// second, where 48 MHz is turned off. Other bodies default to 32 MHz with ForV10 support
        /// and to 16 MHz without it.
        /// </summary>
        private SystemClock GetDefaultClock()
        {
            if (_maskRom.Id == MaskRomId.NX12E_1 || _maskRom.Id == MaskRomId.NX12E_3 || _maskRom.Id == MaskRomId.NX12E_2AL||
                _maskRom.Id == MaskRomId.NX12E_4 || _maskRom.Id == MaskRomId.NX12E_3L || _maskRom.Id == MaskRomId.NX12E_5 ||
                _maskRom.Id == MaskRomId.NX12F_73 || _maskRom.Id == MaskRomId.NX12F_74 || _maskRom.Id == MaskRomId.NX12F_77 ||
                _maskRom.Id == MaskRomId.NX12F_79 || _maskRom.Id == MaskRomId.NX12F_78 || _maskRom.Id == MaskRomId.NX12F_80)
            {
                return SystemClock.HighIrc48MHz;
            }
            else if (_maskRom.Id == MaskRomId.NX12F_81 || _maskRom.Id == MaskRomId.NX12F_75 ||_maskRom.Id == MaskRomId.NX12F_72 ||_maskRom.Id == MaskRomId.NX12F_76
                   || _maskRom.Id == MaskRomId.NX12F_71)
            {
                return SystemClock.HighIcr40MHz;
            }

            if (IsSupportMic())
            {
                return SystemClock.HighIrc32MHz;
            }
            return SystemClock.HighIrc16MHz;
        }

        /// <summary>
        /// Turns on the 16, 32, 40 and 48 MHz choices for the first ID group and all but 48 MHz for
        /// the second. Bodies in neither group are not touched. Both lists must be kept in step
        /// with GetDefaultClock.
        /// </summary>
        private void SetNX1EFSystemClockEnableStatus()
        {
            if (_maskRom.Id == MaskRomId.NX12E_1 || _maskRom.Id == MaskRomId.NX12E_3 || _maskRom.Id == MaskRomId.NX12E_2AL ||
                _maskRom.Id == MaskRomId.NX12E_4 || _maskRom.Id == MaskRomId.NX12E_3L || _maskRom.Id == MaskRomId.NX12E_5
                || _maskRom.Id == MaskRomId.NX12F_73 || _maskRom.Id == MaskRomId.NX12F_74 || _maskRom.Id == MaskRomId.NX12F_77
                || _maskRom.Id == MaskRomId.NX12F_79 || _maskRom.Id == MaskRomId.NX12F_78 || _maskRom.Id == MaskRomId.NX12F_80)
            {
                OscOptionsVm.Is16MHzEnabled = true;
                OscOptionsVm.Is32MHzEnabled = true;
                OscOptionsVm.Is40MHzEnabled = true;
                OscOptionsVm.Is48MHzEnabled = true;
            }
            else if (_maskRom.Id == MaskRomId.NX12F_81 || _maskRom.Id == MaskRomId.NX12F_75 || _maskRom.Id == MaskRomId.NX12F_72
                   || _maskRom.Id == MaskRomId.NX12F_76 || _maskRom.Id == MaskRomId.NX12F_71)
            {
                OscOptionsVm.Is16MHzEnabled = true;
                OscOptionsVm.Is32MHzEnabled = true;
                OscOptionsVm.Is40MHzEnabled = true;
                OscOptionsVm.Is48MHzEnabled = false;
            }
        }

        /// <summary>
        /// VR Adapt can be edited only while the VR switch is on. Its value is kept while disabled,
        /// and Save still writes it.
        /// </summary>
        private void VrEnableChanged()
        {
            VrAdaptVm.IsEnable = CyberonVRVm.CyberonVR == OptionSwitch.Enable;
        }

        /// <summary>
        /// Places a stored SPI flash supply in a slot: 3.3 V in slot 0, 3.0 V in slot 1, both 2.2 V
        /// and 2.3 V in slot 2, and 2.0 V in slot 3. Anything else gives Unknown.
        /// </summary>
        private SelectedVoltageIndex GetVoltageIndexFromVoltage(Voltage v)
        {
            switch (v)
            {
                case Voltage.Voltage20: return SelectedVoltageIndex.Item3;
                case Voltage.Voltage22:
                case Voltage.Voltage23: return SelectedVoltageIndex.Item2;
                case Voltage.Voltage30: return SelectedVoltageIndex.Item1;
                case Voltage.Voltage33: return SelectedVoltageIndex.Item0;
                default: return SelectedVoltageIndex.Unknown;
            }
        }

        /// <summary>
        /// The reverse of GetVoltageIndexFromVoltage; the 2.2 V / 2.3 V slot saves 2.3 V, and no
        /// slot saves UNKNOWN.
        /// </summary>
        private Voltage GetVoltageFromVoltageIndex(SelectedVoltageIndex index)
        {
            switch (index)
            {
                case SelectedVoltageIndex.Item0: return Voltage.Voltage33;
                case SelectedVoltageIndex.Item1: return Voltage.Voltage30;
                case SelectedVoltageIndex.Item2: return Voltage.Voltage23;
                case SelectedVoltageIndex.Item3: return Voltage.Voltage20;
                default: return Voltage.UNKNOWN;
            }
        }

        /// <summary>
        /// The multi-chip bodies, which carry their own SPI flash; the same list the body takes
        /// its default flash voltage for.
        /// </summary>
        private bool IsMcpBody()
        {
            // Thirteen body IDs. Save uses this test to decide whether the flash supply control is
            // written back.
            return new[]
            {
                MaskRomId.NX11M22A, MaskRomId.NX11M23A, MaskRomId.NX11M24A, MaskRomId.NX11M24B, MaskRomId.NX11M25A,
                MaskRomId.NX12M52A, MaskRomId.NX12M53A, MaskRomId.NX12M54A, MaskRomId.NX12M55A,
                MaskRomId.NX13M52A, MaskRomId.NX13M53A, MaskRomId.NX13M54A, MaskRomId.NX13M55A
            }.Any(body => body == _maskRom.Id);
        }

        /// <summary>
        /// Shows the SPI flash supply the body holds again, after the clock was changed.
        /// </summary>
        private void InitializeSpiFlashVoltageVm()
        {
            // Reads _maskRom, which loading a file leaves unchanged until Save, so the value shown
            // comes from the edited body rather than from a file just loaded.
            SpiFlashVoltageVm.SpiVoltageIndex = GetVoltageIndexFromVoltage(_maskRom.SpiFlashVoltage);
        }

        private void Spi1FunctioChanged()
        {
            // Whatever function is picked, SPI1 stays limited to normal IO.
            Spi1AccessModeVm.SupportQuadMode = false;
        }

        /// <summary>
        /// Normal, and any value not listed, shows as option one, the control's default.
        /// </summary>
        private OptionSelect GetOptionFromPwmCurrent(PwmCurrent pwmCurrent)
        {
            switch (pwmCurrent)
            {
                case PwmCurrent.Large: return OptionSelect.OptionTwo;
                case PwmCurrent.Ultra: return OptionSelect.OptionThree;
                default: return OptionSelect.OptionOne;
            }
        }

        /// <summary>
        /// Inverse of GetOptionFromPwmCurrent: options two and three give Large and Ultra, and any
        /// other option saves Normal.
        /// </summary>
        private PwmCurrent GetPwmCurrentFromOption(OptionSelect option)
        {
            switch (option)
            {
                case OptionSelect.OptionTwo: return PwmCurrent.Large;
                case OptionSelect.OptionThree: return PwmCurrent.Ultra;
                default: return PwmCurrent.Normal;
            }
        }

        /// <summary>
        /// Ohm8, and any value not listed, shows as option two, the control's default.
        /// </summary>
        private OptionSelect GetOptionFromSpeakerImpedance(SpeakerImpedance speakerImpedance)
        {
            switch (speakerImpedance)
            {
                case SpeakerImpedance.Ohm4: return OptionSelect.OptionOne;
                case SpeakerImpedance.Ohm16: return OptionSelect.OptionThree;
                default: return OptionSelect.OptionTwo;
            }
        }

        /// <summary>
        /// Inverse of GetOptionFromSpeakerImpedance: options one and three give 4 and 16 ohms, and
        /// any other option saves Ohm8.
        /// </summary>
        private SpeakerImpedance GetSpeakerImpedanceFromOption(OptionSelect option)
        {
            switch (option)
            {
                case OptionSelect.OptionOne: return SpeakerImpedance.Ohm4;
                case OptionSelect.OptionThree: return SpeakerImpedance.Ohm16;
                default: return SpeakerImpedance.Ohm8;
            }
        }

        /// <summary>
        /// Checks the baud rate text before passing on to the base Ok. It must parse as a base-10
        /// integer from 9600 to 1000000 inclusive, so "9600" passes, while "9599" or "fast" shows
        /// E0003 and returns without calling base.Ok. Save repeats the same check but throws
        /// instead of returning.
        /// </summary>
        protected override void Ok()
        {
            try
            {
                var unused = Convert.ToInt32(IspOptionVm.BaudRateText, 10);
                if (unused < 9600 || unused > 1000000)
                {
                    MessageService.ShowError(
                                MessageService.GetMessageString("E0003"),
                                MessageService.GetMessageString("M0007"));
                    return;
                }
            }
            catch
            {
                MessageService.ShowError(
                                MessageService.GetMessageString("E0003"),
                                MessageService.GetMessageString("M0007"));
                return;
            }

            base.Ok();
        }
    }
}
