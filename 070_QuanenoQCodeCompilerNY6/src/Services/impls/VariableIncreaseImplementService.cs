/*
 * Supplies the increase candidates RegInc, Reg8Inc and VolInc. The static constructor builds the
 * array once, and all instances share it. Each FindImplements call creates a new
 * UnaryVarOpImplementResolver and returns what it yields for the expression from these candidates.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl;
namespace Quaneno.QCode.Compiler.NY6.Services.impls
{

	class VariableIncreaseImplementService:IVariableIncreaseImplementService
	{
		static IEnumerable<IOperandCommand> impls;

		static VariableIncreaseImplementService()
		{
			impls = new IOperandCommand[]{new RegInc(), new Reg8Inc(), new VolInc()};
		}
		#region IVariableIncreaseImplementService implementation

		public IEnumerable<IOperandCommand> FindImplements (IServiceProvider provider, IExpression expr)
		{
			var finder = new UnaryVarOpImplementResolver ();
			return finder.FindImplements (provider, expr, impls);
		}
		#endregion
	}
}
