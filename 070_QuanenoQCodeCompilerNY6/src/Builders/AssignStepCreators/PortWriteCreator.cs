/*
 * Wraps the output values the visitor collected into an NY6 StepPortOutput, tagged with the
 * left-hand port and its source location.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders.AssignStepCreators
{
  internal class PortWriteCreator : PortWriteCreatorBase
  {
    protected override IQCodeStep Create( PortToken lhs, IExpression rhs, PortOutputValueVisitor visitor )
    {
      return new NY6.Model.Steps.StepPortOutput( visitor.OutputValues ) { Port = new EnumModel<Quaneno.Core.MicronPort>( lhs.Port, lhs.Location ) };
    }
  }
}
