/*
 * Maps an operand that names one of the VAROP temp registers to the ConfigId values for its low
 * and high halves. GetConfigId gives the normal ids and GetConfigIdInterrupt gives the _INTERRUPT
 * ids, using the same matching. Only REG, VAR, ARRAY and POINT operands are considered, and each
 * comparison is against the upper-case name from RegisterName, ignoring case. A full register name
 * yields its L and H ids in that order, a half name yields one id, and anything else yields an
 * empty array rather than null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6
{
    static class TempRegisterHelper
    {
        public static IEnumerable<ConfigId> GetConfigId(this Operand op)
        {
            var list = new List<ConfigId>();

            // Any other operand type returns an empty array without looking at RegisterValue.
            if (   op.Type != SymbolType.REG
                && op.Type != SymbolType.VAR
                && op.Type != SymbolType.ARRAY
                && op.Type != SymbolType.POINT)
            {
                return list.ToArray();
            }

            // Case is ignored, so "__varop_temp1" matches "__VAROP_TEMP1"; the full name returns
            // both halves, low first.
            if (string.Compare(RegisterName.VAROP_TEMP1.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP1L, ConfigId.VAROP_TEMP1H };
            }
            else if (string.Compare(RegisterName.VAROP_TEMP1L.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP1L };
            }
            else if (string.Compare(RegisterName.VAROP_TEMP1H.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP1H };
            }
            else if (string.Compare(RegisterName.VAROP_TEMP2.ToString(), op.RegisterValue, true) == 0)
            {
                return new[] { ConfigId.VAROP_TEMP2L, ConfigId.VAROP_TEMP2H };
            }
            else if (string.Compare(RegisterName.VAROP_TEMP2L.ToString(), op.RegisterValue, true) == 0)
            {
                return new[] { ConfigId.VAROP_TEMP2L };
            }
            else if (string.Compare(RegisterName.VAROP_TEMP2H.ToString(), op.RegisterValue, true) == 0)
            {
                return new[] { ConfigId.VAROP_TEMP2H };
            }
            else if (string.Compare(RegisterName.VAROP_TEMP3.ToString(), op.RegisterValue, true) == 0)
            {
                return new[] { ConfigId.VAROP_TEMP3L, ConfigId.VAROP_TEMP3H };
            }
            else if (string.Compare(RegisterName.VAROP_TEMP3L.ToString(), op.RegisterValue, true) == 0)
            {
                return new[] { ConfigId.VAROP_TEMP3L };
            }
            else if (string.Compare(RegisterName.VAROP_TEMP3H.ToString(), op.RegisterValue, true) == 0)
            {
                return new[] { ConfigId.VAROP_TEMP3H };
            }
            // No temp name matched, which includes a null RegisterValue, so the result is empty.
            return list.ToArray();
        }
        
        /// <summary>
        /// Matches the same names as GetConfigId, but each result is the _INTERRUPT counterpart;
        /// for example, VAROP_TEMP2L gives VAROP_TEMP2L_INTERRUPT.
        /// </summary>
        public static IEnumerable<ConfigId> GetConfigIdInterrupt(this Operand op)
        {
            var list = new List<ConfigId>();

            // This type filter is the same as in GetConfigId, so both methods accept the same
            // operands.
            if (   op.Type != SymbolType.REG
                && op.Type != SymbolType.VAR
                && op.Type != SymbolType.ARRAY
                && op.Type != SymbolType.POINT)
            {
                return list.ToArray();
            }

            if (string.Compare(RegisterName.VAROP_TEMP1.ToString(), op.RegisterValue, true) == 0)
            {                
                return new ConfigId[] { ConfigId.VAROP_TEMP1L_INTERRUPT, ConfigId.VAROP_TEMP1H_INTERRUPT };                
            }
            else if (string.Compare(RegisterName.VAROP_TEMP1L.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP1L_INTERRUPT };
            }
            else if (string.Compare(RegisterName.VAROP_TEMP1H.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP1H_INTERRUPT };
            }
            else if (string.Compare(RegisterName.VAROP_TEMP2.ToString(), op.RegisterValue, true) == 0)
            {
                return new[] { ConfigId.VAROP_TEMP2L_INTERRUPT, ConfigId.VAROP_TEMP2H_INTERRUPT };
            }
            else if (string.Compare(RegisterName.VAROP_TEMP2L.ToString(), op.RegisterValue, true) == 0)
            {
                return new[] { ConfigId.VAROP_TEMP2L_INTERRUPT };
            }
            else if (string.Compare(RegisterName.VAROP_TEMP2H.ToString(), op.RegisterValue, true) == 0)
            {
                return new[] { ConfigId.VAROP_TEMP2H_INTERRUPT };
            }
            else if (string.Compare(RegisterName.VAROP_TEMP3.ToString(), op.RegisterValue, true) == 0)
            {
                // A full TEMP3 name yields both interrupt halves, low then high.
                return new[] { ConfigId.VAROP_TEMP3L_INTERRUPT, ConfigId.VAROP_TEMP3H_INTERRUPT };
            }
            else if (string.Compare(RegisterName.VAROP_TEMP3L.ToString(), op.RegisterValue, true) == 0)
            {
                return new[] { ConfigId.VAROP_TEMP3L_INTERRUPT };
            }
            else if (string.Compare(RegisterName.VAROP_TEMP3H.ToString(), op.RegisterValue, true) == 0)
            {
                return new[] { ConfigId.VAROP_TEMP3H_INTERRUPT };
            }
            // Unmatched names give an empty array here too.
            return list.ToArray();
        }
    
    }

}
