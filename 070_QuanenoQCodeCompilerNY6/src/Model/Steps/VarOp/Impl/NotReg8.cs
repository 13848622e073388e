using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class NotReg8 : AbstractUnaryOperationCommand
    {
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The page comes from the name with l appended; the name in the emitted command stays
            // unsuffixed.
            Register reg = provider.GetService<IRegisterService>().GetRegisterByName(TargetOp.RegisterValue + "l");
            return new NyasmCommand("M_QCI_InvVar", new INyasmExpression[]
            {
                FirmwareApi.Var8Bit,
                CodegenHelper.AsExpression(reg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
            });
        }

        public override SymbolType RequiredTargetType
        {
            get;
        } = SymbolType.MultipleRegister;
    }
}
