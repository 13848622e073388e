/*
 * Maps the instruction names used by code generation to the assembler text that gets emitted. The
 * X-prefixed fields (XJMP, XJMPMAIN, XJZ, XJNZ, XCAJE) hold the same text as their plain
 * counterparts, so either name emits an identical instruction.
 */
namespace Quaneno.QCode.Compiler.NY9T {

    // 어셈블러 정의 이름
    internal static class AsmCommand {
        public static readonly string JMP = "JMP";
        public static readonly string XJMP = "JMP";
        public static readonly string XJMPMAIN = "JMP";
        public static readonly string XJZ = "JZ";
        public static readonly string XJNZ = "JNZ";
        public static readonly string JZ = "JZ";
        public static readonly string JNZ = "JNZ";

        public static readonly string MPG = "MPG";
        public static readonly string MVMA = "MVMA";
        public static readonly string MVTA = "MVTA";
        public static readonly string MVLA = "MVLA";
        public static readonly string MVAM = "MVAM";
        public static readonly string MVMR = "MVMR";
        public static readonly string CALL = "CALL";
        public static readonly string DECM = "DECM";
        public static readonly string ANDL = "ANDL";
        public static readonly string ANDM = "ANDM";
        public static readonly string LDTM = "LDTM";
        /// <summary>
        /// The only lower-case entry; it is emitted as the "dw" data-word directive.
        /// </summary>
        public static readonly string DW = "dw";
        public static readonly string XCAJE = "CAJE";
        public static readonly string CAJE = "CAJE";
        public static readonly string CAJNE = "CAJNE";
        public static readonly string JMNZ = "JMNZ";
        public static readonly string LDPC = "LDPC";
        public static readonly string CPZZ = "CPZZ";
        public static readonly string CNZZ = "CNZZ";
        public static readonly string ORM = "ORM";

    }
}
