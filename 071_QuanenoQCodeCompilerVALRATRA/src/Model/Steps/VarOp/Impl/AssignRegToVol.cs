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
	/// Step that sets the volume from a 4-bit register through M_QCI_VarToVol; it is usage-restricted like the constant form.
	/// </summary>
	internal class AssignRegToVol : IOperandCommand, IUsageRestrictedStep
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

			return isVol(lhs.Op) && rhs.Op.Type == SymbolType.Register;
		}

		public IOperandCommand CreateInstance(IExpression ex)
		{
			return new AssignRegToVol() { TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op, SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op };
		}

		public void CollectInformation(IServiceProvider provider)
		{
			var cfg = provider.GetService<IProgramConfig>();

			// Marks any temporary-register configuration the register operand needs.
			foreach(var x in TempRegisterHelper.GetConfigId(SourceOp))
				cfg.Set(x);
		}

		public void Validate(IErrorCollect ec, IServiceProvider provider)
		{
		}

		public INyasmCode Codegen(IServiceProvider provider)
		{
			var r = provider.GetService<IRegisterService>().GetRegisterByName(SourceOp.RegisterValue);

			// The register's page precedes its name.
			return new NyasmCommand(FirmwareApi.VolEquVar, CodegenHelper.AsExpression(r.Page), CodegenHelper.AsExpression(SourceOp.RegisterValue));
		}

		#endregion

		/// <summary>
		/// Same rule as AssignDataToVol: forbidden in every QCodePath whose parsed type the current
		/// body supports, except the main path.
		/// </summary>
		public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
		{
			if(!(path is QCodePath))
				return false;

			var opt = provider.GetService<IOptionService>();
			var id = PathTypeUtil.ParsePathType(path.Name);

			if(!PathTypeUtil.Supports(id, opt.Body.Id))
				return false;

			return PathType.Main != id;
		}
	}
}
