/*
 * Emits M_QCI_PxSubDat for a port minus a constant, written to a register. The target register is
 * the only one looked up; its page and name lead the argument list, followed by the source port
 * and the number.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignPortSubDataToReg : AbstractBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.PORT; }
        }
        public override SymbolType RequiredSourceOp2Type
        {
            get{return SymbolType.NUMBER;}
        }
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER; }
        }

        /// <summary>
        /// Register names here are used as given, with no "l" suffix, unlike the REGISTER8 steps.
        /// </summary>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService os = provider.GetService<IOptionService>();
            IRegisterService rs = provider.GetService<IRegisterService>();
            Register targetReg = rs.GetRegisterByName(TargetOp.RegisterValue);

            return new NyasmCommand("M_QCI_PxSubDat", CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(SourceOp1.PortValue), CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }
    }
}
