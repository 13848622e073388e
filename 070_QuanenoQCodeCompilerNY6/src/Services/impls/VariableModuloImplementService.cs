/*
 * Handles modulo expressions without a fixed candidate list: each call creates a
 * ModuloVarOpImplementResolver and returns what it yields for the expression alone.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
	class VariableModuloImplementService:IVariableModuloImplementService
	{
		#region IVariableModuloImplementService implementation

		public IEnumerable<IOperandCommand> FindImplements (IServiceProvider provider, IExpression expr)
		{
			var finder = new ModuloVarOpImplementResolver ();
			return finder.FindImplements (provider, expr);
		}
		
		#endregion
	}
}
