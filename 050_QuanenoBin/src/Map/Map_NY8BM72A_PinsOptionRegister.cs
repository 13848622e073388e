/*
 * Builds on Map_NY8B062A_PinsOptionRegister so that all eighteen pins, PA0 to PA7, PB0 to PB7, PC0
 * and PC1, report SUPPORT_ULTRA_SINK as true. The constructor lets the base build the table, then
 * overwrites every one of these pins with a nested class. The PA classes derive from the
 * Map_NY8B062A pin classes and change only the ultra sink flag. The PB and PC classes derive
 * directly from the Map_NY8_PinsOptionRegister pin classes and add the flag. PB0 to PB5 also move
 * their small sink position.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal class Map_NY8BM72A_PinsOptionRegister
        : Map_NY8B062A_PinsOptionRegister
    {
        #region Constructors

        /// <summary>
        /// The base table is built first. Each assignment below then overwrites one entry, so all
        /// eighteen base entries for these pins are replaced.
        /// </summary>
        internal Map_NY8BM72A_PinsOptionRegister()
            : base()
        {
            this[PinType.PA0] = new Map_NY8BM72A_PA0_OptionRegister();
            this[PinType.PA1] = new Map_NY8BM72A_PA1_OptionRegister();
            this[PinType.PA2] = new Map_NY8BM72A_PA2_OptionRegister();
            this[PinType.PA3] = new Map_NY8BM72A_PA3_OptionRegister();
            this[PinType.PA4] = new Map_NY8BM72A_PA4_OptionRegister();
            this[PinType.PA5] = new Map_NY8BM72A_PA5_OptionRegister();
            this[PinType.PA6] = new Map_NY8BM72A_PA6_OptionRegister();
            this[PinType.PA7] = new Map_NY8BM72A_PA7_OptionRegister();

            this[PinType.PB0] = new Map_NY8BM72A_PB0_OptionRegister();
            this[PinType.PB1] = new Map_NY8BM72A_PB1_OptionRegister();
            this[PinType.PB2] = new Map_NY8BM72A_PB2_OptionRegister();
            this[PinType.PB3] = new Map_NY8BM72A_PB3_OptionRegister();
            this[PinType.PB4] = new Map_NY8BM72A_PB4_OptionRegister();
            this[PinType.PB5] = new Map_NY8BM72A_PB5_OptionRegister();
            this[PinType.PB6] = new Map_NY8BM72A_PB6_OptionRegister();
            this[PinType.PB7] = new Map_NY8BM72A_PB7_OptionRegister();

            this[PinType.PC0] = new Map_NY8BM72A_PC0_OptionRegister();
            this[PinType.PC1] = new Map_NY8BM72A_PC1_OptionRegister();
        }

        #endregion

        #region Base

        internal class Map_NY8BM72A_PA0_OptionRegister
            : Map_NY8B062A_PinsOptionRegister.Map_NY8B062A_PA0_OptionRegister
        {
            /// <summary>
            /// The getter returns a constant, so the override reads true on every access and needs
            /// no stored value.
            /// </summary>
            protected override bool SUPPORT_ULTRA_SINK { get => true; }
        }

        internal class Map_NY8BM72A_PA1_OptionRegister
            : Map_NY8B062A_PinsOptionRegister.Map_NY8B062A_PA1_OptionRegister
        {
            protected override bool SUPPORT_ULTRA_SINK { get => true; }
        }

        internal class Map_NY8BM72A_PA2_OptionRegister
            : Map_NY8B062A_PinsOptionRegister.Map_NY8B062A_PA2_OptionRegister
        {
            protected override bool SUPPORT_ULTRA_SINK { get => true; }
        }

        internal class Map_NY8BM72A_PA3_OptionRegister
            : Map_NY8B062A_PinsOptionRegister.Map_NY8B062A_PA3_OptionRegister
        {
            protected override bool SUPPORT_ULTRA_SINK { get => true; }
        }

        internal class Map_NY8BM72A_PA4_OptionRegister
            : Map_NY8B062A_PinsOptionRegister.Map_NY8B062A_PA4_OptionRegister
        {
            protected override bool SUPPORT_ULTRA_SINK { get => true; }
        }

        internal class Map_NY8BM72A_PA5_OptionRegister
            : Map_NY8B062A_PinsOptionRegister.Map_NY8B062A_PA5_OptionRegister
        {
            protected override bool SUPPORT_ULTRA_SINK { get => true; }
        }

        internal class Map_NY8BM72A_PA6_OptionRegister
            : Map_NY8B062A_PinsOptionRegister.Map_NY8B062A_PA6_OptionRegister
        {
            protected override bool SUPPORT_ULTRA_SINK { get => true; }
        }

        internal class Map_NY8BM72A_PA7_OptionRegister
            : Map_NY8B062A_PinsOptionRegister.Map_NY8B062A_PA7_OptionRegister
        {
            protected override bool SUPPORT_ULTRA_SINK { get => true; }
        }

        /// <summary>
        /// This class inherits from the Map_NY8 PB0 class rather than through Map_NY8B062A. Its
        /// behavior is the NY8 pin class plus the overrides written here.
        /// </summary>
        internal class Map_NY8BM72A_PB0_OptionRegister
              : Map_NY8_PinsOptionRegister.Map_NY8_PB0_OptionRegister
        {
            protected override bool SUPPORT_ULTRA_SINK { get => true; }
            /// <summary>
            /// PB0 to PB5 share address 11 and take offsets 8 to 13 in pin order, one offset per
            /// pin. For example, PB0 gets offset 8 and PB5 gets offset 13.
            /// </summary>
            protected override int SMALL_SINK_ADDRESS { get; } = 11;
            protected override int SMALL_SINK_OFFSET { get; } = 8;
        }

        internal class Map_NY8BM72A_PB1_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PB1_OptionRegister
        {
            /// <summary>
            /// PB1 takes offset 9 at address 11, one above PB0.
            /// </summary>
            protected override bool SUPPORT_ULTRA_SINK { get => true; }
            protected override int SMALL_SINK_ADDRESS { get; } = 11;
            protected override int SMALL_SINK_OFFSET { get; } = 9;
        }

        internal class Map_NY8BM72A_PB2_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PB2_OptionRegister
        {
            protected override bool SUPPORT_ULTRA_SINK { get => true; }
            protected override int SMALL_SINK_ADDRESS { get; } = 11;
            protected override int SMALL_SINK_OFFSET { get; } = 10;
        }

        internal class Map_NY8BM72A_PB3_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PB3_OptionRegister
        {
            protected override bool SUPPORT_ULTRA_SINK { get => true; }
            protected override int SMALL_SINK_ADDRESS { get; } = 11;
            protected override int SMALL_SINK_OFFSET { get; } = 11;
        }

        internal class Map_NY8BM72A_PB4_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PB4_OptionRegister
        {
            protected override bool SUPPORT_ULTRA_SINK { get => true; }
            protected override int SMALL_SINK_ADDRESS { get; } = 11;
            protected override int SMALL_SINK_OFFSET { get; } = 12;
        }

        internal class Map_NY8BM72A_PB5_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PB5_OptionRegister
        {
            protected override bool SUPPORT_ULTRA_SINK { get => true; }
            protected override int SMALL_SINK_ADDRESS { get; } = 11;
            protected override int SMALL_SINK_OFFSET { get; } = 13;
        }

        /// <summary>
        /// Only the ultra sink flag changes here. PB6 and PB7 keep the small sink address and
        /// offset of their Map_NY8 base classes.
        /// </summary>
        internal class Map_NY8BM72A_PB6_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PB6_OptionRegister
        {
            protected override bool SUPPORT_ULTRA_SINK { get => true; }
        }

        internal class Map_NY8BM72A_PB7_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PB7_OptionRegister
        {
            protected override bool SUPPORT_ULTRA_SINK { get => true; }
        }

        /// <summary>
        /// PC0 and PC1, like PB6 and PB7, override only the ultra sink flag and inherit everything
        /// else from their Map_NY8 pin classes.
        /// </summary>
        internal class Map_NY8BM72A_PC0_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PC0_OptionRegister
        {
            protected override bool SUPPORT_ULTRA_SINK { get => true; }
        }

        internal class Map_NY8BM72A_PC1_OptionRegister
            : Map_NY8_PinsOptionRegister.Map_NY8_PC1_OptionRegister
        {
            protected override bool SUPPORT_ULTRA_SINK { get => true; }
        }

        #endregion
    }
}
