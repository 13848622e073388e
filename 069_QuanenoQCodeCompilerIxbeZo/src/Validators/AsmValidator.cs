using System;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    /// <summary>
    /// Rejects asm block names that are built-in registers or reserved names; a register name
    /// gets only the register error.
    /// </summary>
    internal class AsmValidator : IIxbeZoValidator
    {
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            foreach (var asm in provider.GetService<IAsmService>().Items)
            {
                if (BuiltinRegisterNameChecker.CheckIsRegister(asm.Name))
                    ec.Add(asm.Location, QCodeErrorId.E_RegisterNotAllow);
                else if (QCodeReservedNames.Exists(asm.Name))
                    ec.Add(asm.Location, QCodeErrorId.E_ID_CONFLICT_WITH_KEYWORD, asm.Name);
            }
        }
    }
}
