/*
 * Lists the mute section columns per chip series. Only NY2D has any; NY2A, NY2B and NY2C map to
 * empty arrays rather than being left out, so a lookup by any of the four keys finds an entry and
 * yields zero columns.
 */
namespace Quaneno.QTone.Collection
{
    using System;
    using System.Collections.Generic;

    using Quaneno.QTone.Core;

    internal class Map_MuteSectionColumnListTree : Dictionary<ChipSeries, Object[]>
    {
        public Map_MuteSectionColumnListTree()
            : base()
        {
            this[ChipSeries.NY2A] = new Object[0];

            this[ChipSeries.NY2B] = new Object[0];

            this[ChipSeries.NY2C] = new Object[0];

            this[ChipSeries.NY2D] = new Object[] {
                                        ColumnType.Sec
                                        ,ColumnType.VoiceFile
                                        ,ColumnType.Mute
                                        ,ColumnType.PlayTempo
                                        ,ColumnType.RomSize
                                        ,ColumnType.MuteTime
                                    };
        }
    }
}
