/*
 * An integer literal in an expression tree, built from a plain int or from a number token. It
 * evaluates to itself with no symbol, fails as a string and emits a constant ELF number.
 */
using Quaneno.Assembly.Asm.Parser;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Core.Exprs;

namespace Quaneno.Assembly.Asm.Expressions;
internal class NumberExpression : IExpression
{
  public NumberExpression(ISrcLoc srcLoc, int number)
  {
    Location = srcLoc;
    this.Num = number;
  }

  public NumberExpression(ISrcLoc srcLoc, NumberToken number)
  {
    Location = srcLoc;
    this.Num = number.Number;
  }

  public int Num { get; private set; }

  public EvalResult EvalAsNumber(IAssemblingContext context)
  {
    EvalResult result = new EvalResult(Num, null);
    return result;
  }

  /// <summary>
  /// A number cannot be used where a string is needed, so this reports E11261.
  /// </summary>
  public EvalResult EvalAsString(IAssemblingContext context)
  {
    EvalResult result = new EvalResult();
    result.SetMessage(MessageCode.E11261);
    return result;
  }

  public IElfExpr GetElfExpr(IAssemblingContext context)
  {
    return new ElfExpr(new NumberExpr(this.Num), true);
  }

  public IExpression ExpandExpression(IAssemblingContext context)
  {
    return this;
  }

  public EvalResult EvalAsBool(IAssemblingContext context)
  {
    // Only positive values count as true, so 0 and -1 both give false.
    EvalResult result = new EvalResult(this.Num > 0);
    return result;
  }

  /// <summary>
  /// Formats as "$" followed by uppercase hex left-aligned in four columns, for example 26 gives
  /// "$1A  ".
  /// </summary>
  public virtual string ToListingString()
  {

    if (this.Num % 1 == 0)
      return string.Format("${0,-4:X}", this.Num);
    else
      return this.Num.ToString();
  }

  public ISrcLoc Location
  {
    get;
    set;
  }
}
