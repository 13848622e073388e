/*
 * A subtraction of two operands, built on the shared two-operand number node. It supplies the
 * left-minus-right result, the "-" text, the ELF subtract node, and a rule that both operands may
 * be floats.
 */
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Core.Exprs;

namespace Quaneno.Assembly.Asm.Expressions;

internal class SubstractExpression : AbstractNumberExpr2Op
{
  private readonly IExpression _rhs;
  private readonly IExpression _lhs;

  /// <summary>
  /// The parameters come in the order rhs, lhs and are handed to the base that way.
  /// </summary>
  public SubstractExpression(ISrcLoc srcLoc, IExpression rhs, IExpression lhs) : base(srcLoc, rhs, lhs)
  {
    _rhs = rhs;
    _lhs = lhs;
  }

  protected override AsmNumber CalcNum(AsmNumber lhsR, AsmNumber rhsR)
  {
    // The left operand minus the right, using AsmNumber's own operator, so 10 - 3 gives 7.
    return lhsR - rhsR;
  }

  protected override string GetOperator()
  {
    return "-";
  }

  protected override IExpr CreateElfExpr(IExpr lhsExpr, IExpr rhsExpr)
  {
    return new SubstractExpr(lhsExpr, rhsExpr);
  }

  protected override bool LhsCanFloat()
  {
    return true;
  }

  protected override bool RhsCanFloat()
  {
    return true;
  }

  public override IExpression ExpandExpression(IAssemblingContext context)
  {
    // The expanded operands go back in the same rhs, lhs order, so the subtraction keeps its
    // direction.
    return new SubstractExpression(Location, _rhs.ExpandExpression(context), _lhs.ExpandExpression(context));
  }
}
