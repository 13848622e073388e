/*
 * Matches a unary operation on a PORT operand and emits M_QCI_InvPx with that port. Ports that
 * IoExpanderHelper.IsExpanderPort reports are rejected before the base class check runs.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
  internal class NotPort : AbstractUnaryOperationCommand, INY4plusOperandCommand
  {
    public override SymbolType RequiredTargetType
    {
      get;
    } = SymbolType.PORT;

    public override INyasmCode Codegen(IServiceProvider provider)
    {
      return new NyasmCommand("M_QCI_InvPx", new INyasmExpression[]
      {
        CodegenHelper.AsExpression(TargetOp.PortValue)
      });
    }

    public override bool Supports(IExpression ex)
    {
      var unary = ex as IUnaryOperationExpression;
      if (unary == null)
      {
        return false;
      }
      // The type is checked before PortValue is read. That way IsExpanderPort only ever receives
      // the port of a PORT operand.
      if (unary.Op.Type != SymbolType.PORT)
      {
        return false;
      }
      if (IoExpanderHelper.IsExpanderPort(unary.Op.PortValue))
      {
        return false;
      }
      // The base check runs last and decides the result once the local filters pass.
      return base.Supports(ex);
    }
  }
}
