/*
 * Maps a reserved port word that carries a bit index to a bit-level system-variable operand for
 * the NY9T target. The reserved-bit assignment creators use it to build their left-hand side.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T;

namespace Quaneno.QCode.Compiler.NY9T.Builders.AssignStepCreators
{
    static class NY9TBuilderHelper
    {
        public static NY9TOperand CreateReservedBitOperand(ReservedWordBitToken token)
        {
            // Only the six port words below are recognised, and each becomes its lowercase name
            // plus the token's bit, typed SYSVAR_BIT. Any other reserved word returns null so that
            // callers can reject the assignment.
            switch (token.Id)
            {
                case ReservedWordId.PAM:
                    return new NY9TOperand("pam", token.Bit) { NY9TType = NY9TSymbolType.SYSVAR_BIT };
                case ReservedWordId.PBM:
                    return new NY9TOperand("pbm", token.Bit) { NY9TType = NY9TSymbolType.SYSVAR_BIT };
                case ReservedWordId.SYSVAR_PCM:
                    return new NY9TOperand("pcm", token.Bit) { NY9TType = NY9TSymbolType.SYSVAR_BIT };
                case ReservedWordId.PDM:
                    return new NY9TOperand("pdm", token.Bit) { NY9TType = NY9TSymbolType.SYSVAR_BIT };
                case ReservedWordId.PEM:
                    return new NY9TOperand("pem", token.Bit) { NY9TType = NY9TSymbolType.SYSVAR_BIT };
                case ReservedWordId.PFM:
                    return new NY9TOperand("pfm", token.Bit) { NY9TType = NY9TSymbolType.SYSVAR_BIT };

                default:
                    return null;
            }
        }
    }
}
