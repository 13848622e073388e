/*
 * Emits M_QCI_InvVar for a unary operation on a VAR8 operand. It passes FirmwareApi.Var8Bit ahead
 * of the register, while NotReg emits the same command name with the Var4Bit flag.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
  internal class NotReg8 : AbstractUnaryOperationCommand, INY4plusOperandCommand
  {
    public override SymbolType RequiredTargetType
    {
      get;
    } = SymbolType.VAR8;

    public override INyasmCode Codegen(IServiceProvider provider)
    {
      return new NyasmCommand("M_QCI_InvVar", new INyasmExpression[]
      {
        FirmwareApi.Var8Bit,
        CodegenHelper.AsExpression(TargetOp.RegisterValue)
      });
    }
  }
}
