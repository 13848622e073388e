/*
 * Declares name-keyed access to subroutines: a membership test, lookup of one subroutine, and
 * enumeration of all of them.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using Quaneno.Bin;

namespace Quaneno.QCode.Compiler.NY45.Services
{
	internal interface ISubroutineService
	{
		bool Contains(string name);
		IEnumerable<QCodeSubroutine> Items { get; }
		QCodeSubroutine GetSubroutine(string name);
	}
}
