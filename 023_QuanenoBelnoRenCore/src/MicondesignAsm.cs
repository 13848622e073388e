/*
 * Builds the listing entirely through GenerateBaseAsm with no configuration header, and any
 * exception becomes false.
 */
using System.IO;

namespace Quaneno.BelnoRen.Core
{
    internal class MiconDesignAsm : BaseAsm
    {
        internal MiconDesignAsm(IBinFile binFile) : base(binFile)
        {
        }

        public override bool Generate(StreamWriter sw)
        {
            try
            {
                return GenerateBaseAsm(sw);
            }
            catch
            {
                return false;
            }
        }
    }
}
