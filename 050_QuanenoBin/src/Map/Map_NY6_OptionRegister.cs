/*
 * Describes the NY6 option layout with eight Register entries placed in the inherited indexer.
 * Each entry pairs a default value with a table from raw field values to typed settings. Each also
 * names the address, start bit and width of its field. IrFrequency and IrCarry share address 80,
 * using bits 0 to 4 and bit 5, and every other entry has an address of its own.
 */
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;

    internal class Map_NY6_OptionRegister : BaseOptionRegister
    {
        internal Map_NY6_OptionRegister()
        {
            // The field uses all eight bits of address 31 but lists only three values. Both 69 and
            // 255 give V45, and the default V30 is the value keyed by 48.
            this[OptionItem.Voltage] = new Register<VoltageType>(
                 defaultValue: VoltageType.V30,
                 valueList: new Dictionary<int, VoltageType>()
                 {
                     {  48, VoltageType.V30 },
                     {  69, VoltageType.V45 },
                     { 255, VoltageType.V45 }
                 },
                 address: 31,
                 startBit: 0,
                 length: 8);

            // Five bits give 32 possible values, and keys 0 to 31 list every one. Each higher key
            // gives a lower setting, and the default K3125 is the one keyed by 31, the largest
            // key.
            this[OptionItem.IrFrequency] = new Register<IrFrequencyType>(
                defaultValue: IrFrequencyType.K3125,
                valueList: new Dictionary<int, IrFrequencyType>()
                {
                    { 0, IrFrequencyType.K100000 }, { 1, IrFrequencyType.K50000 }, { 2, IrFrequencyType.K33333 }, { 3, IrFrequencyType.K25000 },
                    { 4, IrFrequencyType.K20000  }, { 5, IrFrequencyType.K16667 }, { 6, IrFrequencyType.K14286 }, { 7, IrFrequencyType.K12500 },
                    { 8, IrFrequencyType.K11111  }, { 9, IrFrequencyType.K10000 }, {10, IrFrequencyType.K9091 }, {11, IrFrequencyType.K8333 },
                    {12, IrFrequencyType.K7692   }, {13, IrFrequencyType.K7143 }, {14, IrFrequencyType.K6667 }, {15, IrFrequencyType.K6250 },
                    {16, IrFrequencyType.K5882   }, {17, IrFrequencyType.K5556 }, {18, IrFrequencyType.K5263 }, {19, IrFrequencyType.K5000 },
                    {20, IrFrequencyType.K4762   }, {21, IrFrequencyType.K4546 }, {22, IrFrequencyType.K4348 }, {23, IrFrequencyType.K4167 },
                    {24, IrFrequencyType.K4000   }, {25, IrFrequencyType.K3846 }, {26, IrFrequencyType.K3704 }, {27, IrFrequencyType.K3571 },
                    {28, IrFrequencyType.K3448   }, {29, IrFrequencyType.K3333 }, {30, IrFrequencyType.K3226 }, {31, IrFrequencyType.K3125 }
                },
                address: 80,
                startBit: 0,
                length: 5);

            // Bit 5 sits just above the five frequency bits, so the two fields sharing address 80
            // do not overlap.
            this[OptionItem.IrCarry] = new Register<IrCarryType>(
                defaultValue: IrCarryType.Low,
                valueList: new Dictionary<int, IrCarryType>()
                {
                    { 0, IrCarryType.Low  },
                    { 1, IrCarryType.High }
                },
                address: 80,
                startBit: 5,
                length: 1);

            this[OptionItem.PullHighResistor] = new Register<PullHighResistorType>(
                defaultValue: PullHighResistorType.Weak,
                valueList: new Dictionary<int, PullHighResistorType>()
                {
                    { 0, PullHighResistorType.Weak },
                    { 1, PullHighResistorType.Strong }
                },
                address: 81,
                startBit: 5,
                length: 1);

            // Four bits allow values 0 to 15, but only 3 and 15 are listed. Normal has the low two
            // bits set, and Ultra has all four set.
            this[OptionItem.PWM] = new Register<PWMTypes>(
                defaultValue: PWMTypes.Normal,
                valueList: new Dictionary<int, PWMTypes>()
                {
                    { 3, PWMTypes.Normal },
                    { 15, PWMTypes.Ultra }
                },
                address: 83,
                startBit: 0,
                length: 4);

            // Unlike the Oscillator switch in the NY5 port map, 0 here means Disabled and 1 means
            // Enabled.
            this[OptionItem.LVR] = new Register<SwitchType>(
                defaultValue: SwitchType.Disabled,
                valueList: new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled }
                },
                address: 85,
                startBit: 2,
                length: 1);

            // Key 1 gives LDO and key 0 gives VDD, the same keys the LVD table below uses for its
            // LDO and VDD voltage sets.
            this[OptionItem.VDDSource] = new Register<VDDSourceType>(
                defaultValue: VDDSourceType.VDD,
                valueList: new Dictionary<int, VDDSourceType>()
                {
                    { 0, VDDSourceType.VDD },
                    { 1, VDDSourceType.LDO }
                },
                address: 86,
                startBit: 4,
                length: 1);

            // Each value is an array of four voltages rather than a single setting. The default is
            // a separate array holding the same four voltages as key 1.
            this[OptionItem.LVD] = new Register<VoltageType[]>(
                defaultValue: new VoltageType[] { VoltageType.V24, VoltageType.V28, VoltageType.V36, VoltageType.V41 },
                valueList: new Dictionary<int, VoltageType[]>()
                { 
                    // LDO
                    { 1, new VoltageType[] { VoltageType.V24, VoltageType.V28, VoltageType.V36, VoltageType.V41 } },  
                    // VDD
                    { 0, new VoltageType[] { VoltageType.V20, VoltageType.V22, VoltageType.V30, VoltageType.V33 } }
                },
                address: 77,
                startBit: 8,
                length: 1);
        }
    }
}
