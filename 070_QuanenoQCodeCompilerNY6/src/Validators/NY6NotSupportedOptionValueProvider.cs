/*
 * Supplies word pairs for PinOptionValidateRule. The first word of each pair is searched for in
 * pin statements, and when it is found the error names the second word and then the first. A new
 * array is built on every read.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
	internal class NY6NotSupportedOptionValueProvider : INotSupportedOptionValueProvider
	{
		public IEnumerable<Tuple<Syntax.ReservedWordId, Syntax.ReservedWordId>> ReservedWords
		{
			get
			{

				// The pairs are grouped by their second word: the first three go with RF and all
				// later ones go with RFC. Their order here sets the order in which errors are
				// reported.
				return new Tuple<Syntax.ReservedWordId, Syntax.ReservedWordId>[]
				{
					Tuple.Create(Syntax.ReservedWordId.RFC_PC, Syntax.ReservedWordId.RF),

					Tuple.Create(Syntax.ReservedWordId.RFC_RXLFT, Syntax.ReservedWordId.RF),
					Tuple.Create(Syntax.ReservedWordId.RFC_TXT, Syntax.ReservedWordId.RF),

					Tuple.Create(Syntax.ReservedWordId.RFC_RFD, Syntax.ReservedWordId.RFC),
					Tuple.Create(Syntax.ReservedWordId.RFC_RFC, Syntax.ReservedWordId.RFC),
					Tuple.Create(Syntax.ReservedWordId.RFC_RR, Syntax.ReservedWordId.RFC),
					Tuple.Create(Syntax.ReservedWordId.RFC_RS, Syntax.ReservedWordId.RFC),
					Tuple.Create(Syntax.ReservedWordId.RFC_CX, Syntax.ReservedWordId.RFC),

					Tuple.Create(Syntax.ReservedWordId.SC_SPI_DATA, Syntax.ReservedWordId.RFC),
					Tuple.Create(Syntax.ReservedWordId.SC_SPI_CLOCK, Syntax.ReservedWordId.RFC),
					Tuple.Create(Syntax.ReservedWordId.SC_IR_DATA, Syntax.ReservedWordId.RFC),

					Tuple.Create(Syntax.ReservedWordId.SC_SPI_DATA1, Syntax.ReservedWordId.RFC)
				};
			}
		}
	}
}
