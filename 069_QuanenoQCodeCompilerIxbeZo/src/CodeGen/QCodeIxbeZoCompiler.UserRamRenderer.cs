/*
 * Writes register definitions as #define lines. These are the named registers grouped by page, a
 * fixed set of general register aliases, and VAROP temp aliases that depend on the program
 * configuration.
 */
using System.Linq;
using Quaneno.Bin;
using System.IO;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.Core;
using Quaneno.Bin.Html;
using Quaneno.Logger;
using Quaneno.QCode.Compiler.IxbeZo.Services.ThirdParty;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen
{
    internal class UserRamRenderer
    {
        public void Write(TextWriter output, IRegisterService registers, IProgramConfigService config)
        {
            // Pages appear in the order of their first register, and registers keep their order
            // within a page. Addresses print in uppercase hex, so 26 becomes 0x1A.
            foreach (var pageRegisters in from o in registers.Registers
                                          group o by o.Page)
            {
                output.WriteLine(string.Format("; Page {0}", pageRegisters.Key));
                foreach (var reg in pageRegisters)
                {
                    output.WriteLine(string.Format("#define {0} 0x{1:X}", reg.Name, reg.Address));
                }
            }
            output.WriteLine();

            // 汎用レジスタの定義
            for (int i = 0; i < 448; i += 2)
            {
                // The loop covers R0 to R447 in pairs, giving 224 aliases, X0 to X223. Xn and XnL
                // name R(2n), and XnH names R(2n+1), so i = 4 writes X2 and X2L as R4 and X2H as
                // R5.
                output.WriteLine("#define X{0} R{1}", i / 2, i);
                output.WriteLine("#define X{0}L R{1}", i / 2, i);
                output.WriteLine("#define X{0}H R{1}", i / 2, i + 1);
                output.WriteLine();
            }

            // 手動割り当て関連
            if (config.IsAnySet(ConfigId.VAROP_TEMP1H) && config.IsAnySet(ConfigId.VAROP_TEMP1L))
            {
                // Each combined alias is written only when both its high and low halves are
                // configured, and it maps to the low half's name.
                output.WriteLine(string.Format("#define {0} {1}", RegisterName.VAROP_TEMP1, RegisterName.VAROP_TEMP1L));
            }
            if (config.IsAnySet(ConfigId.VAROP_TEMP2H) && config.IsAnySet(ConfigId.VAROP_TEMP2L))
            {
                output.WriteLine(string.Format("#define {0} {1}", RegisterName.VAROP_TEMP2, RegisterName.VAROP_TEMP2L));
            }
            if (config.IsAnySet(ConfigId.VAROP_TEMP3H) && config.IsAnySet(ConfigId.VAROP_TEMP3L))
            {
                output.WriteLine(string.Format("#define {0} {1}", RegisterName.VAROP_TEMP3, RegisterName.VAROP_TEMP3L));
            }
        }
    }
}
