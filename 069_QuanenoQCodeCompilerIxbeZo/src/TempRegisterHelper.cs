/*
 * Maps an operand that names a temp register to the configuration ids it touches. GetConfigId
 * returns ids for normal code, and GetConfigIdInterrupt returns the matching _INTERRUPT ids from
 * the same table. A full temp name yields its L and H ids and a half name yields one id. Anything
 * else, including a non-register operand, yields an empty array.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo
{
    static class TempRegisterHelper
    {
        /// <summary>
        /// Only the four register-like operand types are considered; any other type gets an empty
        /// array before its RegisterValue is read.
        /// </summary>
        public static IEnumerable<ConfigId> GetConfigId(this Operand op)
        {
            if (op.Type != SymbolType.REGISTER &&
                op.Type != SymbolType.BONDINGREGISTER &&
                op.Type != SymbolType.REGISTERINDEX &&
                op.Type != SymbolType.REGISTERSECTION)
                return new ConfigId[0];

            // RegisterName.ToString gives the upper-case name and the comparison ignores case, so
            // "__varop_temp1" also matches.
            if (String.Compare(RegisterName.VAROP_TEMP1.ToString(), op.RegisterValue, true) == 0)
            {
                // The full name expands to both halves; for example "__VAROP_TEMP2" gives
                // VAROP_TEMP2L and VAROP_TEMP2H.
                return new ConfigId[] { ConfigId.VAROP_TEMP1L, ConfigId.VAROP_TEMP1H };
            }
            else if (String.Compare(RegisterName.VAROP_TEMP1L.ToString(), op.RegisterValue, true) == 0)
            {
                // A half name maps to exactly one id.
                return new ConfigId[] { ConfigId.VAROP_TEMP1L };
            }
            else if (String.Compare(RegisterName.VAROP_TEMP1H.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP1H };
            }
            else if (String.Compare(RegisterName.VAROP_TEMP2.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP2L, ConfigId.VAROP_TEMP2H };
            }
            else if (String.Compare(RegisterName.VAROP_TEMP2L.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP2L };
            }
            else if (String.Compare(RegisterName.VAROP_TEMP2H.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP2H };
            }
            else if (String.Compare(RegisterName.VAROP_TEMP3.ToString(), op.RegisterValue, true) == 0)
            {
                // Names are checked in TEMP1, TEMP2, TEMP3 order, and because each name is matched
                // whole, the order does not change the result.
                return new ConfigId[] { ConfigId.VAROP_TEMP3L, ConfigId.VAROP_TEMP3H };
            }
            else if (String.Compare(RegisterName.VAROP_TEMP3L.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP3L };
            }
            else if (String.Compare(RegisterName.VAROP_TEMP3H.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP3H };
            }

            // User registers such as "r5", and backup or repeat registers, are not in the table
            // and come back empty.
            return new ConfigId[0];
        }

        /// <summary>
        /// Uses the same checks and order as GetConfigId but returns the _INTERRUPT ids; for
        /// example "__VAROP_TEMP3L" gives only VAROP_TEMP3L_INTERRUPT.
        /// </summary>
        public static IEnumerable<ConfigId> GetConfigIdInterrupt(this Operand op)
        {
            if (op.Type != SymbolType.REGISTER &&
                op.Type != SymbolType.BONDINGREGISTER &&
                op.Type != SymbolType.REGISTERINDEX &&
                op.Type != SymbolType.REGISTERSECTION)
                return new ConfigId[0];

            // A change to the temp register table has to be made in both methods to keep them
            // aligned.
            if (String.Compare(RegisterName.VAROP_TEMP1.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP1L_INTERRUPT, ConfigId.VAROP_TEMP1H_INTERRUPT };
            }
            else if (String.Compare(RegisterName.VAROP_TEMP1L.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP1L_INTERRUPT };
            }
            else if (String.Compare(RegisterName.VAROP_TEMP1H.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP1H_INTERRUPT };
            }
            else if (String.Compare(RegisterName.VAROP_TEMP2.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP2L_INTERRUPT, ConfigId.VAROP_TEMP2H_INTERRUPT };
            }
            else if (String.Compare(RegisterName.VAROP_TEMP2L.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP2L_INTERRUPT };
            }
            else if (String.Compare(RegisterName.VAROP_TEMP2H.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP2H_INTERRUPT };
            }
            else if (String.Compare(RegisterName.VAROP_TEMP3.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP3L_INTERRUPT, ConfigId.VAROP_TEMP3H_INTERRUPT };
            }
            else if (String.Compare(RegisterName.VAROP_TEMP3L.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP3L_INTERRUPT };
            }
            else if (String.Compare(RegisterName.VAROP_TEMP3H.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP3H_INTERRUPT };
            }

            // No match returns an empty array rather than null, so callers can iterate the result
            // directly.
            return new ConfigId[0];
        }
    }
}
