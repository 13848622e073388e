/*
 * Checks for a plain = with a reserved-word target and a frequency-token value, but every path
 * returns false with step null, so it never builds a step.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY6.Builders.AssignStepCreators
{
  internal class ReservedAssignFrequency : IVarAssignStepCreator
  {

    public bool TryCreate( VarAssignStep node, out IQCodeStep step )
    {
      step = null;

      // First throws if the node has no Operator child, so this check assumes one is present.
      if( node.Children.OfType<Operator>().First().OperatorType != OperatorId.Assign )
      {
        return false;
      }

      // lhs = rhs
      var arranged = node.Expressions
        .OfType<PrimitiveExpression>()
        .Select( x => x.InnerToken )
        .ToList();

      if( arranged.Count != 2 ) return false;

      var lhsToken = arranged[ 0 ] as ReservedWordToken;
      if( lhsToken == null ) return false;

      var rhsToken = arranged[ 1 ] as IFrequencyToken;
      if( rhsToken == null ) return false;

      return false;
    }
  }
}
