/*
 * Tells whether a TELTENIX addressing mode takes an absolute address.
 */
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Asm.Util
{
    /// <summary>
    /// Extension helpers that group the TELTENIX addressing modes.
    /// </summary>
    internal static class TelteNixAddressingModeUtil
    {
        /// <summary>
        /// Returns true for the five absolute modes: plain, X indexed, Y indexed, indirect and X
        /// indexed indirect. Every other mode gives false through the default branch.
        /// </summary>
        public static bool IsAbsolute(this TelteNixAddressingMode mode)
        {
            switch (mode)
            {
                case TelteNixAddressingMode.ABSOLUTE:
                case TelteNixAddressingMode.ABSOLUTE_X_INDEXED:
                case TelteNixAddressingMode.ABSOLUTE_Y_INDEXED:
                case TelteNixAddressingMode.ABSOLUTE_INDIRECT:
                case TelteNixAddressingMode.ABSOLUTE_X_INDEXED_INDIRECT:
                    return true;
                default:
                    return false;
            }
        }
    }
}
