/*
 * Declares name-keyed access to symbols: a membership test, single lookup, and enumeration.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Services
{
	internal interface ISymbolService
	{
		bool Contains(string name);
		IEnumerable<QCodeSymbol> Items { get; }
		QCodeSymbol GetSymbol(string name);
	}
}
