/*
 * Builds NY6 steps for two-expression assignments whose target is either a single primitive or a
 * two-item register tuple. The shape of the right side picks the step: a plain value copies, a
 * tuple feeds a single target, and a binary operator maps to an arithmetic, shift, logic or pair
 * step. Any shape it doesn't recognise returns false with step left null.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.Builders.AssignStepCreators
{
  internal class NormalAssignCreator : IVarAssignStepCreator
  {

    /// <summary>
    /// Returns true only when step is set; every false return leaves it null.
    /// </summary>
    public bool TryCreate( VarAssignStep node, out IQCodeStep step )
    {
      step = null;

      var exprList = node.Expressions.ToList();
      // Only a target and one value are accepted; any other count declines at once.
      if( exprList.Count != 2 ) return false;

      var lhs = exprList[ 0 ];
      var rhs = exprList[ 1 ];

      if( lhs is RegTupleExpression )
      {
        // Non-primitive children are dropped before counting, so the tuple must hold exactly two
        // primitive items.
        var lhsTupleItem = lhs.Children.OfType<PrimitiveExpression>().ToList();

        if( lhsTupleItem.Count != 2 ) return false;

        Operand head = StepCreatorUtil.CreateOperand( lhsTupleItem[ 0 ] );
        Operand tail = StepCreatorUtil.CreateOperand( lhsTupleItem[ 1 ] );

        // A tuple target with a plain value builds StepVarOpAssignPortXi from head, tail and that
        // value.
        if( rhs is PrimitiveExpression )
        {
          step = new StepVarOpAssignPortXi( node.Location, head, tail, StepCreatorUtil.CreateOperand( rhs as PrimitiveExpression ) );
          return true;
        }
        else if( rhs is BinaryOperatorExpression )
        {
          var rhsOperator = ( BinaryOperatorExpression )rhs;
          // As in the single-target branch, this list's count is checked before both items
          // are indexed.
          var rhsOpHead = rhsOperator.Expressions.OfType<PrimitiveExpression>().ToList();
          if( rhsOpHead.Count != 2 ) return false;
          Operand varHead = StepCreatorUtil.CreateOperand( rhsOpHead[ 0 ] );
          Operand varTail = StepCreatorUtil.CreateOperand( rhsOpHead[ 1 ] );
          // Only pair multiply and divide are mapped here; other operators leave step null and
          // return false.
          if( rhsOperator.Id == OperatorId.ProdTesla )
          {
            step = new StepVarOpPairMultiply( node.Location, head, tail, varHead, varTail );
          }
          if( rhsOperator.Id == OperatorId.DivTesla )
          {
            step = new StepVarOpPairDivide( node.Location, head, tail, varHead, varTail );
          }
          return step != null;
        }

      }
      // A tuple target whose right side is neither primitive nor binary falls through here; it
      // isn't a PrimitiveExpression, so the method ends at the final return false.
      if( lhs is PrimitiveExpression )
      {
        Operand lhs1 = StepCreatorUtil.CreateOperand( lhs as PrimitiveExpression );
        if( rhs is PrimitiveExpression )
        {
          step = new StepVarAssign( node.Location, lhs1, StepCreatorUtil.CreateOperand( rhs as PrimitiveExpression ) );
          return true;
        }
        // A single target with a two-item tuple value builds StepVarOpAssignXiPort from lhs1, head
        // and tail.
        if( rhs is RegTupleExpression )
        {
          var rhsTupleItem = ( ( RegTupleExpression )rhs ).Children.OfType<PrimitiveExpression>().ToList();
          if( rhsTupleItem.Count != 2 ) return false;

          Operand head = StepCreatorUtil.CreateOperand( rhsTupleItem[ 0 ] );
          Operand tail = StepCreatorUtil.CreateOperand( rhsTupleItem[ 1 ] );
          step = new StepVarOpAssignXiPort( node.Location, lhs1, head, tail );
          return true;

        }
        if( rhs is BinaryOperatorExpression )
        {
          var rhsOperator = ( BinaryOperatorExpression )rhs;
          var rhsOpHead = rhsOperator.Expressions.OfType<PrimitiveExpression>().ToList();
          if( rhsOpHead.Count != 2 )
            return false;
          Operand varHead = StepCreatorUtil.CreateOperand( rhsOpHead[ 0 ] );
          Operand varTail = StepCreatorUtil.CreateOperand( rhsOpHead[ 1 ] );
          // Each operator id picks one step built from the target and the two operands; for a + b,
          // StepVarOpAdd receives lhs1, a and b.
          if( rhsOperator.Id == OperatorId.BitLeftShift )
          {
            step = new StepVarOpLeftShift( node.Location, lhs1, varHead, varTail );
          }
          else if( rhsOperator.Id == OperatorId.BitRightShift )
          {
            step = new StepVarOpRightShift( node.Location, lhs1, varHead, varTail );
          }
          else if( rhsOperator.Id == OperatorId.Add )
          {
            step = new StepVarOpAdd( node.Location, lhs1, varHead, varTail );
          }
          else if( rhsOperator.Id == OperatorId.Sub )
          {
            step = new StepVarOpAssignSub( node.Location, lhs1, varHead, varTail );
          }
          else if( rhsOperator.Id == OperatorId.And )
          {
            step = new StepVarOpAnd( node.Location, lhs1, varHead, varTail );
          }
          else if( rhsOperator.Id == OperatorId.Or )
          {
            step = new StepVarOpOr( node.Location, lhs1, varHead, varTail );
          }
          else if( rhsOperator.Id == OperatorId.Xor )
          {
            step = new StepVarOpXor( node.Location, lhs1, varHead, varTail );
          }
          // This starts a new if chain instead of continuing the one above, but the ids differ, so
          // a step chosen above isn't overwritten here.
          if( rhsOperator.Id == OperatorId.ProdTesla )
          {
            step = new StepVarOpPairMultiply( node.Location, lhs1, varHead, varTail );
          }
          else if( rhsOperator.Id == OperatorId.DivTesla )
          {
            step = new StepVarOpPairDivide( node.Location, lhs1, varHead, varTail );
          }
          else if( rhsOperator.Id == OperatorId.Mod )
          {
            step = new StepVarOpMod( lhs1, varHead, varTail );
          }
          // An unmapped operator leaves step null and returns false, so later creators may try.
          return step != null;
        }
      }

      // Reached when the target is neither a tuple nor a primitive.
      return false;

    }

  }
}
