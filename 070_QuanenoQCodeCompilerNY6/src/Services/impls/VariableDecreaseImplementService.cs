/*
 * Supplies the decrease candidates RegDec, Reg8Dec and VolDec. The static constructor builds the
 * array once, and all instances share it. Each FindImplements call creates a new
 * UnaryVarOpImplementResolver and returns what it yields for the expression from these three
 * candidates.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl;
namespace Quaneno.QCode.Compiler.NY6.Services.impls
{

	class VariableDecreaseImplementService:IVariableDecreaseImplementService
	{
		static IEnumerable<IOperandCommand> impls;

		static VariableDecreaseImplementService()
		{
			impls = new IOperandCommand[]{new RegDec(), new Reg8Dec(), new VolDec()};
		}
		#region IVariableDecreaseImplementService implementation

		public IEnumerable<IOperandCommand> FindImplements (IServiceProvider provider, IExpression expr)
		{
			var finder = new UnaryVarOpImplementResolver ();
			return finder.FindImplements (provider, expr, impls);
		}
		
		#endregion
	}



}
