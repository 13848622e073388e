/*
 * Fills a BaseOptionRegister, through its indexer, with one entry per supported OptionItem, each a
 * Register or MultiRegister built from a default enum value, a table from integer codes to that
 * enum, and three trailing integers (called here its number, position and count). All work happens
 * in the constructor, so the entries exist as soon as the object does. Against the two OKY maps,
 * this one uses 0x205, 0x206, 0x20b and 0x20f, adds PinQioOutputType and has no TriggerFunction or
 * Reset entry.
 */
using Quaneno.Bin.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY3DB_IO1_OptionRegister : BaseOptionRegister
    {
        internal Map_NY3DB_IO1_OptionRegister()
        {
            // The default Input is code 1, not code 0. In every entry here the count matches the
            // bits the largest code needs: 1 for two-entry tables, 2 for codes 0–3, and 5 for
            // codes up to 16.
            this[OptionItem.PinIOMode] = new Register<Core.Options.PinIoModeType>(
               Core.Options.PinIoModeType.Input,
               new Dictionary<Int32, Core.Options.PinIoModeType> { { 0, Core.Options.PinIoModeType.Output }, { 1, Core.Options.PinIoModeType.Input } },
               0x205, 2, 1);
            // SinkCurrent is split into two IntRegister parts: one at 0x205 position 3, beside
            // PinIOMode, and one in the separate 0x206 at position 5. Its table covers codes 1 to
            // 3 only, so a combined value of 0 has no enum entry.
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
                  new IntRegister(0x205, 3, 1),
                  new IntRegister(0x206, 5, 1),
               });
            // With position 0 and count 2, this covers positions 0 and 1 of 0x205, just below
            // PinIOMode at 2 and SinkCurrent at 3. Each of the four lowest positions of 0x205 is
            // thus claimed once. The default CDS_M15 is code 3.
            this[OptionItem.PinInputType] = new Register<Core.Options.PinInputType>(
               Core.Options.PinInputType.CDS_M15,
               new Dictionary<Int32, Core.Options.PinInputType>
               {
                  { 0, Core.Options.PinInputType.Floating },
                  { 1, Core.Options.PinInputType.M15 },
                  { 2, Core.Options.PinInputType.CDS },
                  { 3, Core.Options.PinInputType.CDS_M15 }
               },
               0x205, 0, 2);
            // Codes 0 to 4 step by one, then 8, 12 and 16 step by four, so values such as 5 or 9
            // map to no PinOutputType. Five positions from 0 reach position 4, which leaves
            // position 5 of 0x20b for PinQioOutputType.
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
               0x20b, 0, 5);
            // The six trigger entries and the two Debounce entries share 0x20f. EL, UH and RI sit
            // at positions 0–2 with Debounce at 3, and the _2nd copies sit at 4–6 with
            // Debounce_2nd at 7. Each second-set entry is four positions above its first-set
            // partner.
            this[OptionItem.EL] = new Register<Core.Options.PinTriggerMode1>(
               Core.Options.PinTriggerMode1.Edge,
               new Dictionary<Int32, Core.Options.PinTriggerMode1>
               {
                  { 0, Core.Options.PinTriggerMode1.Level },
                  { 1, Core.Options.PinTriggerMode1.Edge },
               },
               0x20f, 0, 1);
            // Unlike EL, whose default Edge is code 1, UH and RI default to their code 0 value.
            this[OptionItem.UH] = new Register<Core.Options.PinTriggerMode2>(
              Core.Options.PinTriggerMode2.Unhold,
              new Dictionary<Int32, Core.Options.PinTriggerMode2>
              {
                  { 0, Core.Options.PinTriggerMode2.Unhold },
                  { 1, Core.Options.PinTriggerMode2.Hold },
              },
              0x20f, 1, 1);
            this[OptionItem.RI] = new Register<Core.Options.PinTriggerMode3>(
              Core.Options.PinTriggerMode3.Retrigger,
              new Dictionary<Int32, Core.Options.PinTriggerMode3>
              {
                  { 0, Core.Options.PinTriggerMode3.Retrigger },
                  { 1, Core.Options.PinTriggerMode3.Irretrigger },
              },
              0x20f, 2, 1);
            // This has the same codes and default as EL, four positions higher. It is a separate
            // dictionary instance, so editing one table leaves the other unchanged.
            this[OptionItem.EL_2nd] = new Register<Core.Options.PinTriggerMode1>(
               Core.Options.PinTriggerMode1.Edge,
               new Dictionary<Int32, Core.Options.PinTriggerMode1>
               {
                  { 0, Core.Options.PinTriggerMode1.Level },
                  { 1, Core.Options.PinTriggerMode1.Edge },
               },
               0x20f, 4, 1);
            this[OptionItem.UH_2nd] = new Register<Core.Options.PinTriggerMode2>(
              Core.Options.PinTriggerMode2.Unhold,
              new Dictionary<Int32, Core.Options.PinTriggerMode2>
              {
                  { 0, Core.Options.PinTriggerMode2.Unhold },
                  { 1, Core.Options.PinTriggerMode2.Hold },
              },
              0x20f, 5, 1);
            this[OptionItem.RI_2nd] = new Register<Core.Options.PinTriggerMode3>(
              Core.Options.PinTriggerMode3.Retrigger,
              new Dictionary<Int32, Core.Options.PinTriggerMode3>
              {
                  { 0, Core.Options.PinTriggerMode3.Retrigger },
                  { 1, Core.Options.PinTriggerMode3.Irretrigger },
              },
              0x20f, 6, 1);
            // Debounce takes position 3, between RI at 2 and EL_2nd at 4. Its default Long is code
            // 0.
            this[OptionItem.Debounce] = new Register<Core.Options.DebounceType>(
              Core.Options.DebounceType.Long,
              new Dictionary<Int32, Core.Options.DebounceType>
              {
                  { 0, Core.Options.DebounceType.Long },
                  { 1, Core.Options.DebounceType.Short },
              },
              0x20f, 3, 1);
            // Position 7 is the last free slot, so 0x20f now has each of positions 0–7 claimed
            // exactly once.
            this[OptionItem.Debounce_2nd] = new Register<Core.Options.DebounceType>(
              Core.Options.DebounceType.Long,
              new Dictionary<Int32, Core.Options.DebounceType>
              {
                  { 0, Core.Options.DebounceType.Long },
                  { 1, Core.Options.DebounceType.Short },
              },
              0x20f, 7, 1);
            // This sits at position 5 of 0x20b, directly after the five positions PinOutputType
            // covers. Its default BL is code 0.
            this[OptionItem.PinQioOutputType] = new Register<Core.Options.QioOutputType>(
               Core.Options.QioOutputType.BL,
               new Dictionary<Int32, Core.Options.QioOutputType>
               {
                  { 0, Core.Options.QioOutputType.BL },
                  { 1, Core.Options.QioOutputType.BH },
               },
               0x20b, 5, 1);
        }
    }
}
