/*
 * Builds a fixed table, keyed by ConfigTypes, of Option<T> entries for the AT8PB56B, each made
 * from three small integers, a default or null, and a map from byte codes to enum values. All of
 * it is filled in the constructor, and the dictionary contents are the only state. Because the
 * indexer is used, a repeated key would replace the earlier entry instead of throwing. Entries are
 * grouped by their first integer (0, 1, then 2). Within a group the second integer rises, and
 * every map key stays below two to the power of the third integer.
 */
using Quaneno.BelnoRen.Core.Feeling;

using System.Collections.Generic;


namespace Quaneno.BelnoRen.Core.Collection {
    /// <summary>
    /// 表示AT8PB56B组态集合【用于中转】
    /// </summary>
    internal class AT8PB56B_ConfigCollection : Dictionary<ConfigTypes, IOption> {
        /// <summary>
        /// 创建AT8PB56B组态集合实例【用于中转】
        /// </summary>
        internal AT8PB56B_ConfigCollection( ) {
            // The first three entries share the leading numbers 0, 0, 4 and read the same codes
            // three ways. Here codes 8 to 11 all collapse to IRC, the next entry tells them apart
            // by clock, and the third joins both views, so code 9 gives IRC, Hz_8M and IRC_Hz_8M.
            // Codes 4 to 7 and 13 to 15 are unmapped, and null is passed where most entries give a
            // default.
            this[ConfigTypes.Internal_Oscillator_Frequency] = new Option<OscillatorType>( 0, 0, 4, null, new Dictionary<byte, OscillatorType>( ) {
                [0] = OscillatorType.ERC,
                [1] = OscillatorType.HF,
                [2] = OscillatorType.XT,
                [3] = OscillatorType.LF,
                [8] = OscillatorType.IRC,
                [9] = OscillatorType.IRC,
                [10] = OscillatorType.IRC,
                [11] = OscillatorType.IRC,
                [12] = OscillatorType.ERIC
            } );
            // Only the four IRC codes appear, so a code such as 0 (ERC) has no clock value in this
            // map.
            this[ConfigTypes.Internal_Hight_IRC_Frequency] = new Option<OscillatorClockType>( 0, 0, 4, null, new Dictionary<byte, OscillatorClockType>( ) {
                [8] = OscillatorClockType.Hz_4M,
                [9] = OscillatorClockType.Hz_8M,
                [10] = OscillatorClockType.Hz_1M,
                [11] = OscillatorClockType.Hz_445K
            } );
            this[ConfigTypes.Oscillator_Frequency] = new Option<OscillatorFrequencyType>( 0, 0, 4, null, new Dictionary<byte, OscillatorFrequencyType>( ) {
                [0] = OscillatorFrequencyType.ERC,
                [1] = OscillatorFrequencyType.HF,
                [2] = OscillatorFrequencyType.XT,
                [3] = OscillatorFrequencyType.LF,
                [8] = OscillatorFrequencyType.IRC_Hz_4M,
                [9] = OscillatorFrequencyType.IRC_Hz_8M,
                [10] = OscillatorFrequencyType.IRC_Hz_1M,
                [11] = OscillatorFrequencyType.IRC_Hz_455K,
                [12] = OscillatorFrequencyType.ERIC
            } );
            // All eight codes 0 to 7 are mapped, which is the full range for a third argument of
            // 3; the default, Disabled, is code 0.
            this[ConfigTypes.Internal_LVR] = new Option<LvdtTypes>( 0, 4, 3, LvdtTypes.Disabled, new Dictionary<byte, LvdtTypes>( ) {
                [0] = LvdtTypes.Disabled,
                [1] = LvdtTypes.V_20_Sleep,
                [2] = LvdtTypes.V_20,
                [3] = LvdtTypes.V_36,
                [4] = LvdtTypes.V_18,
                [5] = LvdtTypes.V_22,
                [6] = LvdtTypes.V_24,
                [7] = LvdtTypes.V_26
            } );
            // Its second number, 7, equals 4 + 3 from the LVR entry above; no entry of this kind
            // exists in the FM8PE56M table.
            this[ConfigTypes.Internal_WDTTimeBase] = new Option<TimeType>( 0, 7, 2, TimeType.S_18M, new Dictionary<byte, TimeType>( ) {
                [0] = TimeType.S_18M,
                [1] = TimeType.S_4_5M,
                [2] = TimeType.S_288M,
                [3] = TimeType.S_72M
            } );
            // Code 0 is the default S_140U; the FM8PE56M RCT entry maps these two values the other
            // way round.
            this[ConfigTypes.Internal_StartupTime] = new Option<TimeType>( 0, 10, 1, TimeType.S_140U, new Dictionary<byte, TimeType>( ) {
                [0] = TimeType.S_140U,
                [1] = TimeType.S_18M
            } );
            this[ConfigTypes.Internal_InstructionClockOutput] = new Option<OscoutTypes>( 0, 11, 1, OscoutTypes.OSCO, new Dictionary<byte, OscoutTypes>( ) {
                [0] = OscoutTypes.OSCO,
                [1] = OscoutTypes.IOA6
            } );
            this[ConfigTypes.Internal_Reset] = new Option<RstbinTypes>( 0, 12, 1, RstbinTypes.IOA5, new Dictionary<byte, RstbinTypes>( ) {
                [0] = RstbinTypes.IOA5,
                [1] = RstbinTypes.RSTB
            } );


            // The mapping is inverted: code 0 means Enabled, and code 1 means Disabled, which is
            // also the default.
            this[ConfigTypes.Internal_WDT] = new Option<SwitchType>( 1, 0, 1, SwitchType.Disabled, new Dictionary<byte, SwitchType>( ) {
                [0] = SwitchType.Enabled,
                [1] = SwitchType.Disabled
            } );
            this[ConfigTypes.Protect] = new Option<ProtectType>( 1, 1, 1, ProtectType.NO, new Dictionary<byte, ProtectType>( ) {
                [0] = ProtectType.NO,
                [1] = ProtectType.YES
            } );
            // Code 2 has no mapping, and null is given in place of a default.
            this[ConfigTypes.Internal_InstructionClock] = new Option<InstructionClockType>( 1, 2, 2, null, new Dictionary<byte, InstructionClockType>( ) {
                [0] = InstructionClockType.T4,
                [1] = InstructionClockType.T2,
                [3] = InstructionClockType.T8
            } );
            this[ConfigTypes.Pmod] = new Option<PmodTypes>( 1, 4, 1, PmodTypes.NonPS, new Dictionary<byte, PmodTypes>( ) {
                [0] = PmodTypes.NonPS,
                [1] = PmodTypes.PS
            } );
            this[ConfigTypes.Internal_ReadOutputData] = new Option<ReadOutputDataType>( 1, 5, 1, ReadOutputDataType.Register, new Dictionary<byte, ReadOutputDataType>( ) {
                [0] = ReadOutputDataType.Register,
                [1] = ReadOutputDataType.IoPort
            } );
            this[ConfigTypes.Schmitt] = new Option<SchmittTypes>( 1, 6, 1, SchmittTypes.WST, new Dictionary<byte, SchmittTypes>( ) {
                [0] = SchmittTypes.WST,
                [1] = SchmittTypes.WOST
            } );
            this[ConfigTypes.Timer0ClockInput] = new Option<T0ClockInTypes>( 1, 8, 1, T0ClockInTypes.T0CKI, new Dictionary<byte, T0ClockInTypes>( ) {
                [0] = T0ClockInTypes.T0CKI,
                [1] = T0ClockInTypes.T0CKI_IOA4
            } );
            this[ConfigTypes.OpenDrain] = new Option<OpenDrainTypes>( 1, 9, 1, OpenDrainTypes.Enabled_IOA5, new Dictionary<byte, OpenDrainTypes>( ) {
                [0] = OpenDrainTypes.Enabled_IOA5,
                [1] = OpenDrainTypes.Disabled_IOA5
            } );


            // This is the only entry with first number 2 in this table; High, at code 0, is the
            // default.
            this[ConfigTypes.Internal_Voltage] = new Option<VoltageTypes>( 2, 7, 1, VoltageTypes.High, new Dictionary<byte, VoltageTypes>( ) {
                [0] = VoltageTypes.High,
                [1] = VoltageTypes.Low
            } );
        }
    }
}
