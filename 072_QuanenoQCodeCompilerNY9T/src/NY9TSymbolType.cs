/*
 * Kinds of symbol in this compiler. Most members carry a QcText attribute with a short display
 * text, such as "x" for DONT_CARE. NUMBER comes first, so it is the default value.
 */
namespace Quaneno.QCode.Compiler.NY9T
{
    internal enum NY9TSymbolType
    {
        [Quaneno.QCode.Compiler.Util.QcTextAttribute("number")]NUMBER,

        [Quaneno.QCode.Compiler.Util.QcTextAttribute("port")]PORT,
        [Quaneno.QCode.Compiler.Util.QcTextAttribute("pin")]PIN,
        [Quaneno.QCode.Compiler.Util.QcTextAttribute("channel")]CHANNEL,
        [Quaneno.QCode.Compiler.Util.QcTextAttribute("pwm pxen")]NY9T_PWM_PXEN,
        [Quaneno.QCode.Compiler.Util.QcTextAttribute("sc mode")]SC_MODE,
        [Quaneno.QCode.Compiler.Util.QcTextAttribute("system variable")]SYSVAR,
        [Quaneno.QCode.Compiler.Util.QcTextAttribute("system variable bit")]SYSVAR_BIT,
        [Quaneno.QCode.Compiler.Util.QcTextAttribute("status")]STATUS,          // bit
        [Quaneno.QCode.Compiler.Util.QcTextAttribute("label")]LABEL,
        [Quaneno.QCode.Compiler.Util.QcTextAttribute("x")]DONT_CARE,
        /// <summary>
        /// REGISTER, REGISTER_SET and REGISTER_BIT are marked 6-bit. REGISTER8 and REGISTER8_BIT
        /// are marked 8-bit, and there is no 8-bit set member.
        /// </summary>
        [Quaneno.QCode.Compiler.Util.QcTextAttribute("register")]REGISTER,           // 6-bit registers
        [Quaneno.QCode.Compiler.Util.QcTextAttribute("registers")]REGISTER_SET,       // 6-bit registers
        [Quaneno.QCode.Compiler.Util.QcTextAttribute("register bit")]REGISTER_BIT,       // 6-bit registers
        [Quaneno.QCode.Compiler.Util.QcTextAttribute("8-bits register")]REGISTER8,       // 8-bit registers
        [Quaneno.QCode.Compiler.Util.QcTextAttribute("8-bits register bit")]REGISTER8_BIT,       // 8-bit registers
        /// <summary>
        /// These last three carry no QcText attribute, so any lookup of that attribute finds none
        /// for them.
        /// </summary>
        UNKNOWN,
        UNKNOWN_SET,
        UNKNOWN_BIT,
    }
}
