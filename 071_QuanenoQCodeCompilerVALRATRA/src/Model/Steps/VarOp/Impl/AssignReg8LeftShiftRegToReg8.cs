using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Emits a left shift of an 8-bit register by a 4-bit register's value into an 8-bit register.
    /// </summary>
    internal class AssignReg8LeftShiftRegToReg8 : AbstractBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.REGISTER8; }
        }
        public override SymbolType RequiredSourceOp2Type
        {
            get { return SymbolType.REGISTER; }
        }
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER8; }
        }

        /// <summary>
        /// The shifted value and the target are 8-bit, but the shift count is a 4-bit register, looked up without the "l" suffix.
        /// </summary>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService rs = provider.GetService<IRegisterService>();

            Register targetReg = rs.GetRegisterByName(TargetOp.RegisterValue + "l");
            Register sourceOp1Reg = rs.GetRegisterByName(SourceOp1.RegisterValue + "l");
            Register sourceOp2Reg = rs.GetRegisterByName(SourceOp2.RegisterValue);

            return new NyasmCommand("M_QCI_VarLsVar", FirmwareApi.Var8Bit, CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(sourceOp1Reg.Page), CodegenHelper.AsExpression(SourceOp1.RegisterValue), CodegenHelper.AsExpression(sourceOp2Reg.Page), CodegenHelper.AsExpression(SourceOp2.RegisterValue));
        }
    }
}
