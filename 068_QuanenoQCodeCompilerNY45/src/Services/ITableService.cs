/*
 * Declares name-keyed access to tables: a membership test, single lookup, and enumeration.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Services
{
	internal interface ITableService
	{
		bool Contains(string name);
		IEnumerable<QCodeTable> Items { get; }
		QCodeTable GetTable(string name);
	}
}
