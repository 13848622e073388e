using System.Diagnostics;
using Quaneno.QCode.Compiler.IxbeZo.CodeGen;
namespace Quaneno.QCode.Compiler.IxbeZo
{
    /// <summary>
    /// this class defines the names with asm codegen
    /// </summary>
    static class AsmCommand
    {
        public static readonly string JMP = "JMP";
        public static readonly string XJMP = "XJMP";
        /// <summary>
        /// Emits the same mnemonic as XJMP; the separate name only marks jumps to the main entry.
        /// </summary>
        public static readonly string XJMPMAIN = "XJMP";

        /// <summary>
        /// X jump with (0) zero flag.
        /// </summary>
        public static readonly string XJZ = "XJZ";

        /// <summary>
        /// X jump with (0) not zero flag.
        /// </summary>
        public static readonly string XJNZ = "XJNZ";

        /// <summary>
        /// Long Jump with (0) Zero flag.
        /// </summary>
        public static readonly string JZ = "LJZ";

        /// <summary>
        /// Long Jump with (0) Not Zero flag.
        /// </summary>
        public static readonly string JNZ = "LJNZ";

        /// <summary>
        /// move M to A.
        /// </summary>
        public static readonly string MVMA = "MVMA";
        /// <summary>
        /// No summary here; emits the mnemonic as written.
        /// </summary>
        public static readonly string MVLA = "MVLA";

        /// <summary>
        /// move A to M.
        /// </summary>
        public static readonly string MVAM = "MVAM";

        public static readonly string CALL = "CALL";

        public static readonly string DECM = "DECM";

        public static readonly string ANDL = "ANDL";

        public static readonly string ANDM = "ANDM";

        public static readonly string LDTM = "LDTM";

        /// <summary>
        /// Data and alignment directives are lowercase, unlike the instruction mnemonics.
        /// </summary>
        public static readonly string DW = "dw";

        public static readonly string ORGALIGN = "orgalign";

        /// <summary>
        /// Conditional Jump with A Equal (Not Equal) 16
        /// </summary>
        public static readonly string XCAJE = "XCAJE";  // equal 16

        /// <summary>
        /// Emits the same mnemonic as XCAJE, while CAJNE below uses the long LCAJNE form.
        /// </summary>
        public static readonly string CAJE = "XCAJE";

        public static readonly string CAJNE = "LCAJNE";

        public static readonly string JMNZ = "LJMNZ";

        public static readonly string RJMP = "RJMP";

        public static readonly string ADDM = "ADDM";

        public static readonly string ORA = "ORA";

        public static readonly string SZEZ = "SZEZ";
    }
}
