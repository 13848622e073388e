/*
 * Joins two string-valued expressions into one string. It can only be evaluated as a string:
 * asking for a bool or a number reports E11260, and no ELF expression is built. Expansion and
 * listing work on both operands and leave their order unchanged.
 */
using Quaneno.Assembly.Asm.Parser;

using System;

namespace Quaneno.Assembly.Asm.Expressions;
internal class StringCombineExpression : IExpression, IStringExpression
{
  private readonly IExpression _str1;
  private readonly IExpression _str2;

  public StringCombineExpression(ISrcLoc srcLoc, IExpression str1, IExpression str2)
  {
    _str1 = str1;
    _str2 = str2;
    this.Location = srcLoc;
  }

  public ISrcLoc Location
  {
    get;
    set;
  }

  public EvalResult EvalAsBool(IAssemblingContext context)
  {
    EvalResult result = new EvalResult();
    result.SetMessage(MessageCode.E11260);
    return result;
  }

  public EvalResult EvalAsNumber(IAssemblingContext context)
  {
    EvalResult result = new EvalResult();
    result.SetMessage(MessageCode.E11260);
    return result;
  }

  /// <summary>
  /// The first operand is evaluated first, and if it fails the second is never evaluated. The first
  /// failing result is returned unchanged. For example "ab" and "cd" give "abcd".
  /// </summary>
  public EvalResult EvalAsString(IAssemblingContext context)
  {
    EvalResult result1 = _str1.EvalAsString(context);
    if (!result1.EvalOk)
      return result1;
    EvalResult result2 = _str2.EvalAsString(context);
    if (!result2.EvalOk)
      return result2;
    return new EvalResult(result1.ResultAsString + result2.ResultAsString);
  }

  /// <summary>
  /// No ELF form is built for string concatenation; callers reach a NotImplementedException.
  /// </summary>
  public IElfExpr GetElfExpr(IAssemblingContext context)
  {
    throw new NotImplementedException();
  }

  /// <summary>
  /// A new node is returned whose operands are both expanded.
  /// </summary>
  public IExpression ExpandExpression(IAssemblingContext context)
  {
    return new StringCombineExpression(this.Location, _str1.ExpandExpression(context), _str2.ExpandExpression(context));
  }

  /// <summary>
  /// Each side is listed in its own form, so two literals list as "ab" + "cd", each keeping its
  /// quotes.
  /// </summary>
  public string ToListingString()
  {
    return $"{_str1.ToListingString()} + {_str2.ToListingString()}";
  }
}
