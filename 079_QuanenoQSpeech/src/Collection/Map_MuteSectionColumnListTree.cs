/*
 * Maps chip series to ordered arrays of boxed ColumnType values, all filled in by the constructor
 * through the dictionary indexer, so later code reads a finished table. Most series get either an
 * empty array or the same seven columns, Sec through MuteTime. Chained assignments make several
 * keys hold one shared array instance. Later lines copy an entry by reading a key set earlier, so
 * the order of the statements matters.
 */
using System;
using System.Collections.Generic;
using Quaneno.QSpeech.Core;

namespace Quaneno.QSpeech.Collection
{
    /// <summary>
    /// Callers use the inherited indexer, ContainsKey or TryGetValue; reading a chip series the
    /// constructor never assigned throws KeyNotFoundException, and each element must be cast from
    /// object back to ColumnType before use as one.
    /// </summary>
    internal class Map_MuteSectionColumnListTree : Dictionary<ChipSeries, Object[]>
    {
        public Map_MuteSectionColumnListTree()
        {
            // A zero-length array, not a missing key: the lookup succeeds and a loop over the
            // result runs no times.
            this[ChipSeries.SEEDLINGX] = new Object[0];
            // The chain evaluates right to left and stores one empty array under all three keys;
            // the FnV2 chain further down does the same.
            this[ChipSeries.MD5R] = this[ChipSeries.SEEDLING] = this[ChipSeries.G10K] = new Object[0];
            this[ChipSeries.SCORE2] = this[ChipSeries.SCORE1] = this[ChipSeries.SCORE3] = new Object[0];
            this[ChipSeries.SCORE4] = new Object[0];
            this[ChipSeries.FnV2] = this[ChipSeries.FXY67T] = this[ChipSeries.FXY63T] = new Object[0];
            this[ChipSeries.FnV3] =
                    new Object[]
                    {
                        ColumnType.Sec, ColumnType.VoiceFile, ColumnType.SampleRate, ColumnType.PlaySpeed,
                        ColumnType.Factor, ColumnType.Mute,
                        ColumnType.MuteTime
                    };
            // AnVF67 and AnV456 get one shared instance, so writing an element through either key
            // changes what the other returns; FnV3 above has equal contents but its own array.
            this[ChipSeries.AnVF67] =
                this[ChipSeries.AnV456] =
                    new Object[]
                    {
                        ColumnType.Sec, ColumnType.VoiceFile, ColumnType.SampleRate, ColumnType.PlaySpeed,
                        ColumnType.Factor, ColumnType.Mute,
                        ColumnType.MuteTime
                    };
            // Reads the AnVF67 entry set just above, so it must stay after that assignment or the
            // indexer throws KeyNotFoundException; Fn23 then joins the same shared array.
            this[ChipSeries.Fn23] = this[ChipSeries.AnVF67];
            this[ChipSeries.FnP23] =
                    new Object[]
                    {
                        ColumnType.Sec, ColumnType.VoiceFile, ColumnType.SampleRate, ColumnType.PlaySpeed,
                        ColumnType.Factor, ColumnType.Mute, 
                        ColumnType.MuteTime
                    };
            this[ChipSeries.Fn2XX] =
                this[ChipSeries.Fn2X3] =
                    new Object[]
                    {
                        ColumnType.Sec, ColumnType.VoiceFile, ColumnType.SampleRate, ColumnType.PlaySpeed,
                        ColumnType.Factor, ColumnType.Mute,
                        ColumnType.MuteTime
                    };
            // Same copy-by-read as Fn23: FnBX23 becomes a third key on the Fn2XX and Fn2X3 array.
            this[ChipSeries.FnBX23] = this[ChipSeries.Fn2XX];

            this[ChipSeries.Fn6] = new Object[0];

            this[ChipSeries.FXY93] =
                                    new Object[]
                                    {
                                        ColumnType.Sec,
                                        ColumnType.VoiceFile,
                                        ColumnType.SampleRate,
                                        ColumnType.PlaySpeed,
                                        ColumnType.Factor,
                                        ColumnType.Mute,
                                        ColumnType.MuteTime
                                    };
            // Each of the remaining series gets its own seven-element array, in the same order as
            // the shared ones.
            this[ChipSeries.T2S6] = new Object[] { 
                        ColumnType.Sec,
                        ColumnType.VoiceFile,
                        ColumnType.SampleRate,
                        ColumnType.PlaySpeed,
                        ColumnType.Factor,
                        ColumnType.Mute,
                        ColumnType.MuteTime
			};
            this[ChipSeries.O1O6] = new Object[] { 
                        ColumnType.Sec,
                        ColumnType.VoiceFile,
                        ColumnType.SampleRate,
                        ColumnType.PlaySpeed,
                        ColumnType.Factor,
                        ColumnType.Mute,
                        ColumnType.MuteTime
			};
            this[ChipSeries.H2V6] = new Object[] { 
                        ColumnType.Sec,
                        ColumnType.VoiceFile,
                        ColumnType.SampleRate,
                        ColumnType.PlaySpeed,
                        ColumnType.Factor,
                        ColumnType.Mute,
                        ColumnType.MuteTime
			};
            this[ChipSeries.H2V5] = new Object[] { 
                        ColumnType.Sec,
                        ColumnType.VoiceFile,
                        ColumnType.SampleRate,
                        ColumnType.PlaySpeed,
                        ColumnType.Factor,
                        ColumnType.Mute,
                        ColumnType.MuteTime
			};
        }
    }
}
