/*
 * Builds a fixed lookup from each IxbeZo pin to its own option register, filled once in the
 * constructor. Each register is a BaseOptionRegister keyed by OptionItem. Each entry is a
 * Register<T> that ties a code-to-value map and a default value to an address, start bit and bit
 * count. Several items can decode the same bits. PB1 uses a subclass that first builds the common
 * entries through its base constructor and then swaps in a mode entry that spans two separate bit
 * fields.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Maps each IxbeZo I/O pin to the option register that holds its settings; every pin gets its
    /// own register object, so changing one pin's settings leaves the others untouched.
    /// </summary>
    internal class Map_IxbeZo_PinsOptionRegister : Dictionary<Quaneno.Bin.Core.Options.PinType, Quaneno.Bin.Core.BaseOptionRegister>
    {
        /// <summary>
        /// Fills all 32 pins. PA0 to PF3 take addresses counting up by one from 48, so an address
        /// is 48 + 4 × port + pin: PC2 gives 48 + 8 + 2 = 58. PG0 to PH3 restart at 80 with the
        /// same pattern.
        /// </summary>
        internal Map_IxbeZo_PinsOptionRegister()
        {
            this[PinType.PA0] = new Map_IxbeZo_Port_OptionRegister(48);
            this[PinType.PA1] = new Map_IxbeZo_Port_OptionRegister(49);
            this[PinType.PA2] = new Map_IxbeZo_Port_OptionRegister(50);
            this[PinType.PA3] = new Map_IxbeZo_Port_OptionRegister(51);
            this[PinType.PB0] = new Map_IxbeZo_Port_OptionRegister(52);
            // PB1 is given no address here because its subclass passes 53 to the base constructor
            // itself. This keeps it in sequence between PB0 at 52 and PB2 at 54.
            this[PinType.PB1] = new Map_IxbeZo_PB1_Port_OptionRegister();
            this[PinType.PB2] = new Map_IxbeZo_Port_OptionRegister(54);
            this[PinType.PB3] = new Map_IxbeZo_Port_OptionRegister(55);
            this[PinType.PC0] = new Map_IxbeZo_Port_OptionRegister(56);
            this[PinType.PC1] = new Map_IxbeZo_Port_OptionRegister(57);
            this[PinType.PC2] = new Map_IxbeZo_Port_OptionRegister(58);
            this[PinType.PC3] = new Map_IxbeZo_Port_OptionRegister(59);
            this[PinType.PD0] = new Map_IxbeZo_Port_OptionRegister(60);
            this[PinType.PD1] = new Map_IxbeZo_Port_OptionRegister(61);
            this[PinType.PD2] = new Map_IxbeZo_Port_OptionRegister(62);
            this[PinType.PD3] = new Map_IxbeZo_Port_OptionRegister(63);
            this[PinType.PE0] = new Map_IxbeZo_Port_OptionRegister(64);
            this[PinType.PE1] = new Map_IxbeZo_Port_OptionRegister(65);
            this[PinType.PE2] = new Map_IxbeZo_Port_OptionRegister(66);
            this[PinType.PE3] = new Map_IxbeZo_Port_OptionRegister(67);
            this[PinType.PF0] = new Map_IxbeZo_Port_OptionRegister(68);
            this[PinType.PF1] = new Map_IxbeZo_Port_OptionRegister(69);
            this[PinType.PF2] = new Map_IxbeZo_Port_OptionRegister(70);
            this[PinType.PF3] = new Map_IxbeZo_Port_OptionRegister(71);
            // Addresses 72 to 79 belong to no pin in this map; the numbering resumes at 80.
            this[PinType.PG0] = new Map_IxbeZo_Port_OptionRegister(80);
            this[PinType.PG1] = new Map_IxbeZo_Port_OptionRegister(81);
            this[PinType.PG2] = new Map_IxbeZo_Port_OptionRegister(82);
            this[PinType.PG3] = new Map_IxbeZo_Port_OptionRegister(83);
            this[PinType.PH0] = new Map_IxbeZo_Port_OptionRegister(84);
            this[PinType.PH1] = new Map_IxbeZo_Port_OptionRegister(85);
            this[PinType.PH2] = new Map_IxbeZo_Port_OptionRegister(86);
            this[PinType.PH3] = new Map_IxbeZo_Port_OptionRegister(87);
        }

        /// <summary>
        /// Option layout shared by every IxbeZo pin at one address: bits 0-1 mode, bit 2 input
        /// type, bit 3 large sink, bit 6 register pull-high, bit 7 resistor strength.
        /// </summary>
        internal class Map_IxbeZo_Port_OptionRegister: Quaneno.Bin.Core.BaseOptionRegister
        {
            /// <summary>
            /// Every entry of one pin uses the same pinAddress, so all of that pin's items are bit
            /// fields within a single address. The last three arguments are address, start bit and
            /// bit count, matching the layout in the summary above.
            /// </summary>
            internal Map_IxbeZo_Port_OptionRegister(int pinAddress)
            {
                // A two-bit field gives codes 0 to 3, and all four are listed. Codes 2 and 3 both
                // decode to InOut, so this item alone cannot tell them apart.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut }
                }, pinAddress, 0, 2);

                // Reads the same bits 0-1 as PinIOMode, so the two items are views of one field
                // and are not independent. Code 2 reads as InOut with PWM Enabled, while code 3
                // reads as InOut with PWM Disabled.
                this[OptionItem.PWM] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Disabled },
                    { 2, SwitchType.Enabled },
                    { 3, SwitchType.Disabled }
                }, pinAddress, 0, 2);

                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh }
                }, pinAddress, 2, 1);

                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled }
                }, pinAddress, 3, 1);

                // Bit 6 sits apart from the lower fields; no item in this class reads bits 4 and
                // 5.
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled }
                }, pinAddress, 6, 1);

                this[OptionItem.PullHighResistor] = new Register<PullHighResistorType>(PullHighResistorType.Weak, new Dictionary<int, PullHighResistorType>()
                {
                    { 0, PullHighResistorType.Weak },
                    { 1, PullHighResistorType.Strong }
                }, pinAddress, 7, 1);
            }
        }

        /// <summary>
        /// The base constructor runs first with address 53 and creates all six common entries,
        /// including a plain PinIOMode. This constructor body then replaces that one key, while PWM
        /// stays a two-bit Register over bits 0-1.
        /// </summary>
        internal class Map_IxbeZo_PB1_Port_OptionRegister : Map_IxbeZo_PinsOptionRegister.Map_IxbeZo_Port_OptionRegister
        {
            internal Map_IxbeZo_PB1_Port_OptionRegister()
                : base(53)
            {
                // The mode is assembled from two pieces of address 53, bits 0-1 and bit 8, giving
                // a three-bit code 0 to 7 with eight map entries. Codes 0 to 3 decode exactly as
                // in the base map, and codes 4 to 7 all decode to Slow.
                this[OptionItem.PinIOMode] = new MultiRegister<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                    { 4, PinIoModeType.Slow },
                    { 5, PinIoModeType.Slow },
                    { 6, PinIoModeType.Slow },
                    { 7, PinIoModeType.Slow }
                }, new IntRegister(53, 0, 2), new IntRegister(53, 8, 1));
            }
        }
    }
}
