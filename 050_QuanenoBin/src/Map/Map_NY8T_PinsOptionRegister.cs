/*
 * Maps each NY8T pin to an option register that records where that pin's option bits sit. Most
 * options are one field, given by a word address, start bit and length, with a table that turns
 * the raw field value into Enabled or Disabled. The outer dictionary creates one register per pin
 * for Port A, Port B, PC0 and PC1. Each pin class only supplies word addresses and bit offsets
 * through abstract properties. The shared base constructor reads those values and builds the same
 * option set for every pin. Chip variants derive from this dictionary and from the pin classes,
 * then overwrite entries or override single offsets.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Keyed by pin. Derived chip maps rely on their constructors running after this one, so that
    /// their indexer assignments overwrite these defaults.
    /// </summary>
    internal class Map_NY8T_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        internal Map_NY8T_PinsOptionRegister()
        {
            this[PinType.PA0] = new Map_NY8T_PA0_OptionRegister();
            this[PinType.PA1] = new Map_NY8T_PA1_OptionRegister();
            this[PinType.PA2] = new Map_NY8T_PA2_OptionRegister();
            this[PinType.PA3] = new Map_NY8T_PA3_OptionRegister();
            this[PinType.PA4] = new Map_NY8T_PA4_OptionRegister();
            this[PinType.PA5] = new Map_NY8T_PA5_OptionRegister();
            this[PinType.PA6] = new Map_NY8T_PA6_OptionRegister();
            this[PinType.PA7] = new Map_NY8T_PA7_OptionRegister();

            this[PinType.PB0] = new Map_NY8T_PB0_OptionRegister();
            this[PinType.PB1] = new Map_NY8T_PB1_OptionRegister();
            this[PinType.PB2] = new Map_NY8T_PB2_OptionRegister();
            this[PinType.PB3] = new Map_NY8T_PB3_OptionRegister();
            this[PinType.PB4] = new Map_NY8T_PB4_OptionRegister();
            this[PinType.PB5] = new Map_NY8T_PB5_OptionRegister();
            this[PinType.PB6] = new Map_NY8T_PB6_OptionRegister();
            this[PinType.PB7] = new Map_NY8T_PB7_OptionRegister();

            // A PinType that is not added here is absent, so reading it through the dictionary
            // indexer throws KeyNotFoundException; use TryGetValue for pins a chip may lack.
            this[PinType.PC0] = new Map_NY8T_PC0_OptionRegister();
            this[PinType.PC1] = new Map_NY8T_PC1_OptionRegister();
        }


        /// <summary>
        /// Holds the options common to every NY8T pin and leaves only word addresses, bit offsets
        /// and the ultra-sink switch to each pin class. Chip-specific subclasses can override a
        /// single property to move one option.
        /// </summary>
        internal abstract class Abstract_Map_NY8T_OptionRegister : BaseOptionRegister
        {
            /// <summary>
            /// Word address and bit of the pin's one-bit comparator-input field. PA3 and PB6 leave
            /// the offset as a getter-only auto-property, which reads as 0.
            /// </summary>
            protected abstract Int32 COMPARATOR_INPUT_ADDRESS { get; }
            protected abstract Int32 COMPARATOR_INPUT_OFFSET { get; }

            /// <summary>
            /// First drive/sink bit. On its own it is the LargeSink field; with ultra sink it is
            /// one of the two bits decoded together.
            /// </summary>
            protected abstract Int32 DRIVE_SINK_FIRST_ADDRESS { get; }
            protected abstract Int32 DRIVE_SINK_FIRST_OFFSET { get; }

            /// <summary>
            /// Second drive/sink bit, the SmallSink field on its own. Port A and PB0 to PB5 walk
            /// word 11 upward from bit 0, while PB6, PB7 and Port C use word 10.
            /// </summary>
            protected abstract Int32 DRIVE_SINK_SECOND_ADDRESS { get; }
            protected abstract Int32 DRIVE_SINK_SECOND_OFFSET { get; }

            /// <summary>
            /// When true, UltraSink and UltraDrive entries are added, and the single-bit LargeSink
            /// and SmallSink entries are replaced by entries that decode both drive/sink bits
            /// together; the NY8TE64A PA4 class turns it on.
            /// </summary>
            protected virtual Boolean SUPPORT_ULTRA_SINK => false;

            internal Abstract_Map_NY8T_OptionRegister()
            {
                // This base constructor calls overridable properties, and the overrides execute
                // before any derived constructor body. They must therefore return values that do
                // not depend on state set there; the constant expression bodies used here meet
                // that rule.
                Initialization();
            }
            private void Initialization()
            {
                // Every pin uses word 0 bit 6 for this entry, so all pin registers describe the
                // same InstructionClock field, where field value 1 maps to Enabled.
                this[OptionItem.InstructionClock] = new Register<SwitchType>(SwitchType.Disabled
                                                                         , new Dictionary<Int32, SwitchType>()
                                                                         {
                                                                             { 0, SwitchType.Disabled },
                                                                             { 1, SwitchType.Enabled }
                                                                         }
                                                                         , address: 0
                                                                         , startBit: 6
                                                                         , length: 1);

                // Inverted table: for the word 0 bit 11 Reset field, a stored 0 means Enabled and
                // 1 means Disabled.
                this[OptionItem.Reset] = new Register<SwitchType>(SwitchType.Disabled
                                                              , new Dictionary<Int32, SwitchType>()
                                                              {
                                                                  { 0, SwitchType.Enabled },
                                                                  { 1, SwitchType.Disabled }
                                                              }
                                                              , address: 0
                                                              , startBit: 11
                                                              , length: 1);

                // Also inverted, so a stored 0 means Enabled. The address and bit come from the
                // pin class; for example, PA1 gives word 4 bit 12, and the NY8TM53D PB0 override
                // gives word 8 bit 2.
                this[OptionItem.ComparatorInput] = new Register<SwitchType>(SwitchType.Disabled
                                                                        , new Dictionary<Int32, SwitchType>()
                                                                        {
                                                                            { 0, SwitchType.Enabled },
                                                                            { 1, SwitchType.Disabled }
                                                                        }
                                                                        , address: COMPARATOR_INPUT_ADDRESS
                                                                        , startBit: COMPARATOR_INPUT_OFFSET
                                                                        , length: 1);

                // Single-bit LargeSink on the first drive/sink bit, where 1 means Enabled; for PA0
                // that is word 1 bit 3. It is replaced below when ultra sink is supported.
                this[OptionItem.LargeSink] = new Register<SwitchType>(SwitchType.Disabled
                                                                 , new Dictionary<Int32, SwitchType>()
                                                                 {
                                                                     { 0, SwitchType.Disabled },
                                                                     { 1, SwitchType.Enabled }
                                                                 }
                                                                 , address: DRIVE_SINK_FIRST_ADDRESS
                                                                 , startBit: DRIVE_SINK_FIRST_OFFSET
                                                                 , length: 1);

                // Single-bit SmallSink on the second drive/sink bit with the inverted table, so 0
                // means Enabled. For PA0 that is word 11 bit 0, because PA0's offset is an
                // auto-property that reads as 0.
                this[OptionItem.SmallSink] = new Register<SwitchType>(SwitchType.Disabled
                                                                  , new Dictionary<Int32, SwitchType>()
                                                                  {
                                                                      { 0, SwitchType.Enabled },
                                                                      { 1, SwitchType.Disabled }
                                                                  }
                                                                  , address: DRIVE_SINK_SECOND_ADDRESS
                                                                  , startBit: DRIVE_SINK_SECOND_OFFSET
                                                                  , length: 1);

                // Read from the base constructor, so a derived override of SUPPORT_ULTRA_SINK
                // takes effect here. The three entries inside all decode the same pair of bits,
                // each with its own table.
                if (SUPPORT_ULTRA_SINK)
                {
                    // Decodes the first and second drive/sink bits together as one value from 0 to
                    // 3; UltraSink is Enabled only when that value is 1. For the NY8TE64A PA4, the
                    // two bits are word 1 bit 7 and word 11 bit 4.
                    this[OptionItem.UltraSink] = new MultiRegister<SwitchType>(SwitchType.Disabled
                                                                          , new Dictionary<Int32, SwitchType>()
                                                                          {
                                                                               { 0, SwitchType.Disabled },
                                                                               { 1, SwitchType.Enabled },
                                                                               { 2, SwitchType.Disabled },
                                                                               { 3, SwitchType.Disabled }
                                                                          }
                                                                          , new IntRegister(DRIVE_SINK_FIRST_ADDRESS, DRIVE_SINK_FIRST_OFFSET, 1),new IntRegister(DRIVE_SINK_SECOND_ADDRESS, DRIVE_SINK_SECOND_OFFSET, 1));

                    // UltraDrive is registered with the UltraSink entry, so both keys decode the
                    // same two bits with the same table.
                    this[OptionItem.UltraDrive] = this[OptionItem.UltraSink];


                    // Overwrites the single-bit LargeSink made above. With both bits decoded,
                    // LargeSink is Enabled only for combined value 3, and combined value 2 maps to
                    // Disabled for all three options.
                    this[OptionItem.LargeSink] = new MultiRegister<SwitchType>(SwitchType.Disabled
                                                                        , new Dictionary<Int32, SwitchType>()
                                                                        {
                                                                             { 0, SwitchType.Disabled },
                                                                             { 1, SwitchType.Disabled },
                                                                             { 2, SwitchType.Disabled },
                                                                             { 3, SwitchType.Enabled }
                                                                          }
                                                                          , new IntRegister(DRIVE_SINK_FIRST_ADDRESS, DRIVE_SINK_FIRST_OFFSET, 1), new IntRegister(DRIVE_SINK_SECOND_ADDRESS, DRIVE_SINK_SECOND_OFFSET, 1));


                    // Likewise replaces SmallSink, which is now Enabled only for combined value 0.
                    // Values 0, 1 and 3 each select exactly one of SmallSink, UltraSink and
                    // LargeSink.
                    this[OptionItem.SmallSink] = new MultiRegister<SwitchType>(SwitchType.Disabled
                                                                        , new Dictionary<Int32, SwitchType>()
                                                                        {
                                                                             { 0, SwitchType.Enabled },
                                                                             { 1, SwitchType.Disabled },
                                                                             { 2, SwitchType.Disabled },
                                                                             { 3, SwitchType.Disabled }
                                                                          }
                                                                          , new IntRegister(DRIVE_SINK_FIRST_ADDRESS, DRIVE_SINK_FIRST_OFFSET, 1), new IntRegister(DRIVE_SINK_SECOND_ADDRESS, DRIVE_SINK_SECOND_OFFSET, 1));
                }


                // Must stay after the ultra-sink block: SmallDrive takes whatever SmallSink holds
                // at this point. That is the two-bit entry when ultra sink is supported and the
                // single-bit entry otherwise.
                this[OptionItem.SmallDrive] = this[OptionItem.SmallSink];
            }
        }


        // PORT A
        internal class Map_NY8T_PA0_OptionRegister : Abstract_Map_NY8T_OptionRegister
        {
            /// <summary>
            /// Port A comparator inputs for PA0 to PA2 sit in word 4 at bits 11 to 13, then
            /// continue in word 5. Port A first drive/sink bits run along word 1 from bit 3 to bit
            /// 10.
            /// </summary>
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 4;

            protected override Int32 COMPARATOR_INPUT_OFFSET => 11;
            protected override Int32 DRIVE_SINK_FIRST_ADDRESS => 1;

            protected override Int32 DRIVE_SINK_FIRST_OFFSET => 3;

            protected override Int32 DRIVE_SINK_SECOND_ADDRESS => 11;

            /// <summary>
            /// A getter-only auto-property with no initializer reads as 0. PA0's SmallSink is
            /// therefore word 11 bit 0, the start of the run that PA1 to PA7 continue at bits 1 to
            /// 7.
            /// </summary>
            protected override Int32 DRIVE_SINK_SECOND_OFFSET { get; }
        }

        internal class Map_NY8T_PA1_OptionRegister : Abstract_Map_NY8T_OptionRegister
        {
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 4;

            protected override Int32 COMPARATOR_INPUT_OFFSET => 12;

            protected override Int32 DRIVE_SINK_FIRST_ADDRESS => 1;

            protected override Int32 DRIVE_SINK_FIRST_OFFSET => 4;

            protected override Int32 DRIVE_SINK_SECOND_ADDRESS => 11;

            protected override Int32 DRIVE_SINK_SECOND_OFFSET => 1;
        }

        internal class Map_NY8T_PA2_OptionRegister : Abstract_Map_NY8T_OptionRegister
        {
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 4;

            protected override Int32 COMPARATOR_INPUT_OFFSET => 13;

            protected override Int32 DRIVE_SINK_FIRST_ADDRESS => 1;

            protected override Int32 DRIVE_SINK_FIRST_OFFSET => 5;

            protected override Int32 DRIVE_SINK_SECOND_ADDRESS => 11;

            protected override Int32 DRIVE_SINK_SECOND_OFFSET => 2;
        }


        internal class Map_NY8T_PA3_OptionRegister : Abstract_Map_NY8T_OptionRegister
        {
            /// <summary>
            /// Reads as 0, which places PA3's comparator input at word 5 bit 0; PA4 to PA6 follow
            /// at bits 1 to 3.
            /// </summary>
            protected override Int32 COMPARATOR_INPUT_OFFSET { get; }
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 5;
            protected override Int32 DRIVE_SINK_FIRST_ADDRESS => 1;

            protected override Int32 DRIVE_SINK_FIRST_OFFSET => 6;

            protected override Int32 DRIVE_SINK_SECOND_ADDRESS => 11;

            protected override Int32 DRIVE_SINK_SECOND_OFFSET => 3;
        }


        internal class Map_NY8T_PA4_OptionRegister : Abstract_Map_NY8T_OptionRegister
        {
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 5;

            protected override Int32 COMPARATOR_INPUT_OFFSET => 1;
            protected override Int32 DRIVE_SINK_FIRST_ADDRESS => 1;

            protected override Int32 DRIVE_SINK_FIRST_OFFSET => 7;

            protected override Int32 DRIVE_SINK_SECOND_ADDRESS => 11;

            protected override Int32 DRIVE_SINK_SECOND_OFFSET => 4;
        }

        internal class Map_NY8T_PA5_OptionRegister : Abstract_Map_NY8T_OptionRegister
        {
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 5;

            protected override Int32 COMPARATOR_INPUT_OFFSET => 2;

            protected override Int32 DRIVE_SINK_FIRST_ADDRESS => 1;

            protected override Int32 DRIVE_SINK_FIRST_OFFSET => 8;

            protected override Int32 DRIVE_SINK_SECOND_ADDRESS => 11;

            protected override Int32 DRIVE_SINK_SECOND_OFFSET => 5;
        }


        internal class Map_NY8T_PA6_OptionRegister : Abstract_Map_NY8T_OptionRegister
        {
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 5;

            protected override Int32 COMPARATOR_INPUT_OFFSET => 3;
            protected override Int32 DRIVE_SINK_FIRST_ADDRESS => 1;

            protected override Int32 DRIVE_SINK_FIRST_OFFSET => 9;

            protected override Int32 DRIVE_SINK_SECOND_ADDRESS => 11;

            protected override Int32 DRIVE_SINK_SECOND_OFFSET => 6;
        }


        internal class Map_NY8T_PA7_OptionRegister : Abstract_Map_NY8T_OptionRegister
        {
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 5;

            /// <summary>
            /// PA7's comparator input jumps to word 5 bit 7; no pin in this map uses word 5 bits 4
            /// to 6.
            /// </summary>
            protected override Int32 COMPARATOR_INPUT_OFFSET => 7;

            protected override Int32 DRIVE_SINK_FIRST_ADDRESS => 1;

            protected override Int32 DRIVE_SINK_FIRST_OFFSET => 10;

            protected override Int32 DRIVE_SINK_SECOND_ADDRESS => 11;

            protected override Int32 DRIVE_SINK_SECOND_OFFSET => 7;
        }
        // PORT B


        internal class Map_NY8T_PB0_OptionRegister : Abstract_Map_NY8T_OptionRegister
        {
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 5;

            protected override Int32 COMPARATOR_INPUT_OFFSET => 8;

            /// <summary>
            /// Port B first drive/sink bits move to word 2, starting at bit 5 for PB0 and rising by
            /// one per pin up to bit 12 for PB7.
            /// </summary>
            protected override Int32 DRIVE_SINK_FIRST_ADDRESS => 2;

            protected override Int32 DRIVE_SINK_FIRST_OFFSET => 5;

            protected override Int32 DRIVE_SINK_SECOND_ADDRESS => 11;

            protected override Int32 DRIVE_SINK_SECOND_OFFSET => 8;
        }

        internal class Map_NY8T_PB1_OptionRegister : Abstract_Map_NY8T_OptionRegister
        {
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 5;

            protected override Int32 COMPARATOR_INPUT_OFFSET => 9;

            protected override Int32 DRIVE_SINK_FIRST_ADDRESS => 2;

            protected override Int32 DRIVE_SINK_FIRST_OFFSET => 6;

            protected override Int32 DRIVE_SINK_SECOND_ADDRESS => 11;

            protected override Int32 DRIVE_SINK_SECOND_OFFSET => 9;
        }

        internal class Map_NY8T_PB2_OptionRegister : Abstract_Map_NY8T_OptionRegister
        {
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 5;

            protected override Int32 COMPARATOR_INPUT_OFFSET => 10;

            protected override Int32 DRIVE_SINK_FIRST_ADDRESS => 2;

            protected override Int32 DRIVE_SINK_FIRST_OFFSET => 7;

            protected override Int32 DRIVE_SINK_SECOND_ADDRESS => 11;

            protected override Int32 DRIVE_SINK_SECOND_OFFSET => 10;

            /// <summary>
            /// Runs after the base constructor, so the common options already exist when PB2 adds
            /// PWM and BUZEN. This private Initialization is separate from the base's private one
            /// and does not replace it.
            /// </summary>
            internal Map_NY8T_PB2_OptionRegister()
            {
                Initialization();
            }
            private void Initialization()
            {
                // PWM is word 0 bit 13, where 1 means Enabled. Among the pin classes here, only
                // PB2 and classes derived from it add this key.
                this[OptionItem.PWM] = new Register<SwitchType>(SwitchType.Disabled
                                                            , new Dictionary<Int32, SwitchType>()
                                                            {
                                                                { 0, SwitchType.Disabled },
                                                                { 1, SwitchType.Enabled }
                                                            }
                                                            , address: 0
                                                            , startBit: 13
                                                            , length: 1);

                // BUZEN is word 1 bit 0, below the Port A first drive/sink bits that start at word
                // 1 bit 3.
                this[OptionItem.BUZEN] = new Register<SwitchType>(SwitchType.Disabled
                                                              , new Dictionary<Int32, SwitchType>()
                                                              {
                                                                  { 0, SwitchType.Disabled },
                                                                  { 1, SwitchType.Enabled }
                                                              }
                                                              , address: 1
                                                              , startBit: 0
                                                              , length: 1);
            }
        }



        internal class Map_NY8T_PB3_OptionRegister : Abstract_Map_NY8T_OptionRegister
        {
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 5;

            protected override Int32 COMPARATOR_INPUT_OFFSET => 11;

            protected override Int32 DRIVE_SINK_FIRST_ADDRESS => 2;

            protected override Int32 DRIVE_SINK_FIRST_OFFSET => 8;

            protected override Int32 DRIVE_SINK_SECOND_ADDRESS => 11;

            protected override Int32 DRIVE_SINK_SECOND_OFFSET => 11;
        }


        internal class Map_NY8T_PB4_OptionRegister : Abstract_Map_NY8T_OptionRegister
        {
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 5;

            protected override Int32 COMPARATOR_INPUT_OFFSET => 12;

            protected override Int32 DRIVE_SINK_FIRST_ADDRESS => 2;

            protected override Int32 DRIVE_SINK_FIRST_OFFSET => 9;

            protected override Int32 DRIVE_SINK_SECOND_ADDRESS => 11;

            protected override Int32 DRIVE_SINK_SECOND_OFFSET => 12;
        }


        internal class Map_NY8T_PB5_OptionRegister : Abstract_Map_NY8T_OptionRegister
        {
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 5;

            protected override Int32 COMPARATOR_INPUT_OFFSET => 13;

            protected override Int32 DRIVE_SINK_FIRST_ADDRESS => 2;

            protected override Int32 DRIVE_SINK_FIRST_OFFSET => 10;

            protected override Int32 DRIVE_SINK_SECOND_ADDRESS => 11;

            protected override Int32 DRIVE_SINK_SECOND_OFFSET => 13;
        }

        internal class Map_NY8T_PB6_OptionRegister : Abstract_Map_NY8T_OptionRegister
        {
            /// <summary>
            /// Reads as 0, so PB6's comparator input is word 6 bit 0, and PB7's is word 6 bit 1.
            /// </summary>
            protected override Int32 COMPARATOR_INPUT_OFFSET { get; }
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 6;

            protected override Int32 DRIVE_SINK_FIRST_ADDRESS => 2;

            protected override Int32 DRIVE_SINK_FIRST_OFFSET => 11;

            /// <summary>
            /// From PB6 through PC1, the second drive/sink bits use word 10 bits 6 to 9.
            /// </summary>
            protected override Int32 DRIVE_SINK_SECOND_ADDRESS => 10;

            protected override Int32 DRIVE_SINK_SECOND_OFFSET => 6;
        }


        internal class Map_NY8T_PB7_OptionRegister : Abstract_Map_NY8T_OptionRegister
        {
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 6;

            protected override Int32 COMPARATOR_INPUT_OFFSET => 1;

            protected override Int32 DRIVE_SINK_FIRST_ADDRESS => 2;

            protected override Int32 DRIVE_SINK_FIRST_OFFSET => 12;

            protected override Int32 DRIVE_SINK_SECOND_ADDRESS => 10;

            protected override Int32 DRIVE_SINK_SECOND_OFFSET => 7;
        }


        // PORT C
        internal class Map_NY8T_PC0_OptionRegister : Abstract_Map_NY8T_OptionRegister
        {
            /// <summary>
            /// Port C comparator inputs use word 7 bits 2 and 4. Port C first drive/sink bits use
            /// word 4 bits 1 and 2, clear of the PA0 to PA2 comparator bits at 11 to 13 in that
            /// word.
            /// </summary>
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 7;

            protected override Int32 COMPARATOR_INPUT_OFFSET => 2;

            protected override Int32 DRIVE_SINK_FIRST_ADDRESS => 4;

            protected override Int32 DRIVE_SINK_FIRST_OFFSET => 1;

            protected override Int32 DRIVE_SINK_SECOND_ADDRESS => 10;

            protected override Int32 DRIVE_SINK_SECOND_OFFSET => 8;
        }


        internal class Map_NY8T_PC1_OptionRegister : Abstract_Map_NY8T_OptionRegister
        {
            protected override Int32 COMPARATOR_INPUT_ADDRESS => 7;

            protected override Int32 COMPARATOR_INPUT_OFFSET => 4;

            protected override Int32 DRIVE_SINK_FIRST_ADDRESS => 4;

            protected override Int32 DRIVE_SINK_FIRST_OFFSET => 2;

            protected override Int32 DRIVE_SINK_SECOND_ADDRESS => 10;

            protected override Int32 DRIVE_SINK_SECOND_OFFSET => 9;
        }
    }
}
