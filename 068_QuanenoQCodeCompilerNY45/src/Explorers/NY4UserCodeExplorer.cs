/*
 * Answers every request for user-code information with null, whatever tree or type is given.
 */
using System;

using Quaneno.QCode.Explorer;

namespace Quaneno.QCode.Compiler.NY45.Explorers
{
	class NY4UserCodeExplorer : IUserCodeExplorer
	{
		public IUserCodeInfo Retrieve(Syntax.Tree tree, Type userCodeInfoType)
		{
			return null;
		}
	}
}
