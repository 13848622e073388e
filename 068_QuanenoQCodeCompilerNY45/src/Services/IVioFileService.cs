/*
 * Declares name-keyed access to action files: lookup, a membership test, and enumeration as tuples
 * pairing a string with an action file.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Interfaces;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Services
{
	internal interface IVioFileService
	{
		QCodeActionFile GetFileByName(string name);
		IEnumerable<Tuple<string, QCodeActionFile>> AllVioFiles { get; }
		bool Contains(string name);
	}
}
