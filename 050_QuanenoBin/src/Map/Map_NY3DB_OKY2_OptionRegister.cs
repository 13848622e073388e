/*
 * Fills a BaseOptionRegister in its constructor with the option entries for NY3DB_OKY2. Each entry
 * is a Register or MultiRegister built from a default enum value, a code-to-enum table and three
 * trailing integers (called here its number, position and count). It carries every item of the
 * other two maps: TriggerFunction and Reset as in OKY1, plus PinQioOutputType as in IO1. The pin
 * fields use 0x204, 0x208 and 0x20e, each one above OKY1's 0x203, 0x207 and 0x20d. The 0x20c
 * number is shared with OKY1 at different positions.
 */
using Quaneno.Bin.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY3DB_OKY2_OptionRegister : BaseOptionRegister
    {
        internal Map_NY3DB_OKY2_OptionRegister()
        {
            // PinIOMode keeps position 2, as in the other maps, now in 0x204. The default Input is
            // code 1.
            this[OptionItem.PinIOMode] = new Register<Core.Options.PinIoModeType>(
               Core.Options.PinIoModeType.Input,
               new Dictionary<Int32, Core.Options.PinIoModeType> { { 0, Core.Options.PinIoModeType.Output }, { 1, Core.Options.PinIoModeType.Input } },
               0x204, 2, 1);
            // The second SinkCurrent part is at 0x204 position 6, against position 7 in OKY1 and
            // 0x206 position 5 in IO1, so each map places it differently. The table again covers
            // codes 1–3 only.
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
                  new IntRegister(0x204, 3, 1),
                  new IntRegister(0x204, 6, 1),
               });
            // This takes positions 0–1 of 0x204. Together with PinIOMode and the first SinkCurrent
            // part, that claims positions 0–3, and position 6 is the only higher one used. The
            // default CDS_M15 is code 3.
            this[OptionItem.PinInputType] = new Register<Core.Options.PinInputType>(
               Core.Options.PinInputType.CDS_M15,
               new Dictionary<Int32, Core.Options.PinInputType>
               {
                  { 0, Core.Options.PinInputType.Floating },
                  { 1, Core.Options.PinInputType.M15 },
                  { 2, Core.Options.PinInputType.CDS },
                  { 3, Core.Options.PinInputType.CDS_M15 }
               },
               0x204, 0, 2);
            // This lives in 0x208 with codes up to 16 and a count of 5, covering positions 0–4.
            // Position 5 of the same 0x208 goes to PinQioOutputType at the end.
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
               0x208, 0, 5);
            // TriggerFunction takes position 2 of 0x20c, where OKY1 uses 1. The default Sequential
            // is code 0.
            this[OptionItem.TriggerFunction] = new Register<Core.Options.PinTriggerFunciton>(
               Core.Options.PinTriggerFunciton.Sequential,
               new Dictionary<Int32, Core.Options.PinTriggerFunciton>
               {
                  { 0, Core.Options.PinTriggerFunciton.Sequential },
                  { 1, Core.Options.PinTriggerFunciton.Random },
               },
               0x20c, 2, 1);
            // Reset takes position 4 of 0x20c, where OKY1's Reset uses 3. The default OFF is code
            // 0.
            this[OptionItem.Reset] = new Register<Core.Options.OKYResetSwitch>(
               Core.Options.OKYResetSwitch.OFF,
               new Dictionary<Int32, Core.Options.OKYResetSwitch>
               {
                  { 0, Core.Options.OKYResetSwitch.OFF },
                  { 1, Core.Options.OKYResetSwitch.ON },
               },
               0x20c, 4, 1);
            // 0x20e holds the same eight-position layout as 0x20d in OKY1 and 0x20f in IO1. EL, UH
            // and RI take positions 0–2, Debounce takes 3, and the second set takes 4–7.
            this[OptionItem.EL] = new Register<Core.Options.PinTriggerMode1>(
               Core.Options.PinTriggerMode1.Edge,
               new Dictionary<Int32, Core.Options.PinTriggerMode1>
               {
                  { 0, Core.Options.PinTriggerMode1.Level },
                  { 1, Core.Options.PinTriggerMode1.Edge },
               },
               0x20e, 0, 1);
            // The default Unhold is code 0, unlike EL's default Edge, which is code 1.
            this[OptionItem.UH] = new Register<Core.Options.PinTriggerMode2>(
              Core.Options.PinTriggerMode2.Unhold,
              new Dictionary<Int32, Core.Options.PinTriggerMode2>
              {
                  { 0, Core.Options.PinTriggerMode2.Unhold },
                  { 1, Core.Options.PinTriggerMode2.Hold },
              },
              0x20e, 1, 1);
            // The default Retrigger is code 0, and position 2 is the last of the first set before
            // Debounce at 3.
            this[OptionItem.RI] = new Register<Core.Options.PinTriggerMode3>(
              Core.Options.PinTriggerMode3.Retrigger,
              new Dictionary<Int32, Core.Options.PinTriggerMode3>
              {
                  { 0, Core.Options.PinTriggerMode3.Retrigger },
                  { 1, Core.Options.PinTriggerMode3.Irretrigger },
              },
              0x20e, 2, 1);
            // This mirrors EL four positions higher. It builds its own dictionary, so the two
            // tables can be edited independently.
            this[OptionItem.EL_2nd] = new Register<Core.Options.PinTriggerMode1>(
               Core.Options.PinTriggerMode1.Edge,
               new Dictionary<Int32, Core.Options.PinTriggerMode1>
               {
                  { 0, Core.Options.PinTriggerMode1.Level },
                  { 1, Core.Options.PinTriggerMode1.Edge },
               },
               0x20e, 4, 1);
            this[OptionItem.UH_2nd] = new Register<Core.Options.PinTriggerMode2>(
              Core.Options.PinTriggerMode2.Unhold,
              new Dictionary<Int32, Core.Options.PinTriggerMode2>
              {
                  { 0, Core.Options.PinTriggerMode2.Unhold },
                  { 1, Core.Options.PinTriggerMode2.Hold },
              },
              0x20e, 5, 1);
            this[OptionItem.RI_2nd] = new Register<Core.Options.PinTriggerMode3>(
              Core.Options.PinTriggerMode3.Retrigger,
              new Dictionary<Int32, Core.Options.PinTriggerMode3>
              {
                  { 0, Core.Options.PinTriggerMode3.Retrigger },
                  { 1, Core.Options.PinTriggerMode3.Irretrigger },
              },
              0x20e, 6, 1);
            // Debounce takes position 3, between RI at 2 and EL_2nd at 4. Its default Long is code
            // 0.
            this[OptionItem.Debounce] = new Register<Core.Options.DebounceType>(
              Core.Options.DebounceType.Long,
              new Dictionary<Int32, Core.Options.DebounceType>
              {
                  { 0, Core.Options.DebounceType.Long },
                  { 1, Core.Options.DebounceType.Short },
              },
              0x20e, 3, 1);
            // Position 7 is the last one, so all eight positions 0–7 of 0x20e are claimed once
            // each.
            this[OptionItem.Debounce_2nd] = new Register<Core.Options.DebounceType>(
              Core.Options.DebounceType.Long,
              new Dictionary<Int32, Core.Options.DebounceType>
              {
                  { 0, Core.Options.DebounceType.Long },
                  { 1, Core.Options.DebounceType.Short },
              },
              0x20e, 7, 1);
            // This sits at position 5 of 0x208, directly after PinOutputType's positions 0–4, just
            // as IO1 places it after PinOutputType in 0x20b. The default BL is code 0.
            this[OptionItem.PinQioOutputType] = new Register<Core.Options.QioOutputType>(
               Core.Options.QioOutputType.BL,
               new Dictionary<Int32, Core.Options.QioOutputType>
               {
                  { 0, Core.Options.QioOutputType.BL },
                  { 1, Core.Options.QioOutputType.BH },
               },
               0x208, 5, 1);
        }
    }
}
