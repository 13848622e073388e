/*
 * Emits code that stores the sum of a REGISTER and a port into a REGISTER. Here the register is
 * the first source and the port is the second. Codegen looks up both register pages and builds one
 * M_QCI_PxAddVar command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignRegAddPortToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.REGISTER; }
        }

        public override SymbolType RequiredSourceOp2Type
        {
            get { return SymbolType.Port; }
        }

        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER; }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var reg = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();

            // Two lookups are made: one for the destination page and one for the first source,
            // which is the register operand here.
            var dstReg = reg.GetRegisterByName(TargetOp.RegisterValue);
            var srcReg = reg.GetRegisterByName(SourceOp1.RegisterValue);
            
            // The port is emitted before the source register even though it is SourceOp2. The
            // macro's order is destination, port, then register, as in AssignPortAddRegToPort's
            // register argument placement.
            return new NyasmCommand("M_QCI_PxAddVar", CodegenHelper.AsExpression(dstReg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp2.PortValue),
                CodegenHelper.AsExpression(srcReg.Page), CodegenHelper.AsExpression(SourceOp1.RegisterValue));
        }

    }
}
