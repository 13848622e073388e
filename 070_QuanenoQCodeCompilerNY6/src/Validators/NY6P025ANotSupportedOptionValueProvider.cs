/*
 * Adds one extra pair, OS_PFS with RFC. PinOptionValidateRule chains it after the common NY6 pairs
 * only when the chip body is NY6P025A.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
	internal class NY6P025ANotSupportedOptionValueProvider : INotSupportedOptionValueProvider
	{
		public IEnumerable<Tuple<Syntax.ReservedWordId, Syntax.ReservedWordId>> ReservedWords
		{
			get
			{
				return new Tuple<Syntax.ReservedWordId, Syntax.ReservedWordId>[]
				{
					Tuple.Create(Syntax.ReservedWordId.OS_PFS, Syntax.ReservedWordId.RFC),
				};
			}
		}
	}
}
