/*
 * Maps each TELTENIX option to a Register that holds a default setting, a table from raw codes to
 * settings, and a byte offset, starting bit and width. Options are packed into shared bytes in
 * non-overlapping bit ranges. Byte 6 holds the IR frequency in bits 0-4 and the carrier level in
 * bit 5, and byte 15 holds the oscillator source in bit 0 and the clock in bits 1-2. Byte 20 holds
 * the LCD regulator in bit 2, the VLCD source in bits 5-6 and the LCD enable in bit 7. Byte 21 is
 * filled by duty, bias and charge pump, and byte 22 holds LCD connect and LED. Several tables
 * leave some codes unmapped, and one maps two codes to the same setting.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Option layout for the TELTENIX. Addresses here are small byte offsets such as 6 or 23, not
    /// 0x400-range addresses, and several options share a byte.
    /// </summary>
    internal class Map_TELTENIX_OptionRegister : BaseOptionRegister
    {
        internal Map_TELTENIX_OptionRegister()
        {
            // All 32 codes of the 5-bit field are mapped. The label is roughly 100000 divided by
            // code plus one: code 0 gives K100000, code 3 gives K25000, and code 31 gives the
            // default K3125.
            this[OptionItem.IrFrequency] = new Register<IrFrequencyType>(defaultValue: IrFrequencyType.K3125, new Dictionary<int, IrFrequencyType>
            {
                {0b00000,IrFrequencyType.K100000},
                {0b00001,IrFrequencyType.K50000},
                {0b00010,IrFrequencyType.K33333},
                {0b00011,IrFrequencyType.K25000},
                {0b00100,IrFrequencyType.K20000},
                {0b00101,IrFrequencyType.K16667},
                {0b00110,IrFrequencyType.K14286},
                {0b00111,IrFrequencyType.K12500},
                {0b01000,IrFrequencyType.K11111},
                {0b01001,IrFrequencyType.K10000},
                {0b01010,IrFrequencyType.K9091},
                {0b01011,IrFrequencyType.K8333},
                {0b01100,IrFrequencyType.K7692},
                {0b01101,IrFrequencyType.K7143},
                {0b01110,IrFrequencyType.K6667},
                {0b01111,IrFrequencyType.K6250},
                {0b10000,IrFrequencyType.K5882},
                {0b10001,IrFrequencyType.K5556},
                {0b10010,IrFrequencyType.K5263},
                {0b10011,IrFrequencyType.K5000},
                {0b10100,IrFrequencyType.K4762},
                {0b10101,IrFrequencyType.K4546},
                {0b10110,IrFrequencyType.K4348},
                {0b10111,IrFrequencyType.K4167},
                {0b11000,IrFrequencyType.K4000},
                {0b11001,IrFrequencyType.K3846},
                {0b11010,IrFrequencyType.K3704},
                {0b11011,IrFrequencyType.K3571},
                {0b11100,IrFrequencyType.K3448},
                {0b11101,IrFrequencyType.K3333},
                {0b11110,IrFrequencyType.K3226},
                {0b11111,IrFrequencyType.K3125},
            }, 6, 0, 5);
            // The carrier level sits in bit 5 of byte 6, just above the 5-bit frequency field in
            // bits 0-4.
            this[OptionItem.IrCarry] = new Register<IrCarryType>(defaultValue: IrCarryType.Low, new Dictionary<int, IrCarryType>
            {
                {0b0,IrCarryType.Low},
                {0b1,IrCarryType.High}
            }, 6, 5, 1);

            // Only three of the four 2-bit codes are listed, and code 0b10 has no entry.
            this[OptionItem.BuzzerCurrent] = new Register<CurrentType>(defaultValue: CurrentType.High, new Dictionary<int, CurrentType>
            {
                {0b00,CurrentType.Disabled},
                {0b01,CurrentType.High},
                {0b11,CurrentType.Ultra},
            }, 10, 0, 2);

            // The field is bits 5-7 of byte 14. Only four of its eight codes are listed, and in
            // every one of them the lowest bit of the field is clear.
            this[OptionItem.ElxtLoadCapacitance] = new Register<Capacitance>(defaultValue: Capacitance.Disabled, new Dictionary<int, Capacitance>
            {
                {0b100,Capacitance.Disabled},
                {0b110,Capacitance.PF70},
                {0b010,Capacitance.PF90},
                {0b000,Capacitance.PF125},
            }, 14, 5, 3);

            // The source bit is bit 0 of byte 15, and the default INT is code 1.
            this[OptionItem.Oscillator] = new Register<OscillatorType>(defaultValue: OscillatorType.INT, new Dictionary<int, OscillatorType>
            {
                {0b0,OscillatorType.INT_EXT},
                {0b1,OscillatorType.INT}
            }, 15, 0, 1);
            // The clock field is bits 1-2 of byte 15, directly above the source bit. The default
            // K500 is code 0.
            this[OptionItem.OscillatorClock] = new Register<OscillatorClockType>(defaultValue: OscillatorClockType.K500, new Dictionary<int, OscillatorClockType>
            {
                {0b00,OscillatorClockType.K500},
                {0b01,OscillatorClockType.M2},
                {0b10,OscillatorClockType.M4},
                {0b11,OscillatorClockType.M8}
            }, 15, 1, 2);
            this[OptionItem.OADCEN] = new Register<SwitchType>(defaultValue: SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                {0b0,SwitchType.Disabled},
                {0b1,SwitchType.Enabled}
            }, 16, 7, 1);
            // Only codes 0b10 and 0b11 of bits 5-6 are mapped, so the upper bit of the field is
            // set in both. The default ChargePump is 0b10.
            this[OptionItem.VlcdSource] = new Register<VlcdSourceType>(defaultValue: VlcdSourceType.ChargePump, new Dictionary<int, VlcdSourceType>
            {
                {0b10,VlcdSourceType.ChargePump},
                {0b11,VlcdSourceType.RBias}
            }, 20, 5, 2);

            // The LCD enable is the top bit of byte 20, above the VLCD source in bits 5-6 and the
            // regulator in bit 2.
            this[OptionItem.Lcd] = new Register<SwitchType>(defaultValue: SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                {0b0,SwitchType.Disabled},
                {0b1,SwitchType.Enabled}
            }, 20, 7, 1);

            // The LED enable is bit 7 of byte 22, and LcdConnect uses bit 6 of the same byte.
            this[OptionItem.Led] = new Register<SwitchType>(defaultValue: SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                {0b0,SwitchType.Disabled},
                {0b1,SwitchType.Enabled}
            }, 22, 7, 1);
            // Bits 4-5 of byte 21 hold the bias. The table is not one-to-one: codes 0b10 and 0b11
            // both give T14.
            this[OptionItem.LcdBias] = new Register<DivideType>(defaultValue: DivideType.T12, new Dictionary<int, DivideType>
            {
                {0b00,DivideType.T12},
                {0b01,DivideType.T13},
                {0b10,DivideType.T14},
                {0b11,DivideType.T14}
            }, 21, 4, 2);
            this[OptionItem.LcdRegulator] = new Register<SwitchType>(defaultValue: SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                {0b0,SwitchType.Disabled},
                {0b1,SwitchType.Enabled}
            }, 20, 2, 1);

            // Bits 6-7 of byte 21 complete that byte, after duty in bits 0-3 and bias in bits 4-5.
            // The default VLCD is code 3.
            this[OptionItem.LcdChargePump] = new Register<LcdChargePumpType>(defaultValue: LcdChargePumpType.VLCD, new Dictionary<int, LcdChargePumpType>
            {
                {0b00,LcdChargePumpType.V1},
                {0b01,LcdChargePumpType.V2},
                {0b10,LcdChargePumpType.V3},
                {0b11,LcdChargePumpType.VLCD}
            }, 21, 6, 2);
            // Code n gives a duty of 1/(n+1). For example, 0b0001 gives the default T12 and 0b0011
            // gives T14. Only the 12 codes up to 0b1011 are listed, so 0b1100 to 0b1111 have no
            // entry.
            this[OptionItem.LcdDuty] = new Register<DivideType>(defaultValue: DivideType.T12, new Dictionary<int, DivideType>
            {
                {0b0000,DivideType.T11},
                {0b0001,DivideType.T12},
                {0b0010,DivideType.T13},
                {0b0011,DivideType.T14},
                {0b0100,DivideType.T15},
                {0b0101,DivideType.T16},
                {0b0110,DivideType.T17},
                {0b0111,DivideType.T18},
                {0b1000,DivideType.T19},
                {0b1001,DivideType.T110},
                {0b1010,DivideType.T111},
                {0b1011,DivideType.T112},
            }, 21, 0, 4);
            // The watchdog enable is the only option here placed in byte 23, at bit 2.
            this[OptionItem.WDT] = new Register<SwitchType>(defaultValue: SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                {0b0,SwitchType.Disabled},
                {0b1,SwitchType.Enabled}
            }, 23, 2, 1);

            this[OptionItem.LcdConnect] = new Register<ConnectType>(defaultValue: ConnectType.Sink, new Dictionary<int, ConnectType>
            {
                {0b0,ConnectType.Sink},
                {0b1,ConnectType.Drive}
            }, 22, 6, 1);
        }
    }
}
