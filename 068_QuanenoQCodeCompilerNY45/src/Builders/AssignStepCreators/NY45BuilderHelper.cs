using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Builders.AssignStepCreators
{
    /// <summary>
    /// Maps reserved words to the operands used for single-bit access.
    /// </summary>
    static class NY45BuilderHelper
    {
        /// <summary>
        /// The operand carries the register name, the bit and the location of the token. Returns
        /// null for a word that has no bit form.
        /// </summary>
        public static Operand CreateReservedBitOperand(ReservedWordBitToken token)
        {
            string name = registerName(token.Id);
            if (name == null)
                return null;

            return new Operand(name, token.Bit) { Type = SymbolType.Operand, Location = token.Location };
        }

        /// <summary>
        /// The register a whole reserved word stands for, or null for a word that is no register.
        /// </summary>
        public static Operand CreateReservedOperand(ReservedWordToken token)
        {
            string name = registerName(token.Id);
            if (name == null)
                return null;

            return new Operand(name) { Type = SymbolType.Operand, Location = token.Location };
        }

        /// <summary>
        /// The register name of a reserved word, or null for a word that is no register.
        /// </summary>
        private static string registerName(ReservedWordId id)
        {
            switch (id)
            {
                case ReservedWordId.SYSVAR_VOL:
                    return "vol";
                case ReservedWordId.SYSVAR_PAM:
                    return "pam";
                case ReservedWordId.SYSVAR_PBM:
                    return "pbm";
                case ReservedWordId.SYSVAR_PCM:
                    return "pcm";
                case ReservedWordId.SYSVAR_PDM:
                    return "pdm";
                case ReservedWordId.SYSVAR_PEM:
                    return "pem";
                case ReservedWordId.SYSVAR_PFM:
                    return "pfm";
                default:
                    return null;
            }
        }
    }
}
