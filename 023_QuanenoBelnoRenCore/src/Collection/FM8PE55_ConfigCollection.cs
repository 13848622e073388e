/*
 * Builds a fixed table of configuration options, keyed by ConfigTypes, in which each option maps
 * small byte values to enum members. Because the class is itself a Dictionary, callers read an
 * option straight from the instance once the constructor has run. The constructor fills 13 keys
 * through the indexer, and each key is assigned once. Every option gets three leading numbers, a
 * fourth argument that is either an enum member or null, and a byte-to-enum map. The entries fall
 * into three groups by their first number: 0, 1 and 2.
 */
using Quaneno.BelnoRen.Core.Feeling;
using System.Collections.Generic;
using static Quaneno.BelnoRen.Core.Feeling.ConfigTypes;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// The indexer replaces an existing entry rather than throwing, so assigning the same
    /// ConfigTypes key twice would silently keep only the later option.
    /// </summary>
    internal class FM8PE55_ConfigCollection : Dictionary<ConfigTypes, IOption>
    {
        internal FM8PE55_ConfigCollection()
        {
            // Byte values 4 through 7 all map to OscillatorType.IRC. Under this option alone those
            // four values cannot be told apart; Internal_Hight_IRC_Frequency and
            // Oscillator_Frequency separate them.
            this[Internal_Oscillator_Frequency] = new Option<OscillatorType>(0,(byte)0,3, OscillatorType.IRC, new Dictionary<byte, OscillatorType>{
                { 0 , OscillatorType.ERC },
                { 1 , OscillatorType.HF },
                { 2 , OscillatorType.XT },
                { 3 , OscillatorType.LF },
                { 4 , OscillatorType.IRC },
                { 5 , OscillatorType.IRC },
                { 6 , OscillatorType.IRC },
                { 7 , OscillatorType.IRC }
            });
            // Shares its first three arguments with the two oscillator options around it, but its
            // map has only keys 4 to 7. Looking up 0 to 3 here finds no entry.
            this[Internal_Hight_IRC_Frequency] = new Option<OscillatorClockType>(0, (byte)0, 3, null, new Dictionary<byte, OscillatorClockType>
            {
                { 4, OscillatorClockType.Hz_4M },
                { 5, OscillatorClockType.Hz_8M },
                { 6, OscillatorClockType.Hz_1M },
                { 7, OscillatorClockType.Hz_445K }
            });
            // Joins the other two oscillator maps: keys 0 to 3 repeat the source types of
            // Internal_Oscillator_Frequency, and keys 4 to 7 list the IRC frequencies in the same
            // order as Internal_Hight_IRC_Frequency.
            this[Oscillator_Frequency] = new Option<OscillatorFrequencyType>(0, (byte)0, 3, null, new Dictionary<byte, OscillatorFrequencyType>
            {
                { 0, OscillatorFrequencyType.ERC },
                { 1, OscillatorFrequencyType.HF },
                { 2, OscillatorFrequencyType.XT },
                { 3, OscillatorFrequencyType.LF },
                { 4, OscillatorFrequencyType.IRC_Hz_4M },
                { 5, OscillatorFrequencyType.IRC_Hz_8M },
                { 6, OscillatorFrequencyType.IRC_Hz_1M },
                { 7, OscillatorFrequencyType.IRC_Hz_455K }
            });
            this[Internal_WDT] = new Option<SwitchType>(0,(byte)4,1, SwitchType.Disabled, new Dictionary<byte, SwitchType>{
                { 0, SwitchType.Enabled },
                { 1, SwitchType.Disabled }
            });
            // Uses a full eight-key map, from 0 for Disabled to 7, with the voltage values in the
            // order given rather than sorted.
            this[Internal_LVR] = new Option<LvdtTypes>(0, (byte)5,3, null, new Dictionary<byte, LvdtTypes>
            {
                { 0, LvdtTypes.Disabled },
                { 1, LvdtTypes.V_20_Sleep },
                { 2, LvdtTypes.V_20 },
                { 3, LvdtTypes.V_36 },
                { 4, LvdtTypes.V_18 },
                { 5, LvdtTypes.V_22 },
                { 6, LvdtTypes.V_24 },
                { 7, LvdtTypes.V_26 }
            });
            this[Protect] = new Option<ProtectType>(1, (byte)0, 1, ProtectType.NO, new Dictionary<byte, ProtectType>
            {
                { 0, ProtectType.NO },
                { 1, ProtectType.YES }
            });
            // The map skips key 2, so a byte value of 2 has no InstructionClockType entry.
            this[Internal_InstructionClock] = new Option<InstructionClockType>(1, (byte)1, 2, null, new Dictionary<byte, InstructionClockType>
            {
                { 0, InstructionClockType.T4 },
                { 1, InstructionClockType.T2 },
                { 3, InstructionClockType.T8 }
            });
            this[Pmod] = new Option<PmodTypes>(1, (byte)3,1, PmodTypes.NonPS, new Dictionary<byte, PmodTypes>
            {
                { 0, PmodTypes.NonPS },
                { 1, PmodTypes.PS }
            });
            this[Internal_ReadOutputData] = new Option<ReadOutputDataType>(1, (byte)4,1, ReadOutputDataType.Register, new Dictionary<byte, ReadOutputDataType>
            {
                { 0, ReadOutputDataType.Register },
                { 1, ReadOutputDataType.IoPort }
            });
            this[Cout] = new Option<CoutTypes>(1, (byte)5, 1, CoutTypes.ICWBO, new Dictionary<byte, CoutTypes>
            {
                { 0, CoutTypes.ICWBO },
                { 1, CoutTypes.ICWBNO }
            });
            // Passes the same first three arguments as Cout, so both options are built from
            // identical numbers and differ only in their enum and map.
            this[Internal_InstructionClockOutput] = new Option<OscoutTypes>(1, (byte)5, 1, OscoutTypes.OSCO, new Dictionary<byte, OscoutTypes>
            {
                { 0, OscoutTypes.OSCO },
                { 1, OscoutTypes.NO_OSCO }
            });
            this[Schmitt] = new Option<SchmittTypes>(1, (byte)6, 1, SchmittTypes.WST, new Dictionary<byte, SchmittTypes>
            {
                { 0, SchmittTypes.WST },
                { 1, SchmittTypes.WOST }
            });
            // Only entry with 2 as its first argument.
            this[Internal_Voltage] = new Option<VoltageTypes>(2, (byte)7, 1, VoltageTypes.High, new Dictionary<byte, VoltageTypes>
            {
                { 0, VoltageTypes.High },
                { 1, VoltageTypes.Low }
            });
        }
    }
}
