/*
 * Mutable event data: two size totals and a size table keyed by string.
 */
namespace Quaneno.NorriTec.Services.Project
{
    using System;
    using System.Collections.Generic;

    public class RomInfoEventArgs : EventArgs
    {
        #region Properties

        public long DataRomSize { get; set; }

        public long DataSize { get; set; }

        /// <summary>
        /// Starts empty, not null, so handlers can add entries at once.
        /// </summary>
        public Dictionary<string, long> SectionDataRomSize { get; set; } = new Dictionary<string, long>();

        #endregion
    }
}
