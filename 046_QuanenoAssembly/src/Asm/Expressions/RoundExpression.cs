/*
 * Rounds the number from its single operand to an integer. An integer result passes through
 * unchanged. A float is rounded and then cast to Int32. The ELF form wraps the operand's
 * expression in a round node.
 */
using Quaneno.Assembly.Asm.Parser;
using Quaneno.ElfFormat.Core.Exprs;
using System;

namespace Quaneno.Assembly.Asm.Expressions;
internal class RoundExpression : AbstractNumberExpression
{
  private readonly IExpression _expr;

  public RoundExpression(ISrcLoc srcLoc, IExpression expr) : base(srcLoc)
  {
    _expr = expr;
  }

  /// <summary>
  /// An error, or a value that is already an integer, is returned as is together with its symbol.
  /// </summary>
  public override EvalResult EvalAsNumber(IAssemblingContext context)
  {
    EvalResult result = _expr.EvalAsNumber(context);
    if (!result.EvalOk)
      return result;
    if (!result.ResultAsNumber.IsFloat)
      return result;
    // Midpoints go away from zero, so 2.5 gives 3 and -2.5 gives -3; the result keeps the
    // operand's EvalSymbol.
    return new EvalResult(new AsmNumber((Int32)Math.Round(result.ResultAsNumber.Float, MidpointRounding.AwayFromZero)),result.EvalSymbol);
  }

  public override IExpression ExpandExpression(IAssemblingContext context)
  {
    return new RoundExpression(Location, _expr.ExpandExpression(context));
  }

  public override string ToListingString()
  {
    return $"round({_expr.ToListingString()})";
  }

  public override IElfExpr GetElfExpr(IAssemblingContext context)
  {
    var expr = _expr.GetElfExpr(context);
    // The operand's Success flag is carried over, so an unresolved operand stays unresolved.
    return new ElfExpr(new RoundExpr(expr.Expr), expr.Success);
  }
}
