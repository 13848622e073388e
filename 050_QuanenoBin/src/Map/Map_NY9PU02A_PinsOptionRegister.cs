/*
 * Builds a per-pin table of option entries for the pins of ports A to D. The outer dictionary is
 * keyed by PinType, and its constructor fills it with one nested BaseOptionRegister subclass per
 * pin, thirteen in all: PA0–PA3, PB0–PB3, PC0–PC3 and PD0. Each nested constructor stores
 * Register<T> objects under OptionItem keys. Each Register<T> gets a leading enum value, a
 * dictionary from the integer codes 0 and 1 to enum values, and three integers. Pins pair up on a
 * shared first integer, from 65 for PA0/PA1 through 70 for PC2/PC3, and PD0 has 71 alone.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// PinPart(PA-PD)の各ピンのレジスタにアクセスするための情報マップ
    /// </summary>
    internal class Map_NY9PU02A_PinsOptionRegister
        : Dictionary<PinType, BaseOptionRegister>
    {
        /// <summary>
        /// Pins are added through the Dictionary indexer, so a repeated key would overwrite the
        /// earlier entry instead of throwing. A PinType not set here is absent from the map:
        /// this[pin] throws KeyNotFoundException for it, and TryGetValue returns false, so code
        /// that can ask for other pins needs TryGetValue or ContainsKey.
        /// </summary>
        internal Map_NY9PU02A_PinsOptionRegister()
        {
            //--------------------------------------
            // PA0
            //--------------------------------------
            this[PinType.PA0]
                = new Map_NY9PU02A_PA0_OptionRegister();

            //--------------------------------------
            // PA1
            //--------------------------------------
            this[PinType.PA1]
                = new Map_NY9PU02A_PA1_OptionRegister();

            //--------------------------------------
            // PA2
            //--------------------------------------
            this[PinType.PA2]
                = new Map_NY9PU02A_PA2_OptionRegister();

            //--------------------------------------
            // PA3
            //--------------------------------------
            this[PinType.PA3]
                = new Map_NY9PU02A_PA3_OptionRegister();

            //--------------------------------------
            // PB0
            //--------------------------------------
            this[PinType.PB0]
                = new Map_NY9PU02A_PB0_OptionRegister();

            //--------------------------------------
            // PB1
            //--------------------------------------
            this[PinType.PB1]
                = new Map_NY9PU02A_PB1_OptionRegister();

            //--------------------------------------
            // PB2
            //--------------------------------------
            this[PinType.PB2]
                = new Map_NY9PU02A_PB2_OptionRegister();

            //--------------------------------------
            // PB3
            //--------------------------------------
            this[PinType.PB3]
                = new Map_NY9PU02A_PB3_OptionRegister();

            //--------------------------------------
            // PC0
            //--------------------------------------
            this[PinType.PC0]
                = new Map_NY9PU02A_PC0_OptionRegister();

            //--------------------------------------
            // PC1
            //--------------------------------------
            this[PinType.PC1]
                = new Map_NY9PU02A_PC1_OptionRegister();

            //--------------------------------------
            // PC2
            //--------------------------------------
            this[PinType.PC2]
                = new Map_NY9PU02A_PC2_OptionRegister();

            //--------------------------------------
            // PC3
            //--------------------------------------
            this[PinType.PC3]
                = new Map_NY9PU02A_PC3_OptionRegister();
            
            //--------------------------------------
            // PD0
            //--------------------------------------
            this[PinType.PD0]
                = new Map_NY9PU02A_PD0_OptionRegister();
        }

        //--------------------------------------
        // PA0
        //--------------------------------------
        internal class Map_NY9PU02A_PA0_OptionRegister 
            : BaseOptionRegister
        {
            /// <summary>
            /// PA0 is the first pin on 65 and uses 2, 8 and 3 as the middle integers. The last
            /// integer is 1 in every entry of this file. The even-numbered pins PA2, PB0, PB2, PC0,
            /// PC2 and PD0 repeat this 2/8/3 pattern, each with its own first integer.
            /// </summary>
            internal Map_NY9PU02A_PA0_OptionRegister()
            {
                // Code 0 maps to Output and code 1 to InOut. The leading InOut is the value the
                // map gives for code 1.
                this[OptionItem.PinIOMode] 
                    = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>() { { 0, PinIoModeType.Output }, { 1, PinIoModeType.InOut } }, 65, 2, 1);

                // Code 0 maps to Disabled and code 1 to Enabled. The leading Disabled is the value
                // for code 0, unlike TScan below, whose leading value is the code-1 value.
                this[OptionItem.PinWakeUp] 
                    = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 65, 8, 1);

                // Low for 0 and High for 1, with Low leading. Its middle integer 3 places it next
                // to PinIOMode's 2 on the same first integer 65.
                this[OptionItem.OutputInitial] 
                    = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>() { { 0, OutputInitialType.Low }, { 1, OutputInitialType.High } }, 65, 3, 1);

                // The map lists 1 before 0 but holds the same pairs as PinWakeUp, and lookups by
                // key do not depend on that order. Its three integers 65, 3 and 1 are the same as
                // OutputInitial's above; every pin in this file gives TScan and OutputInitial
                // matching integers.
                this[OptionItem.TScan] 
                    = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>() { { 1, SwitchType.Enabled }, { 0, SwitchType.Disabled } }, 65, 3, 1);
            }
        }

        /// <summary>
        /// PA1 shares the first integer 65 with PA0.
        /// </summary>
        internal class Map_NY9PU02A_PA1_OptionRegister
            : BaseOptionRegister
        {
            /// <summary>
            /// Odd-numbered pins use 6, 9 and 7 where even pins use 2, 8 and 3. For example, PA1's
            /// PinIOMode is 65, 6, 1 against PA0's 65, 2, 1. PA3, PB1, PB3, PC1 and PC3 follow this
            /// same odd-pin pattern.
            /// </summary>
            internal Map_NY9PU02A_PA1_OptionRegister()
            {
                // Same Output/InOut codes as PA0; only the middle integer differs, 6 instead of 2.
                this[OptionItem.PinIOMode] 
                    = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>() { { 0, PinIoModeType.Output }, { 1, PinIoModeType.InOut } }, 65, 6, 1);

                // Wake-up takes 9, one past the even pin's 8 on the same first integer.
                this[OptionItem.PinWakeUp] 
                    = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 65, 9, 1);

                // Output initial takes 7 on this pin, in place of the even pin's 3.
                this[OptionItem.OutputInitial] 
                    = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>() { { 0, OutputInitialType.Low }, { 1, OutputInitialType.High } }, 65, 7, 1);

                // As on PA0, TScan repeats OutputInitial's integers, here 65, 7 and 1. Each entry
                // builds its own code dictionary, so editing one map changes only that entry.
                this[OptionItem.TScan] 
                    = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>() { { 1, SwitchType.Enabled }, { 0, SwitchType.Disabled } }, 65, 7, 1);
            }
        }

        /// <summary>
        /// PA2 moves to first integer 66 and uses the even-pin 2/8/3 pattern.
        /// </summary>
        internal class Map_NY9PU02A_PA2_OptionRegister
            : BaseOptionRegister
        {
            /// <summary>
            /// Apart from the first integer, 66 here against 65 on PA0, the four entries match
            /// PA0's value for value.
            /// </summary>
            internal Map_NY9PU02A_PA2_OptionRegister()
            {
                this[OptionItem.PinIOMode] 
                    = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>() { { 0, PinIoModeType.Output }, { 1, PinIoModeType.InOut } }, 66, 2, 1);

                this[OptionItem.PinWakeUp] 
                    = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 66, 8, 1);

                this[OptionItem.OutputInitial] 
                    = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>() { { 0, OutputInitialType.Low }, { 1, OutputInitialType.High } }, 66, 3, 1);

                this[OptionItem.TScan] 
                    = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>() { { 1, SwitchType.Enabled }, { 0, SwitchType.Disabled } }, 66, 3, 1);
            }
        }

        /// <summary>
        /// PA3 shares 66 with PA2 and uses the odd-pin 6/9/7 pattern.
        /// </summary>
        internal class Map_NY9PU02A_PA3_OptionRegister
            : BaseOptionRegister
        {
            internal Map_NY9PU02A_PA3_OptionRegister()
            {
                // Gives 66, 6, 1 for I/O mode, following the PA1 layout one first-integer step
                // higher.
                this[OptionItem.PinIOMode] 
                    = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>() { { 0, PinIoModeType.Output }, { 1, PinIoModeType.InOut } }, 66, 6, 1);

                this[OptionItem.PinWakeUp] 
                    = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 66, 9, 1);

                this[OptionItem.OutputInitial] 
                    = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>() { { 0, OutputInitialType.Low }, { 1, OutputInitialType.High } }, 66, 7, 1);

                this[OptionItem.TScan] 
                    = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>() { { 1, SwitchType.Enabled }, { 0, SwitchType.Disabled } }, 66, 7, 1);
            }
        }

        /// <summary>
        /// PB0 starts port B on 67 with the even-pin 2/8/3 pattern.
        /// </summary>
        internal class Map_NY9PU02A_PB0_OptionRegister
            : BaseOptionRegister
        {
            /// <summary>
            /// Port B continues the sequence rather than restarting: PA3 ended on 66, so PB0 takes
            /// 67.
            /// </summary>
            internal Map_NY9PU02A_PB0_OptionRegister()
            {
                this[OptionItem.PinIOMode] 
                    = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>() { { 0, PinIoModeType.Output }, { 1, PinIoModeType.InOut } }, 67, 2, 1);

                this[OptionItem.PinWakeUp] 
                    = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 67, 8, 1);

                this[OptionItem.OutputInitial] 
                    = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>() { { 0, OutputInitialType.Low }, { 1, OutputInitialType.High } }, 67, 3, 1);

                this[OptionItem.TScan] 
                    = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>() { { 1, SwitchType.Enabled }, { 0, SwitchType.Disabled } }, 67, 3, 1);
            }
        }

        /// <summary>
        /// PB1 shares 67 with PB0 and uses 6/9/7.
        /// </summary>
        internal class Map_NY9PU02A_PB1_OptionRegister
            : BaseOptionRegister
        {
            internal Map_NY9PU02A_PB1_OptionRegister()
            {
                // 67, 6, 1 here, against PB0's 67, 2, 1.
                this[OptionItem.PinIOMode] 
                    = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>() { { 0, PinIoModeType.Output }, { 1, PinIoModeType.InOut } }, 67, 6, 1);

                this[OptionItem.PinWakeUp] 
                    = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 67, 9, 1);

                this[OptionItem.OutputInitial] 
                    = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>() { { 0, OutputInitialType.Low }, { 1, OutputInitialType.High } }, 67, 7, 1);

                this[OptionItem.TScan] 
                    = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>() { { 1, SwitchType.Enabled }, { 0, SwitchType.Disabled } }, 67, 7, 1);
            }
        }

        /// <summary>
        /// PB2 takes 68 with the even-pin pattern.
        /// </summary>
        internal class Map_NY9PU02A_PB2_OptionRegister
            : BaseOptionRegister
        {
            internal Map_NY9PU02A_PB2_OptionRegister()
            {
                // Same entries and codes as PB0, one first-integer step higher.
                this[OptionItem.PinIOMode] 
                    = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>() { { 0, PinIoModeType.Output }, { 1, PinIoModeType.InOut } }, 68, 2, 1);

                this[OptionItem.PinWakeUp] 
                    = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 68, 8, 1);

                this[OptionItem.OutputInitial] 
                    = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>() { { 0, OutputInitialType.Low }, { 1, OutputInitialType.High } }, 68, 3, 1);

                this[OptionItem.TScan] 
                    = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>() { { 1, SwitchType.Enabled }, { 0, SwitchType.Disabled } }, 68, 3, 1);
            }
        }

        /// <summary>
        /// PB3 shares 68 with PB2 and uses 6/9/7.
        /// </summary>
        internal class Map_NY9PU02A_PB3_OptionRegister
            : BaseOptionRegister
        {
            internal Map_NY9PU02A_PB3_OptionRegister()
            {
                // Mirrors PB1 with 68 in place of 67.
                this[OptionItem.PinIOMode] 
                    = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>() { { 0, PinIoModeType.Output }, { 1, PinIoModeType.InOut } }, 68, 6, 1);

                this[OptionItem.PinWakeUp] 
                    = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 68, 9, 1);

                this[OptionItem.OutputInitial] 
                    = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>() { { 0, OutputInitialType.Low }, { 1, OutputInitialType.High } }, 68, 7, 1);

                this[OptionItem.TScan] 
                    = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>() { { 1, SwitchType.Enabled }, { 0, SwitchType.Disabled } }, 68, 7, 1);
            }
        }

        /// <summary>
        /// PC0 starts port C on 69 with the even-pin 2/8/3 pattern.
        /// </summary>
        internal class Map_NY9PU02A_PC0_OptionRegister
            : BaseOptionRegister
        {
            internal Map_NY9PU02A_PC0_OptionRegister()
            {
                // Follows PB3's 68 with 69, keeping one shared first integer per pair of pins.
                this[OptionItem.PinIOMode] 
                    = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>() { { 0, PinIoModeType.Output }, { 1, PinIoModeType.InOut } }, 69, 2, 1);

                this[OptionItem.PinWakeUp] 
                    = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 69, 8, 1);

                this[OptionItem.OutputInitial] 
                    = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>() { { 0, OutputInitialType.Low }, { 1, OutputInitialType.High } }, 69, 3, 1);

                this[OptionItem.TScan] 
                    = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>() { { 1, SwitchType.Enabled }, { 0, SwitchType.Disabled } }, 69, 3, 1);
            }
        }

        /// <summary>
        /// PC1 shares 69 with PC0 and uses 6/9/7.
        /// </summary>
        internal class Map_NY9PU02A_PC1_OptionRegister
            : BaseOptionRegister
        {
            internal Map_NY9PU02A_PC1_OptionRegister()
            {
                // 69, 6, 1 here, against PC0's 69, 2, 1.
                this[OptionItem.PinIOMode] 
                    = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>() { { 0, PinIoModeType.Output }, { 1, PinIoModeType.InOut } }, 69, 6, 1);

                this[OptionItem.PinWakeUp] 
                    = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 69, 9, 1);

                this[OptionItem.OutputInitial] 
                    = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>() { { 0, OutputInitialType.Low }, { 1, OutputInitialType.High } }, 69, 7, 1);

                this[OptionItem.TScan] 
                    = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>() { { 1, SwitchType.Enabled }, { 0, SwitchType.Disabled } }, 69, 7, 1);
            }
        }

        /// <summary>
        /// PC2 takes 70 with the even-pin pattern.
        /// </summary>
        internal class Map_NY9PU02A_PC2_OptionRegister
            : BaseOptionRegister
        {
            internal Map_NY9PU02A_PC2_OptionRegister()
            {
                // Same entries as PC0, one step higher.
                this[OptionItem.PinIOMode] 
                    = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>() { { 0, PinIoModeType.Output }, { 1, PinIoModeType.InOut } }, 70, 2, 1);

                this[OptionItem.PinWakeUp] 
                    = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 70, 8, 1);

                this[OptionItem.OutputInitial] 
                    = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>() { { 0, OutputInitialType.Low }, { 1, OutputInitialType.High } }, 70, 3, 1);

                this[OptionItem.TScan] 
                    = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>() { { 1, SwitchType.Enabled }, { 0, SwitchType.Disabled } }, 70, 3, 1);
            }
        }

        /// <summary>
        /// PC3 shares 70 with PC2 and uses 6/9/7, the last pair in the sequence.
        /// </summary>
        internal class Map_NY9PU02A_PC3_OptionRegister
            : BaseOptionRegister
        {
            internal Map_NY9PU02A_PC3_OptionRegister()
            {
                // Mirrors PC1 with 70 in place of 69.
                this[OptionItem.PinIOMode] 
                    = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>() { { 0, PinIoModeType.Output }, { 1, PinIoModeType.InOut } }, 70, 6, 1);

                this[OptionItem.PinWakeUp] 
                    = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 70, 9, 1);

                this[OptionItem.OutputInitial] 
                    = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>() { { 0, OutputInitialType.Low }, { 1, OutputInitialType.High } }, 70, 7, 1);

                this[OptionItem.TScan] 
                    = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>() { { 1, SwitchType.Enabled }, { 0, SwitchType.Disabled } }, 70, 7, 1);
            }
        }

        /// <summary>
        /// PD0 is the only pin on 71 and uses the even-pin 2/8/3 pattern. No other pin in this map
        /// shares its first integer.
        /// </summary>
        internal class Map_NY9PU02A_PD0_OptionRegister
            : BaseOptionRegister
        {
            internal Map_NY9PU02A_PD0_OptionRegister()
            {
                // Same codes and pattern as the other even pins; only the first integer 71 is new.
                this[OptionItem.PinIOMode] 
                    = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>() { { 0, PinIoModeType.Output }, { 1, PinIoModeType.InOut } }, 71, 2, 1);

                this[OptionItem.PinWakeUp] 
                    = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 71, 8, 1);

                this[OptionItem.OutputInitial] 
                    = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>() { { 0, OutputInitialType.Low }, { 1, OutputInitialType.High } }, 71, 3, 1);
                
                // TScan again repeats OutputInitial's integers, here 71, 3 and 1.
                this[OptionItem.TScan] 
                    = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>() { { 1, SwitchType.Enabled }, { 0, SwitchType.Disabled } }, 71, 3, 1);

                // PD0 is the only pin given an IrTxCurrent entry, so the other pins' registers
                // hold nothing under that key. Its map is inverted relative to the other switches:
                // code 1 gives Disabled and code 0 gives Enabled, and the leading Disabled is the
                // code-1 value. Its first integer 77 stands outside the 65–71 run used by the pin
                // entries.
                this[OptionItem.IrTxCurrent]
                    = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 1, SwitchType.Disabled }, { 0, SwitchType.Enabled } }, 77, 7, 1);
            }
        }
    }
}
