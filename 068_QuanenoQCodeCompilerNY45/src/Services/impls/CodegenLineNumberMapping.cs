/*
 * Collects assembly-line to source-location pairs during code generation. Set overwrites any
 * earlier entry for the same assembly line.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
	using Core;
	using Service;

	class CodegenLineNumberMapping : ICodegenLineNumberMapping
	{
		Dictionary<int, ITextLocation> mapping = new Dictionary<int, ITextLocation>();
		public ILineNumberMapping AsMapping()
		{
			// The wrapper shares this dictionary rather than a copy, so pairs set after AsMapping
			// are visible through it.
			return new AsmLineNumberMapping(mapping);
		}

		public void Set(int asmLineNumber, ITextLocation qcLocation)
		{
			mapping[asmLineNumber] = qcLocation;
		}

		public bool TryGet(int asmLineNumber, out ITextLocation location)
		{
			return mapping.TryGetValue(asmLineNumber, out location);
		}
	}
}
