/*
 * Packs a set of chip option choices into bytes and reads them back. Each public property pairs an
 * enum's values with the bit field its numeric code occupies, and the constructor fixes every
 * field inside bytes 0 to 11. GenerateDatas finds the options by reflection and has each one write
 * its code into a fresh 100-byte buffer. GetOption goes the other way: it reads each field out of
 * a given buffer into an OptionList keyed by OptionItem, passing along the ChipSeries given at
 * construction. The two directions are kept in step by hand, because reading names every option
 * explicitly while writing discovers them.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Holds one option object per setting; the objects are created once in the constructor and
    /// exposed through get-only properties, so the bit layout cannot be swapped after construction.
    /// </summary>
    public class MicronsQSpeechOption
    {
        /// <summary>
        /// One bit, bit 0 of byte 0, where code 1 means Enabled and 0 means Disabled; it is built
        /// with Disabled as its first argument.
        /// </summary>
        public ListOption<SwitchType> MotorRecover1 { get; }
        /// <summary>
        /// Five bits, bits 1 to 5 of byte 0, holding a pin code from 0 to 23; five bits can hold up
        /// to 31, so codes 24 to 31 have no entry in the table.
        /// </summary>
        public ListOption<PinType> MotorRecover1_OutputPin { get; }
        /// <summary>
        /// Five bits that do not fit in one byte: two come from bits 6 and 7 of byte 0 and three
        /// from bits 0 to 2 of byte 1, so 2 + 3 = 5 bits cover the 24 pin codes.
        /// </summary>
        public ListOption<PinType> MotorRecover1_InputPin { get; }
        /// <summary>
        /// Two bits, bits 3 and 4 of byte 1, with codes 0 DC, 1 H60 and 2 H120; code 3 has no entry
        /// in the table.
        /// </summary>
        public ListOption<RecoverSignalType> MotorRecover1_Signal { get; }
        /// <summary>
        /// One bit, bit 5 of byte 1, with 1 for Enabled and 0 for Disabled.
        /// </summary>
        public ListOption<SwitchType> MotorRecover2 { get; }
        /// <summary>
        /// Five pin-code bits split across two bytes: bits 6 and 7 of byte 1 plus bits 0 to 2 of
        /// byte 2, following the same split as MotorRecover1_InputPin.
        /// </summary>
        public ListOption<PinType> MotorRecover2_OutputPin { get; }
        /// <summary>
        /// Five bits, bits 3 to 7 of byte 2, so this pin code takes the upper five bits of that
        /// byte in one piece.
        /// </summary>
        public ListOption<PinType> MotorRecover2_InputPin { get; }
        /// <summary>
        /// Two bits, bits 0 and 1 of byte 3, using the same DC, H60 and H120 codes as
        /// MotorRecover1_Signal.
        /// </summary>
        public ListOption<RecoverSignalType> MotorRecover2_Signal { get; }
        /// <summary>
        /// Two bits, bits 2 and 3 of byte 3; the four codes 0 to 3 map in order to S4 through S7,
        /// so every two-bit value has a meaning. It is built with S6, which is code 2.
        /// </summary>
        public ListOption<TimeType> MotorRecoverTime { get; }
        /// <summary>
        /// Four bits, bits 4 to 7 of byte 3, holding codes 0 to 12; codes 13 to 15 have no entry.
        /// For a value xAB the code is (A - 2) * 4 + (B - 1), so x35 gives 1 * 4 + 4 = 8 and x45
        /// gives 8 + 4 = 12, while 0 means No.
        /// </summary>
        public ListOption<MatrixCombinationType> MatrixCombination { get; }
        /// <summary>
        /// One bit, bit 0 of byte 4, with 1 for Enabled.
        /// </summary>
        public ListOption<SwitchType> MatrixGnd { get; }
        /// <summary>
        /// One bit, bit 1 of byte 4, with 1 for Enabled; it sits right below its five-bit pin
        /// field.
        /// </summary>
        public ListOption<SwitchType> Oky1Select { get; }
        /// <summary>
        /// Five bits, bits 2 to 6 of byte 4, holding a pin code from 0 to 23.
        /// </summary>
        public ListOption<PinType> Oky1Select_InputPin { get; }
        /// <summary>
        /// One bit, bit 7 of byte 4, the top bit of that byte; its pin field starts in the next
        /// byte.
        /// </summary>
        public ListOption<SwitchType> Oky2Select { get; }
        /// <summary>
        /// Five bits, bits 0 to 4 of byte 5, holding a pin code from 0 to 23.
        /// </summary>
        public ListOption<PinType> Oky2Select_InputPin { get; }
        /// <summary>
        /// One bit, bit 5 of byte 5, with 1 for Enabled.
        /// </summary>
        public ListOption<SwitchType> ModeSwitch { get; }
        /// <summary>
        /// Five pin-code bits split as bits 6 and 7 of byte 5 plus bits 0 to 2 of byte 6, matching
        /// the split used by the motor-recover pin fields.
        /// </summary>
        public ListOption<PinType> ModeSwitch_InputPin { get; }
        /// <summary>
        /// One bit, bit 3 of byte 6, placed just above the three bits that ModeSwitch_InputPin
        /// takes from that byte.
        /// </summary>
        public ListOption<SwitchType> TestMode { get; }
        /// <summary>
        /// Split across bytes 6 and 7: bits 4 to 7 of byte 6 plus bit 0 of byte 7.
        /// </summary>
        public ListOption<PinType> TestMode_OutputPin { get; }
        /// <summary>
        /// One bit, bit 1 of byte 7, just above the single bit of byte 7 that TestMode_OutputPin
        /// uses.
        /// </summary>
        public ListOption<SwitchType> PauseResume { get; }
        /// <summary>
        /// Five bits, bits 2 to 6 of byte 7, holding a pin code from 0 to 23.
        /// </summary>
        public ListOption<PinType> PauseResume_InputPin { get; }
        /// <summary>
        /// One bit, bit 7 of byte 7, the last bit of that byte, with 1 for Enabled.
        /// </summary>
        public ListOption<SwitchType> TableRandom { get; }
        /// <summary>
        /// Two one-bit parts in separate bytes, bit 0 of byte 8 and bit 3 of byte 11, together
        /// carry codes 0 Normal, 1 Large and 2 Ultra. Any code above 1 therefore depends on the
        /// part in byte 11, so both bytes must be present when reading it back.
        /// </summary>
        public ListOption<PWMTypes> PWM { get; }
        /// <summary>
        /// One bit, bit 1 of byte 8, where 1 is Strong and 0 is Weak; it is built with Weak.
        /// </summary>
        public ListOption<PullHighResistorType> PullHighResistor { get; }
        /// <summary>
        /// One bit, bit 2 of byte 8, with 1 for Enabled; bits 2 to 7 of byte 8 hold six such
        /// switches in the order they are declared here.
        /// </summary>
        public ListOption<SwitchType> PowerOnPlay { get; }
        /// <summary>
        /// One bit, bit 3 of byte 8, directly after PowerOnPlay.
        /// </summary>
        public ListOption<SwitchType> PowerOnPlay_2nd { get; }
        /// <summary>
        /// One bit, bit 4 of byte 8, with 1 for Enabled.
        /// </summary>
        public ListOption<SwitchType> PowerOnLoop { get; }
        /// <summary>
        /// One bit, bit 5 of byte 8, directly after PowerOnLoop.
        /// </summary>
        public ListOption<SwitchType> PowerOnLoop_2nd { get; }
        /// <summary>
        /// One bit, bit 6 of byte 8, with 1 for Enabled.
        /// </summary>
        public ListOption<SwitchType> POPInterrupt { get; }
        /// <summary>
        /// One bit, bit 7 of byte 8, the last bit of that byte.
        /// </summary>
        public ListOption<SwitchType> POPInterrupt_2nd { get; }
        /// <summary>
        /// Two bits, bits 0 and 1 of byte 9; codes 0 to 3 are Drive_1_2, Sink_1_2, Sink_3_4 and
        /// Drive_3_4, so the numbers do not follow the order in which the table lists them. It is
        /// built with Sink_1_2, which is code 1.
        /// </summary>
        public ListOption<FlashDynamicType> FlashDynamic { get; }
        /// <summary>
        /// One bit, bit 2 of byte 9; GetOption reports it under the OptionItem QSpeech_ExtReset
        /// rather than an item named after the property.
        /// </summary>
        public ListOption<SwitchType> Reset { get; }
        /// <summary>
        /// One bit, bit 0 of byte 11, although its pin and level fields sit in bytes 9 and 10.
        /// </summary>
        public ListOption<SwitchType> VolumeSelect { get; }
        /// <summary>
        /// Five bits, bits 3 to 7 of byte 9, holding a pin code from 0 to 23.
        /// </summary>
        public ListOption<PinType> VolumeSelect_InputPin { get; }
        /// <summary>
        /// Four bits, bits 0 to 3 of byte 10; codes 0 to 15 map to Mute and One through Fifteen, so
        /// every four-bit value has a meaning.
        /// </summary>
        public ListOption<VolumeType> VolumeSelect_InputHigh { get; }
        /// <summary>
        /// Four bits, bits 4 to 7 of byte 10, with the same sixteen levels as
        /// VolumeSelect_InputHigh; together the two fields fill byte 10.
        /// </summary>
        public ListOption<VolumeType> VolumeSelect_InputLow { get; }
        /// <summary>
        /// One bit, bit 1 of byte 11; the codes are inverted compared with the switches, since 0 is
        /// High and 1 is Normal. It is built with Normal, which is code 1.
        /// </summary>
        public ListOption<QualityType> PWMSoundQuality { get; }
        /// <summary>
        /// One bit, bit 2 of byte 11, where 1 is High and 0 is Low; it is built with High, which is
        /// code 1.
        /// </summary>
        public ListOption<OutputInitialType> KeyTrigger { get; }
        /// <summary>
        /// One bit, bit 3 of byte 11, with 1 for Enabled.
        /// </summary>
        public ListOption<SwitchType> DebounceVeryShort { get; }
        /// <summary>
        /// One bit, bit 4 of byte 11; it is the highest bit any single-byte register in this class
        /// claims in byte 11, and no register here names bits 5 to 7.
        /// </summary>
        public ListOption<SwitchType> AudioOutputToBuzzer { get; }

        /// <summary>
        /// Kept only so GetOption can pass it into every register read. Because it is internal, the
        /// parameterless GetProperties call in GenerateDatas does not return it, and it is not an
        /// option in any case.
        /// </summary>
        internal ChipSeries ChipSeries { get; }

        /// <summary>
        /// Builds every option in turn. The trailing numbers of a Register are the byte index, the
        /// first bit and the bit width; the widths match each table, for example 5 bits for 24 pin
        /// codes and 1 bit for a switch. A MultiRegister instead joins two IntRegister parts
        /// written in the same byte, bit and width order. A pin code works out as port index times
        /// 4 plus pin number, so PC2 is 2 * 4 + 2 = 10. Construction order does not matter, since
        /// each option gets its own position.
        /// </summary>
        internal MicronsQSpeechOption(ChipSeries chipSeries)
        {
            // Stored before any option is built, though the constructor itself never reads it.
            ChipSeries = chipSeries;

            // MotorRecover1
            MotorRecover1 = new ListOption<SwitchType>
            (
                new Register<SwitchType>(SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        {1, SwitchType.Enabled},
                        {0, SwitchType.Disabled},
                    },
                    0,
                    0,
                    1
                )
            );

            // MotorRecover1_OutputPin
            MotorRecover1_OutputPin = new ListOption<PinType>
            (
                new Register<PinType>(PinType.PA0,
                    new Dictionary<int, PinType>()
                    {
                        {0, PinType.PA0},
                        {1, PinType.PA1},
                        {2, PinType.PA2},
                        {3, PinType.PA3},
                        {4, PinType.PB0},
                        {5, PinType.PB1},
                        {6, PinType.PB2},
                        {7, PinType.PB3},
                        {8, PinType.PC0},
                        {9, PinType.PC1},
                        {10, PinType.PC2},
                        {11, PinType.PC3},
                        {12, PinType.PD0},
                        {13, PinType.PD1},
                        {14, PinType.PD2},
                        {15, PinType.PD3},
                        {16, PinType.PE0},
                        {17, PinType.PE1},
                        {18, PinType.PE2},
                        {19, PinType.PE3},
                        {20, PinType.PF0},
                        {21, PinType.PF1},
                        {22, PinType.PF2},
                        {23, PinType.PF3},
                    },
                    0,
                    1,
                    5
                )
            );

            // MotorRecover1_InputPin
            MotorRecover1_InputPin = new ListOption<PinType>
            (
                new MultiRegister<PinType>(PinType.PA0,
                    new Dictionary<int, PinType>()
                    {
                        {0, PinType.PA0},
                        {1, PinType.PA1},
                        {2, PinType.PA2},
                        {3, PinType.PA3},
                        {4, PinType.PB0},
                        {5, PinType.PB1},
                        {6, PinType.PB2},
                        {7, PinType.PB3},
                        {8, PinType.PC0},
                        {9, PinType.PC1},
                        {10, PinType.PC2},
                        {11, PinType.PC3},
                        {12, PinType.PD0},
                        {13, PinType.PD1},
                        {14, PinType.PD2},
                        {15, PinType.PD3},
                        {16, PinType.PE0},
                        {17, PinType.PE1},
                        {18, PinType.PE2},
                        {19, PinType.PE3},
                        {20, PinType.PF0},
                        {21, PinType.PF1},
                        {22, PinType.PF2},
                        {23, PinType.PF3},
                    },
                    new IntRegister(0, 6, 2),
                    new IntRegister(1, 0, 3)
                )
            );

            // MotorRecover1_Signal
            MotorRecover1_Signal = new ListOption<RecoverSignalType>
            (
                new Register<RecoverSignalType>(RecoverSignalType.DC,
                    new Dictionary<int, RecoverSignalType>()
                    {
                        {0, RecoverSignalType.DC},
                        {1, RecoverSignalType.H60},
                        {2, RecoverSignalType.H120},
                    },
                    1,
                    3,
                    2
                )
            );

            // MotorRecover2
            MotorRecover2 = new ListOption<SwitchType>
            (
                new Register<SwitchType>(SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        {1, SwitchType.Enabled},
                        {0, SwitchType.Disabled},
                    },
                    1,
                    5,
                    1
                )
            );

            // MotorRecover2_OutputPin
            MotorRecover2_OutputPin = new ListOption<PinType>
            (
                new MultiRegister<PinType>(PinType.PA0,
                    new Dictionary<int, PinType>()
                    {
                        {0, PinType.PA0},
                        {1, PinType.PA1},
                        {2, PinType.PA2},
                        {3, PinType.PA3},
                        {4, PinType.PB0},
                        {5, PinType.PB1},
                        {6, PinType.PB2},
                        {7, PinType.PB3},
                        {8, PinType.PC0},
                        {9, PinType.PC1},
                        {10, PinType.PC2},
                        {11, PinType.PC3},
                        {12, PinType.PD0},
                        {13, PinType.PD1},
                        {14, PinType.PD2},
                        {15, PinType.PD3},
                        {16, PinType.PE0},
                        {17, PinType.PE1},
                        {18, PinType.PE2},
                        {19, PinType.PE3},
                        {20, PinType.PF0},
                        {21, PinType.PF1},
                        {22, PinType.PF2},
                        {23, PinType.PF3},
                    },
                    new IntRegister(1, 6, 2),
                    new IntRegister(2, 0, 3)
                )
            );

            // MotorRecover2_InputPin
            MotorRecover2_InputPin = new ListOption<PinType>
            (
                new Register<PinType>(PinType.PA0,
                    new Dictionary<int, PinType>()
                    {
                        {0, PinType.PA0},
                        {1, PinType.PA1},
                        {2, PinType.PA2},
                        {3, PinType.PA3},
                        {4, PinType.PB0},
                        {5, PinType.PB1},
                        {6, PinType.PB2},
                        {7, PinType.PB3},
                        {8, PinType.PC0},
                        {9, PinType.PC1},
                        {10, PinType.PC2},
                        {11, PinType.PC3},
                        {12, PinType.PD0},
                        {13, PinType.PD1},
                        {14, PinType.PD2},
                        {15, PinType.PD3},
                        {16, PinType.PE0},
                        {17, PinType.PE1},
                        {18, PinType.PE2},
                        {19, PinType.PE3},
                        {20, PinType.PF0},
                        {21, PinType.PF1},
                        {22, PinType.PF2},
                        {23, PinType.PF3},
                    },
                    2,
                    3,
                    5
                )
            );

            // MotorRecover2_Signal
            MotorRecover2_Signal = new ListOption<RecoverSignalType>
            (
                new Register<RecoverSignalType>(RecoverSignalType.DC,
                    new Dictionary<int, RecoverSignalType>()
                    {
                        {0, RecoverSignalType.DC},
                        {1, RecoverSignalType.H60},
                        {2, RecoverSignalType.H120},
                    },
                    3,
                    0,
                    2
                )
            );

            // MotorRecoverTime
            MotorRecoverTime = new ListOption<TimeType>
            (
                new Register<TimeType>(TimeType.S6,
                    new Dictionary<int, TimeType>()
                    {
                        {0, TimeType.S4},
                        {1, TimeType.S5},
                        {2, TimeType.S6},
                        {3, TimeType.S7},
                    },
                    3,
                    2,
                    2
                )
            );

            // MatrixCombination
            MatrixCombination = new ListOption<MatrixCombinationType>
            (
                new Register<MatrixCombinationType>(MatrixCombinationType.No,
                    new Dictionary<int, MatrixCombinationType>()
                    {
                        {0, MatrixCombinationType.No},
                        {1, MatrixCombinationType.x22},
                        {2, MatrixCombinationType.x23},
                        {3, MatrixCombinationType.x24},
                        {4, MatrixCombinationType.x25},
                        {5, MatrixCombinationType.x32},
                        {6, MatrixCombinationType.x33},
                        {7, MatrixCombinationType.x34},
                        {8, MatrixCombinationType.x35},
                        {9, MatrixCombinationType.x42},
                        {10, MatrixCombinationType.x43},
                        {11, MatrixCombinationType.x44},
                        {12, MatrixCombinationType.x45},
                    },
                    3,
                    4,
                    4
                )
            );

            // MatrixGnd
            MatrixGnd = new ListOption<SwitchType>
            (
                new Register<SwitchType>(SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        {1, SwitchType.Enabled},
                        {0, SwitchType.Disabled},
                    },
                    4,
                    0,
                    1
                )
            );

            // Oky1Select
            Oky1Select = new ListOption<SwitchType>
            (
                new Register<SwitchType>(SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        {1, SwitchType.Enabled},
                        {0, SwitchType.Disabled},
                    },
                    4,
                    1,
                    1
                )
            );

            // Oky1Select_InputPin
            Oky1Select_InputPin = new ListOption<PinType>
            (
                new Register<PinType>(PinType.PA0,
                    new Dictionary<int, PinType>()
                    {
                        {0, PinType.PA0},
                        {1, PinType.PA1},
                        {2, PinType.PA2},
                        {3, PinType.PA3},
                        {4, PinType.PB0},
                        {5, PinType.PB1},
                        {6, PinType.PB2},
                        {7, PinType.PB3},
                        {8, PinType.PC0},
                        {9, PinType.PC1},
                        {10, PinType.PC2},
                        {11, PinType.PC3},
                        {12, PinType.PD0},
                        {13, PinType.PD1},
                        {14, PinType.PD2},
                        {15, PinType.PD3},
                        {16, PinType.PE0},
                        {17, PinType.PE1},
                        {18, PinType.PE2},
                        {19, PinType.PE3},
                        {20, PinType.PF0},
                        {21, PinType.PF1},
                        {22, PinType.PF2},
                        {23, PinType.PF3},
                    },
                    4,
                    2,
                    5
                )
            );

            // Oky2Select
            Oky2Select = new ListOption<SwitchType>
            (
                new Register<SwitchType>(SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        {1, SwitchType.Enabled},
                        {0, SwitchType.Disabled},
                    },
                    4,
                    7,
                    1
                )
            );

            // Oky2Select_InputPin
            Oky2Select_InputPin = new ListOption<PinType>
            (
                new Register<PinType>(PinType.PA0,
                    new Dictionary<int, PinType>()
                    {
                        {0, PinType.PA0},
                        {1, PinType.PA1},
                        {2, PinType.PA2},
                        {3, PinType.PA3},
                        {4, PinType.PB0},
                        {5, PinType.PB1},
                        {6, PinType.PB2},
                        {7, PinType.PB3},
                        {8, PinType.PC0},
                        {9, PinType.PC1},
                        {10, PinType.PC2},
                        {11, PinType.PC3},
                        {12, PinType.PD0},
                        {13, PinType.PD1},
                        {14, PinType.PD2},
                        {15, PinType.PD3},
                        {16, PinType.PE0},
                        {17, PinType.PE1},
                        {18, PinType.PE2},
                        {19, PinType.PE3},
                        {20, PinType.PF0},
                        {21, PinType.PF1},
                        {22, PinType.PF2},
                        {23, PinType.PF3},
                    },
                    5,
                    0,
                    5
                )
            );

            // ModeSwitch
            ModeSwitch = new ListOption<SwitchType>
            (
                new Register<SwitchType>(SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        {1, SwitchType.Enabled},
                        {0, SwitchType.Disabled},
                    },
                    5,
                    5,
                    1
                )
            );

            // ModeSwitch_InputPin
            ModeSwitch_InputPin = new ListOption<PinType>
            (
                new MultiRegister<PinType>(PinType.PA0,
                    new Dictionary<int, PinType>()
                    {
                        {0, PinType.PA0},
                        {1, PinType.PA1},
                        {2, PinType.PA2},
                        {3, PinType.PA3},
                        {4, PinType.PB0},
                        {5, PinType.PB1},
                        {6, PinType.PB2},
                        {7, PinType.PB3},
                        {8, PinType.PC0},
                        {9, PinType.PC1},
                        {10, PinType.PC2},
                        {11, PinType.PC3},
                        {12, PinType.PD0},
                        {13, PinType.PD1},
                        {14, PinType.PD2},
                        {15, PinType.PD3},
                        {16, PinType.PE0},
                        {17, PinType.PE1},
                        {18, PinType.PE2},
                        {19, PinType.PE3},
                        {20, PinType.PF0},
                        {21, PinType.PF1},
                        {22, PinType.PF2},
                        {23, PinType.PF3},
                    },
                    new IntRegister(5, 6, 2),
                    new IntRegister(6, 0, 3)
                )
            );

            // TestMode
            TestMode = new ListOption<SwitchType>
            (
                new Register<SwitchType>(SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        {1, SwitchType.Enabled},
                        {0, SwitchType.Disabled},
                    },
                    6,
                    3,
                    1
                )
            );

            // TestMode_OutputPin
            TestMode_OutputPin = new ListOption<PinType>
            (
                new MultiRegister<PinType>(PinType.PA0,
                    new Dictionary<int, PinType>()
                    {
                        {0, PinType.PA0},
                        {1, PinType.PA1},
                        {2, PinType.PA2},
                        {3, PinType.PA3},
                        {4, PinType.PB0},
                        {5, PinType.PB1},
                        {6, PinType.PB2},
                        {7, PinType.PB3},
                        {8, PinType.PC0},
                        {9, PinType.PC1},
                        {10, PinType.PC2},
                        {11, PinType.PC3},
                        {12, PinType.PD0},
                        {13, PinType.PD1},
                        {14, PinType.PD2},
                        {15, PinType.PD3},
                        {16, PinType.PE0},
                        {17, PinType.PE1},
                        {18, PinType.PE2},
                        {19, PinType.PE3},
                        {20, PinType.PF0},
                        {21, PinType.PF1},
                        {22, PinType.PF2},
                        {23, PinType.PF3},
                    },
                    new IntRegister(6, 4, 4),
                    new IntRegister(7, 0, 1)
                )
            );

            // PauseResume
            PauseResume = new ListOption<SwitchType>
            (
                new Register<SwitchType>(SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        {1, SwitchType.Enabled},
                        {0, SwitchType.Disabled},
                    },
                    7,
                    1,
                    1
                )
            );

            // PauseResume_InputPin
            PauseResume_InputPin = new ListOption<PinType>
            (
                new Register<PinType>(PinType.PA0,
                    new Dictionary<int, PinType>()
                    {
                        {0, PinType.PA0},
                        {1, PinType.PA1},
                        {2, PinType.PA2},
                        {3, PinType.PA3},
                        {4, PinType.PB0},
                        {5, PinType.PB1},
                        {6, PinType.PB2},
                        {7, PinType.PB3},
                        {8, PinType.PC0},
                        {9, PinType.PC1},
                        {10, PinType.PC2},
                        {11, PinType.PC3},
                        {12, PinType.PD0},
                        {13, PinType.PD1},
                        {14, PinType.PD2},
                        {15, PinType.PD3},
                        {16, PinType.PE0},
                        {17, PinType.PE1},
                        {18, PinType.PE2},
                        {19, PinType.PE3},
                        {20, PinType.PF0},
                        {21, PinType.PF1},
                        {22, PinType.PF2},
                        {23, PinType.PF3},
                    },
                    7,
                    2,
                    5
                )
            );

            // TableRandom
            TableRandom = new ListOption<SwitchType>
            (
                new Register<SwitchType>(SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        {1, SwitchType.Enabled},
                        {0, SwitchType.Disabled},
                    },
                    7,
                    7,
                    1
                )
            );

            // PWM
            PWM = new ListOption<PWMTypes>
            (
                new MultiRegister<PWMTypes>(PWMTypes.Normal,
                    new Dictionary<int, PWMTypes>()
                    {
                        {1, PWMTypes.Large},
                        {0, PWMTypes.Normal},
                        {2, PWMTypes.Ultra},
                    },
                    new IntRegister(8, 0, 1),
                    new IntRegister(11, 3, 1)
                )
            );

            // PullHighResistor
            PullHighResistor = new ListOption<PullHighResistorType>
            (
                new Register<PullHighResistorType>(PullHighResistorType.Weak,
                    new Dictionary<int, PullHighResistorType>()
                    {
                        {1, PullHighResistorType.Strong},
                        {0, PullHighResistorType.Weak},
                    },
                    8,
                    1,
                    1
                )
            );

            // PowerOnPlay
            PowerOnPlay = new ListOption<SwitchType>
            (
                new Register<SwitchType>(SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        {1, SwitchType.Enabled},
                        {0, SwitchType.Disabled},
                    },
                    8,
                    2,
                    1
                )
            );

            // PowerOnPlay_2nd
            PowerOnPlay_2nd = new ListOption<SwitchType>
            (
                new Register<SwitchType>(SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        {1, SwitchType.Enabled},
                        {0, SwitchType.Disabled},
                    },
                    8,
                    3,
                    1
                )
            );

            // PowerOnLoop
            PowerOnLoop = new ListOption<SwitchType>
            (
                new Register<SwitchType>(SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        {1, SwitchType.Enabled},
                        {0, SwitchType.Disabled},
                    },
                    8,
                    4,
                    1
                )
            );

            // PowerOnLoop_2nd
            PowerOnLoop_2nd = new ListOption<SwitchType>
            (
                new Register<SwitchType>(SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        {1, SwitchType.Enabled},
                        {0, SwitchType.Disabled},
                    },
                    8,
                    5,
                    1
                )
            );

            // POPInterrupt
            POPInterrupt = new ListOption<SwitchType>
            (
                new Register<SwitchType>(SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        {1, SwitchType.Enabled},
                        {0, SwitchType.Disabled},
                    },
                    8,
                    6,
                    1
                )
            );

            // POPInterrupt_2nd
            POPInterrupt_2nd = new ListOption<SwitchType>
            (
                new Register<SwitchType>(SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        {1, SwitchType.Enabled},
                        {0, SwitchType.Disabled},
                    },
                    8,
                    7,
                    1
                )
            );

            // FlashDynamic
            FlashDynamic = new ListOption<FlashDynamicType>
            (
                new Register<FlashDynamicType>(FlashDynamicType.Sink_1_2,
                    new Dictionary<int, FlashDynamicType>()
                    {
                        {1, FlashDynamicType.Sink_1_2},
                        {0, FlashDynamicType.Drive_1_2},
                        {2, FlashDynamicType.Sink_3_4},
                        {3, FlashDynamicType.Drive_3_4},
                    },
                    9,
                    0,
                    2
                )
            );

            // Reset
            Reset = new ListOption<SwitchType>
            (
                new Register<SwitchType>(SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        {1, SwitchType.Enabled},
                        {0, SwitchType.Disabled},
                    },
                    9,
                    2,
                    1
                )
            );

            // VolumeSelect_InputPin
            VolumeSelect_InputPin = new ListOption<PinType>
            (
                new Register<PinType>(PinType.PA0,
                    new Dictionary<int, PinType>()
                    {
                        {0, PinType.PA0},
                        {1, PinType.PA1},
                        {2, PinType.PA2},
                        {3, PinType.PA3},
                        {4, PinType.PB0},
                        {5, PinType.PB1},
                        {6, PinType.PB2},
                        {7, PinType.PB3},
                        {8, PinType.PC0},
                        {9, PinType.PC1},
                        {10, PinType.PC2},
                        {11, PinType.PC3},
                        {12, PinType.PD0},
                        {13, PinType.PD1},
                        {14, PinType.PD2},
                        {15, PinType.PD3},
                        {16, PinType.PE0},
                        {17, PinType.PE1},
                        {18, PinType.PE2},
                        {19, PinType.PE3},
                        {20, PinType.PF0},
                        {21, PinType.PF1},
                        {22, PinType.PF2},
                        {23, PinType.PF3},
                    },
                    9,
                    3,
                    5
                )
            );

            // VolumeSelect_InputHigh and VolumeSelect_InputLow
            VolumeSelect_InputHigh = new ListOption<VolumeType>
            (
                new Register<VolumeType>(VolumeType.Mute,
                    new Dictionary<int, VolumeType>()
                    {
                        {0, VolumeType.Mute},
                        {1, VolumeType.One},
                        {2, VolumeType.Two},
                        {3, VolumeType.Three},
                        {4, VolumeType.Four},
                        {5, VolumeType.Five},
                        {6, VolumeType.Six},
                        {7, VolumeType.Seven},
                        {8, VolumeType.Eight},
                        {9, VolumeType.Nine},
                        {10, VolumeType.Ten},
                        {11, VolumeType.Eleven},
                        {12, VolumeType.Twelve},
                        {13, VolumeType.Thirteen},
                        {14, VolumeType.Fourteen},
                        {15, VolumeType.Fifteen},
                    },
                    10,
                    0,
                    4
                )
            );

            // Takes the upper nibble of byte 10, next to VolumeSelect_InputHigh in the lower
            // nibble, so a level of 5 here with 3 there would pack byte 10 as 5 * 16 + 3 = 83.
            VolumeSelect_InputLow = new ListOption<VolumeType>
            (
                new Register<VolumeType>(VolumeType.Mute,
                    new Dictionary<int, VolumeType>()
                    {
                        {0, VolumeType.Mute},
                        {1, VolumeType.One},
                        {2, VolumeType.Two},
                        {3, VolumeType.Three},
                        {4, VolumeType.Four},
                        {5, VolumeType.Five},
                        {6, VolumeType.Six},
                        {7, VolumeType.Seven},
                        {8, VolumeType.Eight},
                        {9, VolumeType.Nine},
                        {10, VolumeType.Ten},
                        {11, VolumeType.Eleven},
                        {12, VolumeType.Twelve},
                        {13, VolumeType.Thirteen},
                        {14, VolumeType.Fourteen},
                        {15, VolumeType.Fifteen},
                    },
                    10,
                    4,
                    4
                )
            );

            // Built after its pin and level fields even though it is declared before them; it
            // lands in bit 0 of byte 11, separate from those fields.
            VolumeSelect = new ListOption<SwitchType>
            (
                new Register<SwitchType>(SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        {1, SwitchType.Enabled},
                        {0, SwitchType.Disabled},
                    },
                    11,
                    0,
                    1
                )
            );

            // Here 0 means High, the reverse of the usual rule that 1 is the named or enabled
            // state, so changing the default or the table must keep that inversion in mind.
            PWMSoundQuality = new ListOption<QualityType>
            (
                new Register<QualityType>(QualityType.Normal,
                    new Dictionary<int, QualityType>()
                    {
                        {1, QualityType.Normal},
                        {0, QualityType.High},
                    },
                    11,
                    1,
                    1
                )
            );

            // Here code 1 is High and 0 is Low, and it is built with High, so its first argument
            // matches code 1 rather than 0.
            KeyTrigger = new ListOption<OutputInitialType>
            (
                new Register<OutputInitialType>(OutputInitialType.High,
                    new Dictionary<int, OutputInitialType>()
                    {
                        {1, OutputInitialType.High},
                        {0, OutputInitialType.Low},
                    },
                    11,
                    2,
                    1
                )
            );

            // Bit 3 of byte 11, the same position named by the second part of PWM.
            DebounceVeryShort = new ListOption<SwitchType>
            (
                new Register<SwitchType>(SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        {1, SwitchType.Enabled},
                        {0, SwitchType.Disabled},
                    },
                    11,
                    3,
                    1
                )
            );

            // Bit 4 of byte 11, the last option the constructor creates.
            AudioOutputToBuzzer = new ListOption<SwitchType>
            (
                new Register<SwitchType>(SwitchType.Disabled,
                    new Dictionary<int, SwitchType>()
                    {
                        {1, SwitchType.Enabled},
                        {0, SwitchType.Disabled},
                    },
                    11,
                    4,
                    1
                )
            );
        }

        /// <summary>
        /// Produces the packed option bytes from the current state of every option. It does not
        /// take a buffer, so each call starts from zeros.
        /// </summary>
        internal byte[] GenerateDatas()
        {
            // The buffer has a fixed length of 100 bytes. The layout above only reaches byte 11,
            // so later bytes stay zero unless some option's GetValue writes there.
            byte[] datas = new byte[100];
            // Reflection returns the public properties, reads each one's value and keeps only
            // those that are absListOption, so a new public option property is written here
            // without further code. Reflection gives no fixed order, so no option should rely on
            // another having written first.
            foreach (var option in
                typeof(MicronsQSpeechOption).GetProperties()
                    .Select(property => property.GetValue(this, null))
                    .OfType<absListOption>())
                option.GetValue(datas);
            // Bits that no option wrote are still 0 in the result.
            return datas;
        }

        /// <summary>
        /// Reads every option back out of a packed buffer such as one made by GenerateDatas,
        /// keeping each result under its OptionItem key. Unlike GenerateDatas, this list is written
        /// out by hand, so a new option property has to be added here as well or it will not appear
        /// in the result.
        /// </summary>
        internal OptionList GetOption(byte[] datas)
        {
            // Each entry calls its option's Register.GetOption with the buffer, the stored
            // ChipSeries and the same OptionItem used as the key. The pin properties map to items
            // ending in Key and Reset maps to QSpeech_ExtReset, so the item names do not always
            // match the property names.
            return new OptionList
            {
                { OptionItem.QSpeech_MotorRecover1, MotorRecover1.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_MotorRecover1) },
                { OptionItem.QSpeech_MotorRecover1OutputKey, MotorRecover1_OutputPin.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_MotorRecover1OutputKey) },
                { OptionItem.QSpeech_MotorRecover1InputKey, MotorRecover1_InputPin.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_MotorRecover1InputKey) },
                { OptionItem.QSpeech_MotorRecover1Signal, MotorRecover1_Signal.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_MotorRecover1Signal) },
                { OptionItem.QSpeech_MotorRecover2, MotorRecover2.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_MotorRecover2) },
                { OptionItem.QSpeech_MotorRecover2OutputKey, MotorRecover2_OutputPin.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_MotorRecover2OutputKey) },
                { OptionItem.QSpeech_MotorRecover2InputKey, MotorRecover2_InputPin.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_MotorRecover2InputKey) },
                { OptionItem.QSpeech_MotorRecover2Signal, MotorRecover2_Signal.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_MotorRecover2Signal) },
                { OptionItem.QSpeech_MotorRecoverTime, MotorRecoverTime.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_MotorRecoverTime) },

                { OptionItem.QSpeech_MatrixCombination, MatrixCombination.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_MatrixCombination) },
                { OptionItem.QSpeech_MatrixGnd, MatrixGnd.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_MatrixGnd) },
                { OptionItem.QSpeech_Oky1Select, Oky1Select.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_Oky1Select) },
                { OptionItem.QSpeech_Oky1SelectKey, Oky1Select_InputPin.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_Oky1SelectKey) },
                { OptionItem.QSpeech_Oky2Select, Oky2Select.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_Oky2Select) },
                { OptionItem.QSpeech_Oky2SelectKey, Oky2Select_InputPin.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_Oky2SelectKey) },
                { OptionItem.QSpeech_ModeSwitch, ModeSwitch.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_ModeSwitch) },
                { OptionItem.QSpeech_ModeSwitchKey, ModeSwitch_InputPin.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_ModeSwitchKey) },
                { OptionItem.QSpeech_TestMode, TestMode.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_TestMode) },
                { OptionItem.QSpeech_TestModeKey, TestMode_OutputPin.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_TestModeKey) },
                { OptionItem.QSpeech_PauseResume, PauseResume.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_PauseResume) },
                { OptionItem.QSpeech_PauseResumeKey, PauseResume_InputPin.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_PauseResumeKey) },
                { OptionItem.QSpeech_TableRandom, TableRandom.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_TableRandom) },
                { OptionItem.QSpeech_PWM, PWM.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_PWM) },
                { OptionItem.QSpeech_PullHighResistor, PullHighResistor.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_PullHighResistor) },
                { OptionItem.QSpeech_PowerOnPlay, PowerOnPlay.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_PowerOnPlay) },
                { OptionItem.QSpeech_PowerOnPlay_2nd, PowerOnPlay_2nd.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_PowerOnPlay_2nd) },
                { OptionItem.QSpeech_PowerOnLoop, PowerOnLoop.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_PowerOnLoop) },
                { OptionItem.QSpeech_PowerOnLoop_2nd, PowerOnLoop_2nd.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_PowerOnLoop_2nd) },
                { OptionItem.QSpeech_POPInterrupt, POPInterrupt.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_POPInterrupt) },
                { OptionItem.QSpeech_POPInterrupt_2nd, POPInterrupt_2nd.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_POPInterrupt_2nd) },
                { OptionItem.QSpeech_FlashDynamic, FlashDynamic.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_FlashDynamic) },
                { OptionItem.QSpeech_ExtReset, Reset.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_ExtReset) },
                { OptionItem.QSpeech_VolumeSelect, VolumeSelect.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_VolumeSelect) },
                { OptionItem.QSpeech_VolumeSelectKey, VolumeSelect_InputPin.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_VolumeSelectKey) },
                { OptionItem.QSpeech_VolumeSelect_InputHigh, VolumeSelect_InputHigh.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_VolumeSelect_InputHigh) },
                { OptionItem.QSpeech_VolumeSelect_InputLow, VolumeSelect_InputLow.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_VolumeSelect_InputLow) },
                { OptionItem.QSpeech_PWMSoundQuality, PWMSoundQuality.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_PWMSoundQuality) },
                { OptionItem.QSpeech_KeyTrigger, KeyTrigger.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_KeyTrigger) },
                { OptionItem.QSpeech_DebounceVeryShort, DebounceVeryShort.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_DebounceVeryShort) },
                { OptionItem.QSpeech_AudioOutputToBuzzer, AudioOutputToBuzzer.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_AudioOutputToBuzzer) },
            };
        }
    }
}
