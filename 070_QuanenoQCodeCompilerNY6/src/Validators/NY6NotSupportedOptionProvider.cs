/*
 * Supplies the reserved words that PinOptionValidateRule reports as unsupported in NY6 pin
 * statements, as a new two-element array on each read.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
	internal class NY6NotSupportedOptionProvider : INotSupportedOptionProvider
	{
		public IEnumerable<Syntax.ReservedWordId> ReservedWords
		{
			get
			{
				return new Syntax.ReservedWordId[]
				{
					Syntax.ReservedWordId.IK_KEYSCAN,
					Syntax.ReservedWordId.SC_SYS,
				};
			}
		}
	}
}
