/*
 * Builds an option table in which each ConfigTypes key gets an Option holding three leading
 * numbers, a default value and a table from raw byte codes to enum values. Every entry is filled
 * in the constructor through the indexer, so a derived class can overwrite an entry after this
 * constructor runs, as the CM variant does. A code that is missing from an entry's table has no
 * mapped value in it.
 */
using Quaneno.BelnoRen.Core.Feeling;
using Quaneno.BelnoRen.Core;
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
  class FM8PE513_ConfigCollection : Dictionary<ConfigTypes, IOption>
  {
    internal FM8PE513_ConfigCollection()
    {
      // The three oscillator entries use the same leading numbers 0, 0, 3 and overlapping codes,
      // so a code such as 5 maps to IRC, Hz_8M and IRC_Hz_8M across them; codes 0, 2 and 3 appear
      // in none of them, and each default is null.
      this[ConfigTypes.Internal_Oscillator_Frequency] = new Option<OscillatorType>(
         0, 0, 3, null,
        new Dictionary<byte, OscillatorType>() {
          { 1, OscillatorType.ERIC },
          { 4, OscillatorType.IRC },
          { 5, OscillatorType.IRC },
          { 6, OscillatorType.IRC },
          { 7, OscillatorType.IRC },
        }
      );

      // Code 1 is absent here, so the ERIC code from the other two oscillator tables has no clock
      // value in this one.
      this[ConfigTypes.Internal_Hight_IRC_Frequency] = new Option<OscillatorClockType>(
         0, 0, 3, null,
        new Dictionary<byte, OscillatorClockType>() {
          { 4, OscillatorClockType.Hz_4M },
          { 5, OscillatorClockType.Hz_8M },
          { 6, OscillatorClockType.Hz_1M },
          { 7, OscillatorClockType.Hz_445K },
        }
      );

      this[ConfigTypes.Oscillator_Frequency] = new Option<OscillatorFrequencyType>(
        0, 0, 3, null,
        new Dictionary<byte, OscillatorFrequencyType>() {
          { 1, OscillatorFrequencyType.ERIC },
          { 4, OscillatorFrequencyType.IRC_Hz_4M },
          { 5, OscillatorFrequencyType.IRC_Hz_8M },
          { 6, OscillatorFrequencyType.IRC_Hz_1M },
          { 7, OscillatorFrequencyType.IRC_Hz_455K },
        }
      );

      // Codes 0 to 7 are all listed, each mapping to a different value, and the default Disabled
      // matches code 0.
      this[ConfigTypes.Internal_LVR] = new Option<LvdtTypes>(
        0, 4, 3, LvdtTypes.Disabled,
        new Dictionary<byte, LvdtTypes>() {
          { 0, LvdtTypes.Disabled },
          { 1, LvdtTypes.V_20_Sleep },
          { 2, LvdtTypes.V_20 },
          { 3, LvdtTypes.V_36 },
          { 4, LvdtTypes.V_18 },
          { 5, LvdtTypes.V_22 },
          { 6, LvdtTypes.V_24 },
          { 7, LvdtTypes.V_26 },
        }
      );

      // Codes 0 to 3 are all listed, and the default matches code 0.
      this[ConfigTypes.Internal_WDTTimeBase] = new Option<TimeType>(
        0, 7, 2, TimeType.S_18M,
        new Dictionary<byte, TimeType>() {
          { 0, TimeType.S_18M },
          { 1, TimeType.S_4_5M },
          { 2, TimeType.S_288M },
          { 3, TimeType.S_72M },
        }
      );

      // Codes start at 4: codes 4 to 7 all map to S_140U, and codes 8 to 11 repeat the four times
      // of the WDT time base table in the same order.
      this[ConfigTypes.Internal_StartupTime] = new Option<TimeType>(
        0, 7, 4, TimeType.S_140U,
        new Dictionary<byte, TimeType>() {
          { 4, TimeType.S_140U },
          { 5, TimeType.S_140U },
          { 6, TimeType.S_140U },
          { 7, TimeType.S_140U },
          { 8, TimeType.S_18M },
          { 9, TimeType.S_4_5M },
          { 10,TimeType.S_288M },
          { 11,TimeType.S_72M },
        }
      );

      // The CM variant replaces this entry, keeping the same table and default but changing the
      // leading numbers to 1, 9.
      this[ConfigTypes.Internal_InstructionClockOutput] = new Option<OscoutTypes>(
        0, 11, 1, OscoutTypes.OSCO,
        new Dictionary<byte, OscoutTypes>() {
          { 0, OscoutTypes.OSCO },
          { 1, OscoutTypes.IOB4 },
        }
      );

      this[ConfigTypes.Internal_Reset] = new Option<RstbinTypes>(
        0, 12, 1, RstbinTypes.IOB3,
        new Dictionary<byte, RstbinTypes>() {
          { 0, RstbinTypes.IOB3 },
          { 1, RstbinTypes.RSTB },
        }
      );

      // Code 0 maps to Enabled and code 1 to Disabled, so the default Disabled corresponds to code
      // 1, not 0.
      this[ConfigTypes.Internal_WDT] = new Option<SwitchType>(
        1, 0, 1, SwitchType.Disabled,
        new Dictionary<byte, SwitchType>() {
          { 0, SwitchType.Enabled },
          { 1, SwitchType.Disabled },
        }
      );

      this[ConfigTypes.Protect] = new Option<ProtectType>(
        1, 1, 1, ProtectType.NO,
        new Dictionary<byte, ProtectType>() {
          { 0, ProtectType.NO },
          { 1, ProtectType.YES },
        }
      );

      // This is the only entry with a two-code table that has a null default.
      this[ConfigTypes.Internal_InstructionClock] = new Option<InstructionClockType>(
        1, 2, 1, null,
        new Dictionary<byte, InstructionClockType>() {
          { 0,InstructionClockType.T4 },
          { 1,InstructionClockType.T2 },
        }
      );

      this[ConfigTypes.Internal_ReadOutputData] = new Option<ReadOutputDataType>(
        1, 5, 1, ReadOutputDataType.Register,
        new Dictionary<byte, ReadOutputDataType>() {
          { 0, ReadOutputDataType.Register },
          { 1, ReadOutputDataType.IoPort },
        }
      );

      this[ConfigTypes.Schmitt] = new Option<SchmittTypes>(
        1, 6, 1, SchmittTypes.WST,
        new Dictionary<byte, SchmittTypes>() {
          { 0, SchmittTypes.WST },
          { 1, SchmittTypes.WOST },
        }
      );

      // As in the WDT entry, code 0 selects the enabled value.
      this[ConfigTypes.OpenDrain] = new Option<OpenDrainTypes>(
        1, 7, 1, OpenDrainTypes.Enabled_IOB3,
        new Dictionary<byte, OpenDrainTypes>() {
          { 0, OpenDrainTypes.Enabled_IOB3 },
          { 1, OpenDrainTypes.Disabled_IOB3 },
        }
      );

      this[ConfigTypes.Internal_Voltage] = new Option<VoltageTypes>(
        2, 7, 1, VoltageTypes.High,
        new Dictionary<byte, VoltageTypes>() {
          { 0, VoltageTypes.High },
          { 1, VoltageTypes.Low },
        }
      );
    }
  }
}
