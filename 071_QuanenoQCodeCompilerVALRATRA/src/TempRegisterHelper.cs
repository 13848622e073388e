/*
 * Maps an operand that names one of the VAROP temporary registers to the configuration ids it
 * touches: a whole register such as VAROP_TEMP1 gives its L then H id, and an L or H half gives
 * just that id.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA
{
    internal static class TempRegisterHelper
    {
        public static IEnumerable<ConfigId> GetConfigId(this Operand op)
        {
            // Only register, Xi register, function-call and method-call operands are checked, all
            // by their RegisterValue; any other type yields an empty array.
            if(op.Type != SymbolType.Register
                &&op.Type != SymbolType.XiRegister
                &&op.Type !=SymbolType.FunctionCallExpression
                &&op.Type != SymbolType.MethodCallExpression)
            {
                return new ConfigId[] { };
            }
            // Names are compared with the enum names ignoring case, so "varop_temp1" matches
            // VAROP_TEMP1.
            if(string.Compare(RegisterName.VAROP_TEMP1.ToString(), op.RegisterValue, true) == 0)
            {
                // The whole register yields both halves, low first.
                return new ConfigId[] { ConfigId.VAROP_TEMP1L, ConfigId.VAROP_TEMP1H };
            }
            else if(string.Compare(RegisterName.VAROP_TEMP1L.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP1L};
            }
            else if(string.Compare(RegisterName.VAROP_TEMP1H.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] {  ConfigId.VAROP_TEMP1H};
            }
            else if(string.Compare(RegisterName.VAROP_TEMP2.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] {  ConfigId.VAROP_TEMP2L, ConfigId.VAROP_TEMP2H};
            }
            else if(string.Compare(RegisterName.VAROP_TEMP2L.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] {   ConfigId.VAROP_TEMP2L};
            }
            else if(string.Compare(RegisterName.VAROP_TEMP2H.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP2H};
            }
            else if(string.Compare(RegisterName.VAROP_TEMP3.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] { ConfigId.VAROP_TEMP3L, ConfigId.VAROP_TEMP3H };
            }
            else if(string.Compare(RegisterName.VAROP_TEMP3L.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] {  ConfigId.VAROP_TEMP3L};
            }
            else if(string.Compare(RegisterName.VAROP_TEMP3H.ToString(), op.RegisterValue, true) == 0)
            {
                return new ConfigId[] {ConfigId.VAROP_TEMP3H };
            }
            // A name matching none of the nine registers yields an empty array, never null.
            return new ConfigId[] { };

        }
    }
}
