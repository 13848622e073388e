/*
 * Maps a reserved word that carries a bit index to the NY6 operand it stands for: a fixed variable
 * name, the token's Bit and Int type. Callers such as IdentifierAssignReservedBit treat a null
 * result as no mapping and build no step.
 */
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders.AssignStepCreators
{
  static class NY6BuilderHelper
  {
    public static Operand CreateReservedBitOperand( ReservedWordBitToken token )
    {
      // The case fixes only the name; in every mapped case the bit comes from token.Bit. Example:
      // AM with Bit 3 yields Operand("pam", 3) of type Int.
      switch( token.Id )
      {
        // These seven cases set no Location, so unlike the channel cases below the operand carries
        // none from the token.
        case ReservedWordId.audioVol:
          return new Operand( "vol", token.Bit ) { Type = SymbolType.Int, };
        case ReservedWordId.AM: return new Operand( "pam", token.Bit ) { Type = SymbolType.Int, };
        case ReservedWordId.BM: return new Operand( "pbm", token.Bit ) { Type = SymbolType.Int, };
        case ReservedWordId.CM: return new Operand( "pcm", token.Bit ) { Type = SymbolType.Int, };
        case ReservedWordId.DM: return new Operand( "pdm", token.Bit ) { Type = SymbolType.Int, };
        case ReservedWordId.EM: return new Operand( "pem", token.Bit ) { Type = SymbolType.Int, };
        case ReservedWordId.FM: return new Operand( "pfm", token.Bit ) { Type = SymbolType.Int, };
        // Only channels 1 to 6 and 10 are mapped here; other channel volume words reach the
        // default case.
        case ReservedWordId.ch1Volume:
          return new Operand( "m_ch1_vol", token.Bit ) { Type = SymbolType.Int, Location = token.Location };
        case ReservedWordId.ch2Volume:
          return new Operand( "m_ch2_vol", token.Bit ) { Type = SymbolType.Int, Location = token.Location };
        case ReservedWordId.ch3Volume:
          return new Operand( "m_ch3_vol", token.Bit ) { Type = SymbolType.Int, Location = token.Location };
        case ReservedWordId.ch4Volume:
          return new Operand( "m_ch4_vol", token.Bit ) { Type = SymbolType.Int, Location = token.Location };
        case ReservedWordId.ch5Volume:
          return new Operand( "m_ch5_vol", token.Bit ) { Type = SymbolType.Int, Location = token.Location };
        case ReservedWordId.ch6Volume:
          return new Operand( "m_ch6_vol", token.Bit ) { Type = SymbolType.Int, Location = token.Location };
        case ReservedWordId.ch10Volume:
          return new Operand( "m_ch10_vol", token.Bit ) { Type = SymbolType.Int, Location = token.Location };
        case ReservedWordId.v0Volume:
          return new Operand( "v_ch0_vol", token.Bit ) { Type = SymbolType.Int, Location = token.Location };
        case ReservedWordId.v1Volume:
          return new Operand( "v_ch1_vol", token.Bit ) { Type = SymbolType.Int, Location = token.Location };
        case ReservedWordId.v2Volume:
          return new Operand( "v_ch2_vol", token.Bit ) { Type = SymbolType.Int, Location = token.Location };
        case ReservedWordId.v3Volume:
          return new Operand( "v_ch3_vol", token.Bit ) { Type = SymbolType.Int, Location = token.Location };
        case ReservedWordId.v4Volume:
          return new Operand( "v_ch4_vol", token.Bit ) { Type = SymbolType.Int, Location = token.Location };
        case ReservedWordId.v5Volume:
          return new Operand( "v_ch5_vol", token.Bit ) { Type = SymbolType.Int, Location = token.Location };
        // spiVol maps to the fixed name spivol, whatever the source spelling.
        case ReservedWordId.spiVol:
          return new Operand( "spivol", token.Bit ) { Type = SymbolType.Int, Location = token.Location };
        // Unmapped ids return null rather than throwing, so the caller decides what an unknown
        // word means.
        default:
          return null;
      }
    }
  }
}
