/*
 * Turns "vol = number" into one firmware macro call that carries the number. It also limits which
 * paths may contain this statement. No information has to be collected. Validate checks the
 * literal and Codegen passes it through unchanged.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
	internal class AssignDataToVol : IOperandCommand, IUsageRestrictedStep
	{
		public Operand Source { get; set; }

		#region IOperandCommand Members

		public bool Supports(IExpression expr)
		{
			if(!(expr is AssignExpression))
				return false;

			var lhs = (expr as AssignExpression).Lhs;
			var rhs = (expr as AssignExpression).Rhs;

			if(!(lhs is SingleVariableExpression))
				return false;

			var target = (lhs as SingleVariableExpression).Op;

			if(target.Type != SymbolType.SYSVAR)
				return false;

			// The comparison ignores case, so "VOL" and "Vol" both match.
			if(string.Compare("vol", target.RegisterValue, true) != 0)
				return false;

			if(!(rhs is SingleVariableExpression))
				return false;

			return (rhs as SingleVariableExpression).Op.Type == SymbolType.NUMBER;
		}

		public IOperandCommand CreateInstance(IExpression ex)
		{
			// Only the source is kept, because the target is always vol and the macro needs no
			// name for it.
			var op = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op;
			return new AssignDataToVol() { Source = op };
		}

		/// <summary>
		/// Empty because there is no port or register to resolve.
		/// </summary>
		public void CollectInformation(IServiceProvider provider)
		{
		}

		public void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			// The literal must be a NUMBER from 0 to 15.
			ParameterRules.Apply(
				ParameterRules.Range(ParameterRules.OfType(SymbolType.NUMBER), 0, 15),
				Source
				).PopulateTo(ec);
		}

		public INyasmCode Codegen(IServiceProvider provider)
		{
			var v = Source.NumberValue;
			return new NyasmCommand("M_QCI_DatToVol", CodegenHelper.AsExpression(v));
		}

		#endregion

		/// <summary>
		/// Returns true only for a QCodePath whose parsed type is supported by the current body
		/// option and is not Main; any other path allows the step.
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
