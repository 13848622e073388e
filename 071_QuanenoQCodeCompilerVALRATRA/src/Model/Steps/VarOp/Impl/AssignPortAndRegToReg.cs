/*
 * Emits code that stores the AND of a port and a register into a register. Both the target and the
 * second source are registers. Codegen therefore makes two page lookups and builds one
 * M_QCI_PxAndVar command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignPortAndRegToReg : AbstractCommutativeBinaryOperandAssignCommand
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
            get { return SymbolType.REGISTER; }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var reg = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();

            // Both pages are needed because each register is passed as a page followed by a name.
            var dstReg = reg.GetRegisterByName(TargetOp.RegisterValue);
            var srcReg = reg.GetRegisterByName(SourceOp2.RegisterValue);

            // The register names are wrapped directly in NyasmIdentifierExpression rather than
            // going through CodegenHelper.AsExpression, as the other commands do. Argument order:
            // destination page and name, source port, source page and name.
            return new NyasmCommand("M_QCI_PxAndVar", CodegenHelper.AsExpression(dstReg.Page),
                new NyasmIdentifierExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsExpression(srcReg.Page),
                new NyasmIdentifierExpression(SourceOp2.RegisterValue));
        }

    }
}
