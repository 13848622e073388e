/*
 * Builds the FM8PE56M counterpart of the AT8PB56B table: a ConfigTypes-keyed set of Option<T>
 * entries, each with three leading integers, a default or null, and a code-to-enum map, all filled
 * in the constructor. Most entries match the AT8PB56B ones. The differences are that ERIC sits at
 * code 15, the LVR entry takes a third argument of 4 with doubled codes, there is no WDT time
 * base, and RCT is added under first number 2. A repeated key would overwrite the earlier value
 * through the indexer.
 */
using Quaneno.BelnoRen.Core.Feeling;

using System.Collections.Generic;


namespace Quaneno.BelnoRen.Core.Collection {
    /// <summary>
    /// 表示FM8PE56M组态集合【用于中转】
    /// </summary>
    internal class FM8PE56M_ConfigCollection : Dictionary<ConfigTypes, IOption> {
        /// <summary>
        /// 创建FM8PE56M组态集合实例【用于中转】
        /// </summary>
        internal FM8PE56M_ConfigCollection( ) {
            // Codes 8 to 11 all give IRC and code 15 gives ERIC, while codes 4 to 7 and 12 to 14
            // are unmapped. Null is passed where most entries give a default.
            this[ConfigTypes.Internal_Oscillator_Frequency] = new Option<OscillatorType>( 0, 0, 4, null, new Dictionary<byte, OscillatorType>( ) {
                [0] = OscillatorType.ERC,
                [1] = OscillatorType.HF,
                [2] = OscillatorType.XT,
                [3] = OscillatorType.LF,
                [8] = OscillatorType.IRC,
                [9] = OscillatorType.IRC,
                [10] = OscillatorType.IRC,
                [11] = OscillatorType.IRC,
                [15] = OscillatorType.ERIC
            } );
            // Shares the leading numbers 0, 0, 4 with the entries around it, so one code is read
            // three ways: code 10 is IRC above, Hz_1M here and IRC_Hz_1M below.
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
                [15] = OscillatorFrequencyType.ERIC
            } );
            // Only even codes appear, each twice the AT8PB56B code for the same value: V_36 is 3
            // there and 6 here. Odd codes such as 5 have no mapping.
            this[ConfigTypes.Internal_LVR] = new Option<LvdtTypes>( 0, 4, 4, LvdtTypes.Disabled, new Dictionary<byte, LvdtTypes>( ) {
                [0] = LvdtTypes.Disabled,
                [2] = LvdtTypes.V_20_Sleep,
                [4] = LvdtTypes.V_20,
                [6] = LvdtTypes.V_36,
                [8] = LvdtTypes.V_18,
                [10] = LvdtTypes.V_22,
                [12] = LvdtTypes.V_24,
                [14] = LvdtTypes.V_26
            } );
            // With no WDT time base entry in this table, the second number goes from the LVR
            // entry's 4 straight to 10.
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


            // Code 1 means Disabled and is the default, while code 0 means Enabled.
            this[ConfigTypes.Internal_WDT] = new Option<SwitchType>( 1, 0, 1, SwitchType.Disabled, new Dictionary<byte, SwitchType>( ) {
                [0] = SwitchType.Enabled,
                [1] = SwitchType.Disabled
            } );
            this[ConfigTypes.Protect] = new Option<ProtectType>( 1, 1, 1, ProtectType.NO, new Dictionary<byte, ProtectType>( ) {
                [0] = ProtectType.NO,
                [1] = ProtectType.YES
            } );
            // Code 2 is unmapped, and null stands where a default would go.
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


            // This is the first entry under first number 2; High, at code 0, is the default.
            this[ConfigTypes.Internal_Voltage] = new Option<VoltageTypes>( 2, 7, 1, VoltageTypes.High, new Dictionary<byte, VoltageTypes>( ) {
                [0] = VoltageTypes.High,
                [1] = VoltageTypes.Low
            } );
            // Maps the same two TimeType values as the start-up time entry but reversed. Here code
            // 1 is S_140U and is also the default, while code 0 gives S_18M.
            this[ConfigTypes.RCT] = new Option<TimeType>( 2, 10, 1, TimeType.S_140U, new Dictionary<byte, TimeType>( ) {
                [0] = TimeType.S_18M,
                [1] = TimeType.S_140U
            } );
        }
    }
}
