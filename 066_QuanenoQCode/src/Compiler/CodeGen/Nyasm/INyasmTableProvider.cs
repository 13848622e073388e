namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
	using System.Collections.Generic;

	/// <summary>
	/// Table generation information provider class interface
	/// </summary>
	internal interface INyasmTableProvider : INyasmContentProvider
	{
		/// <summary>
		/// Table list
		/// </summary>
		IEnumerable<INyasmCodeCollection> Tables { get; }
	}
}
