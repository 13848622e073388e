/*
 * Registers one project writer per NY2 series, keyed by ChipSeries; MP3Like has no entry, so
 * indexing it throws KeyNotFoundException.
 */
using Quaneno.QTone.Core.Collection;
using System.Collections.Generic;

namespace Quaneno.QTone.Core.Collection
{
    internal class ProjectWriterCollection : Dictionary<ChipSeries, IProjectWriter>
    {
        public ProjectWriterCollection()
        {
            this[ChipSeries.NY2A] = new NY2AAPastProjectWriter();
            this[ChipSeries.NY2B] = new NY2BAPastProjectWriter();
            this[ChipSeries.NY2C] = new NY2CAPastProjectWriter();
            this[ChipSeries.NY2D] = new NY2DAProjectWriter();
        }
    }
}
