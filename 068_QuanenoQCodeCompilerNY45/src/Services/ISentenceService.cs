/*
 * Declares name-keyed access to sentences: a membership test, single lookup, enumeration, and
 * reference counting that takes a service provider.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Services
{
	internal interface ISentenceService
	{
		void AddRefCount(string name, IServiceProvider provider);
		bool Contains(string name);
		QCodeSentence GetSentence(string name);
		IEnumerable<QCodeSentence> Items { get; }
	}
}
