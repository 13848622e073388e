using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Decrements an 8-bit register.
    /// </summary>
    internal class Reg8Dec : AbstractUnaryOperationCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER8; }
        }

        /// <summary>
        /// The page comes from the "l" register while the bare name is emitted.
        /// </summary>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService rs = provider.GetService<IRegisterService>();

            Register targetReg = rs.GetRegisterByName(TargetOp.RegisterValue + "l");

            return new NyasmCommand("M_QCI_DecVar", FirmwareApi.Var8Bit, CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue));
        }
    }
}
