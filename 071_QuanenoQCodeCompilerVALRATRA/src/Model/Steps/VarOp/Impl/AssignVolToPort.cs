/*
 * Recognises a plain assignment of the vol system variable to a port and turns it into one
 * firmware command. Supports tests the shape of the expression, CreateInstance captures the two
 * operands, and Codegen emits only the target port.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
	/// <summary>
	/// Step that writes the volume to a port through M_QCI_VolToPx.
	/// </summary>
	internal class AssignVolToPort : IOperandCommand
	{
		public Operand SourceOp { get; set; }

		public Operand TargetOp { get; set; }

		private static bool isVol(Operand op)
		{
			// Matches "vol" without regard to case.
			return op.Type == SymbolType.SYSVAR && string.Compare("vol", op.RegisterValue, true) == 0;
		}

		#region IOperandCommand Members

		public bool Supports(IExpression expr)
		{
			if(!(expr is AssignExpression))
				return false;

			// Both sides must be single variables, so any compound expression is refused.
			var lhs = (expr as AssignExpression).Lhs as SingleVariableExpression;
			var rhs = (expr as AssignExpression).Rhs as SingleVariableExpression;

			if(lhs == null || rhs == null)
				return false;

			return lhs.Op.Type == SymbolType.Port && isVol(rhs.Op);
		}

		public IOperandCommand CreateInstance(IExpression ex)
		{
			// Assumes Supports has accepted ex, since any other expression would fail in these
			// casts.
			return new AssignVolToPort() { TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op, SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op };
		}

		/// <summary>
		/// Sets no config flags, and Validate below reports no errors.
		/// </summary>
		public void CollectInformation(IServiceProvider provider)
		{
		}

		public void Validate(IErrorCollect ec, IServiceProvider provider)
		{
		}

		public INyasmCode Codegen(IServiceProvider provider)
		{
			// The source is always vol, as Supports required, so only the target port becomes a
			// parameter.
			return new NyasmCommand(FirmwareApi.PortEquVol, CodegenHelper.AsExpression(TargetOp.PortValue));
		}

		#endregion
	}
}
