/*
 * Writes an assembly listing for an Alpha BinFile. Every configuration entry with a non-empty
 * title becomes a ";Title : Value" comment line, and then GenerateBaseAsm appends the shared body.
 * It returns false if BinFile is another type or anything throws, and lines already written stay
 * in the writer.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.BelnoRen.Core.Alpha;

namespace Quaneno.BelnoRen.Core
{
    internal class AlphaAsm : BaseAsm
    {
        internal AlphaAsm(IBinFile binFile)
            : base(binFile)
        {
        }

        public override bool Generate(StreamWriter sw)
        {
            try
            {
                var binFile = BinFile as BinFile;
                if (binFile == null) return false;

                foreach (var type in Enum.GetValues(typeof(ConfigTypes)).Cast<ConfigTypes>().Where(type => !string.IsNullOrEmpty(binFile.ConfigString(type).Title)))
                {
                    sw.WriteLine(";" + binFile.ConfigString(type).Title + " : " + binFile.ConfigString(type).Value);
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
