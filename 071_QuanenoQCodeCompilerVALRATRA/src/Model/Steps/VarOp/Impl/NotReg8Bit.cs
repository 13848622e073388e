using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Inverts one bit of an 8-bit register.
    /// </summary>
    internal class NotReg8Bit : AbstractUnaryOperationCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER8_BIT; }
        }

        /// <summary>
        /// The page comes from the "l" register; the bare name and the bit index follow.
        /// </summary>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService rs = provider.GetService<IRegisterService>();

            Register targetReg = rs.GetRegisterByName(TargetOp.RegisterValue + "l");

            return new NyasmCommand("M_QCI_InvVarb", FirmwareApi.Var8Bit, CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(TargetOp.RegisterBitValue));
        }
    }
}
