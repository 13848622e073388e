/*
 * A right shift of integer operands, built on the shared two-operand number node. It supplies the
 * integer result, the ">>" text, the ELF shift node, and a rule that neither operand may be a
 * float. Operands are kept so they can be expanded into a new node.
 */
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Core.Exprs;

namespace Quaneno.Assembly.Asm.Expressions;
internal class RightShiftExpression : AbstractNumberExpr2Op
{
  private readonly IExpression _rhs;
  private readonly IExpression _lhs;

  /// <summary>
  /// The parameters come in the order rhs, lhs, and they are handed to the base in that same order.
  /// </summary>
  public RightShiftExpression(ISrcLoc location, IExpression rhs, IExpression lhs) : base(location, rhs, lhs)
  {
    _rhs = rhs;
    _lhs = lhs;
  }

  protected override AsmNumber CalcNum(AsmNumber lhsR, AsmNumber rhsR)
  {
    // The left number is shifted right by the right number, for example 16 >> 2 gives 4.
    return new AsmNumber(lhsR.Number >> rhsR.Number);
  }

  protected override string GetOperator()
  {
    return ">>";
  }

  protected override IExpr CreateElfExpr(IExpr lhsExpr, IExpr rhsExpr)
  {
    return new RightShiftExpr(lhsExpr, rhsExpr);
  }

  protected override bool LhsCanFloat()
  {
    return false;
  }

  protected override bool RhsCanFloat()
  {
    return false;
  }

  public override IExpression ExpandExpression(IAssemblingContext context)
  {
    // The expanded operands are passed back in the constructor's own rhs, lhs order, so the two
    // sides stay where they were.
    return new RightShiftExpression(Location, _rhs.ExpandExpression(context), _lhs.ExpandExpression(context));
  }
}
