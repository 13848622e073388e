/*
 * Records which VAROP temporary registers a program uses, and for plain operands whether it uses
 * the vol register. It does this by matching an operand's register name against RegisterName
 * values and setting flags on the program config. SetConfigId marks the normal flags and
 * SetConfigIdInterrupt marks the separate Interrupt flags, so use in interrupt code is tracked
 * apart from the main program. Both only ever set flags to true, so calling them over all operands
 * leaves the union of every register seen.
 */
namespace Quaneno.QCode.Compiler.NY45
{
    using QCode.Compiler.NY45.Services;

    /// <summary>
    /// 組譯過程中,若有使用VAROP_R時,記錄那些變數需要Reserve
    /// </summary>
    static class TempRegisterHelper
    {
        /// <summary>
        /// 若有使用VAROP_R時,記錄那些變數需要Reserve
        /// </summary>
        /// <param name="op">Operand</param>
        public static void SetConfigId(this Operand op, IProgramConfig config)
        {
            // Only the four array operand types are checked for VAROP registers; any type other
            // than these and Enum or Bool leaves the config unchanged.
            switch (op.Type)
            {
                case SymbolType.Array1Byte:
                case SymbolType.Array1Bool:
                case SymbolType.Array2Byte:
                case SymbolType.Array2Bool:
                    // Names are compared case-insensitively against the enum member text. A whole
                    // register name such as VAROP_TEMP1 marks both its low and high bytes, while
                    // an L or H suffix marks one, e.g. "varop_temp2h" sets only UseVarOpTemp2H. A
                    // null RegisterValue matches nothing.
                    if (string.Compare(RegisterName.VAROP_TEMP1.ToString(), op.RegisterValue, true) == 0)
                    {
                        config.UseVarOpTemp1L = true;
                        config.UseVarOpTemp1H = true;
                    }
                    else if (string.Compare(RegisterName.VAROP_TEMP1L.ToString(), op.RegisterValue, true) == 0)
                    {
                        config.UseVarOpTemp1L = true;
                    }
                    else if (string.Compare(RegisterName.VAROP_TEMP1H.ToString(), op.RegisterValue, true) == 0)
                    {
                        config.UseVarOpTemp1H = true;
                    }
                    else if (string.Compare(RegisterName.VAROP_TEMP2.ToString(), op.RegisterValue, true) == 0)
                    {
                        config.UseVarOpTemp2L = true;
                        config.UseVarOpTemp2H = true;
                    }
                    else if (string.Compare(RegisterName.VAROP_TEMP2L.ToString(), op.RegisterValue, true) == 0)
                    {
                        config.UseVarOpTemp2L = true;
                    }
                    else if (string.Compare(RegisterName.VAROP_TEMP2H.ToString(), op.RegisterValue, true) == 0)
                    {
                        config.UseVarOpTemp2H = true;
                    }

                    // TEMP3 is tested in a second chain that runs even when a TEMP1 or TEMP2 name
                    // already matched above.
                    if (string.Compare(RegisterName.VAROP_TEMP3.ToString(), op.RegisterValue, true) == 0)
                    {
                        config.UseVarOpTemp3L = true;
                        config.UseVarOpTemp3H = true;
                    }
                    else if (string.Compare(RegisterName.VAROP_TEMP3L.ToString(), op.RegisterValue, true) == 0)
                    {
                        config.UseVarOpTemp3L = true;
                    }
                    else if (string.Compare(RegisterName.VAROP_TEMP3H.ToString(), op.RegisterValue, true) == 0)
                    {
                        config.UseVarOpTemp3H = true;
                    }
                    break;
                // For Enum and Bool operands the only name checked is "vol", again ignoring case,
                // which sets HasVol.
                case SymbolType.Enum:
                case SymbolType.Bool:
                    if (string.Compare("vol", op.RegisterValue, true) == 0)
                        config.HasVol = true;
                    break;
            }
        }

        /// <summary>
        /// 若有使用VAROP_R時,記錄那些變數需要Reserve
        /// </summary>
        /// <param name="op">Operand</param>
        public static void SetConfigIdInterrupt(this Operand op, IProgramConfig config)
        {
            // Same mapping as SetConfigId but onto the Interrupt flags. There is no Enum or Bool
            // case, so "vol" never sets HasVol from here.
            switch (op.Type)
            {
                case SymbolType.Array1Byte:
                case SymbolType.Array1Bool:
                case SymbolType.Array2Byte:
                case SymbolType.Array2Bool:
                    if (string.Compare(RegisterName.VAROP_TEMP1.ToString(), op.RegisterValue, true) == 0)
                    {
                        config.UseVarOpTemp1LInterrupt = true;
                        config.UseVarOpTemp1HInterrupt = true;
                    }
                    else if (string.Compare(RegisterName.VAROP_TEMP1L.ToString(), op.RegisterValue, true) == 0)
                    {
                        config.UseVarOpTemp1LInterrupt = true;
                    }
                    else if (string.Compare(RegisterName.VAROP_TEMP1H.ToString(), op.RegisterValue, true) == 0)
                    {
                        config.UseVarOpTemp1HInterrupt = true;
                    }
                    else if (string.Compare(RegisterName.VAROP_TEMP2.ToString(), op.RegisterValue, true) == 0)
                    {
                        config.UseVarOpTemp2LInterrupt = true;
                        config.UseVarOpTemp2HInterrupt = true;
                    }
                    else if (string.Compare(RegisterName.VAROP_TEMP2L.ToString(), op.RegisterValue, true) == 0)
                    {
                        config.UseVarOpTemp2LInterrupt = true;
                    }
                    else if (string.Compare(RegisterName.VAROP_TEMP2H.ToString(), op.RegisterValue, true) == 0)
                    {
                        config.UseVarOpTemp2HInterrupt = true;
                    }

                    // As above, the TEMP3 chain runs independently of the TEMP1 and TEMP2 chain.
                    if (string.Compare(RegisterName.VAROP_TEMP3.ToString(), op.RegisterValue, true) == 0)
                    {
                        config.UseVarOpTemp3LInterrupt = true;
                        config.UseVarOpTemp3HInterrupt = true;
                    }
                    else if (string.Compare(RegisterName.VAROP_TEMP3L.ToString(), op.RegisterValue, true) == 0)
                    {
                        config.UseVarOpTemp3LInterrupt = true;
                    }
                    else if (string.Compare(RegisterName.VAROP_TEMP3H.ToString(), op.RegisterValue, true) == 0)
                    {
                        config.UseVarOpTemp3HInterrupt = true;
                    }
                    break;
            }
        }
    }
}
