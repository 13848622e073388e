/*
 * Stores define names with their values. A repeated AddDefine replaces the earlier value, and
 * lookups are case-sensitive because the dictionary uses the default comparer.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.Preprocessor
{
	class SymbolTable
	{
		Dictionary<string, string> defines = new Dictionary<string, string>();

		public void AddDefine(string key, string value)
		{
			this.defines[key] = value;
		}

		public void Reset()
		{
			this.defines.Clear();
		}

		public bool TryGetValue(string key, out string value)
		{
			return this.defines.TryGetValue(key, out value);
		}
	}
}
