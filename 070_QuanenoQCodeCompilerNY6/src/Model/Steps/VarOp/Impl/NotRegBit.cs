using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Inverts one bit of a 4-bit variable; the page is taken from the register itself, with no
    /// suffix.
    /// </summary>
    class NotRegBit : AbstractUnaryOperationCommand
    {
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            Register reg = provider.GetService<IRegisterService>().GetRegisterByName(TargetOp.RegisterValue);
            return new NyasmCommand("M_QCI_InvVarb", new INyasmExpression[]
            {
                FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(reg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue),
            });
        }

        public override SymbolType RequiredTargetType
        {
            get;
        } = SymbolType.RegisterBit4Bit;
    }
}
