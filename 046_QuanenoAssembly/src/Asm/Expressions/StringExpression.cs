/*
 * A string literal that only evaluates as a string. A bool or number request reports E11260, and
 * no ELF expression is built. Expansion returns the same node. The text is public and can be
 * changed after construction.
 */
using Quaneno.Assembly.Asm.Parser;

using System;

namespace Quaneno.Assembly.Asm.Expressions;
internal class StringExpression : IExpression, IStringExpression
{
  public StringExpression(ISrcLoc srcLoc, string s)
  {
    Location = srcLoc;
    Text = s;
  }

  /// <summary>
  /// Takes the token's text, so any quote handling has been done before this point.
  /// </summary>
  public StringExpression(ISrcLoc srcLoc, IToken strToken)
  {
    Location = srcLoc;
    Text = strToken.Text;
  }

  public string Text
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

  public EvalResult EvalAsString(IAssemblingContext context)
  {
    return new EvalResult(Text);
  }

  public IElfExpr GetElfExpr(IAssemblingContext context)
  {
    throw new NotImplementedException();
  }

  public IExpression ExpandExpression(IAssemblingContext context)
  {
    return this;
  }

  /// <summary>
  /// Text goes between double quotes exactly as it is, so hi lists as "hi".
  /// </summary>
  public string ToListingString()
  {
    return "\"" + Text + "\"";
  }

  public ISrcLoc Location
  {
    get;
    set;
  }

  /// <summary>
  /// Returns the bare text without quotes, unlike ToListingString.
  /// </summary>
  public override string ToString()
  {
    return Text;
  }
}
