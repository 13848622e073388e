using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Inverts one bit of an 8-bit variable.
    /// </summary>
    class NotReg8Bit : AbstractUnaryOperationCommand
    {
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The page comes from the "l" register of the pair, while the base name and bit index
            // are emitted unchanged.
            Register reg = provider.GetService<IRegisterService>().GetRegisterByName(TargetOp.RegisterValue + "l");
            return new NyasmCommand("M_QCI_InvVarb", new INyasmExpression[]
            {
                FirmwareApi.Var8Bit,
                CodegenHelper.AsExpression(reg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue),
            });
        }

        public override SymbolType RequiredTargetType
        {
            get;
        } = SymbolType.RegisterBit8Bit;
    }
}
