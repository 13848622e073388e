namespace Quaneno.QCode.Compiler.Model
{
    using Quaneno.Core;
    using Quaneno.QCode.Syntax;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Led strip option value.
    /// </summary>
    internal class QCodeLedStrOption
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        public ITextLocation Location { get; set; }
    }

    /// <summary>
    /// Led strip
    /// </summary>
    internal class LedStripModel
    {
        /// <summary>
        /// Timer.
        /// </summary>
        public Timer Timer;

        /// <summary>
        /// The option map.
        /// </summary>
        public Dictionary<OptionId, QCodeLedStrOption> OptionMap = new Dictionary<OptionId, QCodeLedStrOption>();

        /// <summary>
        /// Strip files.
        /// </summary>
        public QCodeElementCollection<QCodeLedStripFile> StripFiles = new QCodeElementCollection<QCodeLedStripFile>();
        
        /// <summary>
        /// Period in milliseconds.
        /// </summary>
        public int PeriodInMs;

        /// <summary>
        /// Single LED led order.
        /// </summary>
        public ColorOrder SingleLedOrder;

        /// <summary>
        /// Single logic 0 setting.
        /// </summary>
        public LedStrCodeModel SingleData0;

        /// <summary>
        /// Single logic 1 setting.
        /// </summary>
        public LedStrCodeModel SingleData1;

        /// <summary>
        /// Single led counts.
        /// </summary>
        public LedStripCountCollection SingleLedCounts = new LedStripCountCollection();

        /// <summary>
        /// Sync led order.
        /// </summary>
        public ColorOrder SyncLedOrder;

        /// <summary>
        /// Sync logic 0 setting.
        /// </summary>
        public LedStrCodeModel SyncData0;

        /// <summary>
        /// Sync logic 1 setting.
        /// </summary>
        public LedStrCodeModel SyncData1;

        /// <summary>
        /// Sync led counts.
        /// </summary>
        public LedStripCountCollection SyncPinLedCounts = new LedStripCountCollection();

        /// <summary>
        /// Text led order.
        /// </summary>
        public ColorOrder TextLedOrder;

        /// <summary>
        /// Text data 0 code
        /// </summary>
        public LedStrCodeModel TextData0;

        /// <summary>
        /// Text data1 code.
        /// </summary>
        public LedStrCodeModel TextData1;

        /// <summary>
        /// Matrix unit.
        /// </summary>
        public MatrixModel TextMatrixUnit;

        /// <summary>
        /// Matrix type.
        /// </summary>
        public int TextMatrixType;

        /// <summary>
        /// Matrix pin matrix.
        /// </summary>
        public MatrixModel TextPinsMatrix;

        /// <summary>
        /// Text pins.
        /// </summary>
        public PinsModel TextPins;

        /// <summary>
        /// Text rotate in 90 degree.
        /// </summary>
        public int TextRotate;

        /// <summary>
        /// POV led order.
        /// </summary>
        public ColorOrder PovLedOrder;

        /// <summary>
        /// POV logic 0 setting.
        /// </summary>
        public LedStrCodeModel PovData0;

        /// <summary>
        /// POV logic 1 setting.
        /// </summary>
        public LedStrCodeModel PovData1;

        /// <summary>
        /// POV polarity.
        /// </summary>
        public LedStrPOVPolarity PovPolarity;

        /// <summary>
        /// POV resolution.
        /// </summary>
        public int PovResolution;

        /// <summary>
        /// POV sequence.
        /// </summary>
        public LedStrPOVSequence PovSequence;

        /// <summary>
        /// POV led counts
        /// </summary>
        public LedStripCountCollection PovPinLedCounts = new LedStripCountCollection();

        /// <summary>
        /// Test whether option set.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsOptionSet(OptionId id)
        {
            return this.OptionMap.ContainsKey(id);
        }

        /// <summary>
        /// Gets the option value location
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ITextLocation GetOptionLocation(OptionId id)
        {
            // An unset option reports no location instead of throwing, so callers can point
            // messages at it without checking first.
            if (!this.OptionMap.ContainsKey(id))
                return Location.NO_LOCATION;
            return this.OptionMap[id].Location;
        }

    }
}
