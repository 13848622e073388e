/*
 * Builds the NY8 option table. Most settings pair a default with a table that decodes a raw
 * integer code, Configuration_Version is a bare IntRegister, and External_OscillatorClock and
 * StartUpTime are MultiRegisters built from two IntRegisters each. Entries that share a first
 * integer (0, 6, 7 or 8) have second and third values that never overlap when read as a start and
 * a length.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Map
{
    internal class Map_NY8_OptionRegister : BaseOptionRegister
    {
        internal Map_NY8_OptionRegister()
        {
            // Codes 0, 1 and 3 are mapped and 2 is not; the default V50 is code 3.
            this[OptionItem.Voltage] = new Register<VoltageType>(VoltageType.V50, new Dictionary<int, VoltageType> {
                { 0, VoltageType.V30 }, 
                { 1, VoltageType.V45 }, 
                { 3, VoltageType.V50 }
            }, 9, 0, 2);

            // This takes 0 and 2 in group 0 and the low oscillator takes 2 and 1, so the two
            // ranges abut without overlapping.
            this[OptionItem.HighOscillatorFrequency] = new Register<OscillatorType>(OscillatorType.I_HRC, new Dictionary<int, OscillatorType> {
                { 0, OscillatorType.I_HRC }, 
                { 1, OscillatorType.E_HXT }, 
                { 2, OscillatorType.E_XT }
            }, 0, 0, 2);

            this[OptionItem.LowOscillatorFrequency] = new Register<OscillatorType>(OscillatorType.I_LRC, new Dictionary<int, OscillatorType> {
                { 0, OscillatorType.I_LRC }, 
                { 1, OscillatorType.E_LXT }
            }, 0, 2, 1);

            // The six codes 0–5 fill only part of the eight that the trailing 3 allows, leaving 6
            // and 7 unmapped; the default M2 is code 4.
            this[OptionItem.OscillatorClock] = new Register<OscillatorClockType>(OscillatorClockType.M2, new Dictionary<int, OscillatorClockType> {
                { 0, OscillatorClockType.M20 },
                { 1, OscillatorClockType.M16 }, 
                { 2, OscillatorClockType.M8 }, 
                { 3, OscillatorClockType.M4 }, 
                { 4, OscillatorClockType.M2 }, 
                { 5, OscillatorClockType.M1 }
            }, 0, 3, 3);

            this[OptionItem.InstructionClock] = new Register<InstructionClockType>(InstructionClockType.T4, new Dictionary<int, InstructionClockType> {
                { 0, InstructionClockType.T4 }, 
                { 1, InstructionClockType.T2 }
            }, 0, 7, 1);

            // Code 1 means Enabled here, whereas NoiseFilter and Timer16bitMode use the opposite
            // sense, with 0 for Enabled.
            this[OptionItem.WDT] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType> {
                { 0, SwitchType.Disabled }, 
                { 1, SwitchType.Enabled }
            }, 0, 8, 1);

            this[OptionItem.WDTEvent] = new Register<WDTEventType>(WDTEventType.Interrupt, new Dictionary<int, WDTEventType> {
                { 0, WDTEventType.Interrupt }, 
                { 1, WDTEventType.Reset }
            }, 0, 9, 1);

            this[OptionItem.Timer0Source] = new Register<Timer0SourceType>(Timer0SourceType.External, new Dictionary<int, Timer0SourceType> {
                { 0, Timer0SourceType.External }, 
                { 1, Timer0SourceType.Internal }
            }, 0, 10, 1);

            this[OptionItem.IrTxCurrent] = new Register<IrCurrentType>(IrCurrentType.Normal, new Dictionary<int, IrCurrentType> {
                { 0, IrCurrentType.Normal }, 
                { 1, IrCurrentType.Large }
            }, 0, 12, 1);

            // Group 6 is shared with the first StartUpTime part (6, 2, 2), whose range 2–3 sits
            // just below this one's 4–5.
            this[OptionItem.WDTTimeBase] = new Register<TimeType>(TimeType.SM18, new Dictionary<int, TimeType> {
                { 0, TimeType.SM250 },
                { 1, TimeType.SM60 }, 
                { 2, TimeType.SM3_5 }, 
                { 3, TimeType.SM15 }
            }, 6, 4, 2);

            this[OptionItem.NoiseFilter] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType> {
                { 0, SwitchType.Enabled }, 
                { 1, SwitchType.Disabled }
            }, 7, 9, 1);

            this[OptionItem.LvrSetting] = new Register<LvrSettingType>(LvrSettingType.RegisterControl, new Dictionary<int, LvrSettingType> {
                { 0, LvrSettingType.AlwaysOn }, 
                { 1, LvrSettingType.RegisterControl }
            }, 7, 12, 1);

            // A plain integer with no decoding table, at 14 and 2 in group 0, above IrTxCurrent at
            // 12.
            this[OptionItem.Configuration_Version] = new IntRegister(0, 14, 2);

            // Both parts reuse 14 and 2, in groups 1 and 2; only codes 0–5 are named, and the
            // default M8 is code 1.
            this[OptionItem.External_OscillatorClock] = new MultiRegister<OscillatorClockType> (OscillatorClockType.M8, new Dictionary <int, OscillatorClockType> {
                { 0, OscillatorClockType.M6 },
                { 1, OscillatorClockType.M8 }, 
                { 2, OscillatorClockType.M10 }, 
                { 3, OscillatorClockType.M12 }, 
                { 4, OscillatorClockType.M16 }, 
                { 5, OscillatorClockType.M20 }
            },
              new IntRegister(1, 14, 2), 
              new IntRegister(2, 14, 2) 
            );

            // Group 8 holds five one-wide settings, at 5, 6, 9, 10 and 12.
            this[OptionItem.StartupClock] = new Register<StartupClockType>(StartupClockType.HighOscillatorFrequency, new Dictionary<int, StartupClockType> {
                { 0, StartupClockType.LowOscillatorFrequency }, 
                { 1, StartupClockType.HighOscillatorFrequency }
            }, 8, 6, 1);

            this[OptionItem.ExckiToInstClock] = new Register<ExckiToInstClockType>(ExckiToInstClockType.Sync, new Dictionary<int, ExckiToInstClockType> {
                { 0, ExckiToInstClockType.Async }, 
                { 1, ExckiToInstClockType.Sync }
            }, 8, 9, 1);

            this[OptionItem.ReadOutputData] = new Register<ReadOutputDataType>(ReadOutputDataType.IoPort, new Dictionary<int, ReadOutputDataType> {
                { 0, ReadOutputDataType.Register },
                { 1, ReadOutputDataType.IoPort }
            }, 8, 10, 1);

            this[OptionItem.Timer16bitMode] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType> {
                { 0, SwitchType.Enabled }, 
                { 1, SwitchType.Disabled }
            }, 8, 5, 1);

            this[OptionItem.ElxtBackupDisable] = new Register<ElxtBackupDisableType>(ElxtBackupDisableType.Auto, new Dictionary<int, ElxtBackupDisableType> {
                { 0, ElxtBackupDisableType.Register }, 
                { 1, ElxtBackupDisableType.Auto }
            }, 8, 12, 1);

            // Codes 0–3 all give SU140 and 4–7 are distinct (5 gives SM72, for example); the eight
            // codes equal 2 to the power of the parts' lengths 2 + 1, and the default SM18 is code
            // 7.
            this[OptionItem.StartUpTime] = new MultiRegister<TimeType>(TimeType.SM18, new Dictionary<int, TimeType> {
                { 0, TimeType.SU140 }, 
                { 1, TimeType.SU140 }, 
                { 2, TimeType.SU140 }, 
                { 3, TimeType.SU140 },
                { 4, TimeType.SM288 }, 
                { 5, TimeType.SM72 }, 
                { 6, TimeType.SM4_5 }, 
                { 7, TimeType.SM18 }
            }, 
              new IntRegister(6, 2, 2), 
              new IntRegister(7, 6, 1)
            );
        }
    }
}
