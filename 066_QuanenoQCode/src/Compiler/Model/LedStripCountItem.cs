namespace Quaneno.QCode.Compiler.Model
{
    using Quaneno.Core;
    using System.Collections.Generic;

    /// <summary>
    /// Led strip count item.
    /// </summary>
    internal class LedStripCountItem
    {
        /// <summary>
        /// Gets or sets pin model.
        /// </summary>
        public PinModel Pin { get; set; }

        /// <summary>
        /// Gets or sets count.
        /// </summary>
        public NumberModel Count { get; set; }
    }

    /// <summary>
    /// Led strip np count collection.
    /// </summary>
    internal class LedStripCountCollection : List<LedStripCountItem>
    {
        /// <summary>
        /// Location
        /// </summary>
        public ITextLocation Location { get; set; }
    }
}
