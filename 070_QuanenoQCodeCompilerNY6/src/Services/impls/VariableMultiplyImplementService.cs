/*
 * Supplies four multiply candidates that cover reg and reg8 operands, each multiplied by a
 * register or by data. The static constructor builds them once, and all instances share them.
 * FindImplements returns what a new MultiplyVarOpImplementResolver yields for the expression from
 * that array.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl;

namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
	class VariableMultiplyImplementService:IVariableMultiplyImplementService
	{
		static IEnumerable<IOperandCommand> impls;

		static VariableMultiplyImplementService()
		{
			impls = new IOperandCommand[]{ new AssignRegMulRegToRegReg(), new AssignRegMulDataToRegReg(),
				new AssignReg8MulReg8ToReg8Reg8(), new AssignReg8MulDataToReg8Reg8()};
		}
		#region IVariableMultiplyImplementService implementation

		public IEnumerable<IOperandCommand> FindImplements (IServiceProvider provider, IExpression expr)
		{
			var finder = new MultiplyVarOpImplementResolver ();
			return finder.FindImplements (provider, expr, impls);
		}
		
		#endregion
	}


}
