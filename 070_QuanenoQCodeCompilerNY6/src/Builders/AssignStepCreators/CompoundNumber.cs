using Quaneno.QCode.Compiler.Builders.StepCreators;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders.AssignStepCreators
{
  /// <summary>
  /// Compound assignments with a number: only the tempo has them, "tempo += n" raising and "tempo
  /// -= n" lowering it.
  /// </summary>
  internal class CompoundNumber : CompoundNumberBase
  {
    /// <summary>
    /// Identifiers and ports have no compound form; null rejects them.
    /// </summary>
    protected override IQCodeStep CreateByIdentifier( IdentifierToken lhs, Operator op, INumberToken rhs )
    {
      return null;
    }

    protected override IQCodeStep CreateByPort( PortToken lhs, Operator op, INumberToken rhs )
    {
      return null;
    }

    protected override IQCodeStep CreateByReserved( ReservedWordToken lhs, Operator op, INumberToken rhs )
    {
      if( lhs.Id != ReservedWordId.Tempo ) return null;

      var data = new Operand( rhs.Value ) { Location = rhs.Location };
      if( op.OperatorType == OperatorId.Plus || op.OperatorType == OperatorId.PlusEqual )
        return new StepSystemFunctionTempoUpData { Data = data, Location = lhs.Location.Merge( rhs.Location ) };
      if( op.OperatorType == OperatorId.Minus || op.OperatorType == OperatorId.MinusEqual )
        return new StepSystemFunctionTempoDownData { Data = data, Location = lhs.Location.Merge( rhs.Location ) };
      return null;
    }
  }
}
