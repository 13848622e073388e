namespace Quaneno.QCode.Compiler
{
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// Symbol type
    /// </summary>
    internal enum SymbolType
    {
        /// <summary>
        /// Values ending in _BIT have no QcText; each marks a single bit of the matching kind.
        /// </summary>
        [QcText("number")] NUMBER,
        [QcText("port")] PORT,
        [QcText("pin")] PIN,
        [QcText("register")] REGISTER,
        REGISTER_BIT,
        [QcText("8-bits register")] REGISTER8,
        REGISTER8_BIT,
        [QcText("system variable")] SYSVAR,
        SYSVAR_BIT,
        [QcText("status")] STATUS,
        UNKNOWN,
        UNKNOWN_BIT,
        [QcText("16-bits register")] REGISTER16,
        REGISTER16_BIT,
        [QcText("32-bits register")] REGISTER32,
        REGISTER32_BIT,
        PORT_BIT,
        VARIABLE,
    }
}
