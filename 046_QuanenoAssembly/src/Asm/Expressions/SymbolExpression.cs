/*
 * A named symbol in an expression, resolved through the symbol service every time it is used. A
 * name that is also an instruction cannot be used as a number. A definition with a label, or a
 * macro parameter with an original expression, is replaced by that expression when expanded or
 * emitted. An unknown name becomes an ELF symbol reference found by its index.
 */
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.ElfFormat.Core.Exprs;
using Quaneno.ElfFormat;

namespace Quaneno.Assembly.Asm.Expressions;
internal class SymbolExpression : IExpression
{
  public SymbolExpression(ISrcLoc srcLoc, string name)
  {
    this.Location = srcLoc;
    this.Name = name;
  }

  public SymbolExpression(ISrcLoc srcLoc, IToken name)
  {
    this.Location = srcLoc;
    this.Name = name.Text;
  }

  public ISrcLoc Location { get; set; }

  public string Name { get; private set; }

  /// <summary>
  /// A label counts as true without being evaluated. Any other value is true when nonzero, so -1 is
  /// true here, unlike NumberExpression.
  /// </summary>
  public virtual EvalResult EvalAsBool(IAssemblingContext context)
  {
    if (context.ServiceProvider.GetService<ISymbolService>().TryLookupSymbol(context.ServiceProvider, this.Name, out ISymbol symbol))
    {
      if (symbol is Label)
        return new EvalResult(true);
    }
    EvalResult result = this.EvalAsNumber(context);
    if (!result.EvalOk)
      return result;
    if (result.ResultAsNumber.Number == 0)
      return new EvalResult(false);
    return new EvalResult(true);
  }


  /// <summary>
  /// The instruction check runs before the symbol lookup, so a symbol with an instruction's name
  /// reports E00017. The name is kept in ResultAsString in both error cases.
  /// </summary>
  public EvalResult EvalAsNumber(IAssemblingContext context)
  {
    if (context.InstructionProcessor.IsInstruction(this.Name))
    {
      EvalResult errResult = new EvalResult();
      errResult.ResultAsString = this.Name;
      errResult.SetMessage(MessageCode.E00017, this.Name);
      return errResult;
    }

    if (context.ServiceProvider.GetService<ISymbolService>().TryLookupSymbol(context.ServiceProvider, this.Name, out var symbol))
      return symbol.Evaluate();

    EvalResult result = new EvalResult();
    result.ResultAsString = this.Name;
    result.SetMessage(MessageCode.E11007, this.Name);
    return result;
  }


  /// <summary>
  /// There is no instruction check here; an unknown name reports E11007.
  /// </summary>
  public EvalResult EvalAsString(IAssemblingContext context)
  {
    if (context.ServiceProvider.GetService<ISymbolService>().TryLookupSymbol(context.ServiceProvider, this.Name, out var symbol))
      return symbol.EvalString();

    EvalResult result = new EvalResult();
    result.ResultAsString = this.Name;
    result.SetMessage(MessageCode.E11007, this.Name);
    return result;
  }

  /// <summary>
  /// Returns the stored original expression as it is, without expanding it further, or this node
  /// when nothing matches.
  /// </summary>
  public IExpression ExpandExpression(IAssemblingContext context)
  {
    if(!context.ServiceProvider.GetService<ISymbolService>().TryLookupSymbol(context.ServiceProvider,Name,out var symbol))
      return this;

    if(symbol is DefinitionSymbol ds && ds.Label != null)
    {
      return ds.OrigExpression;
    }

    if(symbol is MacroParameter mp && mp.OrigExpression != null)
    {
      return mp.OrigExpression;
    }

    return this;
    
  }

  public IElfExpr GetElfExpr(IAssemblingContext context)
  {
    // An undefined name becomes a symbol reference by index and is still marked successful.
    if (!context.ServiceProvider.GetService<ISymbolService>().TryLookupSymbol(context.ServiceProvider, this.Name, out var symbol))
      return new ElfExpr(new SymbolExpr(context.BinfileGenerator.GetSymbolIndex(this.Name)), true);

    if (symbol is DefinitionSymbol ds && ds.Label != null)
    {
      return ds.OrigExpression.GetElfExpr(context);
    }
    if (symbol is MacroParameter mpd && mpd.OrigExpression != null)
    {
      // The current state is popped while the parameter's original expression is built, so it is
      // resolved in the enclosing state. The state is pushed back before returning.
      var savedState = context.PopState();
      var expr = mpd.OrigExpression.GetElfExpr(context);
      context.PushState(savedState);
      return expr;
    }
    // A result tied to a symbol is emitted as a reference to that symbol. Otherwise it is emitted
    // as the integer constant.
    var result = symbol.Evaluate();
    if(result.EvalSymbol != null)
      return new ElfExpr(new SymbolExpr(context.BinfileGenerator.GetSymbolIndex(result.EvalSymbol.Name)), true);

    return new ElfExpr(new NumberExpr(result.ResultAsNumber.Number), true);
  }

  public string ToListingString()
  {
    return Name;
  }
}
