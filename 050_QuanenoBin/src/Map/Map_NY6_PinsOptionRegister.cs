/*
 * Builds a fixed table of per-pin option descriptions. The outer dictionary maps each of 24 pins,
 * PA0 through PF3, to a nested register object, and each nested object fills itself with five
 * Register entries keyed by OptionItem. Every entry gets a default enum value, one of three
 * int-to-enum tables, and three numbers. The pin classes differ only in the first number, which
 * rises by one per pin from 48 to 71 in the order the outer constructor lists them. The defaults,
 * the tables and the second and third numbers are the same for every pin. Nothing is kept in
 * static state, so constructing the outer object is the only call needed.
 */
namespace Quaneno.Bin.Map
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using System.Collections.Generic;


    /// <summary>
    /// Because the object is itself a Dictionary, callers look pins up by PinType directly. After
    /// construction it holds exactly the 24 keys set below. For any other PinType, the Dictionary
    /// indexer throws KeyNotFoundException and TryGetValue returns false.
    /// </summary>
    internal class Map_NY6_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        /// <summary>
        /// Translates the int codes 0 to 3 into pin modes. The getter builds a new dictionary on
        /// every read, so each Register constructed below receives its own instance rather than one
        /// shared object. InOut, the default every pin uses, is code 3 here.
        /// </summary>
        private static Dictionary<int, PinIoModeType> Map_NY6_Pins_IOMode
        {
            get
            {
                // This table has four codes while the other two have two. That matches the last
                // argument passed for PinIOMode, which is 2, where every other entry passes 1.
                return new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.Comparator },
                    { 3, PinIoModeType.InOut }
                };
            }
        }

        /// <summary>
        /// Holds two codes: 0 is Floating, which every pin takes as its default, and 1 is PullHigh.
        /// Like the mode table, it returns a new dictionary on each read.
        /// </summary>
        private static Dictionary<int, PinInputType> Map_NY6_Pins_InputType
        {
            get
            {
                return new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh }
                };
            }
        }

        /// <summary>
        /// LargeSink, ConstantSink and RegisterPullHigh all use this table, so it is read 3 × 24 =
        /// 72 times when the outer object is built. Each of those options defaults to Disabled,
        /// which is code 0.
        /// </summary>
        private static Dictionary<int, SwitchType> Map_NY6_Pins_Switch
        {
            get
            {
                return new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled }
                };
            }
        }

        /// <summary>
        /// Assigns through the Dictionary indexer, which adds a missing key and replaces an
        /// existing one. Listing a pin twice would therefore keep only the later register instead
        /// of throwing as Add would. Each nested constructor runs here, so all 24 × 5 = 120
        /// Register entries are created up front.
        /// </summary>
        internal Map_NY6_PinsOptionRegister()
        {
            // PA0 comes first and its register uses 48. Each following line is one pin later and
            // one higher, so the pin at position n in this list, counting from 0, uses 48 + n.
            this[PinType.PA0] = new Map_NY6_PA0_OptionRegister();
            this[PinType.PA1] = new Map_NY6_PA1_OptionRegister();
            this[PinType.PA2] = new Map_NY6_PA2_OptionRegister();
            this[PinType.PA3] = new Map_NY6_PA3_OptionRegister();
            this[PinType.PB0] = new Map_NY6_PB0_OptionRegister();
            this[PinType.PB1] = new Map_NY6_PB1_OptionRegister();
            this[PinType.PB2] = new Map_NY6_PB2_OptionRegister();
            this[PinType.PB3] = new Map_NY6_PB3_OptionRegister();
            this[PinType.PC0] = new Map_NY6_PC0_OptionRegister();
            this[PinType.PC1] = new Map_NY6_PC1_OptionRegister();
            this[PinType.PC2] = new Map_NY6_PC2_OptionRegister();
            this[PinType.PC3] = new Map_NY6_PC3_OptionRegister();
            this[PinType.PD0] = new Map_NY6_PD0_OptionRegister();
            this[PinType.PD1] = new Map_NY6_PD1_OptionRegister();
            this[PinType.PD2] = new Map_NY6_PD2_OptionRegister();
            this[PinType.PD3] = new Map_NY6_PD3_OptionRegister();
            // PE0 is at position 16, so its register uses 48 + 16 = 64.
            this[PinType.PE0] = new Map_NY6_PE0_OptionRegister();
            this[PinType.PE1] = new Map_NY6_PE1_OptionRegister();
            this[PinType.PE2] = new Map_NY6_PE2_OptionRegister();
            this[PinType.PE3] = new Map_NY6_PE3_OptionRegister();
            this[PinType.PF0] = new Map_NY6_PF0_OptionRegister();
            this[PinType.PF1] = new Map_NY6_PF1_OptionRegister();
            this[PinType.PF2] = new Map_NY6_PF2_OptionRegister();
            // This is the last entry, at position 23, which gives 48 + 23 = 71 for PF3.
            this[PinType.PF3] = new Map_NY6_PF3_OptionRegister();

        }
        /// <summary>
        /// Every nested class follows this pattern: five entries with identical defaults, tables
        /// and second and third arguments, and only the first number differs. PA0 is at position 0,
        /// so it uses 48.
        /// </summary>
        internal class Map_NY6_PA0_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PA0_OptionRegister()
            {
                // The default InOut is code 3 in the mode table. The 0 and 2 that follow are the
                // same for this option on every pin.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 48, 0, 2);
                // The default Floating is code 0, and the arguments after the pin number are 2 and
                // 1.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 48, 2, 1);
                // This option and the next two all default to Disabled, code 0, and share the
                // switch table. They differ only in the second number, which is 3, 4 and 6.
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 48, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 48, 4, 1);
                // Across the five entries, the second numbers run 0, 2, 3, 4, 6, and no pin uses
                // 5.
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 48, 6, 1);
            }
        }
        /// <summary>
        /// PA1 is at position 1 in the outer list, so all five of its entries use 48 + 1 = 49.
        /// </summary>
        internal class Map_NY6_PA1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PA1_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 49, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 49, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 49, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 49, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 49, 6, 1);
            }
        }
        /// <summary>
        /// These are the same five entries as PA0, with 50 in place of 48, because PA2 is at
        /// position 2.
        /// </summary>
        internal class Map_NY6_PA2_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PA2_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 50, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 50, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 50, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 50, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 50, 6, 1);
            }
        }
        /// <summary>
        /// PA3 is at position 3, the last of the A pins, and uses 51 throughout.
        /// </summary>
        internal class Map_NY6_PA3_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PA3_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 51, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 51, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 51, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 51, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 51, 6, 1);
            }
        }
        /// <summary>
        /// The B pins follow the four A pins without a gap, so PB0 is at position 4 and uses 52.
        /// </summary>
        internal class Map_NY6_PB0_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PB0_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 52, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 52, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 52, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 52, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 52, 6, 1);
            }
        }
        /// <summary>
        /// PB1 is at position 5, which gives 53 in every entry.
        /// </summary>
        internal class Map_NY6_PB1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PB1_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 53, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 53, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 53, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 53, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 53, 6, 1);
            }
        }
        /// <summary>
        /// PB2 is at position 6, so each of its five entries uses 54.
        /// </summary>
        internal class Map_NY6_PB2_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PB2_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 54, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 54, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 54, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 54, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 54, 6, 1);
            }
        }
        /// <summary>
        /// PB3 is at position 7, the last B pin, and uses 55.
        /// </summary>
        internal class Map_NY6_PB3_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PB3_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 55, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 55, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 55, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 55, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 55, 6, 1);
            }
        }
        /// <summary>
        /// PC0 is at position 8 = 2 × 4 + 0, which gives 56. Each letter group starts four above
        /// the one before it.
        /// </summary>
        internal class Map_NY6_PC0_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PC0_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 56, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 56, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 56, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 56, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 56, 6, 1);
            }
        }
        /// <summary>
        /// PC1 is at position 9, so it uses 57.
        /// </summary>
        internal class Map_NY6_PC1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PC1_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 57, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 57, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 57, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 57, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 57, 6, 1);
            }
        }
        /// <summary>
        /// PC2 is at position 10, which gives 58 in all five entries.
        /// </summary>
        internal class Map_NY6_PC2_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PC2_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 58, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 58, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 58, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 58, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 58, 6, 1);
            }
        }
        /// <summary>
        /// PC3 is at position 11 and closes the C group with 59.
        /// </summary>
        internal class Map_NY6_PC3_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PC3_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 59, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 59, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 59, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 59, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 59, 6, 1);
            }
        }
        /// <summary>
        /// In general, a pin's number is 48 + 4 × group + digit, where group runs from 0 for A to 5
        /// for F. For PD0 that is 48 + 4 × 3 + 0 = 60.
        /// </summary>
        internal class Map_NY6_PD0_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PD0_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 60, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 60, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 60, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 60, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 60, 6, 1);
            }
        }
        /// <summary>
        /// By the same formula, PD1 uses 48 + 12 + 1 = 61.
        /// </summary>
        internal class Map_NY6_PD1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PD1_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 61, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 61, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 61, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 61, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 61, 6, 1);
            }
        }
        /// <summary>
        /// PD2 uses 48 + 12 + 2 = 62.
        /// </summary>
        internal class Map_NY6_PD2_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PD2_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 62, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 62, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 62, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 62, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 62, 6, 1);
            }
        }
        /// <summary>
        /// PD3 uses 48 + 12 + 3 = 63, the last number of the D group.
        /// </summary>
        internal class Map_NY6_PD3_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PD3_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 63, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 63, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 63, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 63, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 63, 6, 1);
            }
        }
        /// <summary>
        /// The E group starts at 48 + 4 × 4 = 64, so PE0 uses 64.
        /// </summary>
        internal class Map_NY6_PE0_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PE0_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 64, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 64, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 64, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 64, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 64, 6, 1);
            }
        }
        /// <summary>
        /// PE1 uses 64 + 1 = 65.
        /// </summary>
        internal class Map_NY6_PE1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PE1_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 65, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 65, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 65, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 65, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 65, 6, 1);
            }
        }
        /// <summary>
        /// PE2 uses 64 + 2 = 66 in each of its entries.
        /// </summary>
        internal class Map_NY6_PE2_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PE2_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 66, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 66, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 66, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 66, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 66, 6, 1);
            }
        }
        /// <summary>
        /// PE3 uses 64 + 3 = 67 and closes the E group.
        /// </summary>
        internal class Map_NY6_PE3_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PE3_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 67, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 67, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 67, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 67, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 67, 6, 1);
            }
        }
        /// <summary>
        /// The F group starts at 48 + 4 × 5 = 68, which PF0 uses.
        /// </summary>
        internal class Map_NY6_PF0_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PF0_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 68, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 68, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 68, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 68, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 68, 6, 1);
            }
        }
        /// <summary>
        /// PF1 uses 68 + 1 = 69.
        /// </summary>
        internal class Map_NY6_PF1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PF1_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 69, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 69, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 69, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 69, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 69, 6, 1);
            }
        }
        /// <summary>
        /// PF2 uses 68 + 2 = 70.
        /// </summary>
        internal class Map_NY6_PF2_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PF2_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 70, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 70, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 70, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 70, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 70, 6, 1);
            }
        }
        /// <summary>
        /// This is the last class. Its 71 is the largest first number in the file and matches the
        /// final entry of the outer constructor.
        /// </summary>
        internal class Map_NY6_PF3_OptionRegister : BaseOptionRegister
        {
            internal Map_NY6_PF3_OptionRegister()
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, Map_NY6_Pins_IOMode, 71, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, Map_NY6_Pins_InputType, 71, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 71, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 71, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, Map_NY6_Pins_Switch, 71, 6, 1);
            }
        }

    }
}
