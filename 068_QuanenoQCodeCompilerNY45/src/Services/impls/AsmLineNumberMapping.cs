/*
 * Maps generated assembly line numbers to source text locations. It also searches the map in
 * reverse to find the assembly line for a source location or position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
	using Core;

	class AsmLineNumberMapping : ILineNumberMapping
	{
		Dictionary<int, ITextLocation> mapping;
		public AsmLineNumberMapping(Dictionary<int, ITextLocation> mapping)
		{
			this.mapping = mapping;
		}

		public ITextLocation GetSourceLine(int line)
		{
			// This throws for an unmapped line; TryGetSourceLine is the non-throwing form.
			return mapping[line];
		}

		public bool TryGetOutputLine(ITextLocation location, out string file, out int line)
		{
			file = string.Empty;
			// The reverse lookup scans the whole map. If several assembly lines share a location,
			// the first in dictionary enumeration order wins.
			if (mapping.ContainsValue(location))
			{
				line = mapping.First(o => o.Value == location).Key;
				return true;
			}
			line = -1;
			return false;
		}

		public bool TryGetOutputLine(int qcLine, int qcColumn, out string file, out int line)
		{
			// The file output is always empty here; only the line is resolved.
			file = string.Empty;
			var result = mapping.FirstOrDefault(
				o => o.Value.StartLine == qcLine &&
					 o.Value.StartCol <= qcColumn &&
					 !(o.Value.EndCol < qcColumn));
			// FirstOrDefault yields the default pair (key 0, null value) when nothing matches, and
			// that is reported as failure with line -1.
			if (result.Equals(default(KeyValuePair<int, ITextLocation>)))
			{
				line = -1;
				return false;
			}
			line = result.Key;
			return true;
		}

		public bool TryGetSourceLine(int line, out ITextLocation location)
		{
			return mapping.TryGetValue(line, out location);
		}
	}
}
