/*
 * A parenthesized sub-expression, which sends every evaluation and ELF request straight to its
 * inner expression. It adds only the parentheses in the listing text.
 */
using Quaneno.Assembly.Asm.Parser;

namespace Quaneno.Assembly.Asm.Expressions;
internal class QuoteExpression : IExpression
{
  private readonly IExpression expr;

  public QuoteExpression(ISrcLoc srcLoc, IExpression expr)
  {
    Location = srcLoc;
    this.expr = expr;
  }


  public EvalResult EvalAsNumber(IAssemblingContext context)
  {
    return expr.EvalAsNumber(context);
  }

  public EvalResult EvalAsString(IAssemblingContext context)
  {
    return expr.EvalAsString(context);
  }

  public IElfExpr GetElfExpr(IAssemblingContext context)
  {
    return expr.GetElfExpr(context);
  }

  /// <summary>
  /// Expanding returns the inner expression's expansion without this wrapper, so the expanded tree
  /// no longer lists the parentheses.
  /// </summary>
  public IExpression ExpandExpression(IAssemblingContext context)
  {
    return this.expr.ExpandExpression(context);
  }

  public EvalResult EvalAsBool(IAssemblingContext context)
  {
    return this.expr.EvalAsBool(context);
  }

  /// <summary>
  /// For example an inner listing of "a + 1" becomes "(a + 1)".
  /// </summary>
  public string ToListingString()
  {
    return string.Format("({0})", expr.ToListingString());
  }

  public ISrcLoc Location
  {
    get;
    set;
  }
}
