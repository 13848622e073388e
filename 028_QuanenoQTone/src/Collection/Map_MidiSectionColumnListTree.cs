/*
 * Lists, per chip series, the columns of a MIDI section row as ColumnType values in Object arrays.
 * All four series get the same six columns in the same order, from Sec to MidiTime, so a consumer
 * sees no difference between series for MIDI rows.
 */
namespace Quaneno.QTone.Collection
{
    using System;
    using System.Collections.Generic;

    using Quaneno.QTone.Core;

    internal class Map_MidiSectionColumnListTree : Dictionary<ChipSeries, Object[]>
    {
        public Map_MidiSectionColumnListTree()
            : base()
        {
            // Each series gets a new array with the same contents rather than one shared array, so
            // changing the NY2A array at runtime leaves NY2B, NY2C and NY2D as they are.
            this[ChipSeries.NY2A] = new Object[] {
                                        ColumnType.Sec
                                        ,ColumnType.MidiFile
                                        ,ColumnType.MidiTempo
                                        ,ColumnType.PlayTempo
                                        ,ColumnType.RomSize
                                        ,ColumnType.MidiTime
                                    };

            this[ChipSeries.NY2B] = new Object[] {
                                        ColumnType.Sec
                                        ,ColumnType.MidiFile
                                        ,ColumnType.MidiTempo
                                        ,ColumnType.PlayTempo
                                        ,ColumnType.RomSize
                                        ,ColumnType.MidiTime
                                    };

            this[ChipSeries.NY2C] = new Object[] {
                                        ColumnType.Sec
                                        ,ColumnType.MidiFile
                                        ,ColumnType.MidiTempo
                                        ,ColumnType.PlayTempo
                                        ,ColumnType.RomSize
                                        ,ColumnType.MidiTime
                                    };

            // NY2D keeps a MIDI column list even though its voice list is empty; NY2DA_Setting
            // pairs MIDI rows with mute rows instead of voice rows.
            this[ChipSeries.NY2D] = new Object[] {
                                        ColumnType.Sec
                                        ,ColumnType.MidiFile
                                        ,ColumnType.MidiTempo
                                        ,ColumnType.PlayTempo
                                        ,ColumnType.RomSize
                                        ,ColumnType.MidiTime
                                    };
        }
    }
}
