/*
 * Records which QCode source location produced each assembly line during code generation and
 * answers lookups in both directions. AsMapping wraps the same dictionary rather than a copy, so
 * entries set afterwards are visible through mappings already returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
	internal class CodegenLineNumberMapping : ICodegenLineNumberMapping
	{
		public ILineNumberMapping AsMapping()
		{
			return new AsmLineNumberMapping(mapping);
		}

		public void Set(int asmLineNumber, ITextLocation qcLocation)
		{
			// A second Set for the same assembly line replaces the earlier location.
			mapping[asmLineNumber] = qcLocation;
		}

		public bool TryGet(int asmLineNumber, out ITextLocation location)
		{
			return mapping.TryGetValue(asmLineNumber, out location);
		}

		private Dictionary<int, ITextLocation> mapping = new Dictionary<int, ITextLocation>();
	}

	internal class AsmLineNumberMapping : ILineNumberMapping
	{
		private Dictionary<int, ITextLocation> mapping;
		public AsmLineNumberMapping(Dictionary<int, ITextLocation> mapping)
		{
			this.mapping = mapping;
		}

		public ITextLocation GetSourceLine(int line)
		{
			// Throws KeyNotFoundException for a line with no recorded location; TryGetSourceLine
			// reports absence instead.
			return mapping[line];
		}

		/// <summary>
		/// Reverse lookup scans every entry; when several assembly lines share the location, the
		/// first entry found wins. File is always empty.
		/// </summary>
		public bool TryGetOutputLine(ITextLocation location, out string file, out int line)
		{
			file = string.Empty;
			if(mapping.ContainsValue(location))
			{
				line = mapping.First(o=>o.Value==location).Key;
				return true;
			}

			line = -1;
			return false;
		}

		public bool TryGetOutputLine(int qcLine, int qcColumn, out string file, out int line)
		{
			file = string.Empty;
			var kvp = mapping.FirstOrDefault(o => o.Value.StartLine == qcLine && o.Value.StartCol <= qcColumn && o.Value.EndCol >= qcColumn);
			// An empty result equals the default pair, which reports not found with line -1.
			if(object.Equals(kvp, default(KeyValuePair<int, ITextLocation>)))
			{
				line = -1;
				return false;
			}

			line = kvp.Key;
			return true;
		}

		public bool TryGetSourceLine(int line, out ITextLocation location)
		{
			return mapping.TryGetValue(line, out location);
		}
	}
}
