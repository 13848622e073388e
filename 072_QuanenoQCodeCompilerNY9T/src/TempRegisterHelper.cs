/*
 * Maps an operand that names one of the VAROP temporary registers to the configuration IDs of the
 * bytes it covers, as an extension method on Operand. A full name such as VAROP_TEMP2 yields both
 * halves, low before high, while a name ending in L or H yields only that half. Names are compared
 * case-insensitively, so varop_temp1h matches VAROP_TEMP1H.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T
{
    static class TempRegisterHelper
    {
        public static IEnumerable<ConfigId> GetConfigId(this Operand op)
        {
            // Only expression and register-kind operands can name a temp register; any other
            // symbol type yields an empty array, as does a register name that matches none of the
            // nine cases.
            if (op.Type != SymbolType.EXPRESSION
                && op.Type != SymbolType.REGISTER
                && op.Type != SymbolType.REGISTER_X
                && op.Type != SymbolType.REGISTER_XX)
                return new ConfigId[0];

            // Each RegisterName is turned into text with ToString, so the comparison uses the enum
            // member's name.
            if (string.Compare(RegisterName.VAROP_TEMP1.ToString(), op.RegisterValue, true) == 0)
                return new ConfigId[] { ConfigId.VAROP_TEMP1L, ConfigId.VAROP_TEMP1H };

            if (string.Compare(RegisterName.VAROP_TEMP1L.ToString(), op.RegisterValue, true) == 0)
                return new ConfigId[] {  ConfigId.VAROP_TEMP1L};

            if (string.Compare(RegisterName.VAROP_TEMP1H.ToString(), op.RegisterValue, true) == 0)
                return new ConfigId[] {  ConfigId.VAROP_TEMP1H};

            if (string.Compare(RegisterName.VAROP_TEMP2.ToString(), op.RegisterValue, true) == 0)
                return new ConfigId[] { ConfigId.VAROP_TEMP2L, ConfigId.VAROP_TEMP2H };

            if (string.Compare(RegisterName.VAROP_TEMP2L.ToString(), op.RegisterValue, true) == 0)
                return new ConfigId[] { ConfigId.VAROP_TEMP2L };

            if (string.Compare(RegisterName.VAROP_TEMP2H.ToString(), op.RegisterValue, true) == 0)
                return new ConfigId[] { ConfigId.VAROP_TEMP2H };

            if (string.Compare(RegisterName.VAROP_TEMP3.ToString(), op.RegisterValue, true) == 0)
                return new ConfigId[] { ConfigId.VAROP_TEMP3L, ConfigId.VAROP_TEMP3H };

            if (string.Compare(RegisterName.VAROP_TEMP3L.ToString(), op.RegisterValue, true) == 0)
                return new ConfigId[] { ConfigId.VAROP_TEMP3L };

            if (string.Compare(RegisterName.VAROP_TEMP3H.ToString(), op.RegisterValue, true) == 0)
                return new ConfigId[] { ConfigId.VAROP_TEMP3H };


            return new ConfigId[0];
        }
    }
}
