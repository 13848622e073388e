using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Emits a left shift of a 4-bit register by another 4-bit register into a 4-bit register.
    /// </summary>
    internal class AssignRegLeftShiftRegToReg : AbstractBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.REGISTER; }
        }
        public override SymbolType RequiredSourceOp2Type
        {
            get { return SymbolType.REGISTER; }
        }
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER; }
        }

        /// <summary>
        /// The first source is shifted by the value of the second source; the operand order must be kept because the shift is not commutative.
        /// </summary>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService rs = provider.GetService<IRegisterService>();

            Register targetReg = rs.GetRegisterByName(TargetOp.RegisterValue);
            Register sourceOp1Reg = rs.GetRegisterByName(SourceOp1.RegisterValue);
            Register sourceOp2Reg = rs.GetRegisterByName(SourceOp2.RegisterValue);

            return new NyasmCommand("M_QCI_VarLsVar", FirmwareApi.Var4Bit, CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(sourceOp1Reg.Page), CodegenHelper.AsExpression(SourceOp1.RegisterValue), CodegenHelper.AsExpression(sourceOp2Reg.Page), CodegenHelper.AsExpression(SourceOp2.RegisterValue));
        }
    }
}
