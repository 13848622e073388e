/*
 * Central string constants for assembly generation: the instruction mnemonics written out, plus
 * the macro names and a label name that get emitted. The generator can refer to these fields
 * instead of repeating literals.
 */
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Syntax;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6
{
	/// <summary>
	/// Asm에 사용되는 명령어에 관한 것들.
	/// </summary>
	static class AsmCommand
	{
		public static readonly string JMP = "JMP";
		public static readonly string XJMP = "XJMP";
		/// <summary>
		/// Emits the same mnemonic as XJMP.
		/// </summary>
		public static readonly string XJMPMAIN = "XJMP";
		public static readonly string XJZ = "XJZ";
		public static readonly string XJNZ = "XJNZ";
		/// <summary>
		/// JZ and JNZ, like CAJNE and JMNZ, emit an L-prefixed mnemonic rather than their field
		/// name.
		/// </summary>
		public static readonly string JZ = "LJZ";
		public static readonly string JNZ = "LJNZ";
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
		/// <summary>
		/// CAJE emits the same text as XCAJE.
		/// </summary>
		public static readonly string CAJE = "XCAJE";
		public static readonly string CAJNE = "LCAJNE";
		public static readonly string JMNZ = "LJMNZ";
		public static readonly string LDPC = "LDPC";
		public static readonly string ADDM = "ADDM";
		public static readonly string ORM = "ORM";
		public static readonly string SZEZ = "SZEZ";
	}
	static class CodegenCommand
	{
		/// <summary>
		/// The FG, BG1 and BG2 groups each have a call, save and return macro name, with the group
		/// as suffix.
		/// </summary>
		public static readonly string FgCallMacroName = "__QC_CALL_SUB_FG";
		public static readonly string FgSaveMacroName = "__QC_SAVE_SUB_FG";
		public static readonly string FgReturnMacroName = "__QC_RETURN_SUB_FG";
		public static readonly string Bg1CallMacroName = "__QC_CALL_SUB_BG1";
		public static readonly string Bg1SaveMacroName = "__QC_SAVE_SUB_BG1";
		public static readonly string Bg1ReturnMacroName = "__QC_RETURN_SUB_BG1";
		public static readonly string Bg2CallMacroName = "__QC_CALL_SUB_BG2";
		public static readonly string Bg2SaveMacroName = "__QC_SAVE_SUB_BG2";
		public static readonly string Bg2ReturnMacroName = "__QC_RETURN_SUB_BG2";
		/// <summary>
		/// This backup and restore pair carries no FG or BG suffix, unlike the subroutine macros
		/// above.
		/// </summary>
		public static readonly string VarOpBackupMacroName = "__VAROP_TEMP_BACKUP";
		public static readonly string VarOpRestoreMacroName = "__VAROP_TEMP_RESTORE";
		public static readonly string ChecksumLabelName = "__CHECKSUM_ADDR__";
	}
}
