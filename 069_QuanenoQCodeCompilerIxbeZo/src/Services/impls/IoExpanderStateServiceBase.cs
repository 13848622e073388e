using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Looks up the states (input or output) declared for the four IO expanders; the subclass
	/// gives the states of each expander.
	/// </summary>
	abstract class IoExpanderStateServiceBase<T>
	{
		/// <summary>
		/// The states of one expander, 0 to 3; any other id has none.
		/// </summary>
		protected abstract QCodeElementCollection<T> statesOf(int expId);

		public IEnumerable<T> GetItems(int expId)
		{
			var states = statesOf(expId);
			if (states == null)
				return new T[0];
			return states.Select(o => o.Value).ToList();
		}

		public bool Exists(string name)
		{
			return FetchExpanderId(name) >= 0;
		}

		/// <summary>
		/// The expander that declares the state, searched from 0 to 3; -1 when none does. Names
		/// are matched lowercased and trimmed.
		/// </summary>
		public int FetchExpanderId(string name)
		{
			var key = name.ToLower().Trim();
			for (int i = 0; i < 4; i++)
			{
				if (statesOf(i).ContainsKey(key))
					return i;
			}
			return -1;
		}

		public T Get(string name)
		{
			var id = FetchExpanderId(name);
			if (id < 0)
				return default(T);
			return statesOf(id)[name.ToLower().Trim()];
		}
	}
}
