/*
 * Turns an assignment whose reserved word carries a bit into a StepVarAssign, with
 * NY6BuilderHelper mapping the word to the value operand.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY6.Builders.AssignStepCreators
{
  internal class IdentifierAssignReservedBit : IdentifierAssignReservedBase
  {
    protected override IQCodeStep Create( VarAssignStep node, ReservedWordToken k, IOperandSet args )
    {
      // Other reserved words return null, as do bit words the helper has no mapping for.
      if( !( k is ReservedWordBitToken ) ) return null;
      var opBit = NY6BuilderHelper.CreateReservedBitOperand( k as ReservedWordBitToken );
      IQCodeStep step = null;
      if( opBit != null )
      {
        step = new StepVarAssign( node.Location, args.Operand, opBit );
      }
      return step;
    }
  }
}
