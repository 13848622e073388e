/*
 * Supplies six not candidates, for a pin, a port, reg, reg8 and their bit forms. The static
 * constructor builds them once, and all instances share them. Each FindImplements call returns
 * what a new UnaryVarOpImplementResolver yields for the expression from that array.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl;

namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
	class VariableNotImplementService:IVariableNotImplementService
	{
		static IEnumerable<IOperandCommand> impls;

		static VariableNotImplementService()
		{
			impls = new IOperandCommand[]{new NotPin(), new NotPort(),
				new NotReg(), new NotReg8(), new NotReg8Bit(), new NotRegBit()};
		}

		#region IVariableNotImplementService implementation

		public IEnumerable<IOperandCommand> FindImplements (IServiceProvider provider, IExpression expr)
		{
			var finder = new UnaryVarOpImplementResolver ();
			return finder.FindImplements (provider, expr, impls);
		}
		
		#endregion
	}



}
