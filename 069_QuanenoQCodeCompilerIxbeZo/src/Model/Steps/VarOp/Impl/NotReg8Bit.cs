/*
 * Emits M_QCI_InvVarb for a VAR8Bit operand. It passes FirmwareApi.Var8Bit, then the register from
 * RegisterValue and the bit from RegisterBitValue. NotRegBit emits the same command name with the
 * Var4Bit flag.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
  internal class NotReg8Bit : AbstractUnaryOperationCommand, INY4plusOperandCommand
  {
    public override SymbolType RequiredTargetType
    {
      get;
    } = SymbolType.VAR8Bit;

    public override INyasmCode Codegen(IServiceProvider provider)
    {
      return new NyasmCommand("M_QCI_InvVarb", new INyasmExpression[]
      {
        FirmwareApi.Var8Bit,
        CodegenHelper.AsExpression(TargetOp.RegisterValue),
        CodegenHelper.AsExpression(TargetOp.RegisterBitValue)
      });
    }
  }
}
