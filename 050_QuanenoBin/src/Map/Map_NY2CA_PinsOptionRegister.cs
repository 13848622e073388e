/*
 * Builds a fixed, two-level table of option settings for six pins: the outer map is keyed by
 * PinType, and each value maps OptionItem to a Register or MultiRegister. The outer constructor
 * creates one nested class instance per pin. Each nested constructor then fills its own table with
 * every option that pin supports. Each entry pairs a default enum value with a table from integer
 * codes to enum values. It also passes numbers through unchanged to Register, or to the
 * IntRegister parts of a MultiRegister. The pins differ in which options they carry and in those
 * numbers, and this file has no logic beyond construction.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map {
    /// <summary>
    /// Outer lookup from pin to its option table. Only the six PinType keys set in the constructor
    /// exist, so reading any other PinType through the indexer throws KeyNotFoundException, as with
    /// any Dictionary.
    /// </summary>
    class Map_NY2CA_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister> {
        /// <summary>
        /// Every entry is set through the indexer rather than Add, so assigning a pin twice
        /// replaces the earlier table instead of throwing. Each construction creates new nested
        /// instances, so changing one map's Register objects does not touch another map's.
        /// </summary>
        internal Map_NY2CA_PinsOptionRegister() {
            // OKY1 is the only pin whose table lacks PinIOMode, Connect, PinOutputType and
            // OutputInitial. Code reading those options must allow for their absence here.
            this[PinType.OKY1] = new Map_NY2CA_OKY1_OptionRegister();
            this[PinType.OKY2] = new Map_NY2CA_OKY2_OptionRegister();
            // IO1 to IO4 carry the same set of fourteen options as each other. They differ only in
            // the numbers passed to each Register.
            this[PinType.IO1] = new Map_NY2CA_IO1_OptionRegister();
            this[PinType.IO2] = new Map_NY2CA_IO2_OptionRegister();
            this[PinType.IO3] = new Map_NY2CA_IO3_OptionRegister();
            this[PinType.IO4] = new Map_NY2CA_IO4_OptionRegister();
        }

        /// <summary>
        /// Option table for OKY1 with twelve entries: input type, two sets of trigger-mode and
        /// debounce options, trigger function, reset, and matrix combination.
        /// </summary>
        internal class Map_NY2CA_OKY1_OptionRegister : BaseOptionRegister {
            /// <summary>
            /// Each assignment passes, in order, the default value, the code-to-value table, and
            /// three numbers handed unchanged to Register.
            /// </summary>
            internal Map_NY2CA_OKY1_OptionRegister() {
                // The only four-code option in this class. Its codes run 0 to 3 and its last
                // number is 2, where every two-code option here passes 1. The default CDS_M1 sits
                // at code 1, not 0.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M1, new Dictionary<int, PinInputType> {
                    { 0, PinInputType.CDS },
                    { 1, PinInputType.CDS_M1 },
                    { 2, PinInputType.Floating },
                    { 3, PinInputType.M1 }
                }, 8448, 0, 2);

                // EL, UH, RI and Debounce all use 8452, with second numbers 2, 3, 4 and 5 in that
                // order. OKY2's first set carries on from (8452, 6). Moving one of these numbers
                // can make two options of different pins share a position.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1> {
                    { 0, PinTriggerMode1.Level },
                    { 1, PinTriggerMode1.Edge }
                }, 8452, 2, 1);

                // Code 0 is Unhold and matches the default, as with EL, RI and Debounce in this
                // set. A Register whose code is 0 therefore agrees with its default.
                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2> {
                    { 0, PinTriggerMode2.Unhold },
                    { 1, PinTriggerMode2.Hold }
                }, 8452, 3, 1);

                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3> {
                    { 0, PinTriggerMode3.Retrigger },
                    { 1, PinTriggerMode3.Irretrigger }
                }, 8452, 4, 1);

                // Long is code 0 and the default. Short needs code 1.
                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType> {
                    { 0, DebounceType.Long },
                    { 1, DebounceType.Short }
                }, 8452, 5, 1);

                // The _2nd set reuses the first set's tables, defaults and second numbers 2 to 5.
                // Only the first number changes, from 8452 to 8455, which sits right after IO4's
                // Debounce at (8455, 1).
                this[OptionItem.EL_2nd] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1> {
                    { 0, PinTriggerMode1.Level },
                    { 1, PinTriggerMode1.Edge }
                }, 8455, 2, 1);

                this[OptionItem.UH_2nd] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2> {
                    { 0, PinTriggerMode2.Unhold },
                    { 1, PinTriggerMode2.Hold }
                }, 8455, 3, 1);

                // RI_2nd keeps Retrigger as code 0 and default, the same as RI, so both sets start
                // out alike.
                this[OptionItem.RI_2nd] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3> {
                    { 0, PinTriggerMode3.Retrigger },
                    { 1, PinTriggerMode3.Irretrigger }
                }, 8455, 4, 1);

                this[OptionItem.Debounce_2nd] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType> {
                    { 0, DebounceType.Long },
                    { 1, DebounceType.Short }
                }, 8455, 5, 1);

                // TriggerFunction and Reset exist only on OKY1 and OKY2. Here they take 8461 and
                // 8462, while OKY2 puts both under 8463.
                this[OptionItem.TriggerFunction] = new Register<PinTriggerFunciton>(PinTriggerFunciton.Sequential, new Dictionary<int, PinTriggerFunciton> {
                    { 0, PinTriggerFunciton.Sequential },
                    { 1, PinTriggerFunciton.Random }
                }, 8461, 0, 1);

                // Reset maps 0 to OFF and 1 to ON, and defaults to OFF.
                this[OptionItem.Reset] = new Register<OKYResetSwitch>(OKYResetSwitch.OFF, new Dictionary<int, OKYResetSwitch> {
                    { 0, OKYResetSwitch.OFF },
                    { 1, OKYResetSwitch.ON }
                }, 8462, 1, 1);

                // This table is inverted compared with the other two-code options: 0 means Enabled
                // and 1 means Disabled. The default Disabled therefore corresponds to code 1. OKY1
                // uses (8458, 6) and OKY2 follows at (8458, 7).
                this[OptionItem.MatrixCombination] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType> {
                    { 0, SwitchType.Enabled },
                    { 1, SwitchType.Disabled }
                }, 8458, 6, 1);
            }
        }

        /// <summary>
        /// Option table for OKY2 with sixteen entries. It is the only pin holding both the trigger
        /// function and reset pair and the connect and output options.
        /// </summary>
        internal class Map_NY2CA_OKY2_OptionRegister : BaseOptionRegister {
            internal Map_NY2CA_OKY2_OptionRegister() {
                // PinIOMode maps 0 to Output and 1 to Input, defaulting to Input. OKY2 uses (8448,
                // 4) for mode and (8448, 5) for input type, after OKY1's input type at (8448, 0).
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType> {
                    { 0, PinIoModeType.Output },
                    { 1, PinIoModeType.Input }
                }, 8448, 4, 1);

                // Same four-code table and default as OKY1, but starting at second number 5
                // instead of 0.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M1, new Dictionary<int, PinInputType> {
                    { 0, PinInputType.CDS },
                    { 1, PinInputType.CDS_M1 },
                    { 2, PinInputType.Floating },
                    { 3, PinInputType.M1 }
                }, 8448, 5, 2);

                // This set continues from OKY1's: EL and UH take (8452, 6) and (8452, 7). RI and
                // Debounce then move to 8453 with second numbers back at 0 and 1. Each later pin's
                // trigger set follows the same way.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1> {
                    { 0, PinTriggerMode1.Level },
                    { 1, PinTriggerMode1.Edge }
                }, 8452, 6, 1);

                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2> {
                    { 0, PinTriggerMode2.Unhold },
                    { 1, PinTriggerMode2.Hold }
                }, 8452, 7, 1);

                // Here is where the wrap happens: the first number steps from 8452 to 8453 and the
                // second falls from 7 to 0.
                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3> {
                    { 0, PinTriggerMode3.Retrigger },
                    { 1, PinTriggerMode3.Irretrigger }
                }, 8453, 0, 1);

                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType> {
                    { 0, DebounceType.Long },
                    { 1, DebounceType.Short }
                }, 8453, 1, 1);

                // The second set wraps the same way: EL_2nd and UH_2nd at (8455, 6) and (8455, 7),
                // then RI_2nd and Debounce_2nd at 8456 with 0 and 1.
                this[OptionItem.EL_2nd] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1> {
                    { 0, PinTriggerMode1.Level },
                    { 1, PinTriggerMode1.Edge }
                }, 8455, 6, 1);

                this[OptionItem.UH_2nd] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2> {
                    { 0, PinTriggerMode2.Unhold },
                    { 1, PinTriggerMode2.Hold }
                }, 8455, 7, 1);

                this[OptionItem.RI_2nd] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3> {
                    { 0, PinTriggerMode3.Retrigger },
                    { 1, PinTriggerMode3.Irretrigger }
                }, 8456, 0, 1);

                this[OptionItem.Debounce_2nd] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType> {
                    { 0, DebounceType.Long },
                    { 1, DebounceType.Short }
                }, 8456, 1, 1);

                // Trigger function and reset share 8463, at second numbers 1 and 4. OKY1 spreads
                // them over 8461 and 8462.
                this[OptionItem.TriggerFunction] = new Register<PinTriggerFunciton>(PinTriggerFunciton.Sequential, new Dictionary<int, PinTriggerFunciton> {
                    { 0, PinTriggerFunciton.Sequential },
                    { 1, PinTriggerFunciton.Random }
                }, 8463, 1, 1);

                this[OptionItem.Reset] = new Register<OKYResetSwitch>(OKYResetSwitch.OFF, new Dictionary<int, OKYResetSwitch> {
                    { 0, OKYResetSwitch.OFF },
                    { 1, OKYResetSwitch.ON }
                }, 8463, 4, 1);

                // The Connect value is split across two IntRegister parts. The table's comments
                // tie codes 0 and 1 to the set part and 2 and 3 to the pulse part. Drive is
                // reached from both code 1 and code 3, so the table is not one-to-one: a Drive
                // value alone does not say which code produced it. The default Sink is code 2.
                // Every pin's pulse part sits under 8472, and OKY2 uses second number 5.
                this[OptionItem.Connect] = new MultiRegister<ConnectType>(ConnectType.Sink, new Dictionary<int, ConnectType> {
                    //set connect
                    {0, ConnectType.Constant_Sink},
                    {1, ConnectType.Drive},

                    //pulse connect
                    {2, ConnectType.Sink},
                    {3, ConnectType.Drive}
                },
                new IntRegister[] {
                    new IntRegister(8470, 3, 1), // set connect
                    new IntRegister(8472, 5, 1), // pulse connect
                }
                );

                // Apart from codes 1 and 2, codes come in blocks of four that each map to one
                // value: 4–7, 8–11, 16–19, 32–35, 64–67 and 128–131. The block start is a single
                // power of two, and adding 0 to 3 does not change the result. For example, 66 = 64
                // + 2 gives LED_Flash_80 and 131 = 128 + 3 gives LED_Flash_160. Codes 0 and 3 have
                // no entry.
                this[OptionItem.PinOutputType] = new MultiRegister<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType> {
                    { 1, PinOutputType.Busy_HighActive },
                    { 2, PinOutputType.Stop_HighPulse },
                    { 4, PinOutputType.LED_Dynamic_12 },
                    { 5, PinOutputType.LED_Dynamic_12 },
                    { 6, PinOutputType.LED_Dynamic_12 },
                    { 7, PinOutputType.LED_Dynamic_12 },
                    { 8, PinOutputType.LED_Dynamic_34 },
                    { 9, PinOutputType.LED_Dynamic_34 },
                    { 10, PinOutputType.LED_Dynamic_34 },
                    { 11, PinOutputType.LED_Dynamic_34 },
                    { 16, PinOutputType.LED_Flash_20 },
                    { 17, PinOutputType.LED_Flash_20 },
                    { 18, PinOutputType.LED_Flash_20 },
                    { 19, PinOutputType.LED_Flash_20 },
                    { 32, PinOutputType.LED_Flash_40 },
                    { 33, PinOutputType.LED_Flash_40 },
                    { 34, PinOutputType.LED_Flash_40 },
                    { 35, PinOutputType.LED_Flash_40 },
                    { 64, PinOutputType.LED_Flash_80 },
                    { 65, PinOutputType.LED_Flash_80 },
                    { 66, PinOutputType.LED_Flash_80 },
                    { 67, PinOutputType.LED_Flash_80 },
                    { 128, PinOutputType.LED_Flash_160 },
                    { 129, PinOutputType.LED_Flash_160 },
                    { 130, PinOutputType.LED_Flash_160 },
                    { 131, PinOutputType.LED_Flash_160 }
                },
                new IntRegister[] {
                    new IntRegister(8470, 4, 4), // [0]010での出力形態は 0:Busy or LED or Stop（凸トリガ） 1:[0]001での出力形態はLED
                    new IntRegister(8471, 0, 4) // [0]の出力形態 6色のいずれかを設定
                }
                );

                // Tracing the table: in the OFF group, 1 gives Busy_HighActive and 5 gives
                // Busy_LowActive, so the bit worth 4 decides there, and adding 8 (giving 9 and 13)
                // changes nothing. In the other group, 2 gives Stop_HighPulse and 10 gives
                // Stop_LowPulse, so the bit worth 8 decides, and adding 4 (6, 14) changes nothing.
                // The first part starts at (8470, 4), the same pair as PinOutputType's first part.
                this[OptionItem.OutputInitial] = new MultiRegister<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType> {
                    // OFF
                    { 1, PinOutputType.Busy_HighActive },
                    { 9, PinOutputType.Busy_HighActive },
                    { 5, PinOutputType.Busy_LowActive },
                    { 13, PinOutputType.Busy_LowActive },
                    // HIGH
                    { 2, PinOutputType.Stop_HighPulse },
                    { 6, PinOutputType.Stop_HighPulse },
                    // LOW
                    { 10, PinOutputType.Stop_LowPulse },
                    { 14, PinOutputType.Stop_LowPulse}
                },
                new IntRegister[] {
                    //　[0]010での出力初期状態
                    new IntRegister(8470, 4, 2), // [0]010での出力初期状態  0:OFF 1:ON
                    new IntRegister(8479, 6, 2) // [0]010での出力初期状態 2:0 HIGH   3:0 LOW
                }
                );

                // Same inverted table as OKY1, so Enabled is 0. Its position (8458, 7) sits
                // directly after OKY1's (8458, 6).
                this[OptionItem.MatrixCombination] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType> {
                    { 0, SwitchType.Enabled },
                    { 1, SwitchType.Disabled }
                }, 8458, 7, 1);


            }
        }

        /// <summary>
        /// Option table for IO1 with fourteen entries and no TriggerFunction or Reset. Its code
        /// tables and defaults match OKY2's; only the numbers differ.
        /// </summary>
        internal class Map_NY2CA_IO1_OptionRegister : BaseOptionRegister {
            internal Map_NY2CA_IO1_OptionRegister() {
                // Mode and input type use 8449 at second numbers 1 and 2, the same offsets IO4
                // uses under 8451.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType> {
                    { 0, PinIoModeType.Output },
                    { 1, PinIoModeType.Input }
                }, 8449, 1, 1);

                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M1, new Dictionary<int, PinInputType> {
                    { 0, PinInputType.CDS },
                    { 1, PinInputType.CDS_M1 },
                    { 2, PinInputType.Floating },
                    { 3, PinInputType.M1 }
                }, 8449, 2, 2);

                // First trigger set at 8453 with second numbers 2 to 5, right after OKY2's RI and
                // Debounce at (8453, 0) and (8453, 1).
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1> {
                    { 0, PinTriggerMode1.Level },
                    { 1, PinTriggerMode1.Edge }
                }, 8453, 2, 1);

                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2> {
                    { 0, PinTriggerMode2.Unhold },
                    { 1, PinTriggerMode2.Hold }
                }, 8453, 3, 1);

                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3> {
                    { 0, PinTriggerMode3.Retrigger },
                    { 1, PinTriggerMode3.Irretrigger }
                }, 8453, 4, 1);

                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType> {
                    { 0, DebounceType.Long },
                    { 1, DebounceType.Short }
                }, 8453, 5, 1);

                // Second trigger set at 8456, 2 to 5, following OKY2's RI_2nd and Debounce_2nd at
                // (8456, 0) and (8456, 1).
                this[OptionItem.EL_2nd] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1> {
                    { 0, PinTriggerMode1.Level },
                    { 1, PinTriggerMode1.Edge }
                }, 8456, 2, 1);

                this[OptionItem.UH_2nd] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2> {
                    { 0, PinTriggerMode2.Unhold },
                    { 1, PinTriggerMode2.Hold }
                }, 8456, 3, 1);

                this[OptionItem.RI_2nd] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3> {
                    { 0, PinTriggerMode3.Retrigger },
                    { 1, PinTriggerMode3.Irretrigger }
                }, 8456, 4, 1);

                this[OptionItem.Debounce_2nd] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType> {
                    { 0, DebounceType.Long },
                    { 1, DebounceType.Short }
                }, 8456, 5, 1);

                // Set part at (8465, 3) and pulse part at (8472, 1). IO1 is first in the run of
                // pulse parts under 8472 that goes up to OKY2's 5.
                this[OptionItem.Connect] = new MultiRegister<ConnectType>(ConnectType.Sink, new Dictionary<int, ConnectType> {
                    //set connect
                    {0, ConnectType.Constant_Sink},
                    {1, ConnectType.Drive},

                    //pulse connect
                    {2, ConnectType.Sink},
                    {3, ConnectType.Drive}
                },
                new IntRegister[] {
                    new IntRegister(8465, 3, 1), // set connect
                    new IntRegister(8472, 1, 1), // pulse connect
                }
                );

                // The parts (8465, 4, 4) and (8466, 0, 4) follow the same pattern as OKY2's (8470,
                // 4, 4) and (8471, 0, 4). The code table is identical, so 17, for instance, still
                // yields LED_Flash_20.
                this[OptionItem.PinOutputType] = new MultiRegister<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType> {
                    { 1, PinOutputType.Busy_HighActive },
                    { 2, PinOutputType.Stop_HighPulse },
                    { 4, PinOutputType.LED_Dynamic_12 },
                    { 5, PinOutputType.LED_Dynamic_12 },
                    { 6, PinOutputType.LED_Dynamic_12 },
                    { 7, PinOutputType.LED_Dynamic_12 },
                    { 8, PinOutputType.LED_Dynamic_34 },
                    { 9, PinOutputType.LED_Dynamic_34 },
                    { 10, PinOutputType.LED_Dynamic_34 },
                    { 11, PinOutputType.LED_Dynamic_34 },
                    { 16, PinOutputType.LED_Flash_20 },
                    { 17, PinOutputType.LED_Flash_20 },
                    { 18, PinOutputType.LED_Flash_20 },
                    { 19, PinOutputType.LED_Flash_20 },
                    { 32, PinOutputType.LED_Flash_40 },
                    { 33, PinOutputType.LED_Flash_40 },
                    { 34, PinOutputType.LED_Flash_40 },
                    { 35, PinOutputType.LED_Flash_40 },
                    { 64, PinOutputType.LED_Flash_80 },
                    { 65, PinOutputType.LED_Flash_80 },
                    { 66, PinOutputType.LED_Flash_80 },
                    { 67, PinOutputType.LED_Flash_80 },
                    { 128, PinOutputType.LED_Flash_160 },
                    { 129, PinOutputType.LED_Flash_160 },
                    { 130, PinOutputType.LED_Flash_160 },
                    { 131, PinOutputType.LED_Flash_160 }
                },
                new IntRegister[] {
                    new IntRegister(8465, 4, 4), // [0]010での出力形態は 0:Busy or LED or Stop（凸トリガ） 1:[0]001での出力形態はLED
                    new IntRegister(8466, 0, 4) // [0]の出力形態 6色のいずれかを設定
                }
                );

                // The first part starts at (8465, 4), the same pair as this pin's PinOutputType
                // first part, as on OKY2. The second part is under 8478, where the other pins with
                // this option use 8479.
                this[OptionItem.OutputInitial] = new MultiRegister<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType> {
                    // OFF
                    { 1, PinOutputType.Busy_HighActive },
                    { 9, PinOutputType.Busy_HighActive },
                    { 5, PinOutputType.Busy_LowActive },
                    { 13, PinOutputType.Busy_LowActive },
                    // HIGH
                    { 2, PinOutputType.Stop_HighPulse },
                    { 6, PinOutputType.Stop_HighPulse },
                    // LOW
                    { 10, PinOutputType.Stop_LowPulse },
                    { 14, PinOutputType.Stop_LowPulse}
                },
                new IntRegister[] {
                    //　[0]010での出力初期状態
                    new IntRegister(8465, 4, 2), // [0]010での出力初期状態  0:OFF 1:ON
                    new IntRegister(8478, 6, 2) // [0]010での出力初期状態 2:0 HIGH   3:0 LOW
                }
                );

                // MatrixCombination at (8459, 0) follows OKY2's (8458, 7), again with 0 meaning
                // Enabled.
                this[OptionItem.MatrixCombination] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType> {
                    { 0, SwitchType.Enabled },
                    { 1, SwitchType.Disabled }
                }, 8459, 0, 1);
            }
        }

        /// <summary>
        /// Option table for IO2, with the same fourteen options and tables as IO1 but a different
        /// set of numbers.
        /// </summary>
        internal class Map_NY2CA_IO2_OptionRegister : BaseOptionRegister {
            internal Map_NY2CA_IO2_OptionRegister() {
                // Shares 8449 with IO1's mode and input type, taking second numbers 5 and 6 after
                // IO1's 1 and 2.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType> {
                    { 0, PinIoModeType.Output },
                    { 1, PinIoModeType.Input }
                }, 8449, 5, 1);

                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M1, new Dictionary<int, PinInputType> {
                    { 0, PinInputType.CDS },
                    { 1, PinInputType.CDS_M1 },
                    { 2, PinInputType.Floating },
                    { 3, PinInputType.M1 }
                }, 8449, 6, 2);

                // First trigger set wraps like OKY2's: EL and UH at (8453, 6) and (8453, 7), then
                // RI and Debounce at 8454 with 0 and 1.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1> {
                    { 0, PinTriggerMode1.Level },
                    { 1, PinTriggerMode1.Edge }
                }, 8453, 6, 1);

                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2> {
                    { 0, PinTriggerMode2.Unhold },
                    { 1, PinTriggerMode2.Hold }
                }, 8453, 7, 1);

                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3> {
                    { 0, PinTriggerMode3.Retrigger },
                    { 1, PinTriggerMode3.Irretrigger }
                }, 8454, 0, 1);

                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType> {
                    { 0, DebounceType.Long },
                    { 1, DebounceType.Short }
                }, 8454, 1, 1);

                // Second set wraps the same way, from (8456, 6) and (8456, 7) to (8457, 0) and
                // (8457, 1).
                this[OptionItem.EL_2nd] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1> {
                    { 0, PinTriggerMode1.Level },
                    { 1, PinTriggerMode1.Edge }
                }, 8456, 6, 1);

                this[OptionItem.UH_2nd] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2> {
                    { 0, PinTriggerMode2.Unhold },
                    { 1, PinTriggerMode2.Hold }
                }, 8456, 7, 1);

                this[OptionItem.RI_2nd] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3> {
                    { 0, PinTriggerMode3.Retrigger },
                    { 1, PinTriggerMode3.Irretrigger }
                }, 8457, 0, 1);

                this[OptionItem.Debounce_2nd] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType> {
                    { 0, DebounceType.Long },
                    { 1, DebounceType.Short }
                }, 8457, 1, 1);

                // Set part at (8466, 6) and pulse part at (8472, 2).
                this[OptionItem.Connect] = new MultiRegister<ConnectType>(ConnectType.Sink, new Dictionary<int, ConnectType> {
                    //set connect
                    {0, ConnectType.Constant_Sink},
                    {1, ConnectType.Drive},

                    //pulse connect
                    {2, ConnectType.Sink},
                    {3, ConnectType.Drive}
                },
                new IntRegister[] {
                    new IntRegister(8466, 6, 1), // set connect
                    new IntRegister(8472, 2, 1), // pulse connect
                }
                );

                // Here the parts are (8466, 7, 1) and (8467, 0, 7), with last numbers 1 and 7,
                // where IO1 passes 4 and 4. The code-to-value table is unchanged from the other
                // pins.
                this[OptionItem.PinOutputType] = new MultiRegister<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType> {
                    { 1, PinOutputType.Busy_HighActive },
                    { 2, PinOutputType.Stop_HighPulse },
                    { 4, PinOutputType.LED_Dynamic_12 },
                    { 5, PinOutputType.LED_Dynamic_12 },
                    { 6, PinOutputType.LED_Dynamic_12 },
                    { 7, PinOutputType.LED_Dynamic_12 },
                    { 8, PinOutputType.LED_Dynamic_34 },
                    { 9, PinOutputType.LED_Dynamic_34 },
                    { 10, PinOutputType.LED_Dynamic_34 },
                    { 11, PinOutputType.LED_Dynamic_34 },
                    { 16, PinOutputType.LED_Flash_20 },
                    { 17, PinOutputType.LED_Flash_20 },
                    { 18, PinOutputType.LED_Flash_20 },
                    { 19, PinOutputType.LED_Flash_20 },
                    { 32, PinOutputType.LED_Flash_40 },
                    { 33, PinOutputType.LED_Flash_40 },
                    { 34, PinOutputType.LED_Flash_40 },
                    { 35, PinOutputType.LED_Flash_40 },
                    { 64, PinOutputType.LED_Flash_80 },
                    { 65, PinOutputType.LED_Flash_80 },
                    { 66, PinOutputType.LED_Flash_80 },
                    { 67, PinOutputType.LED_Flash_80 },
                    { 128, PinOutputType.LED_Flash_160 },
                    { 129, PinOutputType.LED_Flash_160 },
                    { 130, PinOutputType.LED_Flash_160 },
                    { 131, PinOutputType.LED_Flash_160 }
                },
                new IntRegister[] {
                    new IntRegister(8466, 7, 1), // [0]010での出力形態は 0:Busy or LED or Stop（凸トリガ） 1:[0]001での出力形態はLED
                    new IntRegister(8467, 0, 7) // [0]の出力形態 6色のいずれかを設定
                }
                );

                // This is the only OutputInitial built from three parts; every other pin passes
                // two. The first two parts start at the same pairs as this pin's PinOutputType
                // parts, (8466, 7) and (8467, 0). The table still maps, for example, 14 to
                // Stop_LowPulse and 6 to Stop_HighPulse.
                this[OptionItem.OutputInitial] = new MultiRegister<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType> {
                    // OFF
                    { 1, PinOutputType.Busy_HighActive },
                    { 9, PinOutputType.Busy_HighActive },
                    { 5, PinOutputType.Busy_LowActive },
                    { 13, PinOutputType.Busy_LowActive },
                    // HIGH
                    { 2, PinOutputType.Stop_HighPulse },
                    { 6, PinOutputType.Stop_HighPulse },
                    // LOW
                    { 10, PinOutputType.Stop_LowPulse },
                    { 14, PinOutputType.Stop_LowPulse}
                },
                new IntRegister[] {
                    //　[0]010での出力初期状態
                    new IntRegister(8466, 7, 1), // [0]010での出力初期状態  0:OFF 1:ON
                    new IntRegister(8467, 0, 1), // ON or OFFの表示LED画作
                    new IntRegister(8479, 0, 2) // [0]010での出力初期状態 2:0 HIGH   3:0 LOW
                }
                );

                // MatrixCombination at (8459, 1), directly after IO1's (8459, 0).
                this[OptionItem.MatrixCombination] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType> {
                    { 0, SwitchType.Enabled },
                    { 1, SwitchType.Disabled }
                }, 8459, 1, 1);
            }
        }

        /// <summary>
        /// Option table for IO3, with the same option set and tables as IO1 and IO2.
        /// </summary>
        internal class Map_NY2CA_IO3_OptionRegister : BaseOptionRegister {
            internal Map_NY2CA_IO3_OptionRegister() {
                // Mode and input type under 8450 at second numbers 2 and 3. MatrixCombination
                // later in this class also uses 8450.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType> {
                    { 0, PinIoModeType.Output },
                    { 1, PinIoModeType.Input }
                }, 8450, 2, 1);

                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M1, new Dictionary<int, PinInputType> {
                    { 0, PinInputType.CDS },
                    { 1, PinInputType.CDS_M1 },
                    { 2, PinInputType.Floating },
                    { 3, PinInputType.M1 }
                }, 8450, 3, 2);

                // First trigger set at 8454, 2 to 5, after IO2's RI and Debounce at (8454, 0) and
                // (8454, 1).
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1> {
                    { 0, PinTriggerMode1.Level },
                    { 1, PinTriggerMode1.Edge }
                }, 8454, 2, 1);

                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2> {
                    { 0, PinTriggerMode2.Unhold },
                    { 1, PinTriggerMode2.Hold }
                }, 8454, 3, 1);

                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3> {
                    { 0, PinTriggerMode3.Retrigger },
                    { 1, PinTriggerMode3.Irretrigger }
                }, 8454, 4, 1);

                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType> {
                    { 0, DebounceType.Long },
                    { 1, DebounceType.Short }
                }, 8454, 5, 1);

                // Second trigger set at 8457, 2 to 5, after IO2's second-set RI and Debounce.
                this[OptionItem.EL_2nd] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1> {
                    { 0, PinTriggerMode1.Level },
                    { 1, PinTriggerMode1.Edge }
                }, 8457, 2, 1);

                this[OptionItem.UH_2nd] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2> {
                    { 0, PinTriggerMode2.Unhold },
                    { 1, PinTriggerMode2.Hold }
                }, 8457, 3, 1);

                this[OptionItem.RI_2nd] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3> {
                    { 0, PinTriggerMode3.Retrigger },
                    { 1, PinTriggerMode3.Irretrigger }
                }, 8457, 4, 1);

                this[OptionItem.Debounce_2nd] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType> {
                    { 0, DebounceType.Long },
                    { 1, DebounceType.Short }
                }, 8457, 5, 1);

                // Set part at (8468, 1) and pulse part at (8472, 3).
                this[OptionItem.Connect] = new MultiRegister<ConnectType>(ConnectType.Sink, new Dictionary<int, ConnectType> {
                    //set connect
                    {0, ConnectType.Constant_Sink},
                    {1, ConnectType.Drive},

                    //pulse connect
                    {2, ConnectType.Sink},
                    {3, ConnectType.Drive}
                },
                new IntRegister[] {
                    new IntRegister(8468, 1, 1), // set connect
                    new IntRegister(8472, 3, 1), // pulse connect
                }
                );

                // Parts (8468, 2, 6) and (8469, 0, 2). Because the shared table is unchanged, a
                // code such as 8 gives LED_Dynamic_34.
                this[OptionItem.PinOutputType] = new MultiRegister<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType> {
                    { 1, PinOutputType.Busy_HighActive },
                    { 2, PinOutputType.Stop_HighPulse },
                    { 4, PinOutputType.LED_Dynamic_12 },
                    { 5, PinOutputType.LED_Dynamic_12 },
                    { 6, PinOutputType.LED_Dynamic_12 },
                    { 7, PinOutputType.LED_Dynamic_12 },
                    { 8, PinOutputType.LED_Dynamic_34 },
                    { 9, PinOutputType.LED_Dynamic_34 },
                    { 10, PinOutputType.LED_Dynamic_34 },
                    { 11, PinOutputType.LED_Dynamic_34 },
                    { 16, PinOutputType.LED_Flash_20 },
                    { 17, PinOutputType.LED_Flash_20 },
                    { 18, PinOutputType.LED_Flash_20 },
                    { 19, PinOutputType.LED_Flash_20 },
                    { 32, PinOutputType.LED_Flash_40 },
                    { 33, PinOutputType.LED_Flash_40 },
                    { 34, PinOutputType.LED_Flash_40 },
                    { 35, PinOutputType.LED_Flash_40 },
                    { 64, PinOutputType.LED_Flash_80 },
                    { 65, PinOutputType.LED_Flash_80 },
                    { 66, PinOutputType.LED_Flash_80 },
                    { 67, PinOutputType.LED_Flash_80 },
                    { 128, PinOutputType.LED_Flash_160 },
                    { 129, PinOutputType.LED_Flash_160 },
                    { 130, PinOutputType.LED_Flash_160 },
                    { 131, PinOutputType.LED_Flash_160 }
                },
                new IntRegister[] {
                    new IntRegister(8468, 2, 6), // [0]010での出力形態は 0:Busy or LED or Stop（凸トリガ） 1:[0]001での出力形態はLED
                    new IntRegister(8469, 0, 2) // [0]の出力形態 6色のいずれかを設定
                }
                );

                // First part starts at (8468, 2), like this pin's PinOutputType. The second part
                // is at (8479, 2), between IO2's (8479, 0) and IO4's (8479, 4).
                this[OptionItem.OutputInitial] = new MultiRegister<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType> {
                    // OFF
                    { 1, PinOutputType.Busy_HighActive },
                    { 9, PinOutputType.Busy_HighActive },
                    { 5, PinOutputType.Busy_LowActive },
                    { 13, PinOutputType.Busy_LowActive },
                    // HIGH
                    { 2, PinOutputType.Stop_HighPulse },
                    { 6, PinOutputType.Stop_HighPulse },
                    // LOW
                    { 10, PinOutputType.Stop_LowPulse },
                    { 14, PinOutputType.Stop_LowPulse}
                },
                new IntRegister[] {
                    //　[0]010での出力初期状態
                    new IntRegister(8468, 2, 2), // [0]010での出力初期状態  0:OFF 1:ON
                    new IntRegister(8479, 2, 2) // [0]010での出力初期状態 2:0 HIGH   3:0 LOW
                }
                );

                // MatrixCombination at (8450, 7), under the same first number as this pin's mode
                // and input type entries.
                this[OptionItem.MatrixCombination] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType> {
                    { 0, SwitchType.Enabled },
                    { 1, SwitchType.Disabled }
                }, 8450, 7, 1);
            }
        }

        /// <summary>
        /// Option table for IO4, the last of the four pins with identical option sets.
        /// </summary>
        internal class Map_NY2CA_IO4_OptionRegister : BaseOptionRegister {
            internal Map_NY2CA_IO4_OptionRegister() {
                // Mode and input type under 8451 at second numbers 1 and 2. MatrixCombination at
                // the end of this class also uses 8451.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input, new Dictionary<int, PinIoModeType> {
                    { 0, PinIoModeType.Output },
                    { 1, PinIoModeType.Input }
                }, 8451, 1, 1);

                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M1, new Dictionary<int, PinInputType> {
                    { 0, PinInputType.CDS },
                    { 1, PinInputType.CDS_M1 },
                    { 2, PinInputType.Floating },
                    { 3, PinInputType.M1 }
                }, 8451, 2, 2);

                // First trigger set wraps from (8454, 6) and (8454, 7) to (8455, 0) and (8455, 1).
                // OKY1's second set then begins at (8455, 2).
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1> {
                    { 0, PinTriggerMode1.Level },
                    { 1, PinTriggerMode1.Edge }
                }, 8454, 6, 1);

                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2> {
                    { 0, PinTriggerMode2.Unhold },
                    { 1, PinTriggerMode2.Hold }
                }, 8454, 7, 1);

                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3> {
                    { 0, PinTriggerMode3.Retrigger },
                    { 1, PinTriggerMode3.Irretrigger }
                }, 8455, 0, 1);

                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType> {
                    { 0, DebounceType.Long },
                    { 1, DebounceType.Short }
                }, 8455, 1, 1);

                // Second set wraps from (8457, 6) and (8457, 7) to (8458, 0) and (8458, 1). This
                // stops short of OKY1's MatrixCombination at (8458, 6).
                this[OptionItem.EL_2nd] = new Register<PinTriggerMode1>(PinTriggerMode1.Level, new Dictionary<int, PinTriggerMode1> {
                    { 0, PinTriggerMode1.Level },
                    { 1, PinTriggerMode1.Edge }
                }, 8457, 6, 1);

                this[OptionItem.UH_2nd] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2> {
                    { 0, PinTriggerMode2.Unhold },
                    { 1, PinTriggerMode2.Hold }
                }, 8457, 7, 1);

                this[OptionItem.RI_2nd] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3> {
                    { 0, PinTriggerMode3.Retrigger },
                    { 1, PinTriggerMode3.Irretrigger }
                }, 8458, 0, 1);

                this[OptionItem.Debounce_2nd] = new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType> {
                    { 0, DebounceType.Long },
                    { 1, DebounceType.Short }
                }, 8458, 1, 1);

                // Set part at (8469, 2) and pulse part at (8472, 4), leaving 5 for OKY2.
                this[OptionItem.Connect] = new MultiRegister<ConnectType>(ConnectType.Sink, new Dictionary<int, ConnectType> {
                    //set connect
                    {0, ConnectType.Constant_Sink},
                    {1, ConnectType.Drive},

                    //pulse connect
                    {2, ConnectType.Sink},
                    {3, ConnectType.Drive}
                },
                new IntRegister[] {
                    new IntRegister(8469, 2, 1), // set connect
                    new IntRegister(8472, 4, 1), // pulse connect
                }
                );

                // Parts (8469, 3, 5) and (8470, 0, 3). The first number 8470 is also used by
                // OKY2's connect and output parts, which start at second numbers 3 and 4.
                this[OptionItem.PinOutputType] = new MultiRegister<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType> {
                    { 1, PinOutputType.Busy_HighActive },
                    { 2, PinOutputType.Stop_HighPulse },
                    { 4, PinOutputType.LED_Dynamic_12 },
                    { 5, PinOutputType.LED_Dynamic_12 },
                    { 6, PinOutputType.LED_Dynamic_12 },
                    { 7, PinOutputType.LED_Dynamic_12 },
                    { 8, PinOutputType.LED_Dynamic_34 },
                    { 9, PinOutputType.LED_Dynamic_34 },
                    { 10, PinOutputType.LED_Dynamic_34 },
                    { 11, PinOutputType.LED_Dynamic_34 },
                    { 16, PinOutputType.LED_Flash_20 },
                    { 17, PinOutputType.LED_Flash_20 },
                    { 18, PinOutputType.LED_Flash_20 },
                    { 19, PinOutputType.LED_Flash_20 },
                    { 32, PinOutputType.LED_Flash_40 },
                    { 33, PinOutputType.LED_Flash_40 },
                    { 34, PinOutputType.LED_Flash_40 },
                    { 35, PinOutputType.LED_Flash_40 },
                    { 64, PinOutputType.LED_Flash_80 },
                    { 65, PinOutputType.LED_Flash_80 },
                    { 66, PinOutputType.LED_Flash_80 },
                    { 67, PinOutputType.LED_Flash_80 },
                    { 128, PinOutputType.LED_Flash_160 },
                    { 129, PinOutputType.LED_Flash_160 },
                    { 130, PinOutputType.LED_Flash_160 },
                    { 131, PinOutputType.LED_Flash_160 }
                },
                new IntRegister[] {
                    new IntRegister(8469, 3, 5), // [0]010での出力形態は 0:Busy or LED or Stop（凸トリガ） 1:[0]001での出力形態はLED
                    new IntRegister(8470, 0, 3) // [0]の出力形態 6色のいずれかを設定
                }
                );

                // First part at (8469, 3), matching this pin's PinOutputType first part. The
                // second part is at (8479, 4), which falls between IO3's (8479, 2) and OKY2's
                // (8479, 6).
                this[OptionItem.OutputInitial] = new MultiRegister<PinOutputType>(PinOutputType.Busy_LowActive, new Dictionary<int, PinOutputType> {
                    // OFF
                    { 1, PinOutputType.Busy_HighActive },
                    { 9, PinOutputType.Busy_HighActive },
                    { 5, PinOutputType.Busy_LowActive },
                    { 13, PinOutputType.Busy_LowActive },
                    // HIGH
                    { 2, PinOutputType.Stop_HighPulse },
                    { 6, PinOutputType.Stop_HighPulse },
                    // LOW
                    { 10, PinOutputType.Stop_LowPulse },
                    { 14, PinOutputType.Stop_LowPulse}
                },
                new IntRegister[] {
                    //　[0]010での出力初期状態
                    new IntRegister(8469, 3, 2), // [0]010での出力初期状態  0:OFF 1:ON
                    new IntRegister(8479, 4, 2) // [0]010での出力初期状態 2:0 HIGH   3:0 LOW
                }
                );

                // MatrixCombination at (8451, 7), with the same inverted table as every other pin,
                // so the default Disabled is code 1.
                this[OptionItem.MatrixCombination] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType> {
                    { 0, SwitchType.Enabled },
                    { 1, SwitchType.Disabled }
                }, 8451, 7, 1);
            }
        }
    }
}
