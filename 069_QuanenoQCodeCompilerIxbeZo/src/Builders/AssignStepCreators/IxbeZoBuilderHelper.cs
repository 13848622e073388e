/*
 * Maps a reserved bit token to a Reg16 operand named after the reserved word and carrying the
 * token's bit. IdentifierAssignReservedBit uses the result as the source of a StepVarAssign. An id
 * with no case falls through to null, and that caller then builds no step.
 */
using System;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.AssignStepCreators
{
    static class IxbeZoBuilderHelper
    {
        /// <summary>
        /// token must be non-null because token.Id is read first; the caller shown only passes it
        /// after checking it is a ReservedWordBitToken. Each case takes the operand name from a
        /// fixed string chosen by the id, not from the token's OriginalText.
        /// </summary>
        public static Operand CreateReservedBitOperand(ReservedWordBitToken token)
        {
            switch (token.Id)
            {
                // The seven cases vol and pam to pfm set no Location, so the operand keeps
                // Operand's default; every case from m_ch1_vol down copies token.Location.
                case ReservedWordId.vol:
                    // Example: a vol token with Bit 3 gives Operand("vol", 3) typed Reg16.
                    // ReservedAssignIdentifier types these same names Reg8 when it assigns a whole
                    // keyword value.
                    return new Operand("vol", token.Bit) { Type = SymbolType.Reg16 };

                case ReservedWordId.pam:
                    return new Operand("pam", token.Bit) { Type = SymbolType.Reg16 };

                case ReservedWordId.pbm:
                    return new Operand("pbm", token.Bit) { Type = SymbolType.Reg16 };

                case ReservedWordId.pcm:
                    return new Operand("pcm", token.Bit) { Type = SymbolType.Reg16 };

                case ReservedWordId.pdm:
                    return new Operand("pdm", token.Bit) { Type = SymbolType.Reg16 };

                case ReservedWordId.pem:
                    return new Operand("pem", token.Bit) { Type = SymbolType.Reg16 };

                case ReservedWordId.pfm:
                    return new Operand("pfm", token.Bit) { Type = SymbolType.Reg16 };

                // Only m_ch1 to m_ch6 and m_ch10 have cases, so an m_ch id outside that set would
                // reach the null return.
                case ReservedWordId.m_ch1_vol:
                    return new Operand("m_ch1_vol", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };

                case ReservedWordId.m_ch2_vol:
                    return new Operand("m_ch2_vol", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };

                case ReservedWordId.m_ch3_vol:
                    return new Operand("m_ch3_vol", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };

                case ReservedWordId.m_ch4_vol:
                    return new Operand("m_ch4_vol", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };

                case ReservedWordId.m_ch5_vol:
                    return new Operand("m_ch5_vol", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };

                case ReservedWordId.m_ch6_vol:
                    return new Operand("m_ch6_vol", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };

                case ReservedWordId.m_ch10_vol:
                    return new Operand("m_ch10_vol", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };

                case ReservedWordId.v_ch0_vol:
                    return new Operand("v_ch0_vol", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };
                
                case ReservedWordId.v_ch1_vol:
                    return new Operand("v_ch1_vol", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };
                
                case ReservedWordId.v_ch2_vol:
                    return new Operand("v_ch2_vol", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };
                
                case ReservedWordId.v_ch3_vol:
                    return new Operand("v_ch3_vol", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };
                
                case ReservedWordId.v_ch4_vol:
                    return new Operand("v_ch4_vol", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };

                case ReservedWordId.v_ch5_vol:
                    return new Operand("v_ch5_vol", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };
                
                case ReservedWordId.spivol:
                    return new Operand("spivol", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };

                // The exp names follow one pattern: prefixes exp0 to exp3, each with the suffixes
                // p0m and p1m, all typed Reg16 and located at the token.
                case ReservedWordId.exp0_p0m:
                    return new Operand("exp0_p0m", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };

                case ReservedWordId.exp0_p1m:
                    return new Operand("exp0_p1m", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };

                case ReservedWordId.exp1_p0m:
                    return new Operand("exp1_p0m", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };

                case ReservedWordId.exp1_p1m:
                    return new Operand("exp1_p1m", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };

                case ReservedWordId.exp2_p0m:
                    return new Operand("exp2_p0m", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };

                case ReservedWordId.exp2_p1m:
                    return new Operand("exp2_p1m", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };

                case ReservedWordId.exp3_p0m:
                    return new Operand("exp3_p0m", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };

                case ReservedWordId.exp3_p1m:
                    return new Operand("exp3_p1m", token.Bit) { Type = SymbolType.Reg16, Location = token.Location };
            }

            // Reached for any id without a case; IdentifierAssignReservedBit checks for null and
            // returns null itself.
            return null;

        }

    }
}
