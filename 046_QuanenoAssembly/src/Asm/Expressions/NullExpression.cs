/*
 * A placeholder expression that never fails to evaluate and yields neutral values: false, the
 * number 0 with no symbol, and an empty string. It lists as " <error> ".
 */
using Quaneno.Assembly.Asm.Parser;

namespace Quaneno.Assembly.Asm.Expressions;

internal class NullExpression : IExpression
{
  public NullExpression(ISrcLoc srcLoc)
  {
    Location = srcLoc;
  }

  public EvalResult EvalAsBool(IAssemblingContext context)
  {
    EvalResult result = new EvalResult(false);
    return result;
  }


  public EvalResult EvalAsNumber(IAssemblingContext context)
  {
    EvalResult result = new EvalResult(0, null); ;
    return result;
  }

  public EvalResult EvalAsString(IAssemblingContext context)
  {
    EvalResult result = new EvalResult("");
    return result;
  }

  /// <summary>
  /// No ELF expression is built for this node; callers reach a NotImplementedException.
  /// </summary>
  public IElfExpr GetElfExpr(IAssemblingContext context)
  {
    throw new System.NotImplementedException();
  }

  public IExpression ExpandExpression(IAssemblingContext context)
  {
    return this;
  }

  public string ToListingString()
  {
    // The padding spaces keep the marker apart from the text around it in a listing line.
    return " <error> ";
  }

  public ISrcLoc Location
  {
    get;
    set;
  }
}
