/*
 * Turns a name into a string by looking it up in the symbol service. Evaluating it as a bool or a
 * number reports E11260, and expansion returns the same node. When evaluated as a string, an
 * unknown name gives itself, and a macro parameter gives the name at the end of its parameter
 * chain.
 */
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.Asm.Parser;
using System;

namespace Quaneno.Assembly.Asm.Expressions;
internal class StringIdentifierExpression : IExpression, IStringExpression
{
  private readonly string _name;

  public StringIdentifierExpression(ISrcLoc srcLoc, string name)
  {
    _name = name;
    Location = srcLoc;
  }


  public StringIdentifierExpression(ISrcLoc srcLoc, IdToken idToken)
  {
    Location = srcLoc;
    _name = idToken.Text;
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
  /// A name with no symbol is used as the literal text, so an undefined foo evaluates to "foo".
  /// </summary>
  public EvalResult EvalAsString(IAssemblingContext context)
  {
    if(!context.ServiceProvider.GetService<Service.ISymbolService>().TryLookupSymbol(context.ServiceProvider,_name,out var symbol))
      return new EvalResult(_name);
    
    // A failed macro parameter gives the name stored in it.
    if(symbol is Symbols.MacroParameterFail fail)
    {
      return new EvalResult(fail.SymName);
    }
    // Start from the argument text if there is one, otherwise from the identifier. Then follow
    // ExtSymbol: each nested macro parameter replaces the text with its own name, and a final
    // non-parameter symbol replaces it with that symbol's name.
    if(symbol is Symbols.MacroParameter mp)
    {
      var str = _name;
      if(mp.Str != null)str = mp.Str;
      while(true)
      {
        if(mp.ExtSymbol is Symbols.MacroParameter mp2)
        {
          mp = mp2;
          str = mp.Name;
          continue;
        }
        if(mp.ExtSymbol != null)
          str = mp.ExtSymbol.Name;
        break;
      }
     return new EvalResult(str);
    }
    // Any other known symbol gives its name, not its value.
    return new EvalResult(symbol.Name);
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
  /// For example the name x lists as .string(x).
  /// </summary>
  public string ToListingString()
  {
    return $".string({_name})";
  }
}
