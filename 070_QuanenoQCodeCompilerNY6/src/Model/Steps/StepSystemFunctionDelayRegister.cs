/*
 * A delay whose length comes from three register operands. collectInformation registers each
 * operand with the operand service after the base's thread flags are set. validate applies the
 * count rule of three VR-type operands and rejects use inside an interrupt. codegen emits the page
 * and name of each register.
 */
using System;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
	class StepSystemFunctionDelayRegister : StepSystemFunctionDelayBase
	{
		private Operand op1;
		public Operand Op1
		{
			get { return op1; }
			set  {op1 = value; }
		}

		private Operand op2;
		public Operand Op2
		{
			get { return op2; }
			set  {op2 = value; }
		}

		private Operand op3;
		public Operand Op3
		{
			get { return op3; }
			set  {op3 = value; }
		}

		public override void collectInformation(IServiceProvider provider)
		{
			var s = provider.GetService<IOperandService>();
			base.collectInformation(provider);

			if (op1 != null) s.FindOperand(op1);
			if (op2 != null) s.FindOperand(op2);
			if (op3 != null) s.FindOperand(op3);
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			base.validate(ec, provider);

			var os = provider.GetService<IOperandService>();

			if (op1 != null) os.ValidateOperand(op1);
			if (op2 != null) os.ValidateOperand(op2);
			if (op3 != null) os.ValidateOperand(op3);

			// Null operands are filtered out first, so a missing operand counts as absent instead
			// of failing the rule; they are passed as op3, op2, op1.
			ParameterRules.Apply(ParameterRules.Count(ParameterRules.OfType(SymbolType.VR), 3), new[] { op3, op2, op1 }.Where(o => o != null))
						  .PopulateTo(ec);

			// Reported with the literal form "Delay(ri:rj:rk)" as the message argument.
			if (InInterrupt)
				ec.Add(Location, QCodeErrorId.UseInExprOnly, "Delay(ri:rj:rk)");
		}
		/// <summary>
		/// Dereferences op1 to op3 without null checks, so all three must be set by this point.
		/// </summary>
		public override INyasmCode codegen(IServiceProvider provider)
		{
			var rs = provider.GetService<IRegisterService>();

			var r1 = rs.GetRegisterByName(op1.RegisterValue);
			var r2 = rs.GetRegisterByName(op2.RegisterValue);
			var r3 = rs.GetRegisterByName(op3.RegisterValue);

			return new NyasmCommand("M_QCI_DelayByVar", FBG,
							CodegenHelper.AsExpression(r1.Page), CodegenHelper.AsExpression(op1.RegisterValue),
							CodegenHelper.AsExpression(r2.Page), CodegenHelper.AsExpression(op2.RegisterValue),
							CodegenHelper.AsExpression(r3.Page), CodegenHelper.AsExpression(op3.RegisterValue));
		}

	}
}
