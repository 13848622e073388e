/*
 * Turns an assignment of a numeric literal to one bit of a port system variable (p, a letter a to
 * f, m) into one firmware macro call. The macro gets the port, the bit index from the target
 * operand and the literal value. Supports and CreateInstance pick and copy the operands.
 * CollectInformation then fills targetPort, which Validate and Codegen read, so it must run first.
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
	internal class AssignDataToPxMBit : IOperandCommand
	{
		/// <summary>
		/// Stays -1 until CollectInformation finds a matching name.
		/// </summary>
		MicronPort targetPort = (MicronPort)(-1);

		/// <summary>
		/// Anchored and case-insensitive, so "pBm" matches but "pbm2" does not.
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

			if((rhs as SingleVariableExpression).Op.Type != SymbolType.NUMBER)
				return false;

			var target = (lhs as SingleVariableExpression).Op;

			// Only the bit form is taken here; the same name without a bit is SYSVAR and is
			// handled by AssignDataToPxM.
			if(target.Type != SymbolType.SYSVAR_BIT)
				return false;

			return pxm.IsMatch(target.RegisterValue);
		}

		public IOperandCommand CreateInstance(IExpression ex)
		{
			return new AssignDataToPxMBit() { TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op, SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op};
		}

		public void CollectInformation(IServiceProvider provider)
		{
			// The regex check in Supports leaves only the six names, so "PEM" lowercases to "pem"
			// and gives port E.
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

			// Reports ConfigurationNotFound when no configured pin belongs to the resolved port.
			if(!ioinfo.Pins.Any(o => o.Port == targetPort))
				ec.Add(TargetOp.Location, QCodeErrorId.ConfigurationNotFound, targetPort);

			// A single bit can only hold 0 or 1, so for example 2 is reported.
			ParameterRules.Apply(
				ParameterRules.Range(ParameterRules.OfType(SymbolType.NUMBER), 0, 1),
				SourceOp
				).PopulateTo(ec);
		}

		public INyasmCode Codegen(IServiceProvider provider)
		{
			// For port C, bit 3 and value 1, the arguments are "CIO", the target's
			// RegisterBitValue (3) and 1.
			return new NyasmCommand("M_QCI_BitToPxmb", 
			                        new NyasmIdentifierExpression(string.Format("{0}IO", targetPort.ToString())),
									CodegenHelper.AsExpression( TargetOp.RegisterBitValue),
									CodegenHelper.AsExpression( SourceOp.NumberValue)
			                        
			                        );
		}

		#endregion
	}
}
