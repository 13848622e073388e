/*
 * Emits code that stores the AND of a port and a register into a port. The second source is a
 * REGISTER, so Codegen fetches its page and builds one M_QCI_PyAndVar command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignPortAndRegToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.Port; }
        }

        public override SymbolType RequiredSourceOp2Type
        {
            get { return SymbolType.REGISTER; }
        }

        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.Port; }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var reg = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();

            // Only the second source is a register, so it is the only operand whose page is looked
            // up.
            var srcReg = reg.GetRegisterByName(SourceOp2.RegisterValue);
            // The arguments are the target port and the source port, then the source register's
            // page and name.
            return new NyasmCommand("M_QCI_PyAndVar", CodegenHelper.AsExpression(TargetOp.PortValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsExpression(srcReg.Page), CodegenHelper.AsExpression(SourceOp2.RegisterValue));
        }

    }
}
