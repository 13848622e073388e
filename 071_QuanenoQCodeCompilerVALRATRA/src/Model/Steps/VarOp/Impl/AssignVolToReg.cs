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
	/// Step that reads the volume into a 4-bit register through M_QCI_VolToVar.
	/// </summary>
	internal class AssignVolToReg : IOperandCommand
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

			var lhs = (expr as AssignExpression).Lhs as SingleVariableExpression;
			var rhs = (expr as AssignExpression).Rhs as SingleVariableExpression;

			if(lhs == null || rhs == null)
				return false;

			return lhs.Op.Type == SymbolType.Register && isVol(rhs.Op);
		}

		public IOperandCommand CreateInstance(IExpression ex)
		{
			return new AssignVolToReg() { TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op, SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op };
		}

		public void CollectInformation(IServiceProvider provider)
		{
			var cfg = provider.GetService<IProgramConfig>();

			// Marks any temporary-register configuration the register operand needs.
			foreach(var x in TempRegisterHelper.GetConfigId(TargetOp))
				cfg.Set(x);
		}

		public void Validate(IErrorCollect ec, IServiceProvider provider)
		{
		}

		public INyasmCode Codegen(IServiceProvider provider)
		{
			var r = provider.GetService<IRegisterService>().GetRegisterByName(TargetOp.RegisterValue);

			// The page comes from the destination register so the macro stores into the right page.
			return new NyasmCommand(FirmwareApi.VarEquVol, CodegenHelper.AsExpression(r.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue));
		}

		#endregion
	}
}
