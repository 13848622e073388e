/*
 * Holds the assembler mnemonics emitted for NY45 code as named constants, so generators refer to
 * them by name rather than by literal text.
 */
using System;


namespace Quaneno.QCode.Compiler.NY45
{
    internal static class AsmCommandNY45
    {
        public static readonly String JMP = "JMP";
        /// <summary>
        /// XJMP and XJMPMAIN both map to XJMP2, so either name emits the same instruction.
        /// </summary>
        public static readonly string XJMP = "XJMP2";
        public static readonly string XJMPMAIN = "XJMP2";
        public static readonly string XJZ = "XJZ2";
        public static readonly string XJNZ = "XJNZ2";
        /// <summary>
        /// JZ and JNZ map to the same text as XJZ and XJNZ, so the plain names also emit the XJZ2
        /// and XJNZ2 forms.
        /// </summary>
        public static readonly String JZ = "XJZ2";
        public static readonly String JNZ = "XJNZ2";
        public static readonly String MPG = "MPG";
        public static readonly String MVMA = "MVMA";
        public static readonly String MVLA = "MVLA";
        public static readonly String MVAM = "MVAM";
        public static readonly String CALL = "CALL";
        public static readonly String DECM = "DECM";
        public static readonly String ANDL = "ANDL";
        public static readonly String ANDM = "ANDM";
        public static readonly String LDTM = "LDTM";
        public static readonly String MVMR = "MVMR";
        public static readonly String MVRM = "MVRM";
        /// <summary>
        /// Lower case, unlike the other mnemonics.
        /// </summary>
        public static readonly String DW = "dw";
        public static readonly String XCAJE = "XCAJE2";
        /// <summary>
        /// CAJE and XCAJE both emit XCAJE2.
        /// </summary>
        public static readonly String CAJE = "XCAJE2";
        public static readonly String CAJNE = "XCAJNE2";
        public static readonly String JMNZ = "XJMNZ2";
        public static readonly String LJMP = "LJMP";

        public static readonly String LDPC = "LDPC";

        public static readonly String CPZZ = "CPZZ";
        public static readonly String CNZZ = "CNZZ";
        public static readonly String CPMZ = "CPMZ";
        public static readonly String ORM = "ORM";
    }
}
