/*
 * Builds the NY3CB per-pin option table: a dictionary from PinType to BaseOptionRegister with
 * entries for OKY1, IO1 and IO2, each a fresh instance created in the constructor. The OKY1 class
 * fills its OptionItem entries with Registers, each pairing a default enum value with a table from
 * integer codes to enum values and three trailing numbers. SinkCurrent is the one exception and
 * uses a MultiRegister. Several code tables assign codes differently from the NY3BB pin tables, so
 * the same code can mean different values in the two maps.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Unlike the NY3BB table, this one also has IO2, matching the three pins offered by
    /// ToggleOnOffKey in Map_NY3CB_OptionRegister.
    /// </summary>
    internal class Map_NY3CB_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        internal Map_NY3CB_PinsOptionRegister()
        {
            this[PinType.OKY1] = new Map_NY3CB_OKY1_OptionRegister();
            this[PinType.IO1] = new Map_NY3CB_IO1_OptionRegister();
            this[PinType.IO2] = new Map_NY3CB_IO2_OptionRegister();
        }
    }
    internal class Map_NY3CB_OKY1_OptionRegister : BaseOptionRegister
    {
        internal Map_NY3CB_OKY1_OptionRegister()
        {
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.Output },
                    { 1, PinIoModeType.Input },
                }, 227, 2, 1);
            // SinkCurrent reads two IntRegisters at 227, with second numbers 3 and 7; PinIOMode
            // (227, 2) and PinInputType (227, 0, 2) also use 227. Code 0 has no entry, and code 1
            // maps to the default Normal.
            this[OptionItem.SinkCurrent] = new MultiRegister<SinkCurrentType>(SinkCurrentType.Normal, new Dictionary<int, SinkCurrentType>()
                {
                    { 1, SinkCurrentType.Normal },
                    { 2, SinkCurrentType.Constant },
                    { 3, SinkCurrentType.Large },
                },
            new IntRegister(227, 3, 1),
            new IntRegister(227, 7, 1));
            // Codes 1 and 2 are swapped relative to NY3BB: here 1 is M15 and 2 is CDS, while 3
            // remains the default CDS_M15.
            this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M15, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.M15 },
                    { 2, PinInputType.CDS },
                    { 3, PinInputType.CDS_M15 },
                }, 227, 0, 2);
            // The third number is 5 and the codes are not contiguous: 0 to 3 select LED modes,
            // then the Busy and Stop modes sit at 4, 8, 12 and 16. The default Busy_LowActive is
            // code 4.
            this[OptionItem.PinOutputType] = new Register<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType>()
            {
                { 0, PinOutputType.LED_SinkSignal_60 },
                { 1, PinOutputType.LED_SinkSignal_30 },
                { 2, PinOutputType.LED_SinkSignal_15 },
                { 3, PinOutputType.LED_DynamicSinkSignal },
                { 4, PinOutputType.Busy_LowActive },
                { 8, PinOutputType.Busy_HighActive },
                { 12, PinOutputType.Stop_HighPulse },
                { 16, PinOutputType.Stop_LowPulse },
            }, 231, 0, 5);
            // TriggerFunction and Reset share first number 236, at second numbers 1 and 3.
            this[OptionItem.TriggerFunction] = new Register<PinTriggerFunciton>(PinTriggerFunciton.Sequential, new Dictionary<int, PinTriggerFunciton>()
                {
                    { 0, PinTriggerFunciton.Sequential },
                    { 1, PinTriggerFunciton.Random },
                }, 236, 1, 1);
            this[OptionItem.Reset] = new Register<OKYResetSwitch>(OKYResetSwitch.OFF, new Dictionary<int, OKYResetSwitch>()
                {
                    { 0, OKYResetSwitch.OFF },
                    { 1, OKYResetSwitch.ON },
                }, 236, 3, 1);
            // EL's table is inverted relative to NY3BB: code 0 is Level and 1 is Edge, so the
            // default Edge is code 1 here. EL, UH, RI and Debounce use 237 with second numbers 0
            // to 3.
            this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Edge, new Dictionary<int, PinTriggerMode1>()
                {
                    { 0, PinTriggerMode1.Level },
                    { 1, PinTriggerMode1.Edge },
                }, 237, 0, 1);
            this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2>()
                {
                    { 0, PinTriggerMode2.Unhold },
                    { 1, PinTriggerMode2.Hold },
                }, 237, 1, 1);
            this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3>()
                {
                    { 0, PinTriggerMode3.Retrigger },
                    { 1, PinTriggerMode3.Irretrigger },
                }, 237, 2, 1);
            this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType>()
                {
                    { 0, DebounceType.Long },
                    { 1, DebounceType.Short },
                }, 237, 3, 1);
        }
    }
}
