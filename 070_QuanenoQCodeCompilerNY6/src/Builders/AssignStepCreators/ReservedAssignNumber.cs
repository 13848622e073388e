/*
 * Builds the step for a reserved word assigned a number. AssignNumber branches on the word: Tempo,
 * irTX and VarSingleMax each get a dedicated step, and every other accepted word goes through
 * Assign. Assign names the register, types it UInt and produces a StepVarAssign from the number.
 * Floating values and words without a case return null.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders.AssignStepCreators
{
  /// <summary>
  /// "reserved word = number": writes the number into the system register the word names, with
  /// the same targets as ReservedAssignIdentifier; the tempo, the IR transmitter and the maximum
  /// of single notes get their own steps.
  /// </summary>
  internal class ReservedAssignNumber : ReservedAssignNumberBase
  {
    /// <summary>
    /// No reserved word takes a floating value.
    /// </summary>
    protected override IQCodeStep AssignFloating( ReservedWordToken lhs, FloatNumberToken rhs )
    {
      // This holds for every word, Tempo included, so "Tempo = 1.5" produces no step.
      return null;
    }

    protected override IQCodeStep AssignNumber( ReservedWordToken lhs, NumberToken rhs )
    {
      // loc runs from the word to the number, so the step covers the whole assignment, while each
      // operand keeps the location of its own token.
      var loc = lhs.Location.Merge( rhs.Location );
      var value = new Operand( rhs.Value ) { Location = rhs.Location };

      switch( lhs.Id )
      {
        // Tempo takes the raw rhs.Value rather than the operand built above.
        case ReservedWordId.Tempo: return new StepSystemFunctionTempoData( loc, rhs.Value );
        case ReservedWordId.irTX: return new StepIrTxOps { Location = loc }.Add( value );
        // The maximum is stored as an operand in Op, not as a register assignment.
        case ReservedWordId.VarSingleMax: return new VarAssignMaxSingleNote { Op = value, Location = loc };
        case ReservedWordId.audioVol: return Assign( loc, "vol", lhs, value );
        case ReservedWordId.AM: return Assign( loc, "pam", lhs, value );
        case ReservedWordId.BM: return Assign( loc, "pbm", lhs, value );
        case ReservedWordId.CM: return Assign( loc, "pcm", lhs, value );
        case ReservedWordId.DM: return Assign( loc, "pdm", lhs, value );
        case ReservedWordId.EM: return Assign( loc, "pem", lhs, value );
        case ReservedWordId.FM: return Assign( loc, "pfm", lhs, value );
        case ReservedWordId.v0Volume: return Assign( loc, "v_ch0_vol", lhs, value );
        case ReservedWordId.v1Volume: return Assign( loc, "v_ch1_vol", lhs, value );
        case ReservedWordId.v2Volume: return Assign( loc, "v_ch2_vol", lhs, value );
        case ReservedWordId.v3Volume: return Assign( loc, "v_ch3_vol", lhs, value );
        case ReservedWordId.v4Volume: return Assign( loc, "v_ch4_vol", lhs, value );
        case ReservedWordId.v5Volume: return Assign( loc, "v_ch5_vol", lhs, value );
        // These words use the register name exactly as written in the source, lhs.OriginalText,
        // instead of a fixed name. So ch3Volume is written under its own text, not under the
        // "m_ch3_vol" name that IdentifierAssignReserved reads it by.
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
        case ReservedWordId.spiVol:
          return Assign( loc, lhs.OriginalText, lhs, value );
        // Any word without a case, such as RND or IR_RX, cannot take a number.
        default:
          return null;
      }
    }

    /// <summary>
    /// Every target register is typed UInt here, whatever kind IdentifierAssignReserved gives the
    /// same register when it is read.
    /// </summary>
    private static IQCodeStep Assign( Quaneno.Core.ITextLocation loc, string register, ReservedWordToken lhs, Operand value )
    {
      return new StepVarAssign( loc, new Operand( register ) { Type = SymbolType.UInt, Location = lhs.Location }, value );
    }
  }
}
