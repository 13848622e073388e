/*
 * Supplies four right-shift candidates that cover reg8 and reg targets, each shifted by a data or
 * a register amount. The static constructor builds them once, and all instances share them.
 * FindImplements returns what a new BinaryVarOpImplementResolver yields for the expression from
 * that array.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl;

namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
	class VariableRightShiftImplementService:IVariableRightShiftImplementService
	{
		static IEnumerable<IOperandCommand> impls;

		static VariableRightShiftImplementService()
		{
			impls = new IOperandCommand[]{ new AssignReg8RightShiftDataToReg8(), new AssignReg8RightShiftRegToReg8(),
				new AssignRegRightShiftDataToReg(), new AssignRegRightShiftRegToReg() };
		}
		#region IVariableRightShiftImplementService implementation
		public IEnumerable<IOperandCommand> FindImplements (IServiceProvider provider, IExpression expr)
		{
			var finder = new BinaryVarOpImplementResolver ();
			return finder.FindImplements (provider, expr, impls);
		}
		#endregion
	}
}
