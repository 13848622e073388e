/*
 * Turns an assignment of a numeric literal to a port system variable (p, a letter a to f, m) into
 * one firmware macro call. Supports checks the expression shape and CreateInstance copies both
 * operands into a fresh instance. CollectInformation maps the target name to a port in targetPort.
 * Validate and Codegen both read targetPort, so CollectInformation must run before them.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
	internal class AssignDataToPxM : IOperandCommand
	{
		/// <summary>
		/// Stays -1 until CollectInformation finds a matching name.
		/// </summary>
		MicronPort targetPort = (MicronPort)(-1);

		/// <summary>
		/// Anchored and case-insensitive, so "PAM" matches but "pam1" and "pgm" do not.
		/// </summary>
		static Regex pxm =  new Regex(@"^p[a-f]m$", RegexOptions.IgnoreCase);

		public Operand TargetOp { get; set; }

		public Operand SourceOp { get; set; }

		#region IOperandCommand Members

		public bool Supports(IExpression expr)
		{
			if(!(expr is AssignExpression))
				return false;

			var lhs = (expr as AssignExpression).Lhs;
			var rhs = (expr as AssignExpression).Rhs;

			if(!(lhs is SingleVariableExpression))
				return false;

			if(!(rhs is SingleVariableExpression))
				return false;

			// Only a literal source is accepted here, so "pam = r1" is rejected by this command.
			if((rhs as SingleVariableExpression).Op.Type != SymbolType.NUMBER)
				return false;

			var target = (lhs as SingleVariableExpression).Op;

			if(target.Type != SymbolType.SYSVAR)
				return false;

			return pxm.IsMatch(target.RegisterValue);
		}

		public IOperandCommand CreateInstance(IExpression ex)
		{
			return new AssignDataToPxM() { TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op, SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op};
		}

		public void CollectInformation(IServiceProvider provider)
		{
			// If Supports accepted the operand, the regex already limited the name, so after
			// ToLower one of the six cases matches; for example "PCM" becomes port C.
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

			// Reports ConfigurationNotFound when the IO info has no pin on the target port, for
			// example pfm when no pin belongs to port F.
			if(!ioinfo.Pins.Any(o => o.Port == targetPort))
				ec.Add(TargetOp.Location, QCodeErrorId.ConfigurationNotFound, targetPort);

			// The source must be a NUMBER from 0 to 15, so for example 16 or a non-number is
			// reported.
			ParameterRules.Apply(
				ParameterRules.Range(ParameterRules.OfType(SymbolType.NUMBER), 0, 15), 
				SourceOp
				).PopulateTo(ec);
		}

		public INyasmCode Codegen(IServiceProvider provider)
		{
			// The port identifier is the enum name plus "io", so port B gives "Bio".
			return new NyasmCommand("M_QCI_DatToPxm", new NyasmIdentifierExpression(string.Format("{0}io", targetPort.ToString())), new NyasmNumberExpression(SourceOp.NumberValue, 16, 4));
		}

		#endregion
	}
}
