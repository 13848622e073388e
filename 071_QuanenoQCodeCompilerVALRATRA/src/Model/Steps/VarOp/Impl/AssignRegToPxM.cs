/*
 * Matches an assignment whose left side is a system variable named pam to pfm, in any case, and
 * whose right side is a plain register, then emits a port write. Supports screens the expression,
 * and CreateInstance builds a new instance holding both operands. CollectInformation must run
 * before Validate and Codegen, because it sets targetPort from the target name. Validate checks
 * for a pin on that port, and Codegen looks up the source register's page.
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
	/// Step that writes a 4-bit register to a port register (pam to pfm) through M_QCI_VarToPxm.
	/// </summary>
	internal class AssignRegToPxM : IOperandCommand
	{
		public Operand SourceOp { get; set; }

		public Operand TargetOp { get; set; }

		/// <summary>
		/// Holds the cast value -1 until CollectInformation maps the target name; Validate and
		/// Codegen both read it.
		/// </summary>
		MicronPort targetPort = (MicronPort)(-1);

		/// <summary>
		/// Anchored and case-insensitive, so "PAm" matches but "pam1" does not.
		/// </summary>
		static Regex pxm = new Regex(@"^p[a-f]m$", RegexOptions.IgnoreCase);

		#region IOperandCommand Members

		public bool Supports(IExpression expr)
		{
			if(!(expr is AssignExpression))
				return false;

			var lhs = (expr as AssignExpression).Lhs as SingleVariableExpression;
			var rhs = (expr as AssignExpression).Rhs as SingleVariableExpression;

			if(lhs == null || rhs == null)
				return false;

			return lhs.Op.Type == SymbolType.SYSVAR && pxm.IsMatch(lhs.Op.RegisterValue) && rhs.Op.Type == SymbolType.Register;
		}

		public IOperandCommand CreateInstance(IExpression ex)
		{
			// The casts are unchecked, so this should only be called after Supports returned true.
			return new AssignRegToPxM() { TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op, SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op };
		}

		public void CollectInformation(IServiceProvider provider)
		{
			var cfg = provider.GetService<IProgramConfig>();

			// Marks any temporary-register configuration both operands need.
			foreach(var x in (new[] { TargetOp, SourceOp }).SelectMany(o => TempRegisterHelper.GetConfigId(o)))
				cfg.Set(x);

			// Lowering and trimming match the case-insensitive regex; for example, "PCM" gives
			// MicronPort.C.
			switch(TargetOp.RegisterValue.ToLower().Trim())
			{
				case "pam":
				targetPort = MicronPort.A;
				break;
				case "pbm":
				targetPort = MicronPort.B;
				break;
				case "pcm":
				targetPort = MicronPort.C;
				break;
				case "pdm":
				targetPort = MicronPort.D;
				break;
				case "pem":
				targetPort = MicronPort.E;
				break;
				case "pfm":
				targetPort = MicronPort.F;
				break;
			}
		}

		public void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			var ioinfo = provider.GetService<INY7IoInfo>();

			// Writing to a port is an error when the chip setup has no pin on it.
			if(!ioinfo.Pins.Any(o => o.Port == targetPort))
				ec.Add(TargetOp.Location, QCodeErrorId.ConfigurationNotFound, targetPort);
		}

		public INyasmCode Codegen(IServiceProvider provider)
		{
			// The page comes from the source register, looked up by its bare name.
			var r = provider.GetService<IRegisterService>().GetRegisterByName(SourceOp.RegisterValue);

			// The port symbol comes first, then the page and name of the source register.
			return new NyasmCommand(FirmwareApi.PxMEquVar, new NyasmIdentifierExpression(string.Format("{0}IO", targetPort.ToString())), CodegenHelper.AsExpression(r.Page), new NyasmIdentifierExpression(SourceOp.RegisterValue));
		}

		#endregion
	}
}
