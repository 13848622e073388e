/*
 * Maps each chip family to the columns of two grids, the voice encoder grid and the SPI encoder
 * grid, stored as boxed ColumnType values. The voice encoder map covers nine families and the SPI
 * map six, so an indexer lookup of NY2, NY3 or NY5 in the SPI map throws KeyNotFoundException.
 * Each constructor builds new arrays per instance.
 */
using System.Collections.Generic;

using Quaneno.Audio.Gui.Core;
using Quaneno.Core;

namespace Quaneno.Audio.Gui.Collection
{
    #region Map_Voice_Encoder_VoiceSectionColumnListTree
    /// <summary>
    /// Every array starts with No, FileName and SR. All families except NY2 and NY3 include RomSize
    /// and end with Status, using a single RomSize column where the VALNEBEX grid splits ROM size
    /// into words and bytes.
    /// </summary>
    internal class Map_Voice_Encoder_VoiceSectionColumnListTree : Dictionary<ChipFamily, object[]>
    {
        #region Map_Voice_Encoder_VoiceSectionColumnListTree
        /// <summary>
        /// NY2 and NY3 list the same four columns, and IxbeZo and TELTENIX list the same seven. NY5
        /// is the only family with PCT and AD5, and NY4 the only one with FrameSize. NX1 has the
        /// most columns, fifteen, adding Algorithm, BitRate, Bandwidth and Loop.
        /// </summary>
        public Map_Voice_Encoder_VoiceSectionColumnListTree()
        {
            //NY2
            this[ChipFamily.NY2] = new object[] {
                ColumnType.No,
                ColumnType.FileName,
                ColumnType.SR,
                ColumnType.Factor                
            };
            //NY3
            this[ChipFamily.NY3] = new object[] {
                ColumnType.No,
                ColumnType.FileName,
                ColumnType.SR,
                ColumnType.Factor                
            };
            //NY4
            this[ChipFamily.NY4] = new object[] {
                ColumnType.No,
                ColumnType.FileName,
                ColumnType.SR,
                ColumnType.Factor,
                ColumnType.FrameSize,
                ColumnType.RomSize,
                ColumnType.Mark,
                ColumnType.QioSignal,
                ColumnType.NoiseFilter,
                ColumnType.Optimizer,
                ColumnType.Split,
                ColumnType.Status
            };
            //NY5
            this[ChipFamily.NY5] = new object[] {
                ColumnType.No,
                ColumnType.FileName,
                ColumnType.SR,
                ColumnType.Factor,
                ColumnType.RomSize,
                ColumnType.Mark,
                ColumnType.QioSignal,
                ColumnType.Split,
                ColumnType.PCT,
                ColumnType.AD5,
                ColumnType.Status
            };
            //IxbeZo
            this[ChipFamily.IxbeZo] = new object[] {
                ColumnType.No,
                ColumnType.FileName,
                ColumnType.SR,
                ColumnType.Factor,
                ColumnType.RomSize,
                ColumnType.Split,
                ColumnType.Status
            };
            //NY6
            this[ChipFamily.NY6] = new object[] {
                ColumnType.No,
                ColumnType.FileName,
                ColumnType.SR,
                ColumnType.NY6Factor,
                ColumnType.RomSize,
                ColumnType.NoiseFilter,
                ColumnType.Optimizer,
                ColumnType.Split,
                ColumnType.Status
            };
            //VALRATRA
            this[ChipFamily.VALRATRA] = new object[] {
                ColumnType.No,
                ColumnType.FileName,
                ColumnType.SR,
                ColumnType.NY7Factor,
                ColumnType.RomSize,
                ColumnType.NoiseFilter,
                ColumnType.Optimizer,
                ColumnType.Split,
                ColumnType.Status
            };
            //TELTENIX
            this[ChipFamily.TELTENIX] = new object[] {
                ColumnType.No,
                ColumnType.FileName,
                ColumnType.SR,
                ColumnType.Factor,
                ColumnType.RomSize,
                ColumnType.Split,
                ColumnType.Status
            };
            //NX1
            this[ChipFamily.NX1] = new object[] {
                ColumnType.No,
                ColumnType.FileName,
                ColumnType.SR,
                ColumnType.Algorithm,
                ColumnType.NX1Factor,
                ColumnType.BitRate,
                ColumnType.Bandwidth,
                ColumnType.RomSize,
                ColumnType.Loop,
                ColumnType.Mark,
                ColumnType.QioSignal,
                ColumnType.NoiseFilter,
                ColumnType.Optimizer,
                ColumnType.Split,
                ColumnType.Status
            };
        }
        #endregion
    }
    #endregion

    #region Map_SPI_Encoder_VoiceSectionColumnListTree
    /// <summary>
    /// Columns for the SPI encoder grid, with Sec first in every array and no Split or Status
    /// column. Most families use SPIEncoder_SR and end with MemorySize; NY6 differs by using SR and
    /// ending with RomSize.
    /// </summary>
    internal class Map_SPI_Encoder_VoiceSectionColumnListTree : Dictionary<ChipFamily, object[]>
    {
        #region Map_SPI_Encoder_VoiceSectionColumnListTree
        /// <summary>
        /// PlaySpeed appears only for NY6, VALRATRA and TELTENIX. NX1 orders its columns
        /// differently from the voice encoder map: Bandwidth comes before NX1Factor here, and Loop
        /// sits just before MemorySize.
        /// </summary>
        public Map_SPI_Encoder_VoiceSectionColumnListTree()
        {
            // NY4 and IxbeZo get identical five-column lists.
            this[ChipFamily.NY4] = new object[] {
                ColumnType.Sec,
                ColumnType.FileName,
                ColumnType.SPIEncoder_SR,
                ColumnType.Factor,
                ColumnType.MemorySize,
            };
            //IxbeZo
            this[ChipFamily.IxbeZo] = new object[] {
                ColumnType.Sec,
                ColumnType.FileName,
                ColumnType.SPIEncoder_SR,
                ColumnType.Factor,
                ColumnType.MemorySize,
            };
            //NY6
            this[ChipFamily.NY6] = new object[] {
                ColumnType.Sec,
                ColumnType.FileName,
                ColumnType.SR,
                ColumnType.PlaySpeed,
                ColumnType.NY6Factor,
                ColumnType.NoiseFilter,
                ColumnType.Optimizer,
                ColumnType.RomSize
            };
            //VALRATRA
            this[ChipFamily.VALRATRA] = new object[] {
                ColumnType.Sec,
                ColumnType.FileName,
                ColumnType.SPIEncoder_SR,
                ColumnType.PlaySpeed,
                ColumnType.NY7Factor,
                ColumnType.MemorySize,
            };
            //TELTENIX
            this[ChipFamily.TELTENIX] = new object[] {
                ColumnType.Sec,
                ColumnType.FileName,
                ColumnType.SPIEncoder_SR,
                ColumnType.PlaySpeed,
                ColumnType.Factor,
                ColumnType.MemorySize
            };
            //NX1
            this[ChipFamily.NX1] = new object[] {
                ColumnType.Sec,
                ColumnType.FileName,
                ColumnType.SPIEncoder_SR,
                ColumnType.Algorithm,
                ColumnType.Bandwidth,
                ColumnType.NX1Factor,
                ColumnType.BitRate,
                ColumnType.QioSignal,
                ColumnType.NoiseFilter,
                ColumnType.Optimizer,
                ColumnType.Loop,
                ColumnType.MemorySize
            };
        }
        #endregion
    }
    #endregion
}
