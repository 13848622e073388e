/*
 * Fills a BaseOptionRegister in its constructor with the option entries for NY3DB_OKY1. Each entry
 * is a Register or MultiRegister built from a default enum value, a code-to-enum table and three
 * trailing integers (called here its number, position and count). Against the IO1 map, it moves
 * the pin fields to 0x203, 0x207 and 0x20d, drops PinQioOutputType, and adds TriggerFunction and
 * Reset in 0x20c. OKY2 also uses 0x20c for those two items, but at positions 2 and 4 rather than 1
 * and 3.
 */
using Quaneno.Bin.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY3DB_OKY1_OptionRegister : BaseOptionRegister
    {
        internal Map_NY3DB_OKY1_OptionRegister()
        {
            // PinIOMode, the first SinkCurrent part and PinInputType all sit in 0x203, at the same
            // positions 2, 3 and 0–1 that IO1 uses in 0x205. The default Input is code 1.
            this[OptionItem.PinIOMode] = new Register<Core.Options.PinIoModeType>(
               Core.Options.PinIoModeType.Input,
               new Dictionary<Int32, Core.Options.PinIoModeType> { { 0, Core.Options.PinIoModeType.Output }, { 1, Core.Options.PinIoModeType.Input } },
               0x203, 2, 1);
            // Unlike IO1, both SinkCurrent parts are in the same 0x203, the second at position 7.
            // Positions 4 to 6 of 0x203 are claimed by no entry here. The table has codes 1–3
            // only, so a combined 0 has no enum entry.
            this[OptionItem.SinkCurrent] = new MultiRegister<Core.Options.SinkCurrentType>(
               Core.Options.SinkCurrentType.Normal,
               new Dictionary<Int32, Core.Options.SinkCurrentType>
               {
                  { 1, Core.Options.SinkCurrentType.Normal },
                  { 2, Core.Options.SinkCurrentType.Constant },
                  { 3, Core.Options.SinkCurrentType.Large },
               },
               new IntRegister[]
               {
                  new IntRegister(0x203, 3, 1),
                  new IntRegister(0x203, 7, 1),
               });
            // The default CDS_M15 is code 3, the highest in its table. A count of 2 is exactly
            // enough for codes 0–3.
            this[OptionItem.PinInputType] = new Register<Core.Options.PinInputType>(
               Core.Options.PinInputType.CDS_M15,
               new Dictionary<Int32, Core.Options.PinInputType>
               {
                  { 0, Core.Options.PinInputType.Floating },
                  { 1, Core.Options.PinInputType.M15 },
                  { 2, Core.Options.PinInputType.CDS },
                  { 3, Core.Options.PinInputType.CDS_M15 }
               },
               0x203, 0, 2);
            // This uses the same codes and count of 5 as IO1, but in 0x207. Because codes jump
            // from 4 to 8, 12 and 16, values in between have no PinOutputType.
            this[OptionItem.PinOutputType] = new Register<Core.Options.PinOutputType>(
               Core.Options.PinOutputType.Busy_LowActive,
               new Dictionary<Int32, Core.Options.PinOutputType>
               {
                  { 0, Core.Options.PinOutputType.LED_SinkSignal_60 },
                  { 1, Core.Options.PinOutputType.LED_SinkSignal_30 },
                  { 2, Core.Options.PinOutputType.LED_SinkSignal_15 },
                  { 3, Core.Options.PinOutputType.LED_DynamicSinkSignal },
                  { 4, Core.Options.PinOutputType.Busy_LowActive },
                  { 8, Core.Options.PinOutputType.Busy_HighActive },
                  { 12, Core.Options.PinOutputType.Stop_HighPulse },
                  { 16, Core.Options.PinOutputType.Stop_LowPulse },
               },
               0x207, 0, 5);
            // Position 1 of 0x20c is OKY1's slot, while OKY2 puts the same item at position 2 of
            // 0x20c. The default Sequential is code 0.
            this[OptionItem.TriggerFunction] = new Register<Core.Options.PinTriggerFunciton>(
               Core.Options.PinTriggerFunciton.Sequential,
               new Dictionary<Int32, Core.Options.PinTriggerFunciton>
               {
                  { 0, Core.Options.PinTriggerFunciton.Sequential },
                  { 1, Core.Options.PinTriggerFunciton.Random },
               },
               0x20c, 1, 1);
            // Reset takes position 3 of 0x20c, where OKY2's Reset uses position 4. The default OFF
            // is code 0.
            this[OptionItem.Reset] = new Register<Core.Options.OKYResetSwitch>(
               Core.Options.OKYResetSwitch.OFF,
               new Dictionary<Int32, Core.Options.OKYResetSwitch>
               {
                  { 0, Core.Options.OKYResetSwitch.OFF },
                  { 1, Core.Options.OKYResetSwitch.ON },
               },
               0x20c, 3, 1);
            // The trigger and Debounce layout in 0x20d matches IO1's 0x20f. The first set takes
            // positions 0–3, the second set 4–7, and each _2nd entry is four positions above its
            // partner.
            this[OptionItem.EL] = new Register<Core.Options.PinTriggerMode1>(
               Core.Options.PinTriggerMode1.Edge,
               new Dictionary<Int32, Core.Options.PinTriggerMode1>
               {
                  { 0, Core.Options.PinTriggerMode1.Level },
                  { 1, Core.Options.PinTriggerMode1.Edge },
               },
               0x20d, 0, 1);
            // The default Unhold is code 0, while EL's default Edge is code 1, so the defaults are
            // not all the zero code.
            this[OptionItem.UH] = new Register<Core.Options.PinTriggerMode2>(
              Core.Options.PinTriggerMode2.Unhold,
              new Dictionary<Int32, Core.Options.PinTriggerMode2>
              {
                  { 0, Core.Options.PinTriggerMode2.Unhold },
                  { 1, Core.Options.PinTriggerMode2.Hold },
              },
              0x20d, 1, 1);
            this[OptionItem.RI] = new Register<Core.Options.PinTriggerMode3>(
              Core.Options.PinTriggerMode3.Retrigger,
              new Dictionary<Int32, Core.Options.PinTriggerMode3>
              {
                  { 0, Core.Options.PinTriggerMode3.Retrigger },
                  { 1, Core.Options.PinTriggerMode3.Irretrigger },
              },
              0x20d, 2, 1);
            // This is a separate dictionary from EL's even though the contents match, so a change
            // to one table does not reach the other.
            this[OptionItem.EL_2nd] = new Register<Core.Options.PinTriggerMode1>(
               Core.Options.PinTriggerMode1.Edge,
               new Dictionary<Int32, Core.Options.PinTriggerMode1>
               {
                  { 0, Core.Options.PinTriggerMode1.Level },
                  { 1, Core.Options.PinTriggerMode1.Edge },
               },
               0x20d, 4, 1);
            this[OptionItem.UH_2nd] = new Register<Core.Options.PinTriggerMode2>(
              Core.Options.PinTriggerMode2.Unhold,
              new Dictionary<Int32, Core.Options.PinTriggerMode2>
              {
                  { 0, Core.Options.PinTriggerMode2.Unhold },
                  { 1, Core.Options.PinTriggerMode2.Hold },
              },
              0x20d, 5, 1);
            this[OptionItem.RI_2nd] = new Register<Core.Options.PinTriggerMode3>(
              Core.Options.PinTriggerMode3.Retrigger,
              new Dictionary<Int32, Core.Options.PinTriggerMode3>
              {
                  { 0, Core.Options.PinTriggerMode3.Retrigger },
                  { 1, Core.Options.PinTriggerMode3.Irretrigger },
              },
              0x20d, 6, 1);
            // Debounce takes position 3, between RI at 2 and EL_2nd at 4, rather than sitting
            // after the trigger entries.
            this[OptionItem.Debounce] = new Register<Core.Options.DebounceType>(
              Core.Options.DebounceType.Long,
              new Dictionary<Int32, Core.Options.DebounceType>
              {
                  { 0, Core.Options.DebounceType.Long },
                  { 1, Core.Options.DebounceType.Short },
              },
              0x20d, 3, 1);
            // Position 7 completes 0x20d, so each of positions 0–7 is claimed exactly once.
            this[OptionItem.Debounce_2nd] = new Register<Core.Options.DebounceType>(
              Core.Options.DebounceType.Long,
              new Dictionary<Int32, Core.Options.DebounceType>
              {
                  { 0, Core.Options.DebounceType.Long },
                  { 1, Core.Options.DebounceType.Short },
              },
              0x20d, 7, 1);
        }
    }
}
