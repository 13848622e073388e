/*
 * Supplies four left-shift candidates that cover reg8 and reg targets, each shifted by a data or a
 * register amount. The static constructor builds them once, and all instances share them.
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
	class VariableLeftShiftImplementService:IVariableLeftShiftImplementService
	{
		static IEnumerable<IOperandCommand> impls;

		static VariableLeftShiftImplementService()
		{
			impls = new IOperandCommand[]{new AssignReg8LeftShiftDataToReg8(), new AssignReg8LeftShiftRegToReg8(),
			new AssignRegLeftShiftDataToReg(), new AssignRegLeftShiftRegToReg()};
		}
		#region IVariableLeftShiftImplementService implementation

		public IEnumerable<IOperandCommand> FindImplements (IServiceProvider provider, IExpression expr)
		{
			var finder = new BinaryVarOpImplementResolver ();
			return finder.FindImplements (provider, expr, impls);
		}
		
		#endregion
	}
}
