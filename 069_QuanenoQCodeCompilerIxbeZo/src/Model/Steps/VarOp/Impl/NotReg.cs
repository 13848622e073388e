/*
 * Emits M_QCI_InvVar for a unary operation on a VAR operand. It passes FirmwareApi.Var4Bit ahead
 * of the register, while NotReg8 emits the same command name with the Var8Bit flag.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
  internal class NotReg : AbstractUnaryOperationCommand, INY4plusOperandCommand
  {
    public override SymbolType RequiredTargetType
    {
      get;
    } = SymbolType.VAR;

    public override INyasmCode Codegen(IServiceProvider provider)
    {
      return new NyasmCommand("M_QCI_InvVar", new INyasmExpression[]
      {
        FirmwareApi.Var4Bit,
        CodegenHelper.AsExpression(TargetOp.RegisterValue)
      });
    }
  }
}
