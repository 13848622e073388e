/*
 * A single shared expression that stands for a macro parameter with no argument. Every evaluation
 * as bool, number or string fails with message E11239. Code that needs an ELF expression gets the
 * constant 0 marked unsuccessful.
 */
using Quaneno.Assembly.Asm.Parser;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Core.Exprs;

namespace Quaneno.Assembly.Asm.Expressions;
internal class NullMacroParameterExperssion : IExpression
{
  /// <summary>
  /// Created on the first read of Instance and reused after that; the private constructor keeps it
  /// the only instance.
  /// </summary>
  static NullMacroParameterExperssion _instance;
  private NullMacroParameterExperssion() { }

  public static NullMacroParameterExperssion Instance
  {
    get
    {
      if(_instance == null)
      {
        _instance = new NullMacroParameterExperssion();
      }
      return _instance;
    }
  }

  /// <summary>
  /// Settable even though the instance is shared, so a location set here is seen by every user of
  /// Instance.
  /// </summary>
  public ISrcLoc Location
  {
    get;
    set;
  }

  public EvalResult EvalAsBool(IAssemblingContext context)
  {
    EvalResult result = new EvalResult();
    result.SetMessage(MessageCode.E11239);
    return result;
  }

  public EvalResult EvalAsNumber(IAssemblingContext context)
  {
    EvalResult result = new EvalResult();
    result.SetMessage(MessageCode.E11239);
    return result;
  }

  public EvalResult EvalAsString(IAssemblingContext context)
  {
    EvalResult result = new EvalResult();
    result.SetMessage(MessageCode.E11239);
    return result;
  }

  public IExpression ExpandExpression(IAssemblingContext context)
  {
    return this;
  }

  public IElfExpr GetElfExpr(IAssemblingContext context)
  {
    // Success is false, so the 0 only fills the slot and the operand still counts as unresolved.
    return new ElfExpr(new NumberExpr(0), false);
  }

  public string ToListingString()
  {
    return " ";
  }
}
