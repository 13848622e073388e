/*
 * Builds the option table for this map, storing a register object under each OptionItem key
 * through the indexer inherited from BaseOptionRegister. Most entries pair an enum with a
 * dictionary that turns raw integer codes into enum members. Each of these registers is also given
 * a starting enum member and three integers. One option is stored as a plain IntRegister with no
 * code table. All of the work happens in the constructor, so the table is complete as soon as an
 * instance exists.
 */
namespace Quaneno.Bin.Map
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using System.Collections.Generic;

    /// <summary>
    /// Holds no fields of its own; every value lives in the base class's table.
    /// </summary>
    internal class Map_VALRATRA_OptionRegister : BaseOptionRegister
    {
        /// <summary>
        /// Each assignment below replaces whatever the base table held for that key. The order of
        /// the statements does not matter because no two statements use the same key.
        /// </summary>
        internal Map_VALRATRA_OptionRegister()
        {
            // Codes 0 and 7 both translate to V30, so either raw value reads as the same voltage.
            // Only 0, 7 and 1 have entries in the table.
            base[OptionItem.Voltage] = new Register<VoltageType>(
                VoltageType.V30,
                new Dictionary<int, VoltageType>()
                {
                    { 0, VoltageType.V30 },
                    { 7, VoltageType.V30 },
                    { 1, VoltageType.V45 }
                },
                31, 0, 3);

            // Has 32 entries, one for each code from 0 to 31, and each code maps to a different
            // member. The first argument, K3125, is the member stored under code 31, the last
            // code.
            base[OptionItem.IrFrequency] = new Register<IrFrequencyType>(
                IrFrequencyType.K3125,
                new Dictionary<int, IrFrequencyType>()
                {
                    { 0, IrFrequencyType.K100000 },
                    { 1, IrFrequencyType.K50000 },
                    { 2, IrFrequencyType.K33333 },
                    { 3, IrFrequencyType.K25000 },
                    { 4, IrFrequencyType.K20000 },
                    { 5, IrFrequencyType.K16667 },
                    { 6, IrFrequencyType.K14286 },
                    { 7, IrFrequencyType.K12500 },
                    { 8, IrFrequencyType.K11111 },
                    { 9, IrFrequencyType.K10000 },
                    { 10, IrFrequencyType.K9091 },
                    { 11, IrFrequencyType.K8333 },
                    { 12, IrFrequencyType.K7692 },
                    { 13, IrFrequencyType.K7143 },
                    { 14, IrFrequencyType.K6667 },
                    { 15, IrFrequencyType.K6250 },
                    { 16, IrFrequencyType.K5882 },
                    { 17, IrFrequencyType.K5556 },
                    { 18, IrFrequencyType.K5263 },
                    { 19, IrFrequencyType.K5000 },
                    { 20, IrFrequencyType.K4762 },
                    { 21, IrFrequencyType.K4546 },
                    { 22, IrFrequencyType.K4348 },
                    { 23, IrFrequencyType.K4167 },
                    { 24, IrFrequencyType.K4000 },
                    { 25, IrFrequencyType.K3846 },
                    { 26, IrFrequencyType.K3704 },
                    { 27, IrFrequencyType.K3571 },
                    { 28, IrFrequencyType.K3448 },
                    { 29, IrFrequencyType.K3333 },
                    { 30, IrFrequencyType.K3226 },
                    { 31, IrFrequencyType.K3125 },
                },
                64, 0, 5);

            // Shares its first integer, 64, with IrFrequency. Its second integer, 5, equals
            // IrFrequency's second and third integers added together (0+5).
            base[OptionItem.IrCarry] = new Register<IrCarryType>(
                IrCarryType.Low,
                new Dictionary<int, IrCarryType>()
                {
                    { 0, IrCarryType.Low },
                    { 1, IrCarryType.High }
                },
                64, 5, 1);

            // Only codes 3, 5 and 6 have entries here, so every other raw value has no member in
            // this table.
            base[OptionItem.PTR] = new Register<PtrType>(
                PtrType.B18,
                new Dictionary<int, PtrType>()
                {
                    { 3, PtrType.B18 },
                    { 5, PtrType.B20 },
                    { 6, PtrType.B21 }
                },
                65, 0, 3);

            // Codes 2 and 3 both translate to M4.
            base[OptionItem.OscillatorClock] = new Register<OscillatorClockType>(
                OscillatorClockType.M4,
                new Dictionary<int, OscillatorClockType>()
                {
                    { 0, OscillatorClockType.M1 },
                    { 1, OscillatorClockType.M2 },
                    { 2, OscillatorClockType.M4 },
                    { 3, OscillatorClockType.M4 }
                },
                65, 3, 2);

            // Like PTR and OscillatorClock, this entry uses 65 as its first integer. Across the 65
            // entries, each second integer equals the previous entry's second plus third integer:
            // 0+3=3, 3+2=5, 5+1=6.
            base[OptionItem.LVR] = new Register<SwitchType>(
                SwitchType.Disabled,
                new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled }
                },
                65, 5, 1);

            base[OptionItem.MemoryPage] = new Register<MemoryPageType>(
                MemoryPageType.Page1,
                new Dictionary<int, MemoryPageType>()
                {
                    { 0, MemoryPageType.Page1 },
                    { 1, MemoryPageType.Page2 }
                },
                65, 6, 1);

            // SinkCurrent and PullHighResistor share 66 as their first integer, and here too 4+1=5
            // gives the next entry's second integer.
            base[OptionItem.SinkCurrent] = new Register<SwitchType>(
                SwitchType.Disabled,
                new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled }
                },
                66, 4, 1);

            base[OptionItem.PullHighResistor] = new Register<PullHighResistorType>(
                PullHighResistorType.Weak,
                new Dictionary<int, PullHighResistorType>()
                {
                    { 0, PullHighResistorType.Weak },
                    { 1, PullHighResistorType.Strong }
                },
                66, 5, 1);

            // Only codes 3 and 6 have entries, and the first argument is the member stored under
            // code 6.
            base[OptionItem.VoiceOutput] = new Register<VoiceOutputType>(
                VoiceOutputType.Pwm_Dac,
                new Dictionary<int, VoiceOutputType>()
                {
                    { 3, VoiceOutputType.Pwm_Pp },
                    { 6, VoiceOutputType.Pwm_Dac }
                },
                67, 3, 3);

            // Unlike the other entries, this one has no enum type and no code dictionary. Its
            // three integers are followed by a null argument.
            base[OptionItem.PpBufferOption] = new IntRegister(68, 4, 4, null);

            // Maps codes 0 to 3 onto four speed members, in order from Slowest to Fastest.
            base[OptionItem.PushPullRampUpDownSpeed] = new Register<PushPullRampUpDownSpeedType>(
                PushPullRampUpDownSpeedType.Slowest,
                new Dictionary<int, PushPullRampUpDownSpeedType>()
                {
                    { 0, PushPullRampUpDownSpeedType.Slowest },
                    { 1, PushPullRampUpDownSpeedType.Slower },
                    { 2, PushPullRampUpDownSpeedType.Faster },
                    { 3, PushPullRampUpDownSpeedType.Fastest }
                },
                70, 8, 2);

            // Uses a two-entry table with 0 for Normal and 1 for Ultra.
            base[OptionItem.PWM] = new Register<PWMTypes>(
                PWMTypes.Normal,
                new Dictionary<int, PWMTypes>()
                {
                    { 0, PWMTypes.Normal },
                    { 1, PWMTypes.Ultra }
                },
                79, 0, 1);

            // Codes 0 to 3 map to P50, P66, P83 and P100 in that order, and the first argument is
            // the member stored under code 0.
            base[OptionItem.PushPullOutputVolume] = new Register<PushPullOutputVolumeType>(
                PushPullOutputVolumeType.P50,
                new Dictionary<int, PushPullOutputVolumeType>()
                {
                    { 0, PushPullOutputVolumeType.P50 },
                    { 1, PushPullOutputVolumeType.P66 },
                    { 2, PushPullOutputVolumeType.P83 },
                    { 3, PushPullOutputVolumeType.P100 }
                },
                80, 0, 2);
        }
    }
}
