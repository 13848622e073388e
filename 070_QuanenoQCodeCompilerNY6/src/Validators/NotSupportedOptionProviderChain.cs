/*
 * Merges several unsupported-word providers into one. Add returns the chain so calls can be strung
 * together. ReservedWords lazily concatenates each provider's words in Add order and keeps
 * duplicates.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
	internal class NotSupportedOptionProviderChain : INotSupportedOptionProvider
	{
		List<INotSupportedOptionProvider> providers = new List<INotSupportedOptionProvider>();

		public NotSupportedOptionProviderChain Add(INotSupportedOptionProvider provider)
		{
			providers.Add(provider);
			return this;
		}

		public IEnumerable<ReservedWordId> ReservedWords
		{
			get { return providers.SelectMany(o => o.ReservedWords); }
		}
	}
}
