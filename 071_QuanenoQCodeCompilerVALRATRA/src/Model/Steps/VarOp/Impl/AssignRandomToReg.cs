/*
 * Three commands copy the system random value into a variable with one M_QCI_VarToVar call from
 * SYS_PAGE. Each one takes the target's page from the register service. randomh goes into a
 * register as 4 bits read at R_SYS_RANDOM + 1, and randoml goes into a register as 4 bits read at
 * R_SYS_RANDOM. random goes into an 8-bit variable as 8 bits from R_SYS_RANDOM. Each command sets
 * the configuration ids for both operands and validates the MaxRandom option before code is
 * generated.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
	/// <summary>
	/// Handles "register = randomh".
	/// </summary>
	internal class AssignRandomHToReg : IOperandCommand
	{
		#region IOperandCommand Members

		public Operand TargetOp { get; set; }

		public Operand SourceOp { get; set; }

		public bool Supports(IExpression expr)
		{
			if(!(expr is AssignExpression))
				return false;

			var lhs = (expr as AssignExpression).Lhs;
			var rhs = (expr as AssignExpression).Rhs;

			if(!(lhs is SingleVariableExpression))
				return false;

			var target = (lhs as SingleVariableExpression).Op;

			if(target.Type != SymbolType.Register)
				return false;

			if(!(rhs is SingleVariableExpression))
				return false;

			var src = (rhs as SingleVariableExpression).Op;

			if(src.Type != SymbolType.SYSVAR)
				return false;

			// The comparison ignores case, so "RandomH" also matches.
			return string.Compare("randomh", src.RegisterValue, true) == 0;
		}

		public IOperandCommand CreateInstance(IExpression ex)
		{
			return new AssignRandomHToReg() { TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op, SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op};
		}

		public void CollectInformation(IServiceProvider provider)
		{
			var cfg = provider.GetService<IProgramConfig>();

			// Both operands can yield configuration ids, and every id is set.
			foreach(var x in (new[] { SourceOp, TargetOp }).SelectMany(o => TempRegisterHelper.GetConfigId(o)))
				cfg.Set(x);
		}

		public void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			var ops = provider.GetService<IOperandService>();
			var optionService = provider.GetService<IOptionService>();

			// Reports RandomMaxNotSet when the MaxRandom option was never set.
			if(!optionService.IsOptionSet(OptionId.MaxRandom))
			{
				ec.Add(SourceOp.Location, QCodeErrorId.RandomMaxNotSet);
			}

			// This check runs separately from the one above, so one statement can get both errors.
			// With MaxRandom at 15 or less, the value fits the 4 bits that randoml reads.
			if(optionService.MaxRandom <= 15)
			{
				ec.Add(SourceOp.Location, QCodeErrorId.RandomLowMaxValue);
			}
		}

		public INyasmCode Codegen(IServiceProvider provider)
		{
			var reg = provider.GetService<IRegisterService>();
			var optionService = provider.GetService<IOptionService>();

			var t = reg.GetRegisterByName(TargetOp.RegisterValue);

			// The source address is R_SYS_RANDOM + 1, one place above the address that randoml
			// reads.
			return new NyasmCommand("M_QCI_VarToVar",
			                        FirmwareApi.Var4Bit,
			                        CodegenHelper.AsExpression(t.Page),
			                        new NyasmIdentifierExpression(TargetOp.RegisterValue),
			                        new NyasmIdentifierExpression("SYS_PAGE"),
			                        new NyasmAddExpression(CodegenHelper.AsExpression("R_SYS_RANDOM"), CodegenHelper.AsExpression(1)),
			                        CodegenHelper.AsExpression(1)
			                       );
		}

		#endregion
	}

	/// <summary>
	/// Handles "register = randoml".
	/// </summary>
	internal class AssignRandomLToReg : IOperandCommand
	{
		#region IOperandCommand Members

		public Operand TargetOp { get; set; }

		public Operand SourceOp { get; set; }

		public bool Supports(IExpression expr)
		{
			if(!(expr is AssignExpression))
				return false;

			var lhs = (expr as AssignExpression).Lhs;
			var rhs = (expr as AssignExpression).Rhs;

			if(!(lhs is SingleVariableExpression))
				return false;

			var target = (lhs as SingleVariableExpression).Op;

			if(target.Type != SymbolType.Register)
				return false;

			if(!(rhs is SingleVariableExpression))
				return false;

			var src = (rhs as SingleVariableExpression).Op;

			if(src.Type != SymbolType.SYSVAR)
				return false;

			// The comparison ignores case, so "RANDOML" also matches.
			return string.Compare("randoml", src.RegisterValue, true) == 0;
		}

		public IOperandCommand CreateInstance(IExpression ex)
		{
			return new AssignRandomLToReg() { TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op, SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op};
		}

		public void CollectInformation(IServiceProvider provider)
		{
			var cfg = provider.GetService<IProgramConfig>();

			foreach(var x in (new[] { SourceOp, TargetOp }).SelectMany(o => TempRegisterHelper.GetConfigId(o)))
				cfg.Set(x);
		}

		public void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			var ops = provider.GetService<IOperandService>();
			var optionService = provider.GetService<IOptionService>();

			// The only check here is MaxRandom being 0; there is no lower bound as there is for
			// randomh.
			if(optionService.MaxRandom == 0)
			{
				ec.Add(SourceOp.Location, QCodeErrorId.RandomMaxNotSet);
			}
		}

		public INyasmCode Codegen(IServiceProvider provider)
		{
			var reg = provider.GetService<IRegisterService>();
			var optionService = provider.GetService<IOptionService>();

			var t = reg.GetRegisterByName(TargetOp.RegisterValue);

			// The source is R_SYS_RANDOM itself, and the width is Var4Bit as for randomh.
			return new NyasmCommand("M_QCI_VarToVar",
			                        FirmwareApi.Var4Bit,
			                        CodegenHelper.AsExpression(t.Page),
			                        new NyasmIdentifierExpression(TargetOp.RegisterValue),
			                        new NyasmIdentifierExpression("SYS_PAGE"),
			                        new NyasmIdentifierExpression("R_SYS_RANDOM"),
			                        CodegenHelper.AsExpression(1)
			                       );
		}

		#endregion
	}

	/// <summary>
	/// Handles "variable8 = random".
	/// </summary>
	internal class AssignRandomToReg8 : IOperandCommand
	{
		#region IOperandCommand Members

		public Operand TargetOp { get; set; }

		public Operand SourceOp { get; set; }

		public bool Supports(IExpression expr)
		{
			if(!(expr is AssignExpression))
				return false;

			var lhs = (expr as AssignExpression).Lhs;
			var rhs = (expr as AssignExpression).Rhs;

			if(!(lhs is SingleVariableExpression))
				return false;

			var target = (lhs as SingleVariableExpression).Op;

			// Only an 8-bit variable target is accepted, which separates this from the two
			// register forms above.
			if(target.Type != SymbolType.Variable8)
				return false;

			if(!(rhs is SingleVariableExpression))
				return false;

			var src = (rhs as SingleVariableExpression).Op;

			if(src.Type != SymbolType.SYSVAR)
				return false;

			// The name must be exactly "random" ignoring case, so "randoml" and "randomh" do not
			// match here.
			return string.Compare("random", src.RegisterValue, true) == 0;
		}

		public IOperandCommand CreateInstance(IExpression ex)
		{
			return new AssignRandomToReg8() { TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op, SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op};
		}

		public void CollectInformation(IServiceProvider provider)
		{
			var cfg = provider.GetService<IProgramConfig>();

			foreach(var x in (new[] { SourceOp, TargetOp }).SelectMany(o => TempRegisterHelper.GetConfigId(o)))
				cfg.Set(x);
		}

		public void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			var ops = provider.GetService<IOperandService>();
			var optionService = provider.GetService<IOptionService>();

			// Only MaxRandom being 0 is reported.
			if(optionService.MaxRandom == 0)
			{
				ec.Add(SourceOp.Location, QCodeErrorId.RandomMaxNotSet);
			}
		}

		public INyasmCode Codegen(IServiceProvider provider)
		{
			var reg = provider.GetService<IRegisterService>();
			var optionService = provider.GetService<IOptionService>();

			// The page comes from the register named with an "l" added, so target "v1" looks up
			// "v1l", while the macro still gets the plain name.
			var t = reg.GetRegisterByName(TargetOp.RegisterValue + "l");

			// Var8Bit copies the full width starting at R_SYS_RANDOM, which covers the places that
			// randoml and randomh read separately.
			return new NyasmCommand("M_QCI_VarToVar",
			                        FirmwareApi.Var8Bit,
			                        CodegenHelper.AsExpression(t.Page),
			                        new NyasmIdentifierExpression(TargetOp.RegisterValue),
			                        new NyasmIdentifierExpression("SYS_PAGE"),
			                        new NyasmIdentifierExpression("R_SYS_RANDOM"),
			                        CodegenHelper.AsExpression(1)
			                       );
		}

		#endregion
	}
}
