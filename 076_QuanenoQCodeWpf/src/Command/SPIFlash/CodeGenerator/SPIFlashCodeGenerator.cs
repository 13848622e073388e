/*
 * Holds SPI0 and SPI1 flash settings in two plain holder objects and turns them into a fixed array
 * of token and value pairs for the option editor. Callers fill SPI0 and SPI1 through the get-only
 * properties, which are created once per generator, and then call Generate. Erase times are
 * formatted with an "ms" suffix. The four trailing entries carry only a name, with a null value
 * and a false flag.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Wpf.Editor;
using System.Windows.Controls;

namespace Quaneno.QCode.Wpf.Command.SPIFlash.CodeGenerator
{
    internal class SPIFlashCodeGenerator
    {
        public SPI0Flash SPI0 { get; } = new SPI0Flash();

        public SPI1Flash SPI1 { get; } = new SPI1Flash();

        /// <summary>
        /// Entry order is fixed: nine SPI0 entries, then three SPI1 entries, then four name-only
        /// entries. For each erase time the third argument is true only when the time is positive.
        /// For example, a BlockEraseMaxTime of 0 gives "0ms" with false, and 200 gives "200ms" with
        /// true. A null PB4PB5_Power is passed as an empty string, while the other null strings
        /// pass through as null.
        /// </summary>
        public VariableAssignStatementContent[] Generate()
        {
            var rlt = new VariableAssignStatementContent[]{
                                new VariableAssignStatementContent(Tokens_SPI.SPI0_Data_Access,SPI0.DataAccessMode),
                                new VariableAssignStatementContent(Tokens_SPI.SPI0_Code_Access,SPI0.CodeAccessMode),
                                new VariableAssignStatementContent(Tokens_SPI.XIP,SPI0.XIP),
                                new VariableAssignStatementContent(Tokens_SPI.Release_PB4_PB5,SPI0.ReleasePB4PB5),
                                new VariableAssignStatementContent(Tokens_SPI.Keep_SPI0_VDD,SPI0.VDD_Keep_When_Sleep),
                                new VariableAssignStatementContent(Tokens_SPI.SPI0_BE_MaxTime, $"{SPI0.BlockEraseMaxTime}ms",SPI0.BlockEraseMaxTime>0),
                                new VariableAssignStatementContent(Tokens_SPI.SPI0_SE_MaxTime, $"{SPI0.SectorEraseMaxTime}ms",SPI0.SectorEraseMaxTime>0),
                                new VariableAssignStatementContent(Tokens_SPI.SPI0_SE_MaxTime, $"{SPI0.SectorEraseMaxTime}ms",SPI0.SectorEraseMaxTime>0),
                                new VariableAssignStatementContent(Tokens_SPI.PB4PB5_POWER_SORCE, SPI0.PB4PB5_Power??""),

                                new VariableAssignStatementContent(Tokens_SPI.SPI1_Datat_Access,SPI1.DataAccessMode),
                                new VariableAssignStatementContent(Tokens_SPI.SPI1_BE_MaxTime, $"{SPI1.BlockEraseMaxTime}ms",SPI1.BlockEraseMaxTime>0),
                                new VariableAssignStatementContent(Tokens_SPI.SPI1_SE_MaxTime, $"{SPI1.SectorEraseMaxTime}ms",SPI1.SectorEraseMaxTime>0),

                                new VariableAssignStatementContent("SPI_Data_Access_Mode",null,false),
                                new VariableAssignStatementContent("SPI_Code_Access_Mode",null,false),
                                new VariableAssignStatementContent("SPI_AntiCopy_Success",null,false),
                                new VariableAssignStatementContent("SPI_AntiCopy_Fail",null,false)
                        };
            return rlt;
        }
    }

    /// <summary>
    /// Plain settings holder for SPI0. Its integer erase times default to 0, which Generate passes
    /// with a false flag.
    /// </summary>
    internal class SPI0Flash
    {
        public string DataAccessMode { get; set; }

        public string XIP { get; set; }

        public string CodeAccessMode { get; set; }

        public string ReleasePB4PB5 { get; set; }

        public string VDD_Keep_When_Sleep { get; set; }



        public string PB4PB5_Power { get; set; }

        public int SectorEraseMaxTime { get; set; }

        public int BlockEraseMaxTime { get; set; }


    }

    /// <summary>
    /// SPI1 counterpart, with only the data access mode and the two erase times.
    /// </summary>
    internal class SPI1Flash
    {
        public string DataAccessMode { get; set; }


        public int SectorEraseMaxTime { get; set; }

        public int BlockEraseMaxTime { get; set; }
    }


}
