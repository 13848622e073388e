/*
 * Declares name-keyed access to wave mark states: a membership test, lookup, and enumeration.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Services
{
	internal interface IWavMarkService
	{
		bool Contains(string name);
		IEnumerable<IQCodeMarkState> Items { get; }
		IQCodeMarkState GetWavMark(string name);
	}
}
