/*
 * Recognises an assignment of the form reserved = a + b, where each operand contains a reserved
 * word, and builds an audio-mode step only when the target is audioMode. AnalyzeSyntaxNode must
 * run first: it fills the three fields that CreateAudioModeWithAddExpr reads.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY6.Builders.AssignStepCreators
{
  internal class ReservedAssignAddExpr : IVarAssignStepCreator
  {
    /// <summary>
    /// Set by AnalyzeSyntaxNode; only a successful analysis sets all three, and values stay on the
    /// instance from earlier calls.
    /// </summary>
    ReservedWordToken lhsToken;
    IKeywordToken op1, op2;

    public bool TryCreate( VarAssignStep node, out IQCodeStep step )
    {
      step = null;

      if( !AnalyzeSyntaxNode( node ) ) return false;

      if( lhsToken.Id == ReservedWordId.audioMode )
      {
        step = CreateAudioModeWithAddExpr();
        return true;
      }
      return false;
    }

    private bool AnalyzeSyntaxNode( VarAssignStep node )
    {
      var exprList = node.Expressions.ToList();
      if( exprList.Count != 2 ) return false;

      var lhs = exprList[ 0 ];
      var rhs = exprList[ 1 ];

      var lhsP = lhs as PrimitiveExpression;
      if( lhsP == null ) return false;
      lhsToken = lhsP.InnerToken as ReservedWordToken;
      if( lhsToken == null ) return false;

      var binOp = rhs as BinaryOperatorExpression;
      if( binOp == null ) return false;
      if( binOp.Id != OperatorId.Add ) return false;

      var operands = binOp.Expressions.ToList();
      if( operands.Count != 2 ) return false;
      // Takes the first reserved word anywhere under each operand, so nested expressions are
      // searched too.
      op1 = operands[ 0 ]
                .Descendant()
                .OfType<ReservedWordToken>()
                .FirstOrDefault();
      if( op1 == null ) return false;
      op2 = operands[ 1 ]
                .Descendant()
                .OfType<ReservedWordToken>()
                .FirstOrDefault();
      if( op2 == null ) return false;
      return true;
    }
    private IQCodeStep CreateAudioModeWithAddExpr()
    {
      var av1 = StepCreatorUtil.ConvertToVoiceOutput( op1.OriginalText.ToLower() );
      var av2 = StepCreatorUtil.ConvertToVoiceOutput( op2.OriginalText.ToLower() );
      var combined = av1 | av2;
      // Any OR result other than 3 becomes -1. Example: both operands converting to 1 gives 1, so
      // AudioMode is -1.
      if( combined != ( VoiceOutput )3 )
        combined = unchecked( ( VoiceOutput )( -1 ) );

      var step = new StepSystemFunctionAudioMode
      {
        AudioMode = combined
      };

      return step;
    }
  }
}
