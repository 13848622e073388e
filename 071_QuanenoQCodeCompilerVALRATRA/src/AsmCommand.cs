/*
 * Holds assembly mnemonic text as static readonly string fields. Callers share these values, but
 * the fields cannot be used as switch case labels or constant expressions.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.VALRATRA
{
    internal static class AsmCommand
    {
        public static readonly string JMP = "JMP";
        /// <summary>
        /// XJMP holds the same text as JMP, while XJMPMAIN holds "XJMP". CAJE likewise equals
        /// XCAJE, so using either name of a pair produces identical text.
        /// </summary>
        public static readonly string XJMP = "JMP";
        public static readonly string XJMPMAIN = "XJMP";
        public static readonly string XJZ = "XJZ";
        public static readonly string XJNZ = "XJNZ";
        public static readonly string JZ = "JZ";
        public static readonly string JNZ = "JNZ";
        public static readonly string MPG = "MPG";
        public static readonly string MVMA = "MVMA";
        public static readonly string MVLA = "MVLA";
        public static readonly string MVAM = "MVAM";
        public static readonly string CALL = "CALL";
        public static readonly string DECM = "DECM";
        public static readonly string ANDL = "ANDL";
        public static readonly string ANDM = "ANDM";
        public static readonly string LDTM = "LDTM";
        public static readonly string DW = "dw";
        public static readonly string XCAJE = "XCAJE";
        public static readonly string CAJE = "XCAJE";
        /// <summary>
        /// The CAJNE and JMNZ values carry a leading L that the field names lack.
        /// </summary>
        public static readonly string CAJNE = "LCAJNE";
        public static readonly string JMNZ = "LJMNZ";
        public static readonly string RJMP = "RJMP";
        public static readonly string ORA = "ORA";
    }
}
