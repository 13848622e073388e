/*
 * Models the step result = op1 ^ op2, with result, op1 and op2 stored in Operands in that order.
 * collectInformation wraps the XOR in an assignment expression, gets matching operand commands
 * from the XOR implement service and lets each collect its information. validate reports a generic
 * error if the service returned nothing and otherwise validates each command. codegen emits the
 * commands' code, wrapped in a comment and group markers only when there are several.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
	internal class StepVarOpXor : AbstractStepVarOp
	{
		public StepVarOpXor(ITextLocation loc, Operand result, Operand op1, Operand op2)
			: base(loc)
		{
			Operands.Add(result);
			Operands.Add(op1);
			Operands.Add(op2);
		}

		/// <summary>
		/// Assigned in collectInformation, so that phase must run before validate or codegen.
		/// </summary>
		IEnumerable<IOperandCommand> impls;

		// ------------------------------------------------------------

		public override void collectInformation(IServiceProvider serviceProvider)
		{
			base.collectInformation(serviceProvider);

			IVariableXorImplementService service = serviceProvider.GetService<IVariableXorImplementService>();

			// The service gets the full assignment, with a single target variable and an XOR of
			// the two sources, and chooses commands from it.
			impls = service.FindImplements(serviceProvider, new AssignExpression {
				Lhs = new SingleVariableExpression {
					Op = Operands[0],
				},
				Rhs = new XorExpression {
					Lhs = Operands[1],
					Rhs = Operands[2],
				},
			});

			foreach (IOperandCommand o in impls) {
				o.CollectInformation(serviceProvider);
			}
		}

		public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
		{
			base.validate(ec, serviceProvider);

			// With no implementing commands the step adds one error and returns, skipping
			// per-command validation.
			if (!impls.Any()) {
				ec.Add(Location, QCodeErrorId.GenericVariableOperationCommandParameterError);
				return;
			}
			foreach (IOperandCommand c in impls) {
				c.Validate(ec, serviceProvider);
			}
		}

		public override INyasmCode codegen(IServiceProvider serviceProvider)
		{
			var ret = new List<INyasmCode>(impls.Select(o=>o.Codegen(serviceProvider)));

			// For multiple commands, index 0 gets a comment like "r=a^b" and index 1 a begin
			// marker, and an end marker is appended, so the group reads as one statement.
			if (ret.Count > 1) {
				ret.Insert(0, new NyasmComment(
					string.Format("{0}={1}^{2}", Operands[0], Operands[1], Operands[2])
				));
				ret.Insert(1, NyasmBeginGroupCode.Instance);
				ret.Add(NyasmEndGroupCode.Instance);
			}

			return new NyasmCodeCollection().AddCode(ret);
		}

	}
}
