/*
 * Handles reserved = value where both sides are single tokens, turning the value into a register
 * operand and letting the reserved word pick the step. Most targets become a StepVarAssign to a
 * fixed or source-spelled UInt variable; irTX, audioMode and VarSingleMax build their own step
 * types.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY6.Builders.AssignStepCreators
{
  internal class ReservedAssignIdentifier : IVarAssignStepCreator
  {
    public bool TryCreate( VarAssignStep node, out IQCodeStep step )
    {
      step = null;

      // Only primitive expressions are kept, so a count of two means both sides are single tokens;
      // a compound side drops out and fails the count.
      var arranged = node.Expressions
        .OfType<PrimitiveExpression>()
        .Select( x => x.InnerToken )
        .ToList();

      if( arranged.Count != 2 ) return false;

      var lhsToken = arranged[ 0 ] as ReservedWordToken;
      if( lhsToken == null ) return false;

      // The value must be a keyword token; other token kinds decline.
      var rhsToken = arranged[ 1 ] as IKeywordToken;
      if( rhsToken == null ) return false;

      // lhsOp is built from the right-hand token and serves as the value in every case except
      // audioMode.
      var lhsOp = StepCreatorUtil.CreateRegOperand( rhsToken );

      var id = lhsToken.Id;

      switch( id )
      {
        // Fixed-name targets are typed UInt and carry the reserved word's location, not the
        // statement's.
        case ReservedWordId.audioVol:
          step = new StepVarAssign( node.Location, new Operand( "vol" ) { Type = SymbolType.UInt, Location = lhsToken.Location }, lhsOp ); break;
        // irTX sends the value through a new StepIrTxOps instead of assigning a variable.
        case ReservedWordId.irTX: step = new StepIrTxOps { Location = node.Location }.Add( lhsOp ); break;
        case ReservedWordId.AM: step = new StepVarAssign( node.Location, new Operand( "pam" ) { Type = SymbolType.UInt, Location = lhsToken.Location }, lhsOp ); break;
        case ReservedWordId.BM: step = new StepVarAssign( node.Location, new Operand( "pbm" ) { Type = SymbolType.UInt, Location = lhsToken.Location }, lhsOp ); break;
        case ReservedWordId.CM: step = new StepVarAssign( node.Location, new Operand( "pcm" ) { Type = SymbolType.UInt, Location = lhsToken.Location }, lhsOp ); break;
        case ReservedWordId.DM: step = new StepVarAssign( node.Location, new Operand( "pdm" ) { Type = SymbolType.UInt, Location = lhsToken.Location }, lhsOp ); break;
        case ReservedWordId.EM: step = new StepVarAssign( node.Location, new Operand( "pem" ) { Type = SymbolType.UInt, Location = lhsToken.Location }, lhsOp ); break;
        case ReservedWordId.FM: step = new StepVarAssign( node.Location, new Operand( "pfm" ) { Type = SymbolType.UInt, Location = lhsToken.Location }, lhsOp ); break;
        case ReservedWordId.v0Volume: step = new StepVarAssign( node.Location, new Operand( "v_ch0_vol" ) { Type = SymbolType.UInt, Location = lhsToken.Location }, lhsOp ); break;
        case ReservedWordId.v1Volume: step = new StepVarAssign( node.Location, new Operand( "v_ch1_vol" ) { Type = SymbolType.UInt, Location = lhsToken.Location }, lhsOp ); break;
        case ReservedWordId.v2Volume: step = new StepVarAssign( node.Location, new Operand( "v_ch2_vol" ) { Type = SymbolType.UInt, Location = lhsToken.Location }, lhsOp ); break;
        case ReservedWordId.v3Volume: step = new StepVarAssign( node.Location, new Operand( "v_ch3_vol" ) { Type = SymbolType.UInt, Location = lhsToken.Location }, lhsOp ); break;
        case ReservedWordId.v4Volume: step = new StepVarAssign( node.Location, new Operand( "v_ch4_vol" ) { Type = SymbolType.UInt, Location = lhsToken.Location }, lhsOp ); break;
        case ReservedWordId.v5Volume: step = new StepVarAssign( node.Location, new Operand( "v_ch5_vol" ) { Type = SymbolType.UInt, Location = lhsToken.Location }, lhsOp ); break;
        // Channels 1 to 16 use the reserved word's source text as the variable name, so the name
        // follows the source spelling.
        case ReservedWordId.ch1Volume:
        case ReservedWordId.ch2Volume:
        case ReservedWordId.ch3Volume:
        case ReservedWordId.ch4Volume:
        case ReservedWordId.ch5Volume:
        case ReservedWordId.ch6Volume:
        case ReservedWordId.ch7Volume:
        case ReservedWordId.ch8Volume:
        case ReservedWordId.ch9Volume:
        case ReservedWordId.ch10Volume:
        case ReservedWordId.ch11Volume:
        case ReservedWordId.ch12Volume:
        case ReservedWordId.ch13Volume:
        case ReservedWordId.ch14Volume:
        case ReservedWordId.ch15Volume:
        case ReservedWordId.ch16Volume:
          step = new StepVarAssign( node.Location, new Operand( lhsToken.OriginalText ) { Type = SymbolType.UInt, Location = lhsToken.Location }, lhsOp ); break;
        // audioMode ignores lhsOp and converts the lowercased text of the value token to a voice
        // output.
        case ReservedWordId.audioMode:
          string audioModeParam = rhsToken.ToString().ToLower();
          step = new StepSystemFunctionAudioMode
          {
            AudioMode = StepCreatorUtil.ConvertToVoiceOutput( audioModeParam )
          };
          break;
        // spiVol also takes its name from the source text, unlike the fixed spivol name used by
        // NY6BuilderHelper.
        case ReservedWordId.spiVol:
          step = new StepVarAssign( node.Location, new Operand( lhsToken.OriginalText ) { Type = SymbolType.UInt, Location = lhsToken.Location }, lhsOp );
          break;
        // VarSingleMax stores the value operand in a VarAssignMaxSingleNote step.
        case ReservedWordId.VarSingleMax:
          step = new VarAssignMaxSingleNote
          {
            Op = lhsOp,
          };
          break;
      }
      return true;
    }


  }
}
