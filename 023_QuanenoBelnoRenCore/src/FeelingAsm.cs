/*
 * Writes a listing for a Feeling FtcFile. Configuration entries whose title and value are both
 * non-empty become ";Title : Value" comment lines, and a null entry is skipped. GenerateBaseAsm
 * then writes the body. Another file type or any exception yields false.
 */
using System;
using System.IO;
using Quaneno.BelnoRen.Core.Feeling;

namespace Quaneno.BelnoRen.Core
{
    internal class FeelingAsm : BaseAsm
    {
        internal FeelingAsm(IBinFile binFile) : base(binFile)
        {
        }

        public override bool Generate(StreamWriter sw)
        {
            try
            {
                var fileFile = BinFile as FtcFile;
                if (fileFile == null) return false;

                foreach (ConfigTypes type in Enum.GetValues(typeof(ConfigTypes)))
                {
                    var config = fileFile.ConfigString(type);
                    if (!string.IsNullOrEmpty(config?.Title) && !string.IsNullOrEmpty(config.Value))
                        sw.WriteLine(";" + config.Title + " : " + fileFile.ConfigString(type).Value);
                }
                return GenerateBaseAsm(sw);
            }
            catch
            {
                return false;
            }
        }
    }
}
