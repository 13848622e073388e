using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Increments a 4-bit register.
    /// </summary>
    internal class RegInc : AbstractUnaryOperationCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER; }
        }

        /// <summary>
        /// The register page precedes its name; Var4Bit picks the 4-bit form of the macro.
        /// </summary>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService rs = provider.GetService<IRegisterService>();

            Register targetReg = rs.GetRegisterByName(TargetOp.RegisterValue);

            return new NyasmCommand("M_QCI_IncVar", FirmwareApi.Var4Bit, CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue));
        }
    }
}
