/*
 * Merges pair providers into one. Add returns the chain for fluent calls. ReservedWords lazily
 * concatenates each provider's pairs in Add order without removing duplicates, so a repeated pair
 * is reported twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
	internal class NotSupportedOptionValueProviderChain : INotSupportedOptionValueProvider
	{
		List<INotSupportedOptionValueProvider> providers = new List<INotSupportedOptionValueProvider>();

		public NotSupportedOptionValueProviderChain Add(INotSupportedOptionValueProvider provider)
		{
			providers.Add(provider);
			return this;
		}

		public IEnumerable<Tuple<ReservedWordId, ReservedWordId>> ReservedWords
		{
			get { return providers.SelectMany(o => o.ReservedWords); }
		}
	}
}
