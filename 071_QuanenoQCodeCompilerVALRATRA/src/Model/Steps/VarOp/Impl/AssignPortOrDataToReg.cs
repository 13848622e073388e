/*
 * Emits an M_QCI_PxOrDat macro call that combines a port with a constant into a register. Only the
 * target is a register, so only its page is looked up. The source port and the constant are passed
 * as plain values.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using Quaneno.QCode.Compiler.VALRATRA.Resources;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignPortOrDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.PORT; }
        }
        public override SymbolType RequiredSourceOp2Type
        {
            get;
        }
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER; }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService os = provider.GetService<IOptionService>();
            IRegisterService rs = provider.GetService<IRegisterService>();
            // The target register's page comes before its name in the argument list, followed by
            // the port and then the number.
            Register targetReg = rs.GetRegisterByName(TargetOp.RegisterValue);

            return new NyasmCommand("M_QCI_PxOrDat", CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(SourceOp1.PortValue), CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }
    }
}
