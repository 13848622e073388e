/*
 * Looks up a step output signal type for a pin under a chip series, through a dictionary keyed
 * first by series and then by pin type. Each series has its own nested table class, and both
 * public methods check the series key and then the pin key before reading.
 */
using System.Collections.Generic;
using Quaneno.QTone.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core.Collection
{
    internal class QIOSignalCollection
    {
        private Dictionary<ChipSeries, Dictionary<PinType, StepOutputSignalType>> QIO1_TABLE { get {return new Dictionary<ChipSeries, Dictionary<PinType, StepOutputSignalType>>();} }

        #region NY2A
        /// <summary>
        /// Declares no pin entries, so on its own it gives no signal type for any pin.
        /// </summary>
        private class QIOSignalTable_2AA : Dictionary<PinType, StepOutputSignalType>
        {
            public QIOSignalTable_2AA()
                : base()
            {
            }
        }
        #endregion

        #region NY2B
        /// <summary>
        /// Declares no pin entries, so on its own it gives no signal type for any pin.
        /// </summary>
        private class QIOSignalTable_2BA : Dictionary<PinType, StepOutputSignalType>
        {
            public QIOSignalTable_2BA()
                : base()
            {
            }
        }
        #endregion

        #region NY2C
        /// <summary>
        /// Declares no pin entries, so on its own it gives no signal type for any pin.
        /// </summary>
        private class QIOSignalTable_2CA : Dictionary<PinType, StepOutputSignalType>
        {
            public QIOSignalTable_2CA()
                : base()
            {
            }
        }
        #endregion

        #region NY2D
        /// <summary>
        /// Declares no pin entries, so on its own it gives no signal type for any pin.
        /// </summary>
        private class QIOSignalTable_2DA : Dictionary<PinType, StepOutputSignalType>
        {
            public QIOSignalTable_2DA()
                : base()
            {
            }
        }
        #endregion
        

        public QIOSignalCollection()
        {
            QIO1_TABLE[ChipSeries.NY2A] = new QIOSignalTable_2AA();
            QIO1_TABLE[ChipSeries.NY2B] = new QIOSignalTable_2BA();
            QIO1_TABLE[ChipSeries.NY2C] = new QIOSignalTable_2CA();
            QIO1_TABLE[ChipSeries.NY2D] = new QIOSignalTable_2DA();
        }

        /// <summary>
        /// Checks both keys, so a missing series or pin yields false instead of a
        /// KeyNotFoundException.
        /// </summary>
        public bool ContainPin(ChipSeries series, PinType pin)
        {
            return QIO1_TABLE.ContainsKey(series) && QIO1_TABLE[series].ContainsKey(pin);
        }

        /// <summary>
        /// Falls back to StepOutputSignalType.None when either key is missing, the same fallback
        /// OutputTypeSignalCollection uses.
        /// </summary>
        public StepOutputSignalType GetQIO(ChipSeries series, PinType pin)
        {
            if (QIO1_TABLE.ContainsKey(series) && QIO1_TABLE[series].ContainsKey(pin))
                return QIO1_TABLE[series][pin];
            return StepOutputSignalType.None;
        }
    }
}
