/*
 * Lists the voice section columns per chip series. NY2A, NY2B and NY2C share the same nine
 * columns, including Mute and MuteTime, while NY2D maps to an empty array. The mute section table
 * is the reverse, giving only NY2D columns. This split matches the settings classes, where
 * NY2DA_Setting refuses voice commands and NY2AA_Setting with its subclasses refuses mute
 * commands.
 */
namespace Quaneno.QTone.Collection
{
    using System;
    using System.Collections.Generic;

    using Quaneno.QTone.Core;

    internal class Map_VoiceSectionColumnListTree : Dictionary<ChipSeries, Object[]>
    {
        public Map_VoiceSectionColumnListTree()
            : base()
        {
            // A voice row carries its own Mute and MuteTime columns; NY2AA_Setting reads the last
            // voice row's Mute and Path to decide whether that row counts toward the shared MIDI
            // limit.
            this[ChipSeries.NY2A] = new Object[] {
                                        ColumnType.Sec
                                        ,ColumnType.VoiceFile
                                        ,ColumnType.SampleRate
                                        ,ColumnType.PlaySpeed
                                        ,ColumnType.Factor
                                        ,ColumnType.RomSize
                                        ,ColumnType.VoiceTime
                                        ,ColumnType.Mute
                                        ,ColumnType.MuteTime
                                    };

            this[ChipSeries.NY2B] = new Object[] {
                                        ColumnType.Sec
                                        ,ColumnType.VoiceFile
                                        ,ColumnType.SampleRate
                                        ,ColumnType.PlaySpeed
                                        ,ColumnType.Factor
                                        ,ColumnType.RomSize
                                        ,ColumnType.VoiceTime
                                        ,ColumnType.Mute
                                        ,ColumnType.MuteTime
                                    };

            this[ChipSeries.NY2C] = new Object[] {
                                        ColumnType.Sec
                                        ,ColumnType.VoiceFile
                                        ,ColumnType.SampleRate
                                        ,ColumnType.PlaySpeed
                                        ,ColumnType.Factor
                                        ,ColumnType.RomSize
                                        ,ColumnType.VoiceTime
                                        ,ColumnType.Mute
                                        ,ColumnType.MuteTime
                                    };

            // Empty rather than absent, so a lookup for NY2D finds an entry that has no columns.
            this[ChipSeries.NY2D] = new Object[0];
        }
    }
}
