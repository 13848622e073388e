/*
 * Emits code that stores the sum of a port and a register into a port. The second source must be a
 * REGISTER, so Codegen looks up that register's page before building one M_QCI_PyAddVar command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignPortAddRegToPort : AbstractCommutativeBinaryOperandAssignCommand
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

            // The page comes from the second source, because the target and the first source are
            // ports and have no page.
            var srcReg = reg.GetRegisterByName(SourceOp2.RegisterValue);

            // The arguments are the target port and the source port, then the source register as a
            // page and name pair.
            return new NyasmCommand("M_QCI_PyAddVar", CodegenHelper.AsExpression(TargetOp.PortValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsExpression(srcReg.Page), CodegenHelper.AsExpression(SourceOp2.RegisterValue));
        }

    }
}
