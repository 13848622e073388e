/*
 * Builds a table that says, for each NY8 pin, which option items exist and where each one is
 * stored. Each entry has a default value, a map from raw field value to option value, and an
 * address, an offset and a count. The outer dictionary is filled once in its constructor with one
 * register set per pin, from PA0 to PD1. Each port has an abstract base whose constructor builds
 * the entries from address and offset constants that the per-pin subclasses override. PB0 to PB2
 * then add or replace entries in their own constructors, which run after the base constructor.
 * Entries are set through the indexer, so a second assignment for the same item replaces the first
 * instead of throwing.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Keyed by pin, and each value is itself indexed by OptionItem, as Remove and the nested
    /// Initialization methods show. It holds 26 pins: PA0 to PA7, PB0 to PB7, PC0 to PC7, and only
    /// PD0 and PD1 from Port D.
    /// </summary>
    internal class Map_NY8_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        /// <summary>
        /// Each pin gets its own new instance, even within one port. Removing an option from one
        /// pin's set therefore leaves every other pin's set unchanged.
        /// </summary>
        internal Map_NY8_PinsOptionRegister()
        {
            // The indexer setter adds or replaces, so listing a pin twice would keep the last
            // instance without throwing, unlike Add.
            this[PinType.PA0] = new Map_NY8_PA0_OptionRegister();
            this[PinType.PA1] = new Map_NY8_PA1_OptionRegister();
            this[PinType.PA2] = new Map_NY8_PA2_OptionRegister();
            this[PinType.PA3] = new Map_NY8_PA3_OptionRegister();
            this[PinType.PA4] = new Map_NY8_PA4_OptionRegister();
            this[PinType.PA5] = new Map_NY8_PA5_OptionRegister();
            this[PinType.PA6] = new Map_NY8_PA6_OptionRegister();
            this[PinType.PA7] = new Map_NY8_PA7_OptionRegister();
            this[PinType.PB0] = new Map_NY8_PB0_OptionRegister();
            this[PinType.PB1] = new Map_NY8_PB1_OptionRegister();
            this[PinType.PB2] = new Map_NY8_PB2_OptionRegister();
            this[PinType.PB3] = new Map_NY8_PB3_OptionRegister();
            this[PinType.PB4] = new Map_NY8_PB4_OptionRegister();
            this[PinType.PB5] = new Map_NY8_PB5_OptionRegister();
            this[PinType.PB6] = new Map_NY8_PB6_OptionRegister();
            this[PinType.PB7] = new Map_NY8_PB7_OptionRegister();
            this[PinType.PC0] = new Map_NY8_PC0_OptionRegister();
            this[PinType.PC1] = new Map_NY8_PC1_OptionRegister();
            this[PinType.PC2] = new Map_NY8_PC2_OptionRegister();
            this[PinType.PC3] = new Map_NY8_PC3_OptionRegister();
            this[PinType.PC4] = new Map_NY8_PC4_OptionRegister();
            this[PinType.PC5] = new Map_NY8_PC5_OptionRegister();
            this[PinType.PC6] = new Map_NY8_PC6_OptionRegister();
            this[PinType.PC7] = new Map_NY8_PC7_OptionRegister();
            // Port D ends at PD1, and both PD classes inherit the same three entries from their
            // base.
            this[PinType.PD0] = new Map_NY8_PD0_OptionRegister();
            this[PinType.PD1] = new Map_NY8_PD1_OptionRegister();
        }

        /// <summary>
        /// Deletes one option item from one pin's set. If the pin or the item is missing, for
        /// example UltraSink on a pin where SUPPORT_ULTRA_SINK is false, the call does nothing. It
        /// is protected, so only this class or a subclass of it can call it.
        /// </summary>
        protected void Remove(PinType type, OptionItem item)
        {
            // The ContainsKey check on the pin is needed because this[type] throws
            // KeyNotFoundException for a missing key. The inner check keeps the call to Remove on
            // the inner set to keys it actually holds.
            if (ContainsKey(type) && this[type].ContainsKey(item)) { this[type].Remove(item); }
        }

        #region Port A
        /// <summary>
        /// Base for PA0 to PA7. Its constructor reads the pin constants below through virtual calls
        /// while the object is still being built. Overrides must therefore return constants,
        /// because a value assigned in a derived constructor body would still be unset when it is
        /// read.
        /// </summary>
        internal abstract class Abstract_Map_NY8_PA_OptionRegister : BaseOptionRegister
        {
            /// <summary>
            /// It has no initializer, and none of the PA classes here overrides it, so it reads as
            /// 0. PullHighResistor therefore lands at address 0, offset 13 for every PA pin.
            /// </summary>
            protected virtual int PULL_HIGH_RESISTOR_ADDRESS { get; }
            protected virtual int PULL_HIGH_RESISTOR_OFFSET { get; } = 13;

            /// <summary>
            /// All PA pins share address 5 here, and only the offset differs, running from 0 to 7.
            /// </summary>
            protected virtual int COMPARATOR_INPUT_ADDRESS { get; } = 5;
            protected abstract int COMPARATOR_INPUT_OFFSET { get; }

            /// <summary>
            /// PA's LargeSink address is the literal 1 in Initialization, so only this offset
            /// varies per pin. PA0 to PA7 use offsets 3 to 10.
            /// </summary>
            protected abstract int LARGE_SINK_OFFSET { get; }

            /// <summary>
            /// PA0 to PA2 put ConstantSink at address 1, offsets 11 to 13. PA3 to PA7 continue at
            /// address 2, offsets 0 to 4.
            /// </summary>
            protected abstract int CONSTANT_SINK_ADDRESS { get; }
            protected abstract int CONSTANT_SINK_OFFSET { get; }

            /// <summary>
            /// Every PA pin uses address 11 here, with offsets 0 to 7.
            /// </summary>
            protected abstract int SMALL_SINK_ADDRESS { get; }
            protected abstract int SMALL_SINK_OFFSET { get; }

            /// <summary>
            /// It is false by default, and no class here overrides it, so none of these pins takes
            /// the multi-register branch in Initialization.
            /// </summary>
            protected virtual bool SUPPORT_ULTRA_SINK => false;
            /// <summary>
            /// When true, the InstructionClock map swaps its keys. False gives 0 for Disabled and 1
            /// for Enabled; true gives 1 for Disabled and 0 for Enabled. The default stays Disabled
            /// either way.
            /// </summary>
            protected virtual bool INSTRUCTION_CLOCK_REVERSE => false;

            /// <summary>
            /// Initialization is private and not virtual, so this call always runs the PA version,
            /// before any subclass constructor body.
            /// </summary>
            internal Abstract_Map_NY8_PA_OptionRegister() { Initialization(); }

            /// <summary>
            /// Order matters only for the ultra-sink branch at the end. It must run after the plain
            /// LargeSink and SmallSink entries so that its assignments replace them.
            /// </summary>
            private void Initialization()
            {
                // This entry is the same in all four ports: address 0, offset 6. The last argument
                // is 1 for every two-key map in this file and 3 for the eight-slot current maps in
                // PB0 to PB2.
                this[OptionItem.InstructionClock] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { INSTRUCTION_CLOCK_REVERSE ? 1 : 0, SwitchType.Disabled },
                        { INSTRUCTION_CLOCK_REVERSE ? 0 : 1, SwitchType.Enabled }
                    },
                    0, 6, 1);

                // Reset has inverted polarity: raw 0 means Enabled and raw 1 means Disabled, so
                // the default Disabled matches raw 1. ComparatorInput and SmallSink use the same
                // inversion; LargeSink and ConstantSink do not.
                this[OptionItem.Reset] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Enabled },
                        { 1, SwitchType.Disabled }
                    },
                    0, 11, 1);

                // The default Strong matches raw 1, and raw 0 selects Weak. With the address
                // property at 0, every PA pin resolves to address 0, offset 13.
                this[OptionItem.PullHighResistor] = new Register<PullHighResistorType>(
                    PullHighResistorType.Strong,
                    new Dictionary<int, PullHighResistorType>
                    {
                        { 0, PullHighResistorType.Weak },
                        { 1, PullHighResistorType.Strong }
                    },
                    PULL_HIGH_RESISTOR_ADDRESS, PULL_HIGH_RESISTOR_OFFSET, 1);

                // Inverted like Reset: raw 0 enables the input. For PA3 this resolves to address
                // 5, offset 3.
                this[OptionItem.ComparatorInput] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Enabled },
                        { 1, SwitchType.Disabled }
                    },
                    COMPARATOR_INPUT_ADDRESS, COMPARATOR_INPUT_OFFSET, 1);

                // The address is the literal 1, not a property, so a PA subclass cannot move
                // LargeSink to another address by overriding. For example, PA0 gives address 1,
                // offset 3.
                this[OptionItem.LargeSink] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Disabled },
                        { 1, SwitchType.Enabled }
                    },
                    1, LARGE_SINK_OFFSET, 1);


                // Not inverted: raw 1 enables. PA2 resolves to address 1, offset 13, and PA3 to
                // address 2, offset 0, where the run moves on to the next address.
                this[OptionItem.ConstantSink] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Disabled },
                        { 1, SwitchType.Enabled }
                    },
                    CONSTANT_SINK_ADDRESS, CONSTANT_SINK_OFFSET, 1);


                // Inverted: raw 0 enables the small sink, and the default Disabled matches raw 1.
                // PA5 resolves to address 11, offset 5.
                this[OptionItem.SmallSink] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Enabled },
                        { 1, SwitchType.Disabled }
                    },
                    SMALL_SINK_ADDRESS, SMALL_SINK_OFFSET, 1);

                // The three entries below share the same two IntRegisters, one at the LargeSink
                // location and one at the SmallSink location, giving a combined value with four
                // states, 0 to 3. Each item is Enabled in exactly one state: SmallSink on 0,
                // UltraSink on 1 and LargeSink on 3. State 2 enables none of them, so the three
                // are mutually exclusive.
                if (SUPPORT_ULTRA_SINK)
                {
                    // UltraSink is added only in this branch, so pins without ultra-sink support
                    // have no UltraSink key at all. Lookups must check ContainsKey first, as the
                    // outer Remove does.
                    this[OptionItem.UltraSink] = new MultiRegister<SwitchType>(
                        SwitchType.Disabled,
                        new Dictionary<int, SwitchType>
                        {
                            { 0, SwitchType.Disabled },
                            { 1, SwitchType.Enabled },
                            { 2, SwitchType.Disabled },
                            { 3, SwitchType.Disabled },
                        },
                        new IntRegister(1, LARGE_SINK_OFFSET, 1),
                        new IntRegister(SMALL_SINK_ADDRESS, SMALL_SINK_OFFSET, 1));


                    // Replaces the single-register LargeSink built above. Only combined state 3
                    // counts as Enabled.
                    this[OptionItem.LargeSink] = new MultiRegister<SwitchType>(
                        SwitchType.Disabled,
                        new Dictionary<int, SwitchType>
                        {
                            { 0, SwitchType.Disabled },
                            { 1, SwitchType.Disabled },
                            { 2, SwitchType.Disabled },
                            { 3, SwitchType.Enabled },
                        },
                        new IntRegister(1, LARGE_SINK_OFFSET, 1),
                        new IntRegister(SMALL_SINK_ADDRESS, SMALL_SINK_OFFSET, 1));


                    // Replaces the earlier SmallSink. Combined state 0 is Enabled, so SmallSink
                    // keeps its inverted reading when the two registers are combined.
                    this[OptionItem.SmallSink] = new MultiRegister<SwitchType>(
                        SwitchType.Disabled,
                        new Dictionary<int, SwitchType>
                        {
                            { 0, SwitchType.Enabled },
                            { 1, SwitchType.Disabled },
                            { 2, SwitchType.Disabled },
                            { 3, SwitchType.Disabled },
                        },
                        new IntRegister(1, LARGE_SINK_OFFSET, 1),
                        new IntRegister(SMALL_SINK_ADDRESS, SMALL_SINK_OFFSET, 1));

                }
            }
        }


        /// <summary>
        /// PA0 resolves to: comparator input 5/0, large sink 1/3, constant sink 1/11, small sink
        /// 11/0.
        /// </summary>
        internal class Map_NY8_PA0_OptionRegister : Abstract_Map_NY8_PA_OptionRegister
        {
            protected override int COMPARATOR_INPUT_OFFSET => 0;
            protected override int LARGE_SINK_OFFSET => 3;
            protected override int CONSTANT_SINK_ADDRESS => 1;
            protected override int CONSTANT_SINK_OFFSET => 11;
            protected override int SMALL_SINK_ADDRESS => 11;
            protected override int SMALL_SINK_OFFSET => 0;
        }

        /// <summary>
        /// Each step from one PA pin to the next adds 1 to every offset, as long as the run stays
        /// on the same address.
        /// </summary>
        internal class Map_NY8_PA1_OptionRegister : Abstract_Map_NY8_PA_OptionRegister
        {
            protected override int COMPARATOR_INPUT_OFFSET => 1;
            protected override int LARGE_SINK_OFFSET => 4;
            protected override int CONSTANT_SINK_ADDRESS => 1;
            protected override int CONSTANT_SINK_OFFSET => 12;
            protected override int SMALL_SINK_ADDRESS => 11;
            protected override int SMALL_SINK_OFFSET => 1;
        }

        internal class Map_NY8_PA2_OptionRegister : Abstract_Map_NY8_PA_OptionRegister
        {
            protected override int COMPARATOR_INPUT_OFFSET => 2;
            protected override int LARGE_SINK_OFFSET => 5;
            protected override int CONSTANT_SINK_ADDRESS => 1;
            protected override int CONSTANT_SINK_OFFSET => 13;
            protected override int SMALL_SINK_ADDRESS => 11;
            protected override int SMALL_SINK_OFFSET => 2;
        }

        /// <summary>
        /// Starting with PA3, ConstantSink wraps from offset 13 on address 1 to offset 0 on address
        /// 2. Every offset in this file stays within 0 to 13.
        /// </summary>
        internal class Map_NY8_PA3_OptionRegister : Abstract_Map_NY8_PA_OptionRegister
        {
            protected override int COMPARATOR_INPUT_OFFSET => 3;
            protected override int LARGE_SINK_OFFSET => 6;
            protected override int CONSTANT_SINK_ADDRESS => 2;
            protected override int CONSTANT_SINK_OFFSET => 0;
            protected override int SMALL_SINK_ADDRESS => 11;
            protected override int SMALL_SINK_OFFSET => 3;
        }

        internal class Map_NY8_PA4_OptionRegister : Abstract_Map_NY8_PA_OptionRegister
        {
            protected override int COMPARATOR_INPUT_OFFSET => 4;
            protected override int LARGE_SINK_OFFSET => 7;
            protected override int CONSTANT_SINK_ADDRESS => 2;
            protected override int CONSTANT_SINK_OFFSET => 1;
            protected override int SMALL_SINK_ADDRESS => 11;
            protected override int SMALL_SINK_OFFSET => 4;
        }

        internal class Map_NY8_PA5_OptionRegister : Abstract_Map_NY8_PA_OptionRegister
        {
            protected override int COMPARATOR_INPUT_OFFSET => 5;
            protected override int LARGE_SINK_OFFSET => 8;
            protected override int CONSTANT_SINK_ADDRESS => 2;
            protected override int CONSTANT_SINK_OFFSET => 2;
            protected override int SMALL_SINK_ADDRESS => 11;
            protected override int SMALL_SINK_OFFSET => 5;
        }

        internal class Map_NY8_PA6_OptionRegister : Abstract_Map_NY8_PA_OptionRegister
        {
            protected override int COMPARATOR_INPUT_OFFSET => 6;
            protected override int LARGE_SINK_OFFSET => 9;
            protected override int CONSTANT_SINK_ADDRESS => 2;
            protected override int CONSTANT_SINK_OFFSET => 3;
            protected override int SMALL_SINK_ADDRESS => 11;
            protected override int SMALL_SINK_OFFSET => 6;
        }

        /// <summary>
        /// PA7 ends the comparator and small-sink runs at offset 7. PB0 picks them up at offset 8
        /// on the same addresses, 5 and 11.
        /// </summary>
        internal class Map_NY8_PA7_OptionRegister : Abstract_Map_NY8_PA_OptionRegister
        {
            protected override int COMPARATOR_INPUT_OFFSET => 7;
            protected override int LARGE_SINK_OFFSET => 10;
            protected override int CONSTANT_SINK_ADDRESS => 2;
            protected override int CONSTANT_SINK_OFFSET => 4;
            protected override int SMALL_SINK_ADDRESS => 11;
            protected override int SMALL_SINK_OFFSET => 7;
        }
        #endregion

        #region Port B
        /// <summary>
        /// Base for PB0 to PB7. Beyond the PA-style entries it adds PWM and BUZEN. PullHighResistor
        /// is fixed at address 1, offset 0, not taken from a property. It has the same
        /// constructor-time rule as PA: overrides are read before any subclass constructor body
        /// runs.
        /// </summary>
        internal abstract class Abstract_Map_NY8_PB_OptionRegister : BaseOptionRegister
        {
            /// <summary>
            /// An auto-property initializer, so the value is already 2 when the base constructor
            /// reads it. No PB class here overrides it. The ultra-sink branch below passes a
            /// literal 2 instead of reading this property, and the two agree only while this stays
            /// at 2.
            /// </summary>
            protected virtual int LARGE_SINK_ADDRESS { get; } = 2;
            /// <summary>
            /// Abstract here, unlike in PA. PB0 to PB5 use address 5, offsets 8 to 13; PB6 and PB7
            /// continue at address 6, offsets 0 and 1.
            /// </summary>
            protected abstract int COMPARATOR_INPUT_ADDRESS { get; }
            protected abstract int COMPARATOR_INPUT_OFFSET { get; }

            /// <summary>
            /// PB0 to PB7 use offsets 5 to 12 at LARGE_SINK_ADDRESS.
            /// </summary>
            protected abstract int LARGE_SINK_OFFSET { get; }

            /// <summary>
            /// PB0 is at address 2, offset 13, and PB1 to PB7 wrap to address 3, offsets 0 to 6.
            /// </summary>
            protected abstract int CONSTANT_SINK_ADDRESS { get; }
            protected abstract int CONSTANT_SINK_OFFSET { get; }

            /// <summary>
            /// PB0 to PB5 use address 11, offsets 8 to 13; PB6 and PB7 use address 10, offsets 6
            /// and 7.
            /// </summary>
            protected abstract int SMALL_SINK_ADDRESS { get; }
            protected abstract int SMALL_SINK_OFFSET { get; }

            protected virtual bool SUPPORT_ULTRA_SINK => false;
            protected virtual bool INSTRUCTION_CLOCK_REVERSE => false;

            /// <summary>
            /// Runs before any subclass constructor body, so PB0, PB1 and PB2 can add entries to
            /// what is built here or overwrite them.
            /// </summary>
            internal Abstract_Map_NY8_PB_OptionRegister() { Initialization(); }

            private void Initialization()
            {
                this[OptionItem.InstructionClock] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { INSTRUCTION_CLOCK_REVERSE ? 1 : 0, SwitchType.Disabled },
                        { INSTRUCTION_CLOCK_REVERSE ? 0 : 1, SwitchType.Enabled }
                    },
                    0, 6, 1);

                this[OptionItem.Reset] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Enabled },
                        { 1, SwitchType.Disabled }
                    },
                    0, 11, 1);

                // Every PB pin gets PWM at address 0, offset 13. PB2 assigns it again with the
                // same arguments, which replaces this instance.
                this[OptionItem.PWM] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Disabled },
                        { 1, SwitchType.Enabled }
                    },
                    0, 13, 1);

                // Not inverted: raw 1 enables BUZEN. PB2 reassigns this entry the same way it does
                // PWM.
                this[OptionItem.BUZEN] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Disabled },
                        { 1, SwitchType.Enabled }
                    },
                    1, 0, 1);

                // Unlike in PA, the location is the same for every PB pin: address 1, offset 0.
                this[OptionItem.PullHighResistor] = new Register<PullHighResistorType>(
                    PullHighResistorType.Strong,
                    new Dictionary<int, PullHighResistorType>
                    {
                        { 0, PullHighResistorType.Weak },
                        { 1, PullHighResistorType.Strong }
                    },
                    1, 0, 1);

                // For example, PB6 resolves to address 6, offset 0, right after PB5's 5/13.
                this[OptionItem.ComparatorInput] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Enabled },
                        { 1, SwitchType.Disabled }
                    },
                    COMPARATOR_INPUT_ADDRESS, COMPARATOR_INPUT_OFFSET, 1);

                // For example, PB3 resolves to address 2, offset 8.
                this[OptionItem.LargeSink] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Disabled },
                        { 1, SwitchType.Enabled }
                    },
                    LARGE_SINK_ADDRESS, LARGE_SINK_OFFSET, 1);


                this[OptionItem.ConstantSink] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Disabled },
                        { 1, SwitchType.Enabled }
                    },
                    CONSTANT_SINK_ADDRESS, CONSTANT_SINK_OFFSET, 1);


                this[OptionItem.SmallSink] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Enabled },
                        { 1, SwitchType.Disabled }
                    },
                    SMALL_SINK_ADDRESS, SMALL_SINK_OFFSET, 1);

                // Uses the same three-way exclusive scheme as Port A: combined states 0, 1 and 3
                // enable SmallSink, UltraSink and LargeSink, and state 2 enables none.
                if (SUPPORT_ULTRA_SINK)
                {
                    // The first IntRegister takes address 2 directly. It matches the
                    // single-register LargeSink only while LARGE_SINK_ADDRESS keeps its default.
                    this[OptionItem.UltraSink] = new MultiRegister<SwitchType>(
                        SwitchType.Disabled,
                        new Dictionary<int, SwitchType>
                        {
                            { 0, SwitchType.Disabled },
                            { 1, SwitchType.Enabled },
                            { 2, SwitchType.Disabled },
                            { 3, SwitchType.Disabled },
                        },
                        new IntRegister(2, LARGE_SINK_OFFSET, 1),
                        new IntRegister(SMALL_SINK_ADDRESS, SMALL_SINK_OFFSET, 1));


                    this[OptionItem.LargeSink] = new MultiRegister<SwitchType>(
                        SwitchType.Disabled,
                        new Dictionary<int, SwitchType>
                        {
                            { 0, SwitchType.Disabled },
                            { 1, SwitchType.Disabled },
                            { 2, SwitchType.Disabled },
                            { 3, SwitchType.Enabled },
                        },
                        new IntRegister(2, LARGE_SINK_OFFSET, 1),
                        new IntRegister(SMALL_SINK_ADDRESS, SMALL_SINK_OFFSET, 1));


                    this[OptionItem.SmallSink] = new MultiRegister<SwitchType>(
                        SwitchType.Disabled,
                        new Dictionary<int, SwitchType>
                        {
                            { 0, SwitchType.Enabled },
                            { 1, SwitchType.Disabled },
                            { 2, SwitchType.Disabled },
                            { 3, SwitchType.Disabled },

                        },
                        new IntRegister(2, LARGE_SINK_OFFSET, 1),
                        new IntRegister(SMALL_SINK_ADDRESS, SMALL_SINK_OFFSET, 1));

                }
            }
        }

        /// <summary>
        /// PB0 adds DriveCurrent and SinkCurrent to the base set. Because of : base(), the base
        /// Initialization runs first, and then this class's private Initialization runs. Being
        /// private, it hides the base method rather than overriding it, so both run.
        /// </summary>
        internal class Map_NY8_PB0_OptionRegister : Abstract_Map_NY8_PB_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS => 5;
            protected override int COMPARATOR_INPUT_OFFSET => 8;
            protected override int LARGE_SINK_OFFSET => 5;
            protected override int CONSTANT_SINK_ADDRESS => 2;
            protected override int CONSTANT_SINK_OFFSET => 13;
            protected override int SMALL_SINK_ADDRESS => 11;
            protected override int SMALL_SINK_OFFSET => 8;

            /// <summary>
            /// These are new virtual members, not part of the base. Only this class's
            /// Initialization reads them, after the base constructor has finished, so a further
            /// subclass could override them.
            /// </summary>
            protected virtual int OUTPUT_CURRENT_ADDRESS => 1;
            protected virtual int OUTPUT_CURRENT_OFFSET => 1;

            internal Map_NY8_PB0_OptionRegister() : base() { Initialization(); }

            private void Initialization()
            {
                // A count-3 field in which only six of the eight raw values are mapped; raw 2 and
                // 3 have no entry. The default A160000 is the key 7 entry.
                this[OptionItem.DriveCurrent] = new Register<CurrentType>(CurrentType.A160000, new Dictionary<int, CurrentType>
                {
                    {  0, CurrentType.A20000 },
                    {  1, CurrentType.A80000 },
                    {  4, CurrentType.A90000 },
                    {  5, CurrentType.A130000 },
                    {  6, CurrentType.A140000 },
                    {  7, CurrentType.A160000 }
                }, OUTPUT_CURRENT_ADDRESS, OUTPUT_CURRENT_OFFSET, 3);

                // Uses the same address, offset and count as DriveCurrent, so the two items
                // describe one raw field through two different value tables. The default A220000
                // is again the key 7 entry.
                this[OptionItem.SinkCurrent] = new Register<CurrentType>(CurrentType.A220000, new Dictionary<int, CurrentType>
                {
                    {  0, CurrentType.A40000 },
                    {  1, CurrentType.A90000 },
                    {  4, CurrentType.A130000 },
                    {  5, CurrentType.A165000 },
                    {  6, CurrentType.A185000 },
                    {  7, CurrentType.A220000 }
                }, OUTPUT_CURRENT_ADDRESS, OUTPUT_CURRENT_OFFSET, 3);
            }
        }

        /// <summary>
        /// Like PB0, plus LargeDrive. Its current field sits at address 1, offset 5 instead of
        /// offset 1.
        /// </summary>
        internal class Map_NY8_PB1_OptionRegister : Abstract_Map_NY8_PB_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS => 5;
            protected override int COMPARATOR_INPUT_OFFSET => 9;
            protected override int LARGE_SINK_OFFSET => 6;
            protected override int CONSTANT_SINK_ADDRESS => 3;
            protected override int CONSTANT_SINK_OFFSET => 0;
            protected override int SMALL_SINK_ADDRESS => 11;
            protected override int SMALL_SINK_OFFSET => 9;

            protected virtual int OUTPUT_CURRENT_ADDRESS => 1;
            protected virtual int OUTPUT_CURRENT_OFFSET => 5;

            /// <summary>
            /// As in PB0, the base entries exist before this constructor body adds the extra ones.
            /// </summary>
            internal Map_NY8_PB1_OptionRegister() : base() { Initialization(); }

            private void Initialization()
            {
                // Not inverted: raw 1 enables. It sits at address 1, offset 1, and is the one item
                // PB1 has that PB0 lacks.
                this[OptionItem.LargeDrive] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Disabled },
                        { 1, SwitchType.Enabled }
                    },
                    1, 1, 1);

                this[OptionItem.DriveCurrent] = new Register<CurrentType>(CurrentType.A160000, new Dictionary<int, CurrentType>
                {
                    {  0, CurrentType.A20000 },
                    {  1, CurrentType.A80000 },
                    {  4, CurrentType.A90000 },
                    {  5, CurrentType.A130000 },
                    {  6, CurrentType.A140000 },
                    {  7, CurrentType.A160000 }
                }, OUTPUT_CURRENT_ADDRESS, OUTPUT_CURRENT_OFFSET, 3);

                this[OptionItem.SinkCurrent] = new Register<CurrentType>(CurrentType.A220000, new Dictionary<int, CurrentType>
                {
                    {  0, CurrentType.A40000 },
                    {  1, CurrentType.A90000 },
                    {  4, CurrentType.A130000 },
                    {  5, CurrentType.A165000 },
                    {  6, CurrentType.A185000 },
                    {  7, CurrentType.A220000 }
                }, OUTPUT_CURRENT_ADDRESS, OUTPUT_CURRENT_OFFSET, 3);
            }
        }

        /// <summary>
        /// Like PB1, with LargeDrive at 1/2 and the current field at 1/9. It also assigns PWM and
        /// BUZEN again.
        /// </summary>
        internal class Map_NY8_PB2_OptionRegister : Abstract_Map_NY8_PB_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS => 5;
            protected override int COMPARATOR_INPUT_OFFSET => 10;
            protected override int LARGE_SINK_OFFSET => 7;
            protected override int CONSTANT_SINK_ADDRESS => 3;
            protected override int CONSTANT_SINK_OFFSET => 1;
            protected override int SMALL_SINK_ADDRESS => 11;
            protected override int SMALL_SINK_OFFSET => 10;

            protected virtual int OUTPUT_CURRENT_ADDRESS => 1;
            protected virtual int OUTPUT_CURRENT_OFFSET => 9;

            internal Map_NY8_PB2_OptionRegister() : base() { Initialization(); }

            private void Initialization()
            {
                this[OptionItem.LargeDrive] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Disabled },
                        { 1, SwitchType.Enabled }
                    },
                    1, 2, 1);

                this[OptionItem.DriveCurrent] = new Register<CurrentType>(CurrentType.A160000, new Dictionary<int, CurrentType>
                {
                    {  0, CurrentType.A20000 },
                    {  1, CurrentType.A80000 },
                    {  4, CurrentType.A90000 },
                    {  5, CurrentType.A130000 },
                    {  6, CurrentType.A140000 },
                    {  7, CurrentType.A160000 }
                }, OUTPUT_CURRENT_ADDRESS, OUTPUT_CURRENT_OFFSET, 3);

                this[OptionItem.SinkCurrent] = new Register<CurrentType>(CurrentType.A220000, new Dictionary<int, CurrentType>
                {
                    {  0, CurrentType.A40000 },
                    {  1, CurrentType.A90000 },
                    {  4, CurrentType.A130000 },
                    {  5, CurrentType.A165000 },
                    {  6, CurrentType.A185000 },
                    {  7, CurrentType.A220000 }
                }, OUTPUT_CURRENT_ADDRESS, OUTPUT_CURRENT_OFFSET, 3);

                // Uses the same arguments as the base PWM entry. The new instance replaces the
                // base one but describes the same location and map.
                this[OptionItem.PWM] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Disabled },
                        { 1, SwitchType.Enabled }
                    },
                    0, 13, 1);

                // Replaces the base BUZEN with an equal entry at address 1, offset 0.
                this[OptionItem.BUZEN] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Disabled },
                        { 1, SwitchType.Enabled }
                    },
                    1, 0, 1);
            }
        }

        /// <summary>
        /// PB3 to PB7 add nothing beyond the base set; they differ only in the offsets below.
        /// </summary>
        internal class Map_NY8_PB3_OptionRegister : Abstract_Map_NY8_PB_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS => 5;
            protected override int COMPARATOR_INPUT_OFFSET => 11;
            protected override int LARGE_SINK_OFFSET => 8;
            protected override int CONSTANT_SINK_ADDRESS => 3;
            protected override int CONSTANT_SINK_OFFSET => 2;
            protected override int SMALL_SINK_ADDRESS => 11;
            protected override int SMALL_SINK_OFFSET => 11;
        }

        internal class Map_NY8_PB4_OptionRegister : Abstract_Map_NY8_PB_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS => 5;
            protected override int COMPARATOR_INPUT_OFFSET => 12;
            protected override int LARGE_SINK_OFFSET => 9;
            protected override int CONSTANT_SINK_ADDRESS => 3;
            protected override int CONSTANT_SINK_OFFSET => 3;
            protected override int SMALL_SINK_ADDRESS => 11;
            protected override int SMALL_SINK_OFFSET => 12;
        }

        internal class Map_NY8_PB5_OptionRegister : Abstract_Map_NY8_PB_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS => 5;
            protected override int COMPARATOR_INPUT_OFFSET => 13;
            protected override int LARGE_SINK_OFFSET => 10;
            protected override int CONSTANT_SINK_ADDRESS => 3;
            protected override int CONSTANT_SINK_OFFSET => 4;
            protected override int SMALL_SINK_ADDRESS => 11;
            protected override int SMALL_SINK_OFFSET => 13;
        }

        /// <summary>
        /// PB6 moves the comparator input to address 6 and the small sink to address 10. PB7
        /// continues both runs by one offset.
        /// </summary>
        internal class Map_NY8_PB6_OptionRegister : Abstract_Map_NY8_PB_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS => 6;
            protected override int COMPARATOR_INPUT_OFFSET => 0;
            protected override int LARGE_SINK_OFFSET => 11;
            protected override int CONSTANT_SINK_ADDRESS => 3;
            protected override int CONSTANT_SINK_OFFSET => 5;
            protected override int SMALL_SINK_ADDRESS => 10;
            protected override int SMALL_SINK_OFFSET => 6;
        }

        internal class Map_NY8_PB7_OptionRegister : Abstract_Map_NY8_PB_OptionRegister
        {
            protected override int COMPARATOR_INPUT_ADDRESS => 6;
            protected override int COMPARATOR_INPUT_OFFSET => 1;
            protected override int LARGE_SINK_OFFSET => 12;
            protected override int CONSTANT_SINK_ADDRESS => 3;
            protected override int CONSTANT_SINK_OFFSET => 6;
            protected override int SMALL_SINK_ADDRESS => 10;
            protected override int SMALL_SINK_OFFSET => 7;
        }
        #endregion

        #region Port C
        /// <summary>
        /// Base for PC0 to PC7. There are no PWM or BUZEN entries, and PullHighResistor is fixed at
        /// address 1, offset 1. Unlike PA and PB, the ultra-sink branch reads LARGE_SINK_ADDRESS,
        /// not a literal.
        /// </summary>
        internal abstract class Abstract_Map_NY8_PC_OptionRegister : BaseOptionRegister
        {
            /// <summary>
            /// Only PC0 and PC1 override the offset here, so PC2 to PC7 read the comparator input
            /// at address 7, offset 0.
            /// </summary>
            protected virtual int COMPARATOR_INPUT_ADDRESS { get; } = 7;
            protected virtual int COMPARATOR_INPUT_OFFSET { get; } = 0;

            /// <summary>
            /// Abstract here: PC0 to PC6 use address 3, offsets 7 to 13, and PC7 wraps to address
            /// 4, offset 0.
            /// </summary>
            protected abstract int LARGE_SINK_ADDRESS { get; }
            protected abstract int LARGE_SINK_OFFSET { get; }

            /// <summary>
            /// PC0 to PC7 use address 4, offsets 1 to 8.
            /// </summary>
            protected abstract int CONSTANT_SINK_ADDRESS { get; }
            protected abstract int CONSTANT_SINK_OFFSET { get; }

            /// <summary>
            /// There is no initializer, and only PC0 and PC1 override these, so PC2 to PC7 get
            /// SmallSink at address 0, offset 0.
            /// </summary>
            protected virtual int SMALL_SINK_ADDRESS { get; }
            protected virtual int SMALL_SINK_OFFSET { get; }

            protected virtual bool SUPPORT_ULTRA_SINK => false;
            protected virtual bool INSTRUCTION_CLOCK_REVERSE => false;

            /// <summary>
            /// Initialization is private and runs here, before any subclass constructor body.
            /// Overrides must therefore be constants, as in the other ports.
            /// </summary>
            internal Abstract_Map_NY8_PC_OptionRegister() { Initialization(); }

            private void Initialization()
            {
                this[OptionItem.InstructionClock] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { INSTRUCTION_CLOCK_REVERSE ? 1 : 0, SwitchType.Disabled },
                        { INSTRUCTION_CLOCK_REVERSE ? 0 : 1, SwitchType.Enabled }
                    },
                    0, 6, 1);

                this[OptionItem.Reset] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Enabled },
                        { 1, SwitchType.Disabled }
                    },
                    0, 11, 1);

                // Every PC pin uses the same location, address 1, offset 1.
                this[OptionItem.PullHighResistor] = new Register<PullHighResistorType>(
                    PullHighResistorType.Strong,
                    new Dictionary<int, PullHighResistorType>
                    {
                        { 0, PullHighResistorType.Weak },
                        { 1, PullHighResistorType.Strong }
                    },
                    1, 1, 1);

                this[OptionItem.LargeSink] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Disabled },
                        { 1, SwitchType.Enabled }
                    },
                    LARGE_SINK_ADDRESS, LARGE_SINK_OFFSET, 1);


                this[OptionItem.ConstantSink] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Disabled },
                        { 1, SwitchType.Enabled }
                    },
                    CONSTANT_SINK_ADDRESS, CONSTANT_SINK_OFFSET, 1);


                this[OptionItem.SmallSink] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Enabled },
                        { 1, SwitchType.Disabled }
                    },
                    SMALL_SINK_ADDRESS, SMALL_SINK_OFFSET, 1);


                // PC0 resolves to 7/2 and PC1 to 7/4. PC2 to PC7 fall back to 7/0.
                this[OptionItem.ComparatorInput] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Enabled },
                        { 1, SwitchType.Disabled }
                    },
                    COMPARATOR_INPUT_ADDRESS, COMPARATOR_INPUT_OFFSET, 1);


                // Because this branch reads LARGE_SINK_ADDRESS, PC7's move to address 4 would
                // carry into the combined registers if the flag were turned on.
                if (SUPPORT_ULTRA_SINK)
                {
                    this[OptionItem.UltraSink] = new MultiRegister<SwitchType>(
                        SwitchType.Disabled,
                        new Dictionary<int, SwitchType>
                        {
                            { 0, SwitchType.Disabled },
                            { 1, SwitchType.Enabled },
                            { 2, SwitchType.Disabled },
                            { 3, SwitchType.Disabled },
                        },
                        new IntRegister(LARGE_SINK_ADDRESS, LARGE_SINK_OFFSET, 1),
                        new IntRegister(SMALL_SINK_ADDRESS, SMALL_SINK_OFFSET, 1));


                    this[OptionItem.LargeSink] = new MultiRegister<SwitchType>(
                        SwitchType.Disabled,
                        new Dictionary<int, SwitchType>
                        {
                            { 0, SwitchType.Disabled },
                            { 1, SwitchType.Disabled },
                            { 2, SwitchType.Disabled },
                            { 3, SwitchType.Enabled },
                        },
                        new IntRegister(LARGE_SINK_ADDRESS, LARGE_SINK_OFFSET, 1),
                        new IntRegister(SMALL_SINK_ADDRESS, SMALL_SINK_OFFSET, 1));


                    this[OptionItem.SmallSink] = new MultiRegister<SwitchType>(
                        SwitchType.Disabled,
                        new Dictionary<int, SwitchType>
                        {
                            { 0, SwitchType.Enabled },
                            { 1, SwitchType.Disabled },
                            { 2, SwitchType.Disabled },
                            { 3, SwitchType.Disabled },
                        },
                        new IntRegister(LARGE_SINK_ADDRESS, LARGE_SINK_OFFSET, 1),
                        new IntRegister(SMALL_SINK_ADDRESS, SMALL_SINK_OFFSET, 1));

                }
            }
        }

        /// <summary>
        /// PC0 resolves to: comparator input 7/2, large sink 3/7, constant sink 4/1, small sink
        /// 10/8.
        /// </summary>
        internal class Map_NY8_PC0_OptionRegister : Abstract_Map_NY8_PC_OptionRegister
        {
            protected override int COMPARATOR_INPUT_OFFSET => 2;
            protected override int LARGE_SINK_ADDRESS => 3;
            protected override int LARGE_SINK_OFFSET => 7;
            protected override int CONSTANT_SINK_ADDRESS => 4;
            protected override int CONSTANT_SINK_OFFSET => 1;
            protected override int SMALL_SINK_ADDRESS => 10;
            protected override int SMALL_SINK_OFFSET => 8;
        }

        /// <summary>
        /// PC1 steps the comparator offset by 2 (2 to 4) but every other offset by 1.
        /// </summary>
        internal class Map_NY8_PC1_OptionRegister : Abstract_Map_NY8_PC_OptionRegister
        {
            protected override int COMPARATOR_INPUT_OFFSET => 4;
            protected override int LARGE_SINK_ADDRESS => 3;
            protected override int LARGE_SINK_OFFSET => 8;
            protected override int CONSTANT_SINK_ADDRESS => 4;
            protected override int CONSTANT_SINK_OFFSET => 2;
            protected override int SMALL_SINK_ADDRESS => 10;
            protected override int SMALL_SINK_OFFSET => 9;
        }

        /// <summary>
        /// PC2 has no comparator or small-sink overrides, so it inherits 7/0 and 0/0 from the base.
        /// </summary>
        internal class Map_NY8_PC2_OptionRegister : Abstract_Map_NY8_PC_OptionRegister
        {
            protected override int LARGE_SINK_ADDRESS => 3;
            protected override int LARGE_SINK_OFFSET => 9;
            protected override int CONSTANT_SINK_ADDRESS => 4;
            protected override int CONSTANT_SINK_OFFSET => 3;
        }

        internal class Map_NY8_PC3_OptionRegister : Abstract_Map_NY8_PC_OptionRegister
        {
            protected override int LARGE_SINK_ADDRESS => 3;
            protected override int LARGE_SINK_OFFSET => 10;
            protected override int CONSTANT_SINK_ADDRESS => 4;
            protected override int CONSTANT_SINK_OFFSET => 4;
        }

        internal class Map_NY8_PC4_OptionRegister : Abstract_Map_NY8_PC_OptionRegister
        {
            protected override int LARGE_SINK_ADDRESS => 3;
            protected override int LARGE_SINK_OFFSET => 11;
            protected override int CONSTANT_SINK_ADDRESS => 4;
            protected override int CONSTANT_SINK_OFFSET => 5;
        }

        internal class Map_NY8_PC5_OptionRegister : Abstract_Map_NY8_PC_OptionRegister
        {
            protected override int LARGE_SINK_ADDRESS => 3;
            protected override int LARGE_SINK_OFFSET => 12;
            protected override int CONSTANT_SINK_ADDRESS => 4;
            protected override int CONSTANT_SINK_OFFSET => 6;
        }

        internal class Map_NY8_PC6_OptionRegister : Abstract_Map_NY8_PC_OptionRegister
        {
            protected override int LARGE_SINK_ADDRESS => 3;
            protected override int LARGE_SINK_OFFSET => 13;
            protected override int CONSTANT_SINK_ADDRESS => 4;
            protected override int CONSTANT_SINK_OFFSET => 7;

        }

        /// <summary>
        /// After PC6 used offset 13 on address 3, the large sink wraps to address 4, offset 0. The
        /// constant sink is also on address 4, at offset 8.
        /// </summary>
        internal class Map_NY8_PC7_OptionRegister : Abstract_Map_NY8_PC_OptionRegister
        {
            protected override int LARGE_SINK_ADDRESS => 4;
            protected override int LARGE_SINK_OFFSET => 0;
            protected override int CONSTANT_SINK_ADDRESS => 4;
            protected override int CONSTANT_SINK_OFFSET => 8;
        }
        #endregion



        #region Port D
        /// <summary>
        /// Port D has only InstructionClock, Reset and PullHighResistor. Lookups of sink,
        /// comparator or current items on PD0 or PD1 will not find a key.
        /// </summary>
        internal abstract class Abstract_Map_NY8_PD_OptionRegister : BaseOptionRegister
        {
            protected virtual bool INSTRUCTION_CLOCK_REVERSE => false;

            internal Abstract_Map_NY8_PD_OptionRegister() { Initialization(); }

            private void Initialization()
            {
                this[OptionItem.InstructionClock] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { INSTRUCTION_CLOCK_REVERSE ? 1 : 0, SwitchType.Disabled },
                        { INSTRUCTION_CLOCK_REVERSE ? 0 : 1, SwitchType.Enabled }
                    },
                    0, 6, 1);

                this[OptionItem.Reset] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Enabled },
                        { 1, SwitchType.Disabled }
                    },
                    0, 11, 1);

                // Both PD pins use the same location, address 1, offset 2.
                this[OptionItem.PullHighResistor] = new Register<PullHighResistorType>(
                    PullHighResistorType.Strong,
                    new Dictionary<int, PullHighResistorType>
                    {
                        { 0, PullHighResistorType.Weak },
                        { 1, PullHighResistorType.Strong }
                    },
                    1, 2, 1);
            }
        }

        /// <summary>
        /// Empty: PD0 and PD1 get identical entries from the base and differ only in being separate
        /// instances.
        /// </summary>
        internal class Map_NY8_PD0_OptionRegister : Abstract_Map_NY8_PD_OptionRegister
        {
        }

        internal class Map_NY8_PD1_OptionRegister : Abstract_Map_NY8_PD_OptionRegister
        {
        }
        #endregion
    }
}
