/*
 * Emits M_QCI_PxOrVar for a port combined with a register into a register target. Both register
 * operands need their pages, so the target and the second source are each resolved through the
 * register service before the command is built.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using Quaneno.QCode.Compiler.VALRATRA.Resources;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignPortOrRegToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.PORT; }
        }
        public override SymbolType RequiredSourceOp2Type
        {
            get { return SymbolType.REGISTER; }
        }
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER; }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService os = provider.GetService<IOptionService>();
            IRegisterService rs = provider.GetService<IRegisterService>();
            Register targetReg = rs.GetRegisterByName(TargetOp.RegisterValue);
            Register sourceOp2Ref = rs.GetRegisterByName(SourceOp2.RegisterValue);

            // Each register contributes a page-then-name pair, and the port value sits between the
            // target pair and the source pair.
            return new NyasmCommand("M_QCI_PxOrVar", CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(SourceOp1.PortValue), CodegenHelper.AsExpression(sourceOp2Ref.Page), CodegenHelper.AsExpression(SourceOp2.RegisterValue));
        }
    }
}
