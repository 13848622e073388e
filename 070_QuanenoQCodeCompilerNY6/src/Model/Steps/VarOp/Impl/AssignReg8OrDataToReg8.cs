using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class AssignReg8OrDataToReg8 : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get;
        } = SymbolType.MultipleRegister;

        public override SymbolType RequiredSourceOp2Type
        {
            get;
        } = SymbolType.Number;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService serv = provider.GetService<IRegisterService>();
            // For a target named a, the lookup key is al; only the Page of the result is used.
            Register targetReg = serv.GetRegisterByName(TargetOp.RegisterValue + "l");
            Register sourReg = serv.GetRegisterByName(SourceOp1.RegisterValue + "l");
            return new NyasmCommand("M_QCI_VarOrDat", new INyasmExpression[]
            {
                FirmwareApi.Var8Bit,
                CodegenHelper.AsExpression(targetReg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(sourReg.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue),
            });
        }

        public override SymbolType RequiredTargetType
        {
            get;
        } = SymbolType.MultipleRegister;
    }
}
