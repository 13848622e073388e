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
            string name = null;
            switch (token.Id)
            {
                case ReservedWordId.SYSVAR_VOL:
                    name = "vol";
                    break;
                case ReservedWordId.SYSVAR_PAM:
                    name = "pam";
                    break;
                case ReservedWordId.SYSVAR_PBM:
                    name = "pbm";
                    break;
                case ReservedWordId.SYSVAR_PCM:
                    name = "pcm";
                    break;
                case ReservedWordId.SYSVAR_PDM:
                    name = "pdm";
                    break;
                case ReservedWordId.SYSVAR_PEM:
                    name = "pem";
                    break;
                case ReservedWordId.SYSVAR_PFM:
                    name = "pfm";
                    break;
            }

            if (name == null)
                return null;

            return new Operand(name, token.Bit) { Type = SymbolType.Operand, Location = token.Location };
        }

        /// <summary>
        /// The register a whole reserved word stands for, or null for a word that is no register.
        /// </summary>
        public static Operand CreateReservedOperand(ReservedWordToken token)
        {
            string name = null;
            switch (token.Id)
            {
                case ReservedWordId.SYSVAR_VOL:
                    name = "vol";
                    break;
                case ReservedWordId.SYSVAR_PAM:
                    name = "pam";
                    break;
                case ReservedWordId.SYSVAR_PBM:
                    name = "pbm";
                    break;
                case ReservedWordId.SYSVAR_PCM:
                    name = "pcm";
                    break;
                case ReservedWordId.SYSVAR_PDM:
                    name = "pdm";
                    break;
                case ReservedWordId.SYSVAR_PEM:
                    name = "pem";
                    break;
                case ReservedWordId.SYSVAR_PFM:
                    name = "pfm";
                    break;
            }

            if (name == null)
                return null;

            return new Operand(name) { Type = SymbolType.Operand, Location = token.Location };
        }
    }
}
