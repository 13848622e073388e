/*
 * Builds a per-pin table of option registers for the NY9T map. The outer dictionary, keyed by
 * PinType, holds one BaseOptionRegister subclass per pin. Each subclass fills its own OptionItem
 * slots with Core.Register objects, and every Core.Register gets a default value, a table from raw
 * integer codes to enum values, a number shared by that pin's fields, and two trailing integers.
 * Port A and B pins carry four options, C and D three, E seven and F six. All the work happens in
 * constructors, and the only number shared across pins is 0x54, which the four PE pins use for
 * DriveCurrent.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Map Class For PinsOptionRegister
    /// </summary>
    internal class Map_NY9T_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        /// <summary>
        /// Creating this map builds all 24 nested register objects at once, and each key gets its
        /// own fresh instance, so two maps built separately never share Register objects. A PinType
        /// that is not assigned here is simply absent. Looking it up with the inherited Dictionary
        /// indexer then throws KeyNotFoundException, while TryGetValue returns false, so callers
        /// that may pass other pins should use TryGetValue.
        /// </summary>
        internal Map_NY9T_PinsOptionRegister()
        {
            // The indexer setter adds a key or replaces an existing entry, so a repeated pin line
            // would silently overwrite the earlier one instead of throwing as Add would. The four
            // port A pins come first and share one four-option layout.
            this[PinType.PA0] = new Map_NY9T_PA0_OptionRegister();
            this[PinType.PA1] = new Map_NY9T_PA1_OptionRegister();
            this[PinType.PA2] = new Map_NY9T_PA2_OptionRegister();
            this[PinType.PA3] = new Map_NY9T_PA3_OptionRegister();
            // The port B pins keep port A's IO mode, output type and input type fields unchanged.
            // They differ only in a narrower Factorb table, whose final argument is 1 instead of
            // 2.
            this[PinType.PB0] = new Map_NY9T_PB0_OptionRegister();
            this[PinType.PB1] = new Map_NY9T_PB1_OptionRegister();
            this[PinType.PB2] = new Map_NY9T_PB2_OptionRegister();
            this[PinType.PB3] = new Map_NY9T_PB3_OptionRegister();
            // The port C and D pins, from here through PD3, get only three options and no Factorb
            // entry. Their BaseOptionRegister therefore has nothing assigned for
            // OptionItem.Factorb in this file.
            this[PinType.PC0] = new Map_NY9T_PC0_OptionRegister();
            this[PinType.PC1] = new Map_NY9T_PC1_OptionRegister();
            this[PinType.PC2] = new Map_NY9T_PC2_OptionRegister();
            this[PinType.PC3] = new Map_NY9T_PC3_OptionRegister();
            this[PinType.PD0] = new Map_NY9T_PD0_OptionRegister();
            this[PinType.PD1] = new Map_NY9T_PD1_OptionRegister();
            this[PinType.PD2] = new Map_NY9T_PD2_OptionRegister();
            this[PinType.PD3] = new Map_NY9T_PD3_OptionRegister();
            // The port E pins add sink current, output current, connect, and a DriveCurrent field.
            // Unlike every other field of these pins, DriveCurrent uses the number 0x54 for all
            // four of them.
            this[PinType.PE0] = new Map_NY9T_PE0_OptionRegister();
            this[PinType.PE1] = new Map_NY9T_PE1_OptionRegister();
            this[PinType.PE2] = new Map_NY9T_PE2_OptionRegister();
            this[PinType.PE3] = new Map_NY9T_PE3_OptionRegister();
            // The port F pins repeat port E's six per-pin fields but have no DriveCurrent entry.
            this[PinType.PF0] = new Map_NY9T_PF0_OptionRegister();
            this[PinType.PF1] = new Map_NY9T_PF1_OptionRegister();
            this[PinType.PF2] = new Map_NY9T_PF2_OptionRegister();
            this[PinType.PF3] = new Map_NY9T_PF3_OptionRegister();
        }

        #region PA0
        /// <summary>
        /// PA0's register set passes 0x3F as the shared number for every field. This is the lowest
        /// of a run that rises by one per pin up to 0x4E at PD3: 0x3F + 15 = 0x4E, which covers
        /// sixteen pins across ports A to D.
        /// </summary>
        internal class Map_NY9T_PA0_OptionRegister : BaseOptionRegister
        {
            /// <summary>
            /// The four assignments could run in any order, because each writes a different
            /// OptionItem key. The trailing pairs are (0,1), (1,1), (3,2) and (5,2). No pair starts
            /// at 2, and if the pairs are read as start and width, none of them covers 2 either.
            /// </summary>
            internal Map_NY9T_PA0_OptionRegister()
            {
                // In IO mode, the final argument 1 goes with a table keyed only by 0x0 and 0x1.
                // Across this file, a final argument of 1 always comes with exactly those two
                // keys, and a final argument of 2 with keys reaching 0x3. Code 0x0 reads as InOut,
                // which is also the default passed first.
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Touch}
                }, 0x3F, 0, 1);
                // Output type defaults to CMOS, which this table gives the code 0x1. Here the
                // default corresponds to the nonzero code, not to 0x0 (OpenDrain), so a zero raw
                // value and the default disagree.
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x3F, 1, 1);
                // Input type is a two-wide field with all four codes listed. Both 0x2 and 0x3 read
                // as Floating, so either raw value yields the same enum value. The default,
                // StrongPullLow, is code 0x1, and 0x0 gives WeakPullLow.
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x3F, 3, 2);
                // Factorb lists only three codes: 0x0 for X4, 0x2 for X2 and 0x3 for X1. The key
                // 0x1 is not in this table. The default, X1, matches 0x3, the highest code its
                // two-wide field allows. So on a port A pin, going from the default to X4 means
                // changing the raw code from 0x3 to 0x0.
                base[OptionItem.Factorb] = new Core.Register<TimesType>(TimesType.X1, new Dictionary<int, TimesType> {
                    {0x0,TimesType.X4},
                    {0x2,TimesType.X2},
                    {0x3,TimesType.X1}
                }, 0x3F, 5, 2);
            }
        }
        #endregion

        #region PA1
        /// <summary>
        /// PA1 repeats PA0's field layout exactly, with only the shared number changed to 0x40.
        /// Because each pin is its own class, a layout change meant for every pin has to be
        /// repeated in each sibling class.
        /// </summary>
        internal class Map_NY9T_PA1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PA1_OptionRegister()
            {
                // As on every port A to D pin, IO mode takes the first pair (0,1) under the pin's
                // number, which here is 0x40.
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Touch}
                }, 0x40, 0, 1);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x40, 1, 1);
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x40, 3, 2);
                // PA1's Factorb uses the same three-entry table as PA0. For example, a raw 0x2
                // gives X2, and the default X1 pairs with 0x3.
                base[OptionItem.Factorb] = new Core.Register<TimesType>(TimesType.X1, new Dictionary<int, TimesType> {
                    {0x0,TimesType.X4},
                    {0x2,TimesType.X2},
                    {0x3,TimesType.X1}
                }, 0x40, 5, 2);
            }
        }
        #endregion

        #region PA2
        /// <summary>
        /// PA2 uses the shared number 0x41, one above PA1. Apart from that number, its four fields
        /// are identical to PA0 and PA1.
        /// </summary>
        internal class Map_NY9T_PA2_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PA2_OptionRegister()
            {
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Touch}
                }, 0x41, 0, 1);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x41, 1, 1);
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x41, 3, 2);
                base[OptionItem.Factorb] = new Core.Register<TimesType>(TimesType.X1, new Dictionary<int, TimesType> {
                    {0x0,TimesType.X4},
                    {0x2,TimesType.X2},
                    {0x3,TimesType.X1}
                }, 0x41, 5, 2);
            }
        }
        #endregion

        #region PA3
        /// <summary>
        /// PA3 takes 0x42, the last port A number. PB0 continues at 0x43, so the run has no gap at
        /// the port boundary.
        /// </summary>
        internal class Map_NY9T_PA3_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PA3_OptionRegister()
            {
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Touch}
                }, 0x42, 0, 1);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x42, 1, 1);
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x42, 3, 2);
                base[OptionItem.Factorb] = new Core.Register<TimesType>(TimesType.X1, new Dictionary<int, TimesType> {
                    {0x0,TimesType.X4},
                    {0x2,TimesType.X2},
                    {0x3,TimesType.X1}
                }, 0x42, 5, 2);
            }
        }
        #endregion

        #region PB0
        /// <summary>
        /// PB0 keeps port A's first three fields unchanged under number 0x43. Only the Factorb
        /// definition below differs.
        /// </summary>
        internal class Map_NY9T_PB0_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PB0_OptionRegister()
            {
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Touch}
                }, 0x43, 0, 1);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x43, 1, 1);
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x43, 3, 2);
                // Here Factorb is one wide, at pair (5,1), with code 0x0 for X2 and 0x1 for X1. X4
                // has no code in this table, so port B pins cannot be given X4 through it. The
                // default X1 equals code 0x1, whereas a port A pin needs 0x3 for the same value.
                base[OptionItem.Factorb] = new Core.Register<TimesType>(TimesType.X1, new Dictionary<int, TimesType> {
                    {0x0,TimesType.X2},
                    {0x1,TimesType.X1}
                }, 0x43, 5, 1);
            }
        }
        #endregion

        #region PB1
        /// <summary>
        /// PB1 uses 0x44 and has the same shape as PB0: three fields as on port A plus the one-wide
        /// Factorb.
        /// </summary>
        internal class Map_NY9T_PB1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PB1_OptionRegister()
            {
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Touch}
                }, 0x44, 0, 1);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x44, 1, 1);
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x44, 3, 2);
                // This is the same two-entry Factorb as PB0, at pair (5,1) under 0x44. A raw 0x0
                // here means X2, while on PA1 a raw 0x0 means X4, so the same code reads
                // differently per port.
                base[OptionItem.Factorb] = new Core.Register<TimesType>(TimesType.X1, new Dictionary<int, TimesType> {
                    {0x0,TimesType.X2},
                    {0x1,TimesType.X1}
                }, 0x44, 5, 1);
            }
        }
        #endregion

        #region PB2
        /// <summary>
        /// PB2 uses 0x45. Its fields match PB0 and PB1 apart from that number.
        /// </summary>
        internal class Map_NY9T_PB2_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PB2_OptionRegister()
            {
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Touch}
                }, 0x45, 0, 1);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x45, 1, 1);
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x45, 3, 2);
                base[OptionItem.Factorb] = new Core.Register<TimesType>(TimesType.X1, new Dictionary<int, TimesType> {
                    {0x0,TimesType.X2},
                    {0x1,TimesType.X1}
                }, 0x45, 5, 1);
            }
        }
        #endregion

        #region PB3
        /// <summary>
        /// PB3 uses 0x46 and closes port B. Its Factorb stays one wide, so code 0x1 selects X1
        /// here.
        /// </summary>
        internal class Map_NY9T_PB3_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PB3_OptionRegister()
            {
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Touch}
                }, 0x46, 0, 1);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x46, 1, 1);
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x46, 3, 2);
                base[OptionItem.Factorb] = new Core.Register<TimesType>(TimesType.X1, new Dictionary<int, TimesType> {
                    {0x0,TimesType.X2},
                    {0x1,TimesType.X1}
                }, 0x46, 5, 1);
            }
        }
        #endregion

        #region PC0
        /// <summary>
        /// PC0 uses 0x47 and has only IO mode, output type and input type. Its trailing pairs stop
        /// at (3,2), so nothing is placed at start 5 for any port C or D pin.
        /// </summary>
        internal class Map_NY9T_PC0_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PC0_OptionRegister()
            {
                // The IO mode table still offers Touch as code 0x1, just as on ports A and B, and
                // InOut stays both the default and code 0x0.
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Touch}
                }, 0x47, 0, 1);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x47, 1, 1);
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x47, 3, 2);
            }
        }
        #endregion

        #region PC1
        /// <summary>
        /// PC1 uses 0x48 and has the same three fields and tables as PC0.
        /// </summary>
        internal class Map_NY9T_PC1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PC1_OptionRegister()
            {
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Touch}
                }, 0x48, 0, 1);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x48, 1, 1);
                // This input type field matches port A's: four codes, with 0x2 and 0x3 both
                // reading as Floating, and a default of StrongPullLow, which is code 0x1.
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x48, 3, 2);
            }
        }
        #endregion

        #region PC2
        /// <summary>
        /// PC2 uses 0x49, one above PC1, with the same three-field layout.
        /// </summary>
        internal class Map_NY9T_PC2_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PC2_OptionRegister()
            {
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Touch}
                }, 0x49, 0, 1);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x49, 1, 1);
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x49, 3, 2);
            }
        }
        #endregion

        #region PC3
        /// <summary>
        /// PC3 uses 0x4A and is the last port C pin. Its three fields match the rest of port C.
        /// </summary>
        internal class Map_NY9T_PC3_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PC3_OptionRegister()
            {
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Touch}
                }, 0x4A, 0, 1);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x4A, 1, 1);
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x4A, 3, 2);
            }
        }
        #endregion

        #region PD0
        /// <summary>
        /// PD0 continues the run at 0x4B with port C's three-field layout. Port D has no Factorb
        /// either.
        /// </summary>
        internal class Map_NY9T_PD0_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PD0_OptionRegister()
            {
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Touch}
                }, 0x4B, 0, 1);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x4B, 1, 1);
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x4B, 3, 2);
            }
        }
        #endregion

        #region PD1
        /// <summary>
        /// PD1 uses 0x4C. Its fields are the same as PD0's.
        /// </summary>
        internal class Map_NY9T_PD1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PD1_OptionRegister()
            {
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Touch}
                }, 0x4C, 0, 1);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x4C, 1, 1);
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x4C, 3, 2);
            }
        }
        #endregion

        #region PD2
        /// <summary>
        /// PD2 uses 0x4D. Its fields are the same as PD0's.
        /// </summary>
        internal class Map_NY9T_PD2_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PD2_OptionRegister()
            {
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Touch}
                }, 0x4D, 0, 1);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x4D, 1, 1);
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x4D, 3, 2);
            }
        }
        #endregion

        #region PD3
        /// <summary>
        /// PD3 uses 0x4E, the final number in the port A to D run. Port E starts a separate run at
        /// 0x20.
        /// </summary>
        internal class Map_NY9T_PD3_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PD3_OptionRegister()
            {
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Touch}
                }, 0x4E, 0, 1);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x4E, 1, 1);
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x4E, 3, 2);
            }
        }
        #endregion

        #region PE0
        /// <summary>
        /// PE0's register set places six fields under 0x20, plus DriveCurrent under 0x54. The
        /// trailing pairs (0,2), (2,2), (4,1), (5,1), (6,2) and (8,1) follow each other without a
        /// gap, unlike the port A to D layout. The assignment order also differs here: input type
        /// comes before output type.
        /// </summary>
        internal class Map_NY9T_PE0_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PE0_OptionRegister()
            {
                // IO mode is two wide on this port, with four codes: 0x0 InOut, 0x1 Reset, and
                // both 0x2 and 0x3 Pwm. There is no Touch code, which only the port A to D pins
                // list, and those pins have no Reset or Pwm code.
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Reset},
                    {0x2,PinIoModeType.Pwm},
                    {0x3,PinIoModeType.Pwm}
                }, 0x20, 0, 2);
                // Input type keeps the same four-code table as the port A to D pins. It moves to
                // pair (2,2) because the IO mode before it is two wide rather than one.
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x20, 2, 2);
                // Output type sits at pair (4,1) with the same two-code table as elsewhere, so the
                // default CMOS again corresponds to code 0x1.
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x20, 4, 1);
                // SinkCurrent defaults to Constant, which equals code 0x0. Code 0x1 gives Large.
                base[OptionItem.SinkCurrent] = new Core.Register<SinkCurrentType>(SinkCurrentType.Constant, new Dictionary<int, SinkCurrentType> {
                    {0x0,SinkCurrentType.Constant},
                    {0x1,SinkCurrentType.Large}
                }, 0x20, 5, 1);
                // OutputCurrent has four codes, from 0x0 for C33 up to 0x3 for C100, one enum
                // value per code with no repeats. The default C33 matches 0x0. For example, a raw
                // 0x2 gives C83.
                base[OptionItem.OutputCurrent] = new Core.Register<PercentageType>(PercentageType.C33, new Dictionary<int, PercentageType> {
                    {0x0,PercentageType.C33},
                    {0x1,PercentageType.C50},
                    {0x2,PercentageType.C83},
                    {0x3,PercentageType.C100}
                }, 0x20, 6, 2);
                // Connect defaults to Drive, which matches code 0x1, while 0x0 gives Sink. Its
                // pair (8,1) has the highest start of any field in this file.
                base[OptionItem.Connect] = new Core.Register<ConnectType>(ConnectType.Drive, new Dictionary<int, ConnectType> {
                    {0x0,ConnectType.Sink},
                    {0x1,ConnectType.Drive}
                }, 0x20, 8, 1);
                // DriveCurrent reuses the SinkCurrentType enum with a different table, in which
                // 0x1 means Normal rather than Large as in SinkCurrent. Its number 0x54 is shared
                // with PE1 to PE3. PE0 takes start 4, and the four pins take starts 4, 5, 6 and 7,
                // one each, so no two of them use the same pair.
                base[OptionItem.DriveCurrent] = new Core.Register<SinkCurrentType>(SinkCurrentType.Constant, new Dictionary<int, SinkCurrentType> {
                    {0x0,SinkCurrentType.Constant},
                    {0x1,SinkCurrentType.Normal}
                }, 0x54, 4, 1);
            }
        }
        #endregion

        #region PE1
        /// <summary>
        /// PE1 uses 0x21 and has the same seven fields and tables as PE0.
        /// </summary>
        internal class Map_NY9T_PE1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PE1_OptionRegister()
            {
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Reset},
                    {0x2,PinIoModeType.Pwm},
                    {0x3,PinIoModeType.Pwm}
                }, 0x21, 0, 2);
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x21, 2, 2);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x21, 4, 1);
                base[OptionItem.SinkCurrent] = new Core.Register<SinkCurrentType>(SinkCurrentType.Constant, new Dictionary<int, SinkCurrentType> {
                    {0x0,SinkCurrentType.Constant},
                    {0x1,SinkCurrentType.Large}
                }, 0x21, 5, 1);
                base[OptionItem.OutputCurrent] = new Core.Register<PercentageType>(PercentageType.C33, new Dictionary<int, PercentageType> {
                    {0x0,PercentageType.C33},
                    {0x1,PercentageType.C50},
                    {0x2,PercentageType.C83},
                    {0x3,PercentageType.C100}
                }, 0x21, 6, 2);
                base[OptionItem.Connect] = new Core.Register<ConnectType>(ConnectType.Drive, new Dictionary<int, ConnectType> {
                    {0x0,ConnectType.Sink},
                    {0x1,ConnectType.Drive}
                }, 0x21, 8, 1);
                // PE1's DriveCurrent takes start 5 under 0x54, next to PE0's start 4. Changing one
                // of these starts without the others could give two pins the same pair under the
                // shared number.
                base[OptionItem.DriveCurrent] = new Core.Register<SinkCurrentType>(SinkCurrentType.Constant, new Dictionary<int, SinkCurrentType> {
                    {0x0,SinkCurrentType.Constant},
                    {0x1,SinkCurrentType.Normal}
                }, 0x54, 5, 1);
            }
        }
        #endregion

        #region PE2
        /// <summary>
        /// PE2 uses 0x22. Its fields match PE0 and PE1 except for the DriveCurrent start.
        /// </summary>
        internal class Map_NY9T_PE2_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PE2_OptionRegister()
            {
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Reset},
                    {0x2,PinIoModeType.Pwm},
                    {0x3,PinIoModeType.Pwm}
                }, 0x22, 0, 2);
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x22, 2, 2);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x22, 4, 1);
                base[OptionItem.SinkCurrent] = new Core.Register<SinkCurrentType>(SinkCurrentType.Constant, new Dictionary<int, SinkCurrentType> {
                    {0x0,SinkCurrentType.Constant},
                    {0x1,SinkCurrentType.Large}
                }, 0x22, 5, 1);
                base[OptionItem.OutputCurrent] = new Core.Register<PercentageType>(PercentageType.C33, new Dictionary<int, PercentageType> {
                    {0x0,PercentageType.C33},
                    {0x1,PercentageType.C50},
                    {0x2,PercentageType.C83},
                    {0x3,PercentageType.C100}
                }, 0x22, 6, 2);
                base[OptionItem.Connect] = new Core.Register<ConnectType>(ConnectType.Drive, new Dictionary<int, ConnectType> {
                    {0x0,ConnectType.Sink},
                    {0x1,ConnectType.Drive}
                }, 0x22, 8, 1);
                // PE2 takes start 6 under 0x54. A raw 0x1 at this pair reads as Normal and 0x0 as
                // Constant.
                base[OptionItem.DriveCurrent] = new Core.Register<SinkCurrentType>(SinkCurrentType.Constant, new Dictionary<int, SinkCurrentType> {
                    {0x0,SinkCurrentType.Constant},
                    {0x1,SinkCurrentType.Normal}
                }, 0x54, 6, 1);
            }
        }
        #endregion

        #region PE3
        /// <summary>
        /// PE3 uses 0x23 and is the last port E pin. It has the same seven fields as the other port
        /// E pins.
        /// </summary>
        internal class Map_NY9T_PE3_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PE3_OptionRegister()
            {
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Reset},
                    {0x2,PinIoModeType.Pwm},
                    {0x3,PinIoModeType.Pwm}
                }, 0x23, 0, 2);
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x23, 2, 2);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x23, 4, 1);
                base[OptionItem.SinkCurrent] = new Core.Register<SinkCurrentType>(SinkCurrentType.Constant, new Dictionary<int, SinkCurrentType> {
                    {0x0,SinkCurrentType.Constant},
                    {0x1,SinkCurrentType.Large}
                }, 0x23, 5, 1);
                base[OptionItem.OutputCurrent] = new Core.Register<PercentageType>(PercentageType.C33, new Dictionary<int, PercentageType> {
                    {0x0,PercentageType.C33},
                    {0x1,PercentageType.C50},
                    {0x2,PercentageType.C83},
                    {0x3,PercentageType.C100}
                }, 0x23, 6, 2);
                base[OptionItem.Connect] = new Core.Register<ConnectType>(ConnectType.Drive, new Dictionary<int, ConnectType> {
                    {0x0,ConnectType.Sink},
                    {0x1,ConnectType.Drive}
                }, 0x23, 8, 1);
                // Start 7 ends the 4 to 7 run of port E DriveCurrent fields under 0x54.
                base[OptionItem.DriveCurrent] = new Core.Register<SinkCurrentType>(SinkCurrentType.Constant, new Dictionary<int, SinkCurrentType> {
                    {0x0,SinkCurrentType.Constant},
                    {0x1,SinkCurrentType.Normal}
                }, 0x54, 7, 1);
            }
        }
        #endregion

        #region PF0
        /// <summary>
        /// PF0 uses 0x24, continuing directly from port E (0x20 + 4). It carries six fields and no
        /// DriveCurrent, so OptionItem.DriveCurrent is not set for any port F pin in this file.
        /// </summary>
        internal class Map_NY9T_PF0_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PF0_OptionRegister()
            {
                // IO mode for port F has the same four codes as port E, including Reset. Reset is
                // therefore available on eight pins in all, PE0 through PF3.
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Reset},
                    {0x2,PinIoModeType.Pwm},
                    {0x3,PinIoModeType.Pwm}
                }, 0x24, 0, 2);
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x24, 2, 2);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x24, 4, 1);
                base[OptionItem.SinkCurrent] = new Core.Register<SinkCurrentType>(SinkCurrentType.Constant, new Dictionary<int, SinkCurrentType> {
                    {0x0,SinkCurrentType.Constant},
                    {0x1,SinkCurrentType.Large}
                }, 0x24, 5, 1);
                base[OptionItem.OutputCurrent] = new Core.Register<PercentageType>(PercentageType.C33, new Dictionary<int, PercentageType> {
                    {0x0,PercentageType.C33},
                    {0x1,PercentageType.C50},
                    {0x2,PercentageType.C83},
                    {0x3,PercentageType.C100}
                }, 0x24, 6, 2);
                // Connect is the last field set for port F pins. Start 8 remains the highest start
                // used.
                base[OptionItem.Connect] = new Core.Register<ConnectType>(ConnectType.Drive, new Dictionary<int, ConnectType> {
                    {0x0,ConnectType.Sink},
                    {0x1,ConnectType.Drive}
                }, 0x24, 8, 1);
            }
        }
        #endregion

        #region PF1
        /// <summary>
        /// PF1 uses 0x25 and has the same six fields as PF0.
        /// </summary>
        internal class Map_NY9T_PF1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PF1_OptionRegister()
            {
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Reset},
                    {0x2,PinIoModeType.Pwm},
                    {0x3,PinIoModeType.Pwm}
                }, 0x25, 0, 2);
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x25, 2, 2);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x25, 4, 1);
                base[OptionItem.SinkCurrent] = new Core.Register<SinkCurrentType>(SinkCurrentType.Constant, new Dictionary<int, SinkCurrentType> {
                    {0x0,SinkCurrentType.Constant},
                    {0x1,SinkCurrentType.Large}
                }, 0x25, 5, 1);
                base[OptionItem.OutputCurrent] = new Core.Register<PercentageType>(PercentageType.C33, new Dictionary<int, PercentageType> {
                    {0x0,PercentageType.C33},
                    {0x1,PercentageType.C50},
                    {0x2,PercentageType.C83},
                    {0x3,PercentageType.C100}
                }, 0x25, 6, 2);
                base[OptionItem.Connect] = new Core.Register<ConnectType>(ConnectType.Drive, new Dictionary<int, ConnectType> {
                    {0x0,ConnectType.Sink},
                    {0x1,ConnectType.Drive}
                }, 0x25, 8, 1);
            }
        }
        #endregion

        #region PF2
        /// <summary>
        /// PF2 uses 0x26 and has the same six fields as PF0.
        /// </summary>
        internal class Map_NY9T_PF2_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PF2_OptionRegister()
            {
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Reset},
                    {0x2,PinIoModeType.Pwm},
                    {0x3,PinIoModeType.Pwm}
                }, 0x26, 0, 2);
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x26, 2, 2);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x26, 4, 1);
                base[OptionItem.SinkCurrent] = new Core.Register<SinkCurrentType>(SinkCurrentType.Constant, new Dictionary<int, SinkCurrentType> {
                    {0x0,SinkCurrentType.Constant},
                    {0x1,SinkCurrentType.Large}
                }, 0x26, 5, 1);
                base[OptionItem.OutputCurrent] = new Core.Register<PercentageType>(PercentageType.C33, new Dictionary<int, PercentageType> {
                    {0x0,PercentageType.C33},
                    {0x1,PercentageType.C50},
                    {0x2,PercentageType.C83},
                    {0x3,PercentageType.C100}
                }, 0x26, 6, 2);
                base[OptionItem.Connect] = new Core.Register<ConnectType>(ConnectType.Drive, new Dictionary<int, ConnectType> {
                    {0x0,ConnectType.Sink},
                    {0x1,ConnectType.Drive}
                }, 0x26, 8, 1);
            }
        }
        #endregion

        #region PF3
        /// <summary>
        /// PF3 uses 0x27 and ends the port E and F run. The numbers 0x20 through 0x27 give eight
        /// numbers for eight pins.
        /// </summary>
        internal class Map_NY9T_PF3_OptionRegister : BaseOptionRegister
        {
            internal Map_NY9T_PF3_OptionRegister()
            {
                base[OptionItem.PinIOMode] = new Core.Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
                    {0x0,PinIoModeType.InOut},
                    {0x1,PinIoModeType.Reset},
                    {0x2,PinIoModeType.Pwm},
                    {0x3,PinIoModeType.Pwm}
                }, 0x27, 0, 2);
                base[OptionItem.PinInputType] = new Core.Register<PinInputType>(PinInputType.StrongPullLow, new Dictionary<int, PinInputType> {
                    {0x0,PinInputType.WeakPullLow},
                    {0x1,PinInputType.StrongPullLow},
                    {0x2,PinInputType.Floating},
                    {0x3,PinInputType.Floating}
                }, 0x27, 2, 2);
                base[OptionItem.PinOutputType] = new Core.Register<PinOutputType>(PinOutputType.CMOS, new Dictionary<int, PinOutputType> {
                    {0x0,PinOutputType.OpenDrain},
                    {0x1,PinOutputType.CMOS}
                }, 0x27, 4, 1);
                base[OptionItem.SinkCurrent] = new Core.Register<SinkCurrentType>(SinkCurrentType.Constant, new Dictionary<int, SinkCurrentType> {
                    {0x0,SinkCurrentType.Constant},
                    {0x1,SinkCurrentType.Large}
                }, 0x27, 5, 1);
                base[OptionItem.OutputCurrent] = new Core.Register<PercentageType>(PercentageType.C33, new Dictionary<int, PercentageType> {
                    {0x0,PercentageType.C33},
                    {0x1,PercentageType.C50},
                    {0x2,PercentageType.C83},
                    {0x3,PercentageType.C100}
                }, 0x27, 6, 2);
                // With no DriveCurrent line after this one, PF3's constructor finishes with six
                // OptionItem entries set.
                base[OptionItem.Connect] = new Core.Register<ConnectType>(ConnectType.Drive, new Dictionary<int, ConnectType> {
                    {0x0,ConnectType.Sink},
                    {0x1,ConnectType.Drive}
                }, 0x27, 8, 1);
            }
        }
        #endregion
    }
}
