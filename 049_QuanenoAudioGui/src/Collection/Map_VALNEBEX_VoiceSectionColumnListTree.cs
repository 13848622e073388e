/*
 * Maps each chip family to the columns of its VALNEBEX grid, stored as boxed ColumnType values.
 * Seven families get entries. In every array Label comes first, Split second to last and a ROM
 * size column last. Mark, QIO signal, noise filter and optimizer columns appear only for some
 * families, and NY6, VALRATRA and NX1 each use their own factor column in place of Factor.
 */
using System.Collections.Generic;

using Quaneno.Audio.Gui.Core;
using Quaneno.Core;

namespace Quaneno.Audio.Gui.Collection
{
    #region Map_VALNEBEX_VoiceSectionColumnListTree
    /// <summary>
    /// Columns for the VALNEBEX grid, keyed by family; NY2 and NY3 have no entry here, so a lookup for
    /// them throws.
    /// </summary>
    internal class Map_VALNEBEX_VoiceSectionColumnListTree : Dictionary<ChipFamily, object[]>
    {
        #region Map_VALNEBEX_VoiceSectionColumnListTree
        /// <summary>
        /// Each instance builds fresh arrays. NY4 is the only family with FrameSize. NX1 is the
        /// only one with Algorithm, BitRate, Bandwidth and Loop, which makes its list the longest
        /// at fourteen columns, while TELTENIX has the shortest at six. NY5 has Mark and QioSignal
        /// but no NoiseFilter or Optimizer, and IxbeZo keeps Mark but has no QioSignal.
        /// </summary>
        public Map_VALNEBEX_VoiceSectionColumnListTree()
        {
            // Families up to VALRATRA report ROM size in words, while TELTENIX and NX1 use RomSizeBytes.
            this[ChipFamily.NY4] = new object[] {
                ColumnType.Label,
                ColumnType.FileName,
                ColumnType.SR,
                ColumnType.Factor,
                ColumnType.FrameSize,
                ColumnType.Mark,
                ColumnType.QioSignal,
                ColumnType.NoiseFilter,
                ColumnType.Optimizer,
                ColumnType.Split,
                ColumnType.RomSizeWords,
            };
            //NY5
            this[ChipFamily.NY5] = new object[] {
                ColumnType.Label,  
                ColumnType.FileName,
                ColumnType.SR,
                ColumnType.Factor,
                ColumnType.Mark,
                ColumnType.QioSignal,
                ColumnType.Split,
                ColumnType.RomSizeWords,
            };
            //IxbeZo
            this[ChipFamily.IxbeZo] = new object[] {
                ColumnType.Label,
                ColumnType.FileName,
                ColumnType.SR,
                ColumnType.Factor,
                ColumnType.Mark,
                ColumnType.Split,
                ColumnType.RomSizeWords,
            };
            //NY6
            this[ChipFamily.NY6] = new object[] {
                ColumnType.Label,
                ColumnType.FileName,
                ColumnType.SR,
                ColumnType.NY6Factor,
                ColumnType.NoiseFilter,
                ColumnType.Optimizer,
                ColumnType.Split,
                ColumnType.RomSizeWords
            };
            //VALRATRA
            this[ChipFamily.VALRATRA] = new object[] {
                ColumnType.Label,
                ColumnType.FileName,
                ColumnType.SR,
                ColumnType.NY7Factor,
                ColumnType.NoiseFilter,
                ColumnType.Optimizer,
                ColumnType.Split,
                ColumnType.RomSizeWords
            };
            //TELTENIX
            this[ChipFamily.TELTENIX] = new object[] {
                ColumnType.Label,
                ColumnType.FileName,
                ColumnType.SR,
                ColumnType.Factor,
                ColumnType.Split,
                ColumnType.RomSizeBytes,
            };
            //NX1
            this[ChipFamily.NX1] = new object[] { 
                ColumnType.Label,
                ColumnType.FileName,
                ColumnType.SR,
                ColumnType.Algorithm,
                ColumnType.NX1Factor,
                ColumnType.BitRate,
                ColumnType.Bandwidth,
                ColumnType.Loop,
                ColumnType.Mark,
                ColumnType.QioSignal,
                ColumnType.NoiseFilter,
                ColumnType.Optimizer,
                ColumnType.Split,
                ColumnType.RomSizeBytes                
            };
        }
        #endregion
    }
    #endregion
}
