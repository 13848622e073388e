/*
 * Emits code that stores the sum of a port and a number into a register. The overrides allow only
 * a REGISTER target, a Port first source and a Number second source. Codegen looks up the target
 * register to get its page and builds one M_QCI_PxAddDat command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignPortAddDataToReg : AbstractCommutativeBinaryOperandAssignCommand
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
            get { return SymbolType.REGISTER; }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var reg = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();

            // The target name is looked up unchanged, with no "l" suffix. Only the returned Page
            // is used; the register itself is still passed by name.
            var regInfo = reg.GetRegisterByName(TargetOp.RegisterValue);

            // The arguments are the destination page, the destination register name, the source
            // port and the number.
            return new NyasmCommand("M_QCI_PxAddDat", CodegenHelper.AsExpression(regInfo.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }

    }
}
