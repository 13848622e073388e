/*
 * Emits code that stores the AND of a port and a number into a register. The target must be a
 * REGISTER, so Codegen looks up its page and builds one M_QCI_PyAndDat-style register form,
 * M_QCI_PxAndDat.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignPortAndDataToReg : AbstractCommutativeBinaryOperandAssignCommand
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

            // The lookup uses the plain target name and yields the page that precedes the register
            // name in the emitted arguments.
            var dstReg = reg.GetRegisterByName(TargetOp.RegisterValue);
            // The arguments are the destination page, the destination name, the source port and
            // the number.
            return new NyasmCommand("M_QCI_PxAndDat", CodegenHelper.AsExpression(dstReg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }

    }
}
