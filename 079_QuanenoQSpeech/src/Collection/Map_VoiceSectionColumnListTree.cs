/*
 * Maps each chip series to an ordered array of boxed ColumnType values, built once in the
 * constructor. The arrays fall into three shapes. SEEDLINGX and SCORE1 to SCORE3 have seven
 * entries without Factor. MD5R, SEEDLING, G10K, SCORE4, FnV2, FXY67T, FXY63T and Fn6 have eight
 * entries with Factor. The rest have seven entries with PlaySpeed but no Mute or MuteTime. Keys
 * joined by chained assignment, or by reading an earlier entry, share one array instance.
 */
using System;
using System.Collections.Generic;
using Quaneno.QSpeech.Core;

namespace Quaneno.QSpeech.Collection
{
    internal class Map_VoiceSectionColumnListTree : Dictionary<ChipSeries, Object[]>
    {
        public Map_VoiceSectionColumnListTree()
        {
            // This list lacks Factor, which the MD5R group below places between SampleRate and
            // RomSize.
            this[ChipSeries.SEEDLINGX] =
                new object[]
                {ColumnType.Sec, ColumnType.VoiceFile, ColumnType.SampleRate, ColumnType.RomSize, ColumnType.VoiceTime, ColumnType.Mute, ColumnType.MuteTime};
			this[ChipSeries.MD5R] =
			this[ChipSeries.SEEDLING] =
			this[ChipSeries.G10K] = new object[] { 
				ColumnType.Sec,ColumnType.VoiceFile,ColumnType.SampleRate, ColumnType.Factor, ColumnType.RomSize, ColumnType.VoiceTime, ColumnType.Mute, ColumnType.MuteTime };
            this[ChipSeries.SCORE2] =
            this[ChipSeries.SCORE1] =
            this[ChipSeries.SCORE3] =
                new object[]
                {ColumnType.Sec, ColumnType.VoiceFile, ColumnType.SampleRate, ColumnType.RomSize, ColumnType.VoiceTime, ColumnType.Mute, ColumnType.MuteTime};
			this[ChipSeries.SCORE4] = new object[] { 
				ColumnType.Sec,ColumnType.VoiceFile,ColumnType.SampleRate, ColumnType.Factor, ColumnType.RomSize, ColumnType.VoiceTime, ColumnType.Mute, ColumnType.MuteTime };
            this[ChipSeries.FnV2] =
			this[ChipSeries.FXY67T] =
			this[ChipSeries.FXY63T] = new object[] { 
				ColumnType.Sec,ColumnType.VoiceFile,ColumnType.SampleRate, ColumnType.Factor, ColumnType.RomSize, ColumnType.VoiceTime, ColumnType.Mute, ColumnType.MuteTime };
            // From here on, the arrays put PlaySpeed after SampleRate and end at VoiceTime,
            // without Mute and MuteTime.
            this[ChipSeries.FnV3] = new object[] { 
				ColumnType.Sec,ColumnType.VoiceFile,ColumnType.SampleRate,ColumnType.PlaySpeed, ColumnType.Factor, ColumnType.RomSize, 
                    ColumnType.VoiceTime };
            this[ChipSeries.AnVF67] =
			this[ChipSeries.AnV456] = new object[] { 
				ColumnType.Sec,ColumnType.VoiceFile,ColumnType.SampleRate,ColumnType.PlaySpeed, ColumnType.Factor, ColumnType.RomSize, 
                    ColumnType.VoiceTime };
			// Both lines read the AnVF67 entry, so they must stay below its assignment. Four keys
			// end up sharing one array, and changing an element through any of them changes all
			// four.
			this[ChipSeries.FnPX6] = this[ChipSeries.AnVF67];
			this[ChipSeries.Fn23] = this[ChipSeries.AnVF67];
			this[ChipSeries.FnP23] = new object[] { 
				ColumnType.Sec,ColumnType.VoiceFile,ColumnType.SampleRate,ColumnType.PlaySpeed, ColumnType.Factor, ColumnType.RomSize, 
                    ColumnType.VoiceTime };
			// One array shared by three keys, equal in content to the AnVF67 array but a separate
			// instance.
			this[ChipSeries.Fn2XX] =
			this[ChipSeries.Fn2X3] =
			this[ChipSeries.FnBX23] = new object[] { 
				ColumnType.Sec,ColumnType.VoiceFile,ColumnType.SampleRate,ColumnType.PlaySpeed, ColumnType.Factor, ColumnType.RomSize, 
                    ColumnType.VoiceTime };

            // Fn6 goes back to the eight-entry shape with Factor, Mute and MuteTime, unlike the
            // series around it.
            this[ChipSeries.Fn6] = new object[] { 
				ColumnType.Sec,ColumnType.VoiceFile,ColumnType.SampleRate, ColumnType.Factor, ColumnType.RomSize, ColumnType.VoiceTime, ColumnType.Mute, ColumnType.MuteTime 
			};

			// The last five series get equal seven-entry arrays, each its own instance, so
			// changing one leaves the others as they are.
			this[ChipSeries.FXY93] = new object[] { 
				ColumnType.Sec,ColumnType.VoiceFile,
				ColumnType.SampleRate,ColumnType.PlaySpeed,ColumnType.Factor,
                ColumnType.RomSize,
					ColumnType.VoiceTime
			};
			this[ChipSeries.T2S6] = new object[] { 
				ColumnType.Sec,ColumnType.VoiceFile,
				ColumnType.SampleRate,ColumnType.PlaySpeed, ColumnType.Factor, ColumnType.RomSize,
					ColumnType.VoiceTime
			};
			this[ChipSeries.O1O6] = new object[] { 
				ColumnType.Sec,ColumnType.VoiceFile,
				ColumnType.SampleRate,ColumnType.PlaySpeed, ColumnType.Factor, ColumnType.RomSize,
					ColumnType.VoiceTime
			};
			this[ChipSeries.H2V6] = new object[] { 
				ColumnType.Sec,ColumnType.VoiceFile,
				ColumnType.SampleRate,ColumnType.PlaySpeed, ColumnType.Factor, ColumnType.RomSize,
					ColumnType.VoiceTime
			};
			this[ChipSeries.H2V5] = new object[] { 
				ColumnType.Sec,ColumnType.VoiceFile,
				ColumnType.SampleRate,ColumnType.PlaySpeed, ColumnType.Factor, ColumnType.RomSize,
					ColumnType.VoiceTime
			};
        }
    }
}
