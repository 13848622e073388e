/*
 * Builds the step for an assignment whose right side is a reserved word, so that a system register
 * is read into a variable. Create asks CreateSource for a source operand, typed as REG,
 * HardwareRegister or RegisterValue according to the word, and wraps it with the target variable
 * in a StepVarAssign. A word that CreateSource has no case for makes Create return null. Each
 * source operand carries the keyword's own location, while the step as a whole carries the
 * location of the statement.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY6.Builders.AssignStepCreators
{
  /// <summary>
  /// Turns "variable = reserved word" into a move from the system register the word names. Words
  /// with no register give null, so the next creator is tried.
  /// </summary>
  internal class IdentifierAssignReserved : IdentifierAssignReservedBase
  {
    /// <summary>
    /// args.Operand is the variable being assigned; the step takes node.Location, so it spans the
    /// whole statement rather than just the keyword.
    /// </summary>
    protected override IQCodeStep Create( VarAssignStep node, ReservedWordToken keyword, IOperandSet args )
    {
      var source = CreateSource( keyword );
      // Example: "x = Tempo" has no case in CreateSource, so no StepVarAssign is created and null
      // is returned.
      if( source == null ) return null;
      return new StepVarAssign( node.Location, args.Operand, source );
    }

    /// <summary>
    /// The register names and kinds are those the variable operations read them by: the volume
    /// and voice channel volumes as registers, the melody channel volumes as hardware registers,
    /// and the port modes and the random value as register values.
    /// </summary>
    private static Operand CreateSource( ReservedWordToken keyword )
    {
      // Each case creates a new Operand, so separate assignments never share a source object.
      switch( keyword.Id )
      {
        // Example: "x = audioVol" gives an operand named "vol" typed REG, and Create turns it into
        // a StepVarAssign from vol into x.
        case ReservedWordId.audioVol: return new Operand( "vol" ) { Type = SymbolType.REG, Location = keyword.Location };
        case ReservedWordId.spiVol: return new Operand( "spivol" ) { Type = SymbolType.REG, Location = keyword.Location };
        case ReservedWordId.AM: return new Operand( "pam" ) { Type = SymbolType.RegisterValue, Location = keyword.Location };
        case ReservedWordId.BM: return new Operand( "pbm" ) { Type = SymbolType.RegisterValue, Location = keyword.Location };
        case ReservedWordId.CM: return new Operand( "pcm" ) { Type = SymbolType.RegisterValue, Location = keyword.Location };
        case ReservedWordId.DM: return new Operand( "pdm" ) { Type = SymbolType.RegisterValue, Location = keyword.Location };
        case ReservedWordId.EM: return new Operand( "pem" ) { Type = SymbolType.RegisterValue, Location = keyword.Location };
        case ReservedWordId.FM: return new Operand( "pfm" ) { Type = SymbolType.RegisterValue, Location = keyword.Location };
        // RND, RND_H and RND_L give three separate register values, and each is read on its own.
        case ReservedWordId.RND: return new Operand( "random" ) { Type = SymbolType.RegisterValue, Location = keyword.Location };
        case ReservedWordId.RND_H: return new Operand( "randomh" ) { Type = SymbolType.RegisterValue, Location = keyword.Location };
        case ReservedWordId.RND_L: return new Operand( "randoml" ) { Type = SymbolType.RegisterValue, Location = keyword.Location };
        case ReservedWordId.v0Volume: return new Operand( "v_ch0_vol" ) { Type = SymbolType.REG, Location = keyword.Location };
        case ReservedWordId.v1Volume: return new Operand( "v_ch1_vol" ) { Type = SymbolType.REG, Location = keyword.Location };
        case ReservedWordId.v2Volume: return new Operand( "v_ch2_vol" ) { Type = SymbolType.REG, Location = keyword.Location };
        case ReservedWordId.v3Volume: return new Operand( "v_ch3_vol" ) { Type = SymbolType.REG, Location = keyword.Location };
        case ReservedWordId.v4Volume: return new Operand( "v_ch4_vol" ) { Type = SymbolType.REG, Location = keyword.Location };
        case ReservedWordId.v5Volume: return new Operand( "v_ch5_vol" ) { Type = SymbolType.REG, Location = keyword.Location };
        // Only ch1 to ch6 and ch10 have cases; every other chNVolume word reaches default and
        // produces no step.
        case ReservedWordId.ch1Volume: return new Operand( "m_ch1_vol" ) { Type = SymbolType.HardwareRegister, Location = keyword.Location };
        case ReservedWordId.ch2Volume: return new Operand( "m_ch2_vol" ) { Type = SymbolType.HardwareRegister, Location = keyword.Location };
        case ReservedWordId.ch3Volume: return new Operand( "m_ch3_vol" ) { Type = SymbolType.HardwareRegister, Location = keyword.Location };
        case ReservedWordId.ch4Volume: return new Operand( "m_ch4_vol" ) { Type = SymbolType.HardwareRegister, Location = keyword.Location };
        case ReservedWordId.ch5Volume: return new Operand( "m_ch5_vol" ) { Type = SymbolType.HardwareRegister, Location = keyword.Location };
        case ReservedWordId.ch6Volume: return new Operand( "m_ch6_vol" ) { Type = SymbolType.HardwareRegister, Location = keyword.Location };
        case ReservedWordId.ch10Volume: return new Operand( "m_ch10_vol" ) { Type = SymbolType.HardwareRegister, Location = keyword.Location };
        // This covers every other word, including IR_RX, SC_RX, Tempo and VarSingleMax, so any of
        // them on the right of an assignment gives null.
        default: return null;
      }
    }
  }
}
