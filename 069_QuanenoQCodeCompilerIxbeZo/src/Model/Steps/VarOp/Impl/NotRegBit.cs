/*
 * Emits M_QCI_InvVarb for a VARBIT operand. It passes FirmwareApi.Var4Bit, then the register from
 * RegisterValue and the bit from RegisterBitValue. NotReg8Bit shares the command name with the
 * Var8Bit flag.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
  internal class NotRegBit : AbstractUnaryOperationCommand, INY4plusOperandCommand
  {
    public override SymbolType RequiredTargetType
    {
      get;
    } = SymbolType.VARBIT;

    public override INyasmCode Codegen(IServiceProvider provider)
    {
      return new NyasmCommand("M_QCI_InvVarb", new INyasmExpression[]
      {
        FirmwareApi.Var4Bit,
        CodegenHelper.AsExpression(TargetOp.RegisterValue),
        CodegenHelper.AsExpression(TargetOp.RegisterBitValue)
      });
    }
  }
}
