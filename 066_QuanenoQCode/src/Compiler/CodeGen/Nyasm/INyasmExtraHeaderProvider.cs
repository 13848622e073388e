namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
	using System.Collections.Generic;

	/// <summary>
	/// Class interface providing lists of headers that should be read in addition to the target program headers
	/// </summary>
	internal interface INyasmExtraHeaderProvider : INyasmContentProvider
	{
		/// <summary>
		/// List of header files to read
		/// </summary>
		IEnumerable<INyasmCodeCollection> IncludeFiles { get; }
	}
}
