/*
 * Matches a unary operation on a PIN operand and emits M_QCI_InvPxb with the pin's Port and Feet.
 * Pins that IoExpanderHelper.IsExpanderPin reports are rejected before the base class check runs.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
  internal class NotPin : AbstractUnaryOperationCommand, INY4plusOperandCommand
  {
    public override SymbolType RequiredTargetType
    {
      get;
    } = SymbolType.PIN;

    public override INyasmCode Codegen(IServiceProvider provider)
    {
      return new NyasmCommand("M_QCI_InvPxb", new INyasmExpression[]
      {
        CodegenHelper.AsExpression(TargetOp.PinValue.Port),
        CodegenHelper.AsExpression(TargetOp.PinValue.Feet)
      });
    }

    public override bool Supports(IExpression ex)
    {
      var unary = ex as IUnaryOperationExpression;
      if (unary == null)
      {
        return false;
      }
      // The type is checked before PinValue is read. That way IsExpanderPin only ever receives the
      // pin of a PIN operand.
      if (unary.Op.Type != SymbolType.PIN)
      {
        return false;
      }
      if (IoExpanderHelper.IsExpanderPin(unary.Op.PinValue))
      {
        return false;
      }
      // The base check runs only after the local filters have passed. Its result becomes the final
      // answer.
      return base.Supports(ex);
    }
  }
}
