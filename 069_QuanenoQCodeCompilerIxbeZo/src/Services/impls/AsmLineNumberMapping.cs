using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Maps assembly output line numbers to the script locations that produced them.
	/// </summary>
	class AsmLineNumberMapping:ILineNumberMapping
	{
		Dictionary<int, ITextLocation> mapping;

		public AsmLineNumberMapping(Dictionary<int, ITextLocation> mapping)
		{
			this.mapping = mapping;
		}

		public ITextLocation GetSourceLine(int line)
		{
			return mapping[line];
		}

		public bool TryGetOutputLine(ITextLocation location,out string file, out int line)
		{
			file = string.Empty;
			if (mapping.ContainsValue(location))
			{
				// Several assembly lines can share one location; the first match in dictionary
				// enumeration order is returned.
				line = mapping.First(o => o.Value == location).Key;
				return true;
			}
			line = -1;
			return false;
		}

		public bool TryGetOutputLine(int qcLine, int qcColumn, out string file, out int line)
		{
			file = string.Empty;
			var pair=mapping.FirstOrDefault(o => o.Value.StartLine == qcLine && o.Value.StartCol <= qcColumn && o.Value.EndCol >= qcColumn);
			// A miss yields the default pair, which has a null Value.
			if (pair.Equals(default(KeyValuePair<int,ITextLocation>)))
			{
				line = -1;
				return false;
			}
			line = pair.Key;
			return true;
		}

		public bool TryGetSourceLine(int line, out ITextLocation location)
		{
			return this.mapping.TryGetValue(line, out location);
		}
	}
}
