namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
	using System.Collections.Generic;

	/// <summary>
	/// Class interface that provides create macro information
	/// </summary>
	internal interface INyasmMacroProvider : INyasmContentProvider
	{
		/// <summary>
		/// Macro list
		/// </summary>
		IEnumerable<INyasmCodeCollection> Macros { get; }
	}
}
