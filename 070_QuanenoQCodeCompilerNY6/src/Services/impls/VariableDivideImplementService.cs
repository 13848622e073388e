/*
 * Supplies six divide candidates that cover reg and reg8 operands, in register-by-register,
 * register-by-data and data-by-register forms. The static constructor builds them once, and every
 * instance shares them. Each FindImplements call returns what a new DivideVarOpImplementResolver
 * yields for the expression from that set.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl;

namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
	class VariableDivideImplementService:IVariableDivideImplementService
	{
		static IEnumerable<IOperandCommand> impls;

		static VariableDivideImplementService()
		{
			impls = new IOperandCommand[] { new AssignRegDivRegToRegReg(), new AssignRegDivDataToRegReg(),
				new AssignDataDivRegToRegReg(),
				new AssignReg8DivReg8ToReg8Reg8(), new AssignReg8DivDataToReg8Reg8(), new AssignDataDivReg8ToReg8Reg8() };
		}
		#region IVariableDivideImplementService implementation
		public IEnumerable<IOperandCommand> FindImplements (IServiceProvider provider, IExpression expr)
		{
			var finder = new DivideVarOpImplementResolver ();
			return finder.FindImplements (provider, expr, impls);
		}
		#endregion
	}


}
