/*
 * Turns a reserved-word bit token into a system-variable bit operand. It switches on the token's
 * Id to pick a fixed lowercase operand name, pairs that name with the token's Bit, and sets Type
 * to SYSVAR_BIT. The method keeps no state, so calls can come in any order. Both reserved-bit
 * assignment creators in this document call it and treat a null result as "cannot build a step".
 * Ids that the switch does not list get null, not an exception, so callers must check for null.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Builders.AssignStepCreators
{
    using Quaneno.QCode.Syntax;

    /// <summary>
    /// The y builder helper.
    /// </summary>
    internal static class NY7BuilderHelper
    {
        #region Public Methods and Operators

        /// <summary>
        /// The create reserved bit operand.
        /// </summary>
        /// <param name="token">
        /// The token.
        /// </param>
        /// <returns>
        /// The Operands.Quaneno.QCode.Compiler.QCodeSteps.Operand.
        /// </returns>
        public static Operand CreateReservedBitOperand(ReservedWordBitToken token)
        {
            // The switch has one case per supported Id, each ending in a return, so no case falls
            // through. An Id missing from the list goes to the default case. Adding a new reserved
            // bit word means adding a case here; otherwise the callers reject it. Each case passes
            // token.Bit through unchanged as the operand's second constructor argument.
            switch (token.Id)
            {
                // These first seven cases set only Type. Location is left as the Operand
                // initializer default rather than copied from the token. The channel and SPI cases
                // below copy it.
                case ReservedWordId.Volume:
                    return new Operand("vol", token.Bit) { Type = SymbolType.SYSVAR_BIT };
                case ReservedWordId.Pamsgain:
                    return new Operand("pam", token.Bit) { Type = SymbolType.SYSVAR_BIT };
                case ReservedWordId.Pbmsgain:
                    return new Operand("pbm", token.Bit) { Type = SymbolType.SYSVAR_BIT };
                case ReservedWordId.Pcmsgain:
                    return new Operand("pcm", token.Bit) { Type = SymbolType.SYSVAR_BIT };
                case ReservedWordId.Pdmsgain:
                    return new Operand("pdm", token.Bit) { Type = SymbolType.SYSVAR_BIT };
                case ReservedWordId.Pemsgain:
                    return new Operand("pem", token.Bit) { Type = SymbolType.SYSVAR_BIT };
                case ReservedWordId.Pfmsgain:
                    return new Operand("pfm", token.Bit) { Type = SymbolType.SYSVAR_BIT };
                // The sixteen M_CH cases are numbered 1 to 16. For example, a token with Id
                // M_CH3_Vol and Bit 5 yields Operand("m_ch3_vol", 5) with Type SYSVAR_BIT and the
                // token's Location.
                case ReservedWordId.M_CH1_Vol:
                    return new Operand("m_ch1_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.M_CH2_Vol:
                    return new Operand("m_ch2_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.M_CH3_Vol:
                    return new Operand("m_ch3_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.M_CH4_Vol:
                    return new Operand("m_ch4_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.M_CH5_Vol:
                    return new Operand("m_ch5_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.M_CH6_Vol:
                    return new Operand("m_ch6_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.M_CH7_Vol:
                    return new Operand("m_ch7_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.M_CH8_Vol:
                    return new Operand("m_ch8_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.M_CH9_Vol:
                    return new Operand("m_ch9_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.M_CH10_Vol:
                    return new Operand("m_ch10_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.M_CH11_Vol:
                    return new Operand("m_ch11_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.M_CH12_Vol:
                    return new Operand("m_ch12_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.M_CH13_Vol:
                    return new Operand("m_ch13_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.M_CH14_Vol:
                    return new Operand("m_ch14_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.M_CH15_Vol:
                    return new Operand("m_ch15_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.M_CH16_Vol:
                    return new Operand("m_ch16_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                // The eight V_CH cases are numbered from 0 to 7, unlike the M_CH cases, which
                // start at 1.
                case ReservedWordId.V_CH0_Vol:
                    return new Operand("v_ch0_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.V_CH1_Vol:
                    return new Operand("v_ch1_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.V_CH2_Vol:
                    return new Operand("v_ch2_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.V_CH3_Vol:
                    return new Operand("v_ch3_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.V_CH4_Vol:
                    return new Operand("v_ch4_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.V_CH5_Vol:
                    return new Operand("v_ch5_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.V_CH6_Vol:
                    return new Operand("v_ch6_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                case ReservedWordId.V_CH7_Vol:
                    return new Operand("v_ch7_vol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                // The operand name here is "spivol", which does not follow the Id's spelling the
                // way the other cases do.
                case ReservedWordId.SPI_Volume:
                    return new Operand("spivol", token.Bit) { Type = SymbolType.SYSVAR_BIT, Location = token.Location };
                // Returning null rather than throwing lets each caller turn an unsupported
                // reserved word into a false TryCreate result.
                default:
                    return null;
            }
        }

        #endregion
    }
}
