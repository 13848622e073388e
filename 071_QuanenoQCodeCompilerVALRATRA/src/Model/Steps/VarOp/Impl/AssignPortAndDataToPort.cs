/*
 * Emits code that stores the bitwise AND of a port and a number into a port. The overrides accept
 * a Port target, a Port first source and a Number second source. Codegen builds one M_QCI_PyAndDat
 * command from them.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignPortAndDataToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.Port; }
        }

        public override SymbolType RequiredSourceOp2Type
        {
            get { return SymbolType.Number; }
        }

        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.Port; }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var reg = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();

            // No operand is a register, so the register service result is not consulted. The
            // arguments are the target port, the source port and the number.
            return new NyasmCommand("M_QCI_PyAndDat", CodegenHelper.AsExpression(TargetOp.PortValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue));

        }

    }
}
