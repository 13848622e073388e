/*
 * Reads a port system variable (p, a letter a to f, m) into a register through one firmware macro
 * call. CollectInformation sets the configuration ids that both operands need and fills sourcePort
 * from the source name. Validate and Codegen read sourcePort, so CollectInformation must run
 * first. Codegen looks up the target register to pass its page together with its name and the port
 * identifier.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
	internal class AssignPxMToReg : IOperandCommand
	{
		/// <summary>
		/// Stays -1 until CollectInformation finds a matching name.
		/// </summary>
		MicronPort sourcePort = (MicronPort)(-1);

		/// <summary>
		/// Anchored and case-insensitive, so "PDM" matches but "pdmx" does not.
		/// </summary>
		static Regex pxm =  new Regex(@"^p[a-f]m$", RegexOptions.IgnoreCase);

		#region IOperandCommand Members

		public Operand SourceOp { get; set; }

		public Operand TargetOp { get; set; }

		public bool Supports(IExpression expr)
		{
			if(!(expr is AssignExpression))
				return false;

			var lhs = (expr as AssignExpression).Lhs;
			var rhs = (expr as AssignExpression).Rhs;

			if(!(lhs is SingleVariableExpression))
				return false;

			var target = (lhs as SingleVariableExpression).Op;

			// The target must be a plain register and the source must be a SYSVAR matching the
			// port pattern.
			if(target.Type != SymbolType.Register)
				return false;

			if(!(rhs is SingleVariableExpression))
				return false;

			var src = (rhs as SingleVariableExpression).Op;

			if(src.Type != SymbolType.SYSVAR)
				return false;

			return pxm.IsMatch(src.RegisterValue);
		}

		public IOperandCommand CreateInstance(IExpression ex)
		{
			return new AssignPxMToReg() { TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op, SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op};
		}

		public void CollectInformation(IServiceProvider provider)
		{
			var cfg = provider.GetService<IProgramConfig>();

			// Each operand may yield any number of configuration ids from TempRegisterHelper, and
			// every one of them is set in the program configuration.
			foreach(var x in (new[] { TargetOp, SourceOp }).SelectMany(o => TempRegisterHelper.GetConfigId(o)))
				cfg.Set(x);

			// The name already passed the regex in Supports, so for example "PAM" lowercases to
			// "pam" and gives port A.
			switch(SourceOp.RegisterValue.ToLower().Trim())
			{
				case "pam":
				sourcePort = MicronPort.A;
				break;
				case "pbm":
				sourcePort = MicronPort.B;
				break;
				case "pcm":
				sourcePort = MicronPort.C;
				break;
				case "pdm":
				sourcePort = MicronPort.D;
				break;
				case "pem":
				sourcePort = MicronPort.E;
				break;
				case "pfm":
				sourcePort = MicronPort.F;
				break;
			}
		}

		public void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			var ioinfo = provider.GetService<INY7IoInfo>();

			// Reports ConfigurationNotFound at the source operand when no configured pin belongs
			// to the port being read.
			if(!ioinfo.Pins.Any(o => o.Port == sourcePort))
				ec.Add(SourceOp.Location, QCodeErrorId.ConfigurationNotFound, sourcePort);
		}

		public INyasmCode Codegen(IServiceProvider provider)
		{
			var reg = provider.GetService<IRegisterService>();
			var optionService = provider.GetService<IOptionService>();

			// The register's page is looked up because the macro takes the page before the
			// register name.
			var r = reg.GetRegisterByName(TargetOp.RegisterValue);

			// For port D the last argument is "DIO".
			return
				new NyasmCommand("M_QCI_PxmToVar",
				                 CodegenHelper.AsExpression(r.Page),
				                 new NyasmIdentifierExpression(TargetOp.RegisterValue),
				                 new NyasmIdentifierExpression( string.Format("{0}IO", sourcePort.ToString()))
				);
		}

		#endregion
	}
}
