/*
 * Builds a fixed per-pin table of option fields: a dictionary keyed by PinType whose constructor
 * adds one nested BaseOptionRegister subclass for each of the 24 pins PA0 to PF3. Each nested
 * class fills itself, through its OptionItem indexer, with the same five Register entries: I/O
 * mode, input type, large sink, constant sink and register pull-high. The entries differ only in
 * the address argument, which runs from 0x20 for PA0 to 0x37 for PF3. Each Register takes a
 * default enum value, a table from raw integer to enum value, the address, and two small numbers
 * sized to that table.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Lookups go through the standard Dictionary members. Reading the indexer with a PinType the
    /// constructor did not add throws KeyNotFoundException, while TryGetValue returns false, so
    /// code that may see pins outside PA0–PF3 should test first. Because this is a plain
    /// Dictionary, callers can still Add, Remove or replace entries after construction.
    /// </summary>
    internal class Map_VALRATRA_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        /// <summary>
        /// Fills all 24 entries in port order A to F, pins 0 to 3. Setting through the indexer adds
        /// a new key or replaces an existing one, so a repeated PinType line would silently
        /// overwrite the earlier register instead of throwing as Add would. Each nested class's
        /// address is 0x20 plus four times the port index plus the pin number. For PC2, port index
        /// 2 and pin 2 give 0x20 + 8 + 2 = 0x2A.
        /// </summary>
        internal Map_VALRATRA_PinsOptionRegister()
        {
            // Port A takes addresses 0x20 to 0x23, one per pin.
            this[PinType.PA0] = new Map_VALRATRA_PA0_OptionRegister();
            this[PinType.PA1] = new Map_VALRATRA_PA1_OptionRegister();
            this[PinType.PA2] = new Map_VALRATRA_PA2_OptionRegister();
            this[PinType.PA3] = new Map_VALRATRA_PA3_OptionRegister();
            // Port B starts four above port A, at 0x24, since each port has four pins.
            this[PinType.PB0] = new Map_VALRATRA_PB0_OptionRegister();
            this[PinType.PB1] = new Map_VALRATRA_PB1_OptionRegister();
            this[PinType.PB2] = new Map_VALRATRA_PB2_OptionRegister();
            this[PinType.PB3] = new Map_VALRATRA_PB3_OptionRegister();
            // Port C covers 0x28 to 0x2B.
            this[PinType.PC0] = new Map_VALRATRA_PC0_OptionRegister();
            this[PinType.PC1] = new Map_VALRATRA_PC1_OptionRegister();
            this[PinType.PC2] = new Map_VALRATRA_PC2_OptionRegister();
            this[PinType.PC3] = new Map_VALRATRA_PC3_OptionRegister();
            // Port D covers 0x2C to 0x2F.
            this[PinType.PD0] = new Map_VALRATRA_PD0_OptionRegister();
            this[PinType.PD1] = new Map_VALRATRA_PD1_OptionRegister();
            this[PinType.PD2] = new Map_VALRATRA_PD2_OptionRegister();
            this[PinType.PD3] = new Map_VALRATRA_PD3_OptionRegister();
            // Port E covers 0x30 to 0x33.
            this[PinType.PE0] = new Map_VALRATRA_PE0_OptionRegister();
            this[PinType.PE1] = new Map_VALRATRA_PE1_OptionRegister();
            this[PinType.PE2] = new Map_VALRATRA_PE2_OptionRegister();
            this[PinType.PE3] = new Map_VALRATRA_PE3_OptionRegister();
            // Port F covers 0x34 to 0x37. PF3 is the 24th entry, so 0x20 + 23 = 0x37 is the
            // highest address in the map.
            this[PinType.PF0] = new Map_VALRATRA_PF0_OptionRegister();
            this[PinType.PF1] = new Map_VALRATRA_PF1_OptionRegister();
            this[PinType.PF2] = new Map_VALRATRA_PF2_OptionRegister();
            this[PinType.PF3] = new Map_VALRATRA_PF3_OptionRegister();
        }

        /// <summary>
        /// Option set for PA0 at the first address, 0x20. The other 23 nested classes repeat this
        /// field layout with only the address argument changed. Any change to a field's table,
        /// default or position therefore has to be made in all 24 classes, or the pins will
        /// disagree.
        /// </summary>
        internal class Map_VALRATRA_PA0_OptionRegister : BaseOptionRegister
        {
            // Address 0x20
            internal Map_VALRATRA_PA0_OptionRegister() 
            {
                // The mode field's last argument, 2, matches its four-key table: keys 0 to 3 are
                // the four values a two-wide field can hold. Raw 0 decodes to IrTx and 1 to Reset,
                // while both 2 and 3 decode to InOut, so the table is not one-to-one going from
                // InOut back to a raw number. InOut, the first argument, is the default.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x20, 0, 2);
                // Input type is a one-wide field with keys 0 and 1, for Floating and PullHigh. Its
                // default, Floating, is the key-0 value. The table is a collection initializer,
                // which calls Add, so a repeated key here would throw ArgumentException when the
                // class is built.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x20, 2, 1);
                // Read as start bit and width, the five fields at this address take bits 0–1, 2,
                // 3, 4 and 6. None of them overlap, and bits 5 and 7 are unassigned, so a new
                // field added to this layout must fit into those free positions.
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x20, 3, 1);
                // Constant sink uses the same Disabled/Enabled table as large sink, one position
                // higher (4 against 3). It also defaults to Disabled, the key-0 value.
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x20, 4, 1);
                // Register pull-high sits at position 6, skipping 5. It is a separate option from
                // the PullHigh value of PinInputType at position 2, so the two can be set
                // independently in this layout.
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x20, 6, 1);
            }
        }

        /// <summary>
        /// PA1 uses 0x21, which is 0x20 + 0×4 + 1; its layout is the same as PA0.
        /// </summary>
        internal class Map_VALRATRA_PA1_OptionRegister : BaseOptionRegister
        {
            // Address 0x21
            internal Map_VALRATRA_PA1_OptionRegister() 
            {
                // All five Register calls in this class pass 0x21. If one were left at another
                // pin's address, that option would be tied to the wrong pin, so the addresses must
                // change together.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x21, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x21, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x21, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x21, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x21, 6, 1);
            }
        }

        /// <summary>
        /// PA2 uses 0x22: port A index 0, pin 2.
        /// </summary>
        internal class Map_VALRATRA_PA2_OptionRegister : BaseOptionRegister
        {
            // Address 0x22
            internal Map_VALRATRA_PA2_OptionRegister() 
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x22, 0, 2);
                // Floating is again the default, and PullHigh corresponds to key 1 of this
                // one-wide table.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x22, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x22, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x22, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x22, 6, 1);
            }
        }

        /// <summary>
        /// PA3, at address 0x23, is the last port A pin; the next address, 0x24, starts port B.
        /// </summary>
        internal class Map_VALRATRA_PA3_OptionRegister : BaseOptionRegister
        {
            // Address 0x23
            internal Map_VALRATRA_PA3_OptionRegister() 
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x23, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x23, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x23, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x23, 4, 1);
                // Every table here is created with its own new Dictionary. No Register shares a
                // mutable table object with another pin, even though the contents are the same.
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x23, 6, 1);
            }
        }

        /// <summary>
        /// PB0 uses 0x20 + 4×1 + 0 = 0x24, the first port B address.
        /// </summary>
        internal class Map_VALRATRA_PB0_OptionRegister : BaseOptionRegister
        {
            // Address 0x24
            internal Map_VALRATRA_PB0_OptionRegister() 
            {
                // Same four-key mode table as port A: raw 2 and 3 both yield InOut.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x24, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x24, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x24, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x24, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x24, 6, 1);
            }
        }

        /// <summary>
        /// PB1 uses 0x20 + 4 + 1 = 0x25.
        /// </summary>
        internal class Map_VALRATRA_PB1_OptionRegister : BaseOptionRegister
        {
            // Address 0x25
            internal Map_VALRATRA_PB1_OptionRegister() 
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x25, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x25, 2, 1);
                // Large sink is at position 3, width 1, with keys 0 Disabled and 1 Enabled,
                // default Disabled.
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x25, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x25, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x25, 6, 1);
            }
        }

        /// <summary>
        /// PB2 uses 0x20 + 4 + 2 = 0x26.
        /// </summary>
        internal class Map_VALRATRA_PB2_OptionRegister : BaseOptionRegister
        {
            // Address 0x26
            internal Map_VALRATRA_PB2_OptionRegister() 
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x26, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x26, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x26, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x26, 4, 1);
                // Pull-high stays at position 6 here as on every pin, which leaves position 5
                // unused at 0x26.
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x26, 6, 1);
            }
        }

        /// <summary>
        /// PB3 uses 0x27, the last port B address.
        /// </summary>
        internal class Map_VALRATRA_PB3_OptionRegister : BaseOptionRegister
        {
            // Address 0x27
            internal Map_VALRATRA_PB3_OptionRegister() 
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x27, 0, 2);
                // The generic argument PinInputType fixes the type of both the default and the
                // table values, so a SwitchType value could not be placed in this table.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x27, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x27, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x27, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x27, 6, 1);
            }
        }

        /// <summary>
        /// PC0 uses 0x20 + 4×2 + 0 = 0x28, the start of port C.
        /// </summary>
        internal class Map_VALRATRA_PC0_OptionRegister : BaseOptionRegister
        {
            // Address 0x28
            internal Map_VALRATRA_PC0_OptionRegister() 
            {
                // The default InOut is reached by two raw keys, 2 and 3. IrTx is reached only by 0
                // and Reset only by 1.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x28, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x28, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x28, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x28, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x28, 6, 1);
            }
        }

        /// <summary>
        /// PC1 uses 0x20 + 8 + 1 = 0x29.
        /// </summary>
        internal class Map_VALRATRA_PC1_OptionRegister : BaseOptionRegister
        {
            // Address 0x29
            internal Map_VALRATRA_PC1_OptionRegister() 
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x29, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x29, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x29, 3, 1);
                // Constant sink is at position 4, directly above large sink at 3; both are one
                // wide.
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x29, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x29, 6, 1);
            }
        }

        /// <summary>
        /// PC2 uses 0x2A, the worked example in the outer constructor: 0x20 + 8 + 2.
        /// </summary>
        internal class Map_VALRATRA_PC2_OptionRegister : BaseOptionRegister
        {
            // Address 0x2A
            internal Map_VALRATRA_PC2_OptionRegister() 
            {
                // The mode field is at position 0, width 2, with four raw keys; the input-type
                // field starts at 2, just past it.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x2A, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x2A, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x2A, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x2A, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x2A, 6, 1);
            }
        }

        /// <summary>
        /// PC3 uses 0x20 + 8 + 3 = 0x2B, the last port C address.
        /// </summary>
        internal class Map_VALRATRA_PC3_OptionRegister : BaseOptionRegister
        {
            // Address 0x2B
            internal Map_VALRATRA_PC3_OptionRegister() 
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x2B, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x2B, 2, 1);
                // Large sink keeps the shared Disabled default, the value at key 0.
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x2B, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x2B, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x2B, 6, 1);
            }
        }
 
        /// <summary>
        /// PD0 uses 0x20 + 4×3 + 0 = 0x2C, the start of port D.
        /// </summary>
        internal class Map_VALRATRA_PD0_OptionRegister : BaseOptionRegister
        {
            // Address 0x2C
            internal Map_VALRATRA_PD0_OptionRegister() 
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x2C, 0, 2);
                // A one-wide field has two keys: 0 gives Floating and 1 gives PullHigh.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x2C, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x2C, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x2C, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x2C, 6, 1);
            }
        }

        /// <summary>
        /// PD1 uses 0x20 + 12 + 1 = 0x2D.
        /// </summary>
        internal class Map_VALRATRA_PD1_OptionRegister : BaseOptionRegister
        {
            // Address 0x2D
            internal Map_VALRATRA_PD1_OptionRegister() 
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x2D, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x2D, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x2D, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x2D, 4, 1);
                // Pull-high is at position 6 with default Disabled, as on port A.
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x2D, 6, 1);
            }
        }

        /// <summary>
        /// PD2 uses 0x20 + 12 + 2 = 0x2E.
        /// </summary>
        internal class Map_VALRATRA_PD2_OptionRegister : BaseOptionRegister
        {
            // Address 0x2E
            internal Map_VALRATRA_PD2_OptionRegister() 
            {
                // Raw 2 and 3 both map to InOut here too, so the mode table holds four keys but
                // only three distinct values.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x2E, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x2E, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x2E, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x2E, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x2E, 6, 1);
            }
        }

        /// <summary>
        /// PD3 uses 0x20 + 12 + 3 = 0x2F, the last port D address before port E begins at 0x30.
        /// </summary>
        internal class Map_VALRATRA_PD3_OptionRegister : BaseOptionRegister
        {
            // Address 0x2F
            internal Map_VALRATRA_PD3_OptionRegister() 
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x2F, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x2F, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x2F, 3, 1);
                // Constant sink sits at position 4, between large sink at 3 and the unused
                // position 5.
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x2F, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x2F, 6, 1);
            }
        }

        /// <summary>
        /// PE0 uses 0x20 + 4×4 + 0 = 0x30, the start of port E.
        /// </summary>
        internal class Map_VALRATRA_PE0_OptionRegister : BaseOptionRegister
        {
            // Address 0x30
            internal Map_VALRATRA_PE0_OptionRegister() 
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x30, 0, 2);
                // Input type occupies position 2, directly after the two-wide mode field at 0–1.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x30, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x30, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x30, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x30, 6, 1);
            }
        }

        /// <summary>
        /// PE1 uses 0x20 + 16 + 1 = 0x31.
        /// </summary>
        internal class Map_VALRATRA_PE1_OptionRegister : BaseOptionRegister
        {
            // Address 0x31
            internal Map_VALRATRA_PE1_OptionRegister() 
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x31, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x31, 2, 1);
                // Large sink is at position 3 with keys 0 and 1, default Disabled.
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x31, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x31, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x31, 6, 1);
            }
        }

        /// <summary>
        /// PE2 uses 0x20 + 16 + 2 = 0x32.
        /// </summary>
        internal class Map_VALRATRA_PE2_OptionRegister : BaseOptionRegister
        {
            // Address 0x32
            internal Map_VALRATRA_PE2_OptionRegister() 
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x32, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x32, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x32, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x32, 4, 1);
                // Pull-high is at position 6, one wide, and its table is a fresh Dictionary like
                // every other call's.
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x32, 6, 1);
            }
        }

        /// <summary>
        /// PE3 uses 0x20 + 16 + 3 = 0x33, the last port E address.
        /// </summary>
        internal class Map_VALRATRA_PE3_OptionRegister : BaseOptionRegister
        {
            // Address 0x33
            internal Map_VALRATRA_PE3_OptionRegister() 
            {
                // Mode keys 0 to 3 cover every value a two-wide field can hold, so each raw value
                // has an entry.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x33, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x33, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x33, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x33, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x33, 6, 1);
            }
        }

        /// <summary>
        /// PF0 uses 0x20 + 4×5 + 0 = 0x34, the start of port F, the last port.
        /// </summary>
        internal class Map_VALRATRA_PF0_OptionRegister : BaseOptionRegister
        {
            // Address 0x34
            internal Map_VALRATRA_PF0_OptionRegister() 
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x34, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x34, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x34, 3, 1);
                // Constant sink is at position 4 with default Disabled, matching the other pins.
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x34, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x34, 6, 1);
            }
        }

        /// <summary>
        /// PF1 uses 0x20 + 20 + 1 = 0x35.
        /// </summary>
        internal class Map_VALRATRA_PF1_OptionRegister : BaseOptionRegister
        {
            // Address 0x35
            internal Map_VALRATRA_PF1_OptionRegister() 
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x35, 0, 2);
                // Floating is the input-type default on this pin, as on the other 23.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x35, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x35, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x35, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x35, 6, 1);
            }
        }

        /// <summary>
        /// PF2 uses 0x20 + 20 + 2 = 0x36.
        /// </summary>
        internal class Map_VALRATRA_PF2_OptionRegister : BaseOptionRegister
        {
            // Address 0x36
            internal Map_VALRATRA_PF2_OptionRegister() 
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x36, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x36, 2, 1);
                // Large sink is at position 3, one wide.
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x36, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x36, 4, 1);
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x36, 6, 1);
            }
        }

        /// <summary>
        /// PF3 uses 0x20 + 20 + 3 = 0x37, the highest address in the map and its 24th entry.
        /// </summary>
        internal class Map_VALRATRA_PF3_OptionRegister : BaseOptionRegister
        {
            // Address 0x37
            internal Map_VALRATRA_PF3_OptionRegister() 
            {
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>()
                {
                    { 0, PinIoModeType.IrTx },
                    { 1, PinIoModeType.Reset },
                    { 2, PinIoModeType.InOut },
                    { 3, PinIoModeType.InOut },
                }, 0x37, 0, 2);
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>()
                {
                    { 0, PinInputType.Floating },
                    { 1, PinInputType.PullHigh },
                }, 0x37, 2, 1);
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x37, 3, 1);
                this[OptionItem.ConstantSink] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x37, 4, 1);
                // The last field of the last pin: pull-high at position 6 of 0x37, default
                // Disabled.
                this[OptionItem.RegisterPullHigh] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                }, 0x37, 6, 1);
            }
        }
    }
}
