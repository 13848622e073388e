/*
 * Gathers extra generated code routines in the order they are added.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
	class ExtraCodegenRoutineCollector : IExtraCodegenRoutineCollector
	{
		public IEnumerable<INyasmCode> Codes
		{
			// Returns the live list, so items added later show up through it. Adding while it is
			// being enumerated makes the enumeration throw.
			get { return codes; }
		}

		public void Add(INyasmCode code)
		{
			codes.Add(code);
		}

		List<INyasmCode> codes = new List<INyasmCode>();
	}
}
