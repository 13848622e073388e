/*
 * Defines six BaseOptionRegister subclasses, PC1 through PD2, whose constructors fill the
 * inherited indexer with Register objects. Each Register maps small integer keys to enum values
 * for OptionItem.PinIOMode, OutputCurrent, PinInputType and OutputInitial. The classes differ in
 * the first trailing number passed to every Register, 41 for PC1 rising by one per class to 46 for
 * PD2, and PD2 also adds an Oscillator entry. Within a class, PinIOMode, PinInputType and
 * OutputInitial receive the same three trailing numbers, and their key sets line up: PinIOMode
 * covers keys 0 to 15, OutputInitial covers 0 to 3 and PinInputType covers 4 to 15.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Register set for PC1, which passes 41 as the first trailing number of every Register. Apart
    /// from PD2's extra entry, that number is the only difference between these classes.
    /// </summary>
    internal class Map_NY5_PC1_OptionRegister : BaseOptionRegister
    {
        /// <summary>
        /// Each assignment goes through the inherited indexer keyed by OptionItem, and each item is
        /// assigned once, so reordering the four assignments does not change which Register sits
        /// under which key.
        /// </summary>
        internal Map_NY5_PC1_OptionRegister()
        {
            // Sixteen keys, 0 to 15, each mapped once, but the values repeat, so a value alone
            // does not identify a key. Output comes from keys 0 and 2, IrTx from 1 and 3, Input
            // from 4 and 6, Reset from 5 and 7, and InOut from every key 8 to 15. The leading
            // argument, InOut, has the same enum type as the table's values.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut,
            new Dictionary<int, PinIoModeType>
            {
                { 0, PinIoModeType.Output },
                { 1, PinIoModeType.IrTx },
                { 2, PinIoModeType.Output },
                { 3, PinIoModeType.IrTx },
                { 4, PinIoModeType.Input },
                { 5, PinIoModeType.Reset },
                { 6, PinIoModeType.Input },
                { 7, PinIoModeType.Reset },
                { 8, PinIoModeType.InOut },
                { 9, PinIoModeType.InOut },
                { 10, PinIoModeType.InOut },
                { 11, PinIoModeType.InOut },
                { 12, PinIoModeType.InOut },
                { 13, PinIoModeType.InOut },
                { 14, PinIoModeType.InOut },
                { 15, PinIoModeType.InOut }
            }, 41, 0, 4);

            // Unlike the other three entries, this one passes 4 and 1 after the shared 41, and its
            // table has only two keys, 0 for Normal and 1 for Large. No other key has an entry
            // here.
            this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(SinkCurrentType.Normal,
            new Dictionary<int, SinkCurrentType> { { 0, SinkCurrentType.Normal }, { 1, SinkCurrentType.Large } },
            41, 4, 1);
            // No key below 4 appears here; keys 0 to 3 are the ones PinIOMode maps to Output or
            // IrTx, and OutputInitial covers those instead. For key 6, PinIOMode gives Input and
            // this table gives PullHigh; key 10 gives InOut and OpenDrain. Keys pair up by value:
            // 4 and 5 Floating, 6 to 9 PullHigh, 10 and 11 OpenDrain, 12 and 13 PullHigh, 14 and
            // 15 OpenDrain.
            this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating,
            new Dictionary<int, PinInputType>
            {
                { 4, PinInputType.Floating },
                { 5, PinInputType.Floating },
                { 6, PinInputType.PullHigh },
                { 7, PinInputType.PullHigh },
                { 8, PinInputType.PullHigh },
                { 9, PinInputType.PullHigh },
                { 10, PinInputType.OpenDrain },
                { 11, PinInputType.OpenDrain },
                { 12, PinInputType.PullHigh },
                { 13, PinInputType.PullHigh },
                { 14, PinInputType.OpenDrain },
                { 15, PinInputType.OpenDrain }
            }, 41, 0, 4);
            // Covers exactly keys 0 to 3, the part of PinIOMode's 0 to 15 range that PinInputType
            // leaves out, with the same 41, 0, 4 arguments. Key 2 reads as Output in PinIOMode and
            // High here, while key 1 reads as IrTx and Low.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(OutputInitialType.Low,
            new Dictionary<int, OutputInitialType>
            {
                { 0, OutputInitialType.Low },
                { 1, OutputInitialType.Low },
                { 2, OutputInitialType.High },
                { 3, OutputInitialType.High }
            }, 41, 0, 4);
        }
    }
    /// <summary>
    /// PC2 variant: the same four tables as PC1, key for key and value for value, with 42 in place
    /// of 41 in every Register.
    /// </summary>
    internal class Map_NY5_PC2_OptionRegister : BaseOptionRegister
    {
        internal Map_NY5_PC2_OptionRegister()
        {
            // The 16-entry table here is a separate literal equal to PC1's, so a change to one
            // class's table is not seen by any other class and must be repeated in each.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut,
            new Dictionary<int, PinIoModeType>
            {
                { 0, PinIoModeType.Output },
                { 1, PinIoModeType.IrTx },
                { 2, PinIoModeType.Output },
                { 3, PinIoModeType.IrTx },
                { 4, PinIoModeType.Input },
                { 5, PinIoModeType.Reset },
                { 6, PinIoModeType.Input },
                { 7, PinIoModeType.Reset },
                { 8, PinIoModeType.InOut },
                { 9, PinIoModeType.InOut },
                { 10, PinIoModeType.InOut },
                { 11, PinIoModeType.InOut },
                { 12, PinIoModeType.InOut },
                { 13, PinIoModeType.InOut },
                { 14, PinIoModeType.InOut },
                { 15, PinIoModeType.InOut }
            }, 42, 0, 4);

            // OutputCurrent again passes 4 and 1 after this class's 42, with the same two-key
            // Normal and Large table.
            this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(SinkCurrentType.Normal,
            new Dictionary<int, SinkCurrentType> { { 0, SinkCurrentType.Normal }, { 1, SinkCurrentType.Large } },
            42, 4, 1);
            // Keys 4 to 15 only, as in PC1, so this table has no entry for keys 0 to 3.
            this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating,
            new Dictionary<int, PinInputType>
            {
                { 4, PinInputType.Floating },
                { 5, PinInputType.Floating },
                { 6, PinInputType.PullHigh },
                { 7, PinInputType.PullHigh },
                { 8, PinInputType.PullHigh },
                { 9, PinInputType.PullHigh },
                { 10, PinInputType.OpenDrain },
                { 11, PinInputType.OpenDrain },
                { 12, PinInputType.PullHigh },
                { 13, PinInputType.PullHigh },
                { 14, PinInputType.OpenDrain },
                { 15, PinInputType.OpenDrain }
            }, 42, 0, 4);
            // Low for keys 0 and 1 and High for 2 and 3; together with PinInputType it spans the 0
            // to 15 range used by PinIOMode above.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(OutputInitialType.Low,
            new Dictionary<int, OutputInitialType>
            {
                { 0, OutputInitialType.Low },
                { 1, OutputInitialType.Low },
                { 2, OutputInitialType.High },
                { 3, OutputInitialType.High }
            }, 42, 0, 4);
        }
    }
    /// <summary>
    /// PC3 variant, passing 43 to each Register; its tables match those of PC1 and PC2.
    /// </summary>
    internal class Map_NY5_PC3_OptionRegister : BaseOptionRegister
    {
        internal Map_NY5_PC3_OptionRegister()
        {
            // The leading InOut argument and the per-key pattern of Output, IrTx, Input, Reset and
            // InOut are unchanged from the classes above.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut,
            new Dictionary<int, PinIoModeType>
            {
                { 0, PinIoModeType.Output },
                { 1, PinIoModeType.IrTx },
                { 2, PinIoModeType.Output },
                { 3, PinIoModeType.IrTx },
                { 4, PinIoModeType.Input },
                { 5, PinIoModeType.Reset },
                { 6, PinIoModeType.Input },
                { 7, PinIoModeType.Reset },
                { 8, PinIoModeType.InOut },
                { 9, PinIoModeType.InOut },
                { 10, PinIoModeType.InOut },
                { 11, PinIoModeType.InOut },
                { 12, PinIoModeType.InOut },
                { 13, PinIoModeType.InOut },
                { 14, PinIoModeType.InOut },
                { 15, PinIoModeType.InOut }
            }, 43, 0, 4);

            // In this class only OutputCurrent uses the 4, 1 pair; the other three entries pass 0,
            // 4 after the same 43.
            this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(SinkCurrentType.Normal,
            new Dictionary<int, SinkCurrentType> { { 0, SinkCurrentType.Normal }, { 1, SinkCurrentType.Large } },
            43, 4, 1);
            // Floating appears only for keys 4 and 5, whose PinIOMode values are Input and Reset.
            this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating,
            new Dictionary<int, PinInputType>
            {
                { 4, PinInputType.Floating },
                { 5, PinInputType.Floating },
                { 6, PinInputType.PullHigh },
                { 7, PinInputType.PullHigh },
                { 8, PinInputType.PullHigh },
                { 9, PinInputType.PullHigh },
                { 10, PinInputType.OpenDrain },
                { 11, PinInputType.OpenDrain },
                { 12, PinInputType.PullHigh },
                { 13, PinInputType.PullHigh },
                { 14, PinInputType.OpenDrain },
                { 15, PinInputType.OpenDrain }
            }, 43, 0, 4);
            // High appears only for keys 2 and 3, which PinIOMode maps to Output and IrTx.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(OutputInitialType.Low,
            new Dictionary<int, OutputInitialType>
            {
                { 0, OutputInitialType.Low },
                { 1, OutputInitialType.Low },
                { 2, OutputInitialType.High },
                { 3, OutputInitialType.High }
            }, 43, 0, 4);
        }
    }
    /// <summary>
    /// PD0 variant with 44. Despite the change of letter in the class name, its four tables are
    /// identical to the PC classes' tables.
    /// </summary>
    internal class Map_NY5_PD0_OptionRegister : BaseOptionRegister
    {
        internal Map_NY5_PD0_OptionRegister()
        {
            // Keys 8 to 15 all map to InOut, so PinInputType alone sets them apart.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut,
            new Dictionary<int, PinIoModeType>
            {
                { 0, PinIoModeType.Output },
                { 1, PinIoModeType.IrTx },
                { 2, PinIoModeType.Output },
                { 3, PinIoModeType.IrTx },
                { 4, PinIoModeType.Input },
                { 5, PinIoModeType.Reset },
                { 6, PinIoModeType.Input },
                { 7, PinIoModeType.Reset },
                { 8, PinIoModeType.InOut },
                { 9, PinIoModeType.InOut },
                { 10, PinIoModeType.InOut },
                { 11, PinIoModeType.InOut },
                { 12, PinIoModeType.InOut },
                { 13, PinIoModeType.InOut },
                { 14, PinIoModeType.InOut },
                { 15, PinIoModeType.InOut }
            }, 44, 0, 4);

            // Same two-key table; only the 44 differs from the earlier OutputCurrent entries.
            this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(SinkCurrentType.Normal,
            new Dictionary<int, SinkCurrentType> { { 0, SinkCurrentType.Normal }, { 1, SinkCurrentType.Large } },
            44, 4, 1);
            // OpenDrain is reached only from keys 10, 11, 14 and 15, all of which PinIOMode maps
            // to InOut.
            this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating,
            new Dictionary<int, PinInputType>
            {
                { 4, PinInputType.Floating },
                { 5, PinInputType.Floating },
                { 6, PinInputType.PullHigh },
                { 7, PinInputType.PullHigh },
                { 8, PinInputType.PullHigh },
                { 9, PinInputType.PullHigh },
                { 10, PinInputType.OpenDrain },
                { 11, PinInputType.OpenDrain },
                { 12, PinInputType.PullHigh },
                { 13, PinInputType.PullHigh },
                { 14, PinInputType.OpenDrain },
                { 15, PinInputType.OpenDrain }
            }, 44, 0, 4);
            // OutputInitial's leading argument is Low, and Low is also the value for keys 0 and 1.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(OutputInitialType.Low,
            new Dictionary<int, OutputInitialType>
            {
                { 0, OutputInitialType.Low },
                { 1, OutputInitialType.Low },
                { 2, OutputInitialType.High },
                { 3, OutputInitialType.High }
            }, 44, 0, 4);
        }
    }
    /// <summary>
    /// PD1 variant with 45, the last class whose content matches PC1 apart from that number.
    /// </summary>
    internal class Map_NY5_PD1_OptionRegister : BaseOptionRegister
    {
        internal Map_NY5_PD1_OptionRegister()
        {
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut,
            new Dictionary<int, PinIoModeType>
            {
                { 0, PinIoModeType.Output },
                { 1, PinIoModeType.IrTx },
                { 2, PinIoModeType.Output },
                { 3, PinIoModeType.IrTx },
                { 4, PinIoModeType.Input },
                { 5, PinIoModeType.Reset },
                { 6, PinIoModeType.Input },
                { 7, PinIoModeType.Reset },
                { 8, PinIoModeType.InOut },
                { 9, PinIoModeType.InOut },
                { 10, PinIoModeType.InOut },
                { 11, PinIoModeType.InOut },
                { 12, PinIoModeType.InOut },
                { 13, PinIoModeType.InOut },
                { 14, PinIoModeType.InOut },
                { 15, PinIoModeType.InOut }
            }, 45, 0, 4);

            // Passes 45, 4, 1; the two-entry table allows no key beyond 1.
            this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(SinkCurrentType.Normal,
            new Dictionary<int, SinkCurrentType> { { 0, SinkCurrentType.Normal }, { 1, SinkCurrentType.Large } },
            45, 4, 1);
            // For key 12, PinIOMode gives InOut and this table gives PullHigh; for key 14, InOut
            // and OpenDrain.
            this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating,
            new Dictionary<int, PinInputType>
            {
                { 4, PinInputType.Floating },
                { 5, PinInputType.Floating },
                { 6, PinInputType.PullHigh },
                { 7, PinInputType.PullHigh },
                { 8, PinInputType.PullHigh },
                { 9, PinInputType.PullHigh },
                { 10, PinInputType.OpenDrain },
                { 11, PinInputType.OpenDrain },
                { 12, PinInputType.PullHigh },
                { 13, PinInputType.PullHigh },
                { 14, PinInputType.OpenDrain },
                { 15, PinInputType.OpenDrain }
            }, 45, 0, 4);
            // The four keys here and the twelve in PinInputType above never overlap, and together
            // they make the sixteen keys of PinIOMode.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(OutputInitialType.Low,
            new Dictionary<int, OutputInitialType>
            {
                { 0, OutputInitialType.Low },
                { 1, OutputInitialType.Low },
                { 2, OutputInitialType.High },
                { 3, OutputInitialType.High }
            }, 45, 0, 4);
        }
    }
    /// <summary>
    /// PD2 variant with 46. It is the only class here that registers OptionItem.Oscillator, giving
    /// it five entries instead of four.
    /// </summary>
    internal class Map_NY5_PD2_OptionRegister : BaseOptionRegister
    {
        internal Map_NY5_PD2_OptionRegister()
        {
            // PinIOMode for PD2 keeps the same sixteen keys and InOut leading argument as every
            // other class.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut,
            new Dictionary<int, PinIoModeType>
            {
                { 0, PinIoModeType.Output },
                { 1, PinIoModeType.IrTx },
                { 2, PinIoModeType.Output },
                { 3, PinIoModeType.IrTx },
                { 4, PinIoModeType.Input },
                { 5, PinIoModeType.Reset },
                { 6, PinIoModeType.Input },
                { 7, PinIoModeType.Reset },
                { 8, PinIoModeType.InOut },
                { 9, PinIoModeType.InOut },
                { 10, PinIoModeType.InOut },
                { 11, PinIoModeType.InOut },
                { 12, PinIoModeType.InOut },
                { 13, PinIoModeType.InOut },
                { 14, PinIoModeType.InOut },
                { 15, PinIoModeType.InOut }
            }, 46, 0, 4);

            // OutputCurrent passes 46, 4, 1, so within PD2 the 4, 1 pair comes right before
            // Oscillator's 6, 1.
            this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(SinkCurrentType.Normal,
            new Dictionary<int, SinkCurrentType> { { 0, SinkCurrentType.Normal }, { 1, SinkCurrentType.Large } },
            46, 4, 1);
            // Unchanged twelve-key table, keys 4 to 15, with the shared 46, 0, 4 arguments.
            this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating,
            new Dictionary<int, PinInputType>
            {
                { 4, PinInputType.Floating },
                { 5, PinInputType.Floating },
                { 6, PinInputType.PullHigh },
                { 7, PinInputType.PullHigh },
                { 8, PinInputType.PullHigh },
                { 9, PinInputType.PullHigh },
                { 10, PinInputType.OpenDrain },
                { 11, PinInputType.OpenDrain },
                { 12, PinInputType.PullHigh },
                { 13, PinInputType.PullHigh },
                { 14, PinInputType.OpenDrain },
                { 15, PinInputType.OpenDrain }
            }, 46, 0, 4);
            // Keys 0 to 3 as in every class, completing the 0 to 15 span with PinInputType.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(OutputInitialType.Low,
            new Dictionary<int, OutputInitialType>
            {
                { 0, OutputInitialType.Low },
                { 1, OutputInitialType.Low },
                { 2, OutputInitialType.High },
                { 3, OutputInitialType.High }
            }, 46, 0, 4);

            // Key 0 maps to Enabled and key 1 to Disabled, so 0 must not be read as off, while the
            // leading argument is Disabled. It passes 6 and 1 after 46, a pair no other entry in
            // these classes uses.
            this[OptionItem.Oscillator] = new Register<SwitchType>(SwitchType.Disabled,
                new Dictionary<int, SwitchType> { { 0, SwitchType.Enabled }, { 1, SwitchType.Disabled } },
                46, 6, 1);
        }
    }
}
