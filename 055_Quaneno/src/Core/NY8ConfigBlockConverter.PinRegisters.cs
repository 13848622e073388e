/*
 * Holds a fixed catalog of Register descriptors, each built from three integers and a text label,
 * plus one nested list type that supplies default LVR bytes by voltage. All of it is static data,
 * created once when NY8ConfigBlockConverter is initialized and shared by every instance; because
 * the fields are static readonly, no descriptor can be replaced afterwards. Many descriptors
 * repeat the same first two numbers under different labels and field suffixes, so one number pair
 * can carry several alternative meanings side by side. The nested list class builds a fresh
 * voltage-to-byte dictionary on every read of its overridden property.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Core
{
    partial class NY8ConfigBlockConverter : IConfigBlockConverter
    {
        /// <summary>
        /// Every initializer here uses only literals and never reads another field. That matters
        /// because C# leaves the order of static initializers across the parts of a partial class
        /// undefined, and these can never observe an unset value. A first value of 0 appears only
        /// in this descriptor; every other one starts at 1 or above.
        /// </summary>
        private static readonly Register timer0SourceReg = new Register(0, 10, 1, "Time0 source");
        /// <summary>
        /// Has the same three numbers, 1, 2 and 1, as portABit2LargeSinkM84AReg three fields below.
        /// The numbers alone do not tell the two apart; only the field and its label do.
        /// Renumbering one of them does not move the other.
        /// </summary>
        private static readonly Register portBBit5AnalogInputTM53DReg = new Register(1, 2, 1, "AMUXIN[13]");
        /// <summary>
        /// In the M84A large-sink run the first value stays 1 and the second counts up one per pin.
        /// Port A bits 0 to 7 take 0 to 7, and port B continues at 8 to 15, so port B bit n sits at
        /// 8 plus n. For example, port B bit 5 gets 8 + 5 = 13.
        /// </summary>
        private static readonly Register portABit0LargeSinkM84AReg = new Register(1, 0, 1, "Pacurrent[0]");
        private static readonly Register portABit1LargeSinkM84AReg = new Register(1, 1, 1, "Pacurrent[1]");
        private static readonly Register portABit2LargeSinkM84AReg = new Register(1, 2, 1, "Pacurrent[2]");
        private static readonly Register portABit3LargeSinkM84AReg = new Register(1, 3, 1, "Pacurrent[3]");
        private static readonly Register portABit4LargeSinkM84AReg = new Register(1, 4, 1, "Pacurrent[4]");
        private static readonly Register portABit5LargeSinkM84AReg = new Register(1, 5, 1, "Pacurrent[5]");
        private static readonly Register portABit6LargeSinkM84AReg = new Register(1, 6, 1, "Pacurrent[6]");
        private static readonly Register portABit7LargeSinkM84AReg = new Register(1, 7, 1, "Pacurrent[7]");
        private static readonly Register portBBit0LargeSinkM84AReg = new Register(1, 8, 1, "Pbcurrent[0]");
        private static readonly Register portBBit1LargeSinkM84AReg = new Register(1, 9, 1, "Pbcurrent[1]");
        private static readonly Register portBBit2LargeSinkM84AReg = new Register(1, 10, 1, "Pbcurrent[2]");
        private static readonly Register portBBit3LargeSinkM84AReg = new Register(1, 11, 1, "Pbcurrent[3]");
        private static readonly Register portBBit4LargeSinkM84AReg = new Register(1, 12, 1, "Pbcurrent[4]");
        private static readonly Register portBBit5LargeSinkM84AReg = new Register(1, 13, 1, "Pbcurrent[5]");
        private static readonly Register portBBit6LargeSinkM84AReg = new Register(1, 14, 1, "Pbcurrent[6]");
        private static readonly Register portBBit7LargeSinkM84AReg = new Register(1, 15, 1, "Pbcurrent[7]");
        /// <summary>
        /// After 15 the M84A run moves to first value 2 and restarts at 0 for port C. No second
        /// value in this file is higher than 15, so each first value holds at most sixteen distinct
        /// second values here.
        /// </summary>
        private static readonly Register portCBit0LargeSinkM84AReg = new Register(2, 0, 1, "Pccurrent[0]");
        private static readonly Register portCBit1LargeSinkM84AReg = new Register(2, 1, 1, "Pccurrent[1]");
        private static readonly Register portCBit2LargeSinkM84AReg = new Register(2, 2, 1, "Pccurrent[2]");
        private static readonly Register portCBit3LargeSinkM84AReg = new Register(2, 3, 1, "Pccurrent[3]");
        private static readonly Register portCBit4LargeSinkM84AReg = new Register(2, 4, 1, "Pccurrent[4]");
        private static readonly Register portCBit5LargeSinkM84AReg = new Register(2, 5, 1, "Pccurrent[5]");
        /// <summary>
        /// Carries the same label as portABit0LargeSinkM84AReg but sits at 1, 3 instead of 1, 0.
        /// The unsuffixed large-sink and constant-sink fields follow their own shifted layout, in
        /// which port A bit n is at 1, 3 plus n. For example, bit 7 is at 3 + 7 = 10.
        /// </summary>
        private static readonly Register portABit0LargeSinkReg = new Register(1, 3, 1, "Pacurrent[0]");
        /// <summary>
        /// Shares 1, 4, 1 with portABit1LargeSinkReg on the next line, so the pair is not unique to
        /// either label.
        /// </summary>
        private static readonly Register opBitReg = new Register(1, 4, 1, "OP Bit");
        private static readonly Register portABit1LargeSinkReg = new Register(1, 4, 1, "Pacurrent[1]");
        private static readonly Register portABit2LargeSinkReg = new Register(1, 5, 1, "Pacurrent[2]");
        private static readonly Register portABit3LargeSinkReg = new Register(1, 6, 1, "Pacurrent[3]");
        private static readonly Register portABit4LargeSinkReg = new Register(1, 7, 1, "Pacurrent[4]");
        private static readonly Register portABit5LargeSinkReg = new Register(1, 8, 1, "Pacurrent[5]");
        private static readonly Register portABit6LargeSinkReg = new Register(1, 9, 1, "Pacurrent[6]");
        private static readonly Register portABit7LargeSinkReg = new Register(1, 10, 1, "Pacurrent[7]");
        /// <summary>
        /// Port A constant-sink bits 0 to 2 take 11, 12 and 13 under first value 1. Bit 3 then
        /// wraps to first value 2, second value 0. In the unsuffixed runs the second value wraps
        /// after 13, not after 15 as in the M84A runs, so bit 7 lands at 2, 4.
        /// </summary>
        private static readonly Register portABit0ConstantSinkReg = new Register(1, 11, 1, "Pacsct[0]");
        private static readonly Register portABit1ConstantSinkReg = new Register(1, 12, 1, "Pacsct[1]");
        private static readonly Register portABit2ConstantSinkReg = new Register(1, 13, 1, "Pacsct[2]");
        private static readonly Register portABit3ConstantSinkReg = new Register(2, 0, 1, "Pacsct[3]");
        private static readonly Register portABit4ConstantSinkReg = new Register(2, 1, 1, "Pacsct[4]");
        private static readonly Register portABit5ConstantSinkReg = new Register(2, 2, 1, "Pacsct[5]");
        private static readonly Register portABit6ConstantSinkReg = new Register(2, 3, 1, "Pacsct[6]");
        private static readonly Register portABit7ConstantSinkReg = new Register(2, 4, 1, "Pacsct[7]");
        /// <summary>
        /// Port B large-sink bit n sits at 2, 5 plus n, continuing right after port A constant-sink
        /// bit 7 at 2, 4. For example, bit 7 is at 5 + 7 = 12.
        /// </summary>
        private static readonly Register portBBit0LargeSinkReg = new Register(2, 5, 1, "Pbcurrent[0]");
        private static readonly Register portBBit1LargeSinkReg = new Register(2, 6, 1, "Pbcurrent[1]");
        private static readonly Register portBBit2LargeSinkReg = new Register(2, 7, 1, "Pbcurrent[2]");
        private static readonly Register portBBit3LargeSinkReg = new Register(2, 8, 1, "Pbcurrent[3]");
        private static readonly Register portBBit4LargeSinkReg = new Register(2, 9, 1, "Pbcurrent[4]");
        private static readonly Register portBBit5LargeSinkReg = new Register(2, 10, 1, "Pbcurrent[5]");
        private static readonly Register portBBit6LargeSinkReg = new Register(2, 11, 1, "Pbcurrent[6]");
        private static readonly Register portBBit7LargeSinkReg = new Register(2, 12, 1, "Pbcurrent[7]");
        /// <summary>
        /// The 51L pair reuses 3, 1 and 3, 2, the same pairs as portBBit2ConstantSinkReg and
        /// portBBit3ConstantSinkReg just below.
        /// </summary>
        private static readonly Register portBBit0AnalogInput51LReg = new Register(3, 1, 1, "AMUXIN[8]");
        private static readonly Register portBBit1AnalogInput51LReg = new Register(3, 2, 1, "AMUXIN[9]");
        /// <summary>
        /// Bit 0 takes the last slot, 13, under first value 2. Bits 1 to 7 then restart at 3, 0, so
        /// port B constant-sink bit n for n of 1 or more is at 3, n minus 1. For example, bit 7 is
        /// at 3, 6.
        /// </summary>
        private static readonly Register portBBit0ConstantSinkReg = new Register(2, 13, 1, "Pbcsct[0]");
        private static readonly Register portBBit1ConstantSinkReg = new Register(3, 0, 1, "Pbcsct[1]");
        private static readonly Register portBBit2ConstantSinkReg = new Register(3, 1, 1, "Pbcsct[2]");
        private static readonly Register portBBit3ConstantSinkReg = new Register(3, 2, 1, "Pbcsct[3]");
        private static readonly Register portBBit4ConstantSinkReg = new Register(3, 3, 1, "Pbcsct[4]");
        private static readonly Register portBBit5ConstantSinkReg = new Register(3, 4, 1, "Pbcsct[5]");
        private static readonly Register portBBit6ConstantSinkReg = new Register(3, 5, 1, "Pbcsct[6]");
        private static readonly Register portBBit7ConstantSinkReg = new Register(3, 6, 1, "Pbcsct[7]");
        /// <summary>
        /// Port C large-sink bits 0 and 1 follow at 3, 7 and 3, 8, directly after port B
        /// constant-sink bit 7 at 3, 6.
        /// </summary>
        private static readonly Register portCBit0LargeSinkReg = new Register(3, 7, 1, "Pccurrent[0]");
        private static readonly Register portCBit1LargeSinkReg = new Register(3, 8, 1, "Pccurrent[1]");
        /// <summary>
        /// The _61F port B analog fields take 3, 5 to 3, 7. These are the same pairs as
        /// portBBit6ConstantSinkReg, portBBit7ConstantSinkReg and portCBit0LargeSinkReg.
        /// </summary>
        private static readonly Register portBBit0AnalogInputReg_61F = new Register(3, 5, 1, "AMUXIN[8]");
        private static readonly Register portBBit1AnalogInputReg_61F = new Register(3, 6, 1, "AMUXIN[9]");
        private static readonly Register portBBit2AnalogInputReg_61F = new Register(3, 7, 1, "AMUXIN[10]");
        /// <summary>
        /// The pair 3, 9 is used by three descriptors: this one, bufferSizeReg and
        /// pwmDutyUpdateReg.
        /// </summary>
        private static readonly Register tmHrcReg_61F = new Register(3, 9, 1, "TM_HRC");
        /// <summary>
        /// Shares 3, 10 with comparatorPadReg, which starts at the same second value but carries a
        /// third value of 2.
        /// </summary>
        private static readonly Register tmrNoStopReg_61F = new Register(3, 10, 1, "TMR no stop");
        private static readonly Register tmrWriteDisableINTReg = new Register(3, 11, 1, "TMR wr dis INT");
        /// <summary>
        /// The pair 3, 13 is shared by this field, pb67IoFunctionReg and bodySelReg, each with its
        /// own label.
        /// </summary>
        private static readonly Register pa5ODReg_61F = new Register(3, 13, 1, "PA5 OD");
        /// <summary>
        /// bufferSizeReg and pwmDutyUpdateReg below have identical numbers, 3, 9 and 1. Only their
        /// field names and labels differ.
        /// </summary>
        private static readonly Register bufferSizeReg = new Register(3, 9, 1, "Buffer Size for NY8BM72A");
        private static readonly Register pwmDutyUpdateReg = new Register(3, 9, 1, "PWM Duty Update for NY8BM72A");
        /// <summary>
        /// This is the only descriptor with first value 3 whose third value is 2 rather than 1.
        /// </summary>
        private static readonly Register comparatorPadReg = new Register(3, 10, 2, "Comparator Pad for NY8BM72A");
        private static readonly Register pb45IoFunctionReg = new Register(3, 12, 1, "PB.4 / PB.5 IO Function Enable / Disable for NY8BM72A");
        private static readonly Register pb67IoFunctionReg = new Register(3, 13, 1, "PB.6 / PB.7 IO Function Enable / Disable for NY8BM72A");
        private static readonly Register bodySelReg = new Register(3, 13, 1, "Body Select for NY8BE62D / NY8BM62D");
        private static readonly Register pc01IoFunctionReg = new Register(4, 0, 1, "PC.0 / PC.1 IO Function Enable / Disable for NY8BM72A");
        /// <summary>
        /// portCBit0ConstantSinkReg and portCBit0LargeSinkTE64AReg use the same pair, 4, 1, as do
        /// the bit 1 fields at 4, 2.
        /// </summary>
        private static readonly Register portCBit0ConstantSinkReg = new Register(4, 1, 1, "Pccsct[0]");
        private static readonly Register portCBit1ConstantSinkReg = new Register(4, 2, 1, "Pccsct[1]");
        private static readonly Register portCBit0LargeSinkTE64AReg = new Register(4, 1, 1, "Pccurrent[0]");
        private static readonly Register portCBit1LargeSinkTE64AReg = new Register(4, 2, 1, "Pccurrent[1]");
        /// <summary>
        /// The UART and I2C fields at 4, 11 to 4, 13 share their pairs with
        /// portABit0AnalogInput72AReg to portABit2AnalogInput72AReg.
        /// </summary>
        private static readonly Register uartBaudozPadenReg = new Register(4, 11, 1, "Uart Baudoz paden");
        private static readonly Register uartPinsReg = new Register(4, 12, 1, "UART port select");
        private static readonly Register i2CPinsReg = new Register(4, 13, 1, "I2C port select");
        private static readonly Register portABit0AnalogInput72AReg = new Register(4, 11, 1, "AMUXIN[0]");
        private static readonly Register portABit1AnalogInput72AReg = new Register(4, 12, 1, "AMUXIN[1]");
        private static readonly Register portABit2AnalogInput72AReg = new Register(4, 13, 1, "AMUXIN[2]");
        /// <summary>
        /// This is the only descriptor with first value 4 and a second value above 13.
        /// </summary>
        private static readonly Register tmwClrINTReg = new Register(4, 14, 1, "TMW_CLRINT");
        /// <summary>
        /// adcEnableReg and ldoEnableReg reuse 5, 0 and 5, 1. Those pairs also belong to the 72A
        /// analog fields for port A bits 3 and 4 and to the unsuffixed analog fields for bits 0 and
        /// 1.
        /// </summary>
        private static readonly Register adcEnableReg = new Register(5, 0, 1, "ADC Enable / Disable");
        private static readonly Register ldoEnableReg = new Register(5, 1, 1, "LDO Enable / Disable");
        /// <summary>
        /// The 72A analog run splits across two first values. Bits 0 to 2 sit at 4, 11 to 4, 13,
        /// then bits 3 to 6 restart at 5, 0. So bit n for n of 3 or more is at 5, n minus 3; for
        /// example, bit 6 is at 5, 3.
        /// </summary>
        private static readonly Register portABit3AnalogInput72AReg = new Register(5, 0, 1, "AMUXIN[3]");
        private static readonly Register portABit4AnalogInput72AReg = new Register(5, 1, 1, "AMUXIN[4]");
        private static readonly Register portABit5AnalogInput72AReg = new Register(5, 2, 1, "AMUXIN[5]");
        private static readonly Register portABit6AnalogInput72AReg = new Register(5, 3, 1, "AMUXIN[6]");

        /// <summary>
        /// In the unsuffixed analog run the AMUXIN index in each label equals the second value for
        /// indexes 0 to 13 under first value 5. Index 14 then wraps to 6, 0 and index 15 to 6, 1.
        /// For example, AMUXIN[13] is at 5, 13 and AMUXIN[14] at 6, 0.
        /// </summary>
        private static readonly Register portABit0AnalogInputReg = new Register(5, 0, 1, "AMUXIN[0]");
        private static readonly Register portABit1AnalogInputReg = new Register(5, 1, 1, "AMUXIN[1]");
        private static readonly Register portABit2AnalogInputReg = new Register(5, 2, 1, "AMUXIN[2]");
        private static readonly Register portABit3AnalogInputReg = new Register(5, 3, 1, "AMUXIN[3]");
        private static readonly Register portABit4AnalogInputReg = new Register(5, 4, 1, "AMUXIN[4]");
        private static readonly Register portABit5AnalogInputReg = new Register(5, 5, 1, "AMUXIN[5]");
        private static readonly Register portABit6AnalogInputReg = new Register(5, 6, 1, "AMUXIN[6]");
        private static readonly Register portABit7AnalogInputReg = new Register(5, 7, 1, "AMUXIN[7]");
        private static readonly Register portBBit0AnalogInputReg = new Register(5, 8, 1, "AMUXIN[8]");
        /// <summary>
        /// Shares 5, 8 with portBBit0AnalogInputReg on the line above.
        /// </summary>
        private static readonly Register pwmDutyUploadReg = new Register(5, 8, 1, "PWM Duty Upload (force can upload)");
        private static readonly Register portBBit1AnalogInputReg = new Register(5, 9, 1, "AMUXIN[9]");
        private static readonly Register portBBit2AnalogInputReg = new Register(5, 10, 1, "AMUXIN[10]");
        private static readonly Register portBBit3AnalogInputReg = new Register(5, 11, 1, "AMUXIN[11]");
        private static readonly Register portBBit4AnalogInputReg = new Register(5, 12, 1, "AMUXIN[12]");
        private static readonly Register portBBit5AnalogInputReg = new Register(5, 13, 1, "AMUXIN[13]");
        private static readonly Register portBBit6AnalogInputReg = new Register(6, 0, 1, "AMUXIN[14]");
        private static readonly Register portBBit7AnalogInputReg = new Register(6, 1, 1, "AMUXIN[15]");
        /// <summary>
        /// The TM53D fields for port B bits 6 and 7 have the same numbers as the unsuffixed ones.
        /// The TM53D bit 5 field, however, sits at 1, 2 rather than 5, 13.
        /// </summary>
        private static readonly Register portBBit6AnalogInputTM53DReg = new Register(6, 0, 1, "AMUXIN[14]");
        private static readonly Register portBBit7AnalogInputTM53DReg = new Register(6, 1, 1, "AMUXIN[15]");
        /// <summary>
        /// The pair 6, 0 is used by five descriptors: portBBit6AnalogInputReg,
        /// portBBit6AnalogInputTM53DReg, oscClamperReg, sinkDriveCurrentReg and
        /// portBBit5AnalogInputReg_M62D.
        /// </summary>
        private static readonly Register oscClamperReg = new Register(6, 0, 1, "OSC Clamper");
        private static readonly Register sinkDriveCurrentReg = new Register(6, 0, 1, "Sink / Drive Current");
        private static readonly Register portBBit5AnalogInputReg_M62D = new Register(6, 0, 1, "AMUXIN[13]");
        /// <summary>
        /// Port C analog bits 0 and 1 sit at second values 2 and 4, two steps apart rather than
        /// adjacent.
        /// </summary>
        private static readonly Register portCBit0AnalogInputReg = new Register(7, 2, 1, "AMUXIN[16]");
        private static readonly Register portCBit1AnalogInputReg = new Register(7, 4, 1, "AMUXIN[17]");
        /// <summary>
        /// pncksReg starts at 7, 10 with a third value of 2. The pair 7, 10 is also used by
        /// portBBit4AnalogInputReg_61F and pwm2OptionHighReg.
        /// </summary>
        private static readonly Register pncksReg = new Register(7, 10, 2, "PNCKS[1:0]");
        /// <summary>
        /// The _61F port B analog run is split. Bits 0 to 2 are at 3, 5 to 3, 7, and bits 3 to 5
        /// are at 7, 9 to 7, 11, so bit n for n of 3 or more is at 7, n plus 6.
        /// </summary>
        private static readonly Register portBBit3AnalogInputReg_61F = new Register(7, 9, 1, "AMUXIN[11]");
        private static readonly Register portBBit4AnalogInputReg_61F = new Register(7, 10, 1, "AMUXIN[12]");
        private static readonly Register portBBit5AnalogInputReg_61F = new Register(7, 11, 1, "AMUXIN[13]");
        /// <summary>
        /// pwm2OptionHighReg and pwm5OptionHighReg have the same pairs, 7, 10 and 7, 11, as the
        /// _61F analog fields for port B bits 4 and 5.
        /// </summary>
        private static readonly Register pwm2OptionHighReg = new Register(7, 10, 1, "PWM2 Output Pin High Bit for NY8A054E1");
        private static readonly Register pwm5OptionHighReg = new Register(7, 11, 1, "PWM5 Output Pin High BIt for NY8A054E1");
        /// <summary>
        /// Shares 8, 1 with ldoTrim62DReg on the next line.
        /// </summary>
        private static readonly Register portABit7AnalogInputReg_M62D = new Register(8, 1, 1, "AMUXIN[7]");
        /// <summary>
        /// Combines 8, 1 with a third value of 5. Second values 1 to 5 under first value 8 are also
        /// taken one by one by the _61F port A analog fields and by the M62D fields for port A bit
        /// 7 and port B bits 0 to 3.
        /// </summary>
        private static readonly Register ldoTrim62DReg = new Register(8, 1, 5, "LDO Trim 62D");

        /// <summary>
        /// The _61F port A analog bit n sits at 8, n plus 1. For example, bit 4 is at 8, 5.
        /// </summary>
        private static readonly Register portABit0AnalogInputReg_61F = new Register(8, 1, 1, "AMUXIN[0]");
        private static readonly Register portABit1AnalogInputReg_61F = new Register(8, 2, 1, "AMUXIN[1]");
        private static readonly Register portABit2AnalogInputReg_61F = new Register(8, 3, 1, "AMUXIN[2]");
        private static readonly Register portABit3AnalogInputReg_61F = new Register(8, 4, 1, "AMUXIN[3]");
        private static readonly Register portABit4AnalogInputReg_61F = new Register(8, 5, 1, "AMUXIN[4]");
        /// <summary>
        /// The M62D analog fields are scattered. Port A bit 7 is at 8, 1; port B bits 0 to 3 are at
        /// 8, 2 to 8, 5; port A bits 3 to 6 are at 10, 0 to 10, 3; port B bit 4 is at 12, 12; and
        /// port B bit 5 is at 6, 0.
        /// </summary>
        private static readonly Register portBBit0AnalogInputReg_M62D = new Register(8, 2, 1, "AMUXIN[8]");
        private static readonly Register portBBit1AnalogInputReg_M62D = new Register(8, 3, 1, "AMUXIN[9]");
        private static readonly Register portBBit2AnalogInputReg_M62D = new Register(8, 4, 1, "AMUXIN[10]");
        private static readonly Register portBBit3AnalogInputReg_M62D = new Register(8, 5, 1, "AMUXIN[11]");
        /// <summary>
        /// The ultra-sink M84A run follows the same per-pin pattern as the large-sink M84A run, but
        /// under first values 10 and 11 instead of 1 and 2. For example, PB.3 is at 10, 8 + 3 = 11
        /// and PC.2 is at 11, 2.
        /// </summary>
        private static readonly Register portABit0UltraSinkM84AReg = new Register(10, 0, 1, "PA.0 Ultra Drive / Sink");
        private static readonly Register portABit1UltraSinkM84AReg = new Register(10, 1, 1, "PA.1 Ultra Drive / Sink");
        private static readonly Register portABit2UltraSinkM84AReg = new Register(10, 2, 1, "PA.2 Ultra Drive / Sink");
        private static readonly Register portABit3UltraSinkM84AReg = new Register(10, 3, 1, "PA.3 Ultra Drive / Sink");
        private static readonly Register portABit4UltraSinkM84AReg = new Register(10, 4, 1, "PA.4 Ultra Drive / Sink");
        private static readonly Register portABit5UltraSinkM84AReg = new Register(10, 5, 1, "PA.5 Ultra Drive / Sink");
        private static readonly Register portABit6UltraSinkM84AReg = new Register(10, 6, 1, "PA.6 Ultra Drive / Sink");
        private static readonly Register portABit7UltraSinkM84AReg = new Register(10, 7, 1, "PA.7 Ultra Drive / Sink");
        private static readonly Register portBBit0UltraSinkM84AReg = new Register(10, 8, 1, "PB.0 Ultra Drive / Sink");
        private static readonly Register portBBit1UltraSinkM84AReg = new Register(10, 9, 1, "PB.1 Ultra Drive / Sink");
        private static readonly Register portBBit2UltraSinkM84AReg = new Register(10, 10, 1, "PB.2 Ultra Drive / Sink");
        private static readonly Register portBBit3UltraSinkM84AReg = new Register(10, 11, 1, "PB.3 Ultra Drive / Sink");
        private static readonly Register portBBit4UltraSinkM84AReg = new Register(10, 12, 1, "PB.4 Ultra Drive / Sink");
        private static readonly Register portBBit5UltraSinkM84AReg = new Register(10, 13, 1, "PB.5 Ultra Drive / Sink");
        private static readonly Register portBBit6UltraSinkM84AReg = new Register(10, 14, 1, "PB.6 Ultra Drive / Sink");
        private static readonly Register portBBit7UltraSinkM84AReg = new Register(10, 15, 1, "PB.7 Ultra Drive / Sink");
        private static readonly Register portCBit0UltraSinkM84AReg = new Register(11, 0, 1, "PC.0 Ultra Drive / Sink");
        private static readonly Register portCBit1UltraSinkM84AReg = new Register(11, 1, 1, "PC.1 Ultra Drive / Sink");
        private static readonly Register portCBit2UltraSinkM84AReg = new Register(11, 2, 1, "PC.2 Ultra Drive / Sink");
        private static readonly Register portCBit3UltraSinkM84AReg = new Register(11, 3, 1, "PC.3 Ultra Drive / Sink");
        private static readonly Register portCBit4UltraSinkM84AReg = new Register(11, 4, 1, "PC.4 Ultra Drive / Sink");
        private static readonly Register portCBit5UltraSinkM84AReg = new Register(11, 5, 1, "PC.5 Ultra Drive / Sink");
        /// <summary>
        /// The four oscillator fields at 10, 0 to 10, 3 share those pairs with the ultra-sink M84A
        /// fields for PA.0 to PA.3 and with the M62D analog fields for port A bits 3 to 6.
        /// </summary>
        private static readonly Register iSavbHReg = new Register(10, 0, 1, "I_HRC / E_HXT / E_XT power saving select");
        private static readonly Register staticEnHReg = new Register(10, 1, 1, "I_HRC / E_HXT / E_XT static mode select");
        private static readonly Register iSavbLReg = new Register(10, 2, 1, "I_LRC / E_LXT power saving select");
        private static readonly Register staticEnLReg = new Register(10, 3, 1, "I_LRC / E_LXT static mode select");
        private static readonly Register portABit3AnalogInputReg_M62D = new Register(10, 0, 1, "AMUXIN[3]");
        private static readonly Register portABit4AnalogInputReg_M62D = new Register(10, 1, 1, "AMUXIN[4]");
        private static readonly Register portABit5AnalogInputReg_M62D = new Register(10, 2, 1, "AMUXIN[5]");
        private static readonly Register portABit6AnalogInputReg_M62D = new Register(10, 3, 1, "AMUXIN[6]");
        /// <summary>
        /// The two T23 fields take 10, 4 and 10, 5. eePROMWriteModeReg at 10, 6 shares its pair
        /// with portBBit6SmallSinkReg.
        /// </summary>
        private static readonly Register eeRdT23HReg = new Register(10, 4, 1, "EEPROM read use T23 in high speed mode");
        private static readonly Register eeRdT23LReg = new Register(10, 5, 1, "EEPROM read use T23 in low speed mode");
        private static readonly Register eePROMWriteModeReg = new Register(10, 6, 1, "EEPROM Write mode");
        /// <summary>
        /// Small-sink PB.6, PB.7, PC.0 and PC.1 sit at 10, 6 to 10, 9. The rest of port A and port
        /// B sit under first value 11: PA bit n at 11, n and PB bit n for n up to 5 at 11, 8 plus
        /// n.
        /// </summary>
        private static readonly Register portBBit6SmallSinkReg = new Register(10, 6, 1, "PB.6 Small Drive / Sink");
        private static readonly Register portBBit7SmallSinkReg = new Register(10, 7, 1, "PB.7 Small Drive / Sink");
        private static readonly Register portCBit0SmallSinkReg = new Register(10, 8, 1, "PC.0 Small Drive / Sink");
        private static readonly Register portCBit1SmallSinkReg = new Register(10, 9, 1, "PC.1 Small Drive / Sink");
        /// <summary>
        /// Shares 10, 9 with portCBit1SmallSinkReg. The next two timer fields share 10, 10 and 10,
        /// 11 with the ultra-sink PB.2 and PB.3 fields.
        /// </summary>
        private static readonly Register timer1IHRCInputReg = new Register(10, 9, 1, "Timer1 I_HRC input");
        private static readonly Register timer4IHRCInputReg = new Register(10, 10, 1, "Timer4 I_HRC input");
        private static readonly Register timer5IHRCInputReg = new Register(10, 11, 1, "Timer5 I_HRC input");
        private static readonly Register timer1OutputEnableReg = new Register(10, 12, 1, "Timer1 Output Enable");
        /// <summary>
        /// eepromTOEnableReg and tmrNoStopReg both use 10, 13. tmrNoStopReg_61F, with a similar
        /// label, sits at 3, 10 instead.
        /// </summary>
        private static readonly Register eepromTOEnableReg = new Register(10, 13, 1, "EEPROM TO Enable");
        private static readonly Register tmrNoStopReg = new Register(10, 13, 1, "TMR No Stop");
        private static readonly Register portABit0SmallSinkReg = new Register(11, 0, 1, "PA.0 Small Drive / Sink");
        private static readonly Register portABit1SmallSinkReg = new Register(11, 1, 1, "PA.1 Small Drive / Sink");
        private static readonly Register portABit2SmallSinkReg = new Register(11, 2, 1, "PA.2 Small Drive / Sink");
        private static readonly Register portABit3SmallSinkReg = new Register(11, 3, 1, "PA.3 Small Drive / Sink");
        private static readonly Register portABit4SmallSinkReg = new Register(11, 4, 1, "PA.4 Small Drive / Sink");
        private static readonly Register portABit5SmallSinkReg = new Register(11, 5, 1, "PA.5 Small Drive / Sink");
        /// <summary>
        /// Starts at 11, 0 with a third value of 6. Second values 0 to 5 under first value 11 are
        /// also used one by one by the small-sink PA.0 to PA.5 fields and the ultra-sink PC fields.
        /// </summary>
        private static readonly Register pvEvRvReg = new Register(11, 0, 6, "PV / EV / RV for NY8TM52D");
        private static readonly Register portABit6SmallSinkReg = new Register(11, 6, 1, "PA.6 Small Drive / Sink");
        private static readonly Register portABit7SmallSinkReg = new Register(11, 7, 1, "PA.7 Small Drive / Sink");
        private static readonly Register portBBit0SmallSinkReg = new Register(11, 8, 1, "PB.0 Small Drive / Sink");
        private static readonly Register portBBit1SmallSinkReg = new Register(11, 9, 1, "PB.1 Small Drive / Sink");
        private static readonly Register portBBit2SmallSinkReg = new Register(11, 10, 1, "PB.2 Small Drive / Sink");
        private static readonly Register portBBit3SmallSinkReg = new Register(11, 11, 1, "PB.3 Small Drive / Sink");
        private static readonly Register portBBit4SmallSinkReg = new Register(11, 12, 1, "PB.4 Small Drive / Sink");
        private static readonly Register portBBit5SmallSinkReg = new Register(11, 13, 1, "PB.5 Small Drive / Sink");
        /// <summary>
        /// The 51J port B analog run uses second values 5 and 6, skips 7, then continues at 8 to
        /// 11. So bit n for n of 2 or more is at 12, n plus 6.
        /// </summary>
        private static readonly Register portBBit0AnalogInput51JReg = new Register(12, 5, 1, "AMUXIN[8]");
        private static readonly Register portBBit1AnalogInput51JReg = new Register(12, 6, 1, "AMUXIN[9]");
        private static readonly Register portBBit2AnalogInput51JReg = new Register(12, 8, 1, "AMUXIN[10]");
        private static readonly Register portBBit3AnalogInput51JReg = new Register(12, 9, 1, "AMUXIN[11]");
        private static readonly Register portBBit4AnalogInput51JReg = new Register(12, 10, 1, "AMUXIN[12]");
        private static readonly Register portBBit5AnalogInput51JReg = new Register(12, 11, 1, "AMUXIN[13]");
        /// <summary>
        /// Has the same label as eePROMWriteModeReg but sits at 12, 9. That pair is also used by
        /// portBBit3AnalogInput51JReg.
        /// </summary>
        private static readonly Register eePROMWriteModeTE64AReg = new Register(12, 9, 1, "EEPROM Write mode");
        private static readonly Register portBBit4AnalogInputReg_M62D = new Register(12, 12, 1, "AMUXIN[12]");

        /// <summary>
        /// The M84A analog run is contiguous with no wrap after 13. Under first value 18 the AMUXIN
        /// index equals the second value, and under 19 it equals 16 plus the second value. For
        /// example, PC.3 at 19, 3 is AMUXIN[19]. No field in this file uses first values 13 to 17.
        /// </summary>
        private static readonly Register portABit0AnalogInputM84AReg = new Register(18, 0, 1, "AMUXIN[0]");
        private static readonly Register portABit1AnalogInputM84AReg = new Register(18, 1, 1, "AMUXIN[1]");
        private static readonly Register portABit2AnalogInputM84AReg = new Register(18, 2, 1, "AMUXIN[2]");
        private static readonly Register portABit3AnalogInputM84AReg = new Register(18, 3, 1, "AMUXIN[3]");
        private static readonly Register portABit4AnalogInputM84AReg = new Register(18, 4, 1, "AMUXIN[4]");
        private static readonly Register portABit5AnalogInputM84AReg = new Register(18, 5, 1, "AMUXIN[5]");
        private static readonly Register portABit6AnalogInputM84AReg = new Register(18, 6, 1, "AMUXIN[6]");
        private static readonly Register portABit7AnalogInputM84AReg = new Register(18, 7, 1, "AMUXIN[7]");
        private static readonly Register portBBit0AnalogInputM84AReg = new Register(18, 8, 1, "AMUXIN[8]");
        private static readonly Register portBBit1AnalogInputM84AReg = new Register(18, 9, 1, "AMUXIN[9]");
        private static readonly Register portBBit2AnalogInputM84AReg = new Register(18, 10, 1, "AMUXIN[10]");
        private static readonly Register portBBit3AnalogInputM84AReg = new Register(18, 11, 1, "AMUXIN[11]");
        private static readonly Register portBBit4AnalogInputM84AReg = new Register(18, 12, 1, "AMUXIN[12]");
        private static readonly Register portBBit5AnalogInputM84AReg = new Register(18, 13, 1, "AMUXIN[13]");
        private static readonly Register portBBit6AnalogInputM84AReg = new Register(18, 14, 1, "AMUXIN[14]");
        private static readonly Register portBBit7AnalogInputM84AReg = new Register(18, 15, 1, "AMUXIN[15]");
        private static readonly Register portCBit0AnalogInputM84AReg = new Register(19, 0, 1, "AMUXIN[16]");
        private static readonly Register portCBit1AnalogInputM84AReg = new Register(19, 1, 1, "AMUXIN[17]");
        private static readonly Register portCBit2AnalogInputM84AReg = new Register(19, 2, 1, "AMUXIN[18]");
        private static readonly Register portCBit3AnalogInputM84AReg = new Register(19, 3, 1, "AMUXIN[19]");
        private static readonly Register portCBit4AnalogInputM84AReg = new Register(19, 4, 1, "AMUXIN[20]");
        private static readonly Register portCBit5AnalogInputM84AReg = new Register(19, 5, 1, "AMUXIN[21]");

        private partial class NY8A050ELvrList : absLvrList
        {
            /// <summary>
            /// Overrides the base list's default table with nine entries, one for each LvrVoltage
            /// key listed. The byte values are taken as given.
            /// </summary>
            protected override Dictionary<LvrVoltage, byte> DefaultLvr
            {
                get
                {
                    // A new dictionary is built on every read, so a caller that changes the
                    // returned object does not affect later reads. Because a collection
                    // initializer calls Add, a repeated key here would throw an ArgumentException
                    // each time the getter runs.
                    return new Dictionary<LvrVoltage, byte>
                    {
                        {LvrVoltage.V36, 0xb4},
                        {LvrVoltage.V33, 0xb6},
                        {LvrVoltage.V30, 0xb9},
                        {LvrVoltage.V28, 0xc9},
                        {LvrVoltage.V24, 0xdb},
                        {LvrVoltage.V22, 0xeb},
                        {LvrVoltage.V20, 0xf6},
                        {LvrVoltage.V18, 0xdf},
                        {LvrVoltage.V16, 0xff}
                    };
                }
            }
        }
    }
}
