using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Inverts a 4-bit variable, passing its page so the firmware macro can select the right
    /// register bank.
    /// </summary>
    class NotReg : AbstractUnaryOperationCommand
    {
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            Register reg = provider.GetService<IRegisterService>().GetRegisterByName(TargetOp.RegisterValue);
            return new NyasmCommand("M_QCI_InvVar", new INyasmExpression[]
            {
                FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(reg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
            });
        }

        public override SymbolType RequiredTargetType
        {
            get;
        } = SymbolType.Register;
    }
}
