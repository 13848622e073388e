using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Inverts one bit of a 4-bit register.
    /// </summary>
    internal class NotRegBit : AbstractUnaryOperationCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER_BIT; }
        }

        /// <summary>
        /// The argument order is width, page, register, bit index.
        /// </summary>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService rs = provider.GetService<IRegisterService>();

            Register targetReg = rs.GetRegisterByName(TargetOp.RegisterValue);

            return new NyasmCommand("M_QCI_InvVarb", FirmwareApi.Var4Bit, CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(TargetOp.RegisterBitValue));
        }
    }
}
