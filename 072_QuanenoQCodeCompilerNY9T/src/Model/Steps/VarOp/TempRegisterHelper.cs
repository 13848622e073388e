/*
 * Maps an operand to the program config ids of the VAROP temp registers it uses, for the
 * CollectInformation step of the operand commands. A register-kind operand whose name matches a
 * whole temp register yields both its low and high ids. A name matching one half yields only that
 * half's id, and every other operand yields an empty sequence.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp
{
    using System.Collections.Generic;


    internal static class TempRegisterHelper
    {
        public static IEnumerable<ConfigId> GetConfigId(this Operand operand)
        {
            var op = operand as NY9TOperand;
            // All four register kinds, including the bit forms, go on to the name checks; ports,
            // numbers and other types stop here with no ids.
            if (op.NY9TType != NY9TSymbolType.REGISTER
                && op.NY9TType != NY9TSymbolType.REGISTER8
                && op.NY9TType != NY9TSymbolType.REGISTER_BIT
                && op.NY9TType != NY9TSymbolType.REGISTER8_BIT)
            {
                return new ConfigId[] { };
            }

            // Names compare case-insensitively with each RegisterName member's string form, so
            // varop_temp1 matches VAROP_TEMP1 and gives VAROP_TEMP1L and VAROP_TEMP1H.
            if (string.Compare(RegisterName.VAROP_TEMP1.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP1L, ConfigId.VAROP_TEMP1H };
            }
            // A half-register name maps to just that half, so VAROP_TEMP1L sets only VAROP_TEMP1L.
            if (string.Compare(RegisterName.VAROP_TEMP1L.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP1L };
            }
            if (string.Compare(RegisterName.VAROP_TEMP1H.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP1H };
            }

            if (string.Compare(RegisterName.VAROP_TEMP2.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP2L, ConfigId.VAROP_TEMP2H };
            }
            if (string.Compare(RegisterName.VAROP_TEMP2L.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP2L };
            }
            if (string.Compare(RegisterName.VAROP_TEMP2H.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP2H };
            }

            if (string.Compare(RegisterName.VAROP_TEMP3.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP3L, ConfigId.VAROP_TEMP3H };
            }
            if (string.Compare(RegisterName.VAROP_TEMP3L.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP3L };
            }
            if (string.Compare(RegisterName.VAROP_TEMP3H.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP3H };
            }

            // A register that is not one of the three temp registers or their halves needs no
            // config entry.
            return new ConfigId[] { };
        }
    }
}
