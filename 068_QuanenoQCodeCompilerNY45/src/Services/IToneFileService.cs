/*
 * Declares access to tone files: whether any tone file exists, lookup by name, and enumeration of
 * all.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Services
{
	internal interface IToneFileService
	{
		bool HasToneFile();
		QCodeToneFile GetToneFile(string name);
		IEnumerable<QCodeToneFile> AllToneFiles { get; }
	}
}
