using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class AssignPortOrRegToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get;
        } = SymbolType.Port;

        public override SymbolType RequiredSourceOp2Type
        {
            get;
        } = SymbolType.Register;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService serv = provider.GetService<IRegisterService>();
            Register target = serv.GetRegisterByName(TargetOp.RegisterValue);
            Register op2 = serv.GetRegisterByName(SourceOp2.RegisterValue);
            // Each register contributes two arguments, page before name, so the command has five
            // arguments in all.
            return new NyasmCommand("M_QCI_PxOrVar", new INyasmExpression[]
            {
                CodegenHelper.AsExpression(target.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsExpression(op2.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue),
            });
        }

        public override SymbolType RequiredTargetType
        {
            get;
        } = SymbolType.Register;
    }
}
