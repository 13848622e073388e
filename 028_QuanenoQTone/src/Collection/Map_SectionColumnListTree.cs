/*
 * Groups the per-series section column lists by section type, so a lookup takes the section kind
 * first and then the chip series to reach an Object array of columns.
 */
namespace Quaneno.QTone.Collection
{
    using System;
    using System.Collections.Generic;

    using Quaneno.QTone.Core;

    internal class Map_SectionColumnListTree : Dictionary<SectionType, Dictionary<ChipSeries, Object[]>>
    {
        public Map_SectionColumnListTree()
            : base()
        {
            this[SectionType.Voice] = new Map_VoiceSectionColumnListTree();
            this[SectionType.Mute] = new Map_MuteSectionColumnListTree();
            this[SectionType.Midi] = new Map_MidiSectionColumnListTree();
        }
    }
}
