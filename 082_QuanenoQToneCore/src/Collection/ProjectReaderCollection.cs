/*
 * Registers one project reader per NY2 series, keyed by ChipSeries; MP3Like has no entry, so
 * indexing it throws KeyNotFoundException.
 */
using Quaneno.QTone.Core.Collection;
using System.Collections.Generic;

namespace Quaneno.QTone.Core.Collection
{
    internal class ProjectReaderCollection : Dictionary<ChipSeries,IProjectReader>
    {
        public ProjectReaderCollection()
        {
            this[ChipSeries.NY2A] = new NY2AAPastProjectReader();
            this[ChipSeries.NY2B] = new NY2BAPastProjectReader();
            this[ChipSeries.NY2C] = new NY2CAPastProjectReader();
            this[ChipSeries.NY2D] = new NY2DAProjectReader();
        }
    }
}
