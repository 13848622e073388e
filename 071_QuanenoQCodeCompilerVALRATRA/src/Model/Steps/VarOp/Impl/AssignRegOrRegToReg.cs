/*
 * Emits the 4-bit M_QCI_VarOrVar call, combining two registers into a register. Each of the three
 * registers is resolved by its plain name to obtain its page. After the Var4Bit flag, the command
 * pairs each page with that register's name, in target, first-source, second-source order.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using Quaneno.QCode.Compiler.VALRATRA.Resources;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignRegOrRegToReg : AbstractCommutativeBinaryOperandAssignCommand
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
        /// The class derives from the commutative base, as do the other OR steps in this set.
        /// </summary>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService os = provider.GetService<IOptionService>();
            IRegisterService rs = provider.GetService<IRegisterService>();
            Register targetReg = rs.GetRegisterByName(TargetOp.RegisterValue);
            Register sourceOp1Reg = rs.GetRegisterByName(SourceOp1.RegisterValue);
            Register sourceOp2Reg = rs.GetRegisterByName(SourceOp2.RegisterValue);

            return new NyasmCommand("M_QCI_VarOrVar", FirmwareApi.Var4Bit, CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(sourceOp1Reg.Page), CodegenHelper.AsExpression(SourceOp1.RegisterValue), CodegenHelper.AsExpression(sourceOp2Reg.Page), CodegenHelper.AsExpression(SourceOp2.RegisterValue));
        }
    }
}
