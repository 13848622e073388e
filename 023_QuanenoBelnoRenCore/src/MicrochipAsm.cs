/*
 * Hands the whole listing to the shared GenerateBaseAsm without configuration lines, and reports
 * any thrown exception as false.
 */
using System.IO;

namespace Quaneno.BelnoRen.Core
{
    internal class MicrochipAsm : BaseAsm
    {
        public MicrochipAsm(IBinFile binFile)
            : base(binFile)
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
