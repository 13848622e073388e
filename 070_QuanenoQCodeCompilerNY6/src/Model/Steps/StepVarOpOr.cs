/*
 * Models the step result = op1 | op2, storing result, op1 and op2 in Operands in that order.
 * collectInformation builds an assignment expression, gets its implementing operand commands from
 * the OR implement service and lets each one collect its own information. validate raises a
 * generic error if none were found and otherwise validates each command. codegen emits the
 * commands' code, adding a descriptive comment and group markers when there are several.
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
	internal class StepVarOpOr : AbstractStepVarOp
	{
		public StepVarOpOr(ITextLocation loc, Operand result, Operand op1, Operand op2)
			: base(loc)
		{
			Operands.Add(result);
			Operands.Add(op1);
			Operands.Add(op2);
		}

		/// <summary>
		/// Null until collectInformation assigns it; the later phases depend on that call having
		/// run.
		/// </summary>
		IEnumerable<IOperandCommand> impls;

		// ------------------------------------------------------------

		public override void collectInformation(IServiceProvider serviceProvider)
		{
			base.collectInformation(serviceProvider);

			IVariableOrImplementService service = serviceProvider.GetService<IVariableOrImplementService>();

			// The left side is a single variable and the right side is an OR of the two source
			// operands, so the service sees the whole assignment.
			impls = service.FindImplements(serviceProvider, new AssignExpression {
				Lhs = new SingleVariableExpression {
					Op = Operands[0],
				},
				Rhs = new OrExpression {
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

			// With no implementation, the step is reported once and individual command validation
			// is skipped.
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

			// For more than one command the group is: a comment such as "r=a|b", a begin marker,
			// the commands in service order, and an end marker.
			if (ret.Count > 1) {
				ret.Insert(0, new NyasmComment(
					string.Format("{0}={1}|{2}", Operands[0], Operands[1], Operands[2])
				));
				ret.Insert(1, NyasmBeginGroupCode.Instance);
				ret.Add(NyasmEndGroupCode.Instance);
			}

			return new NyasmCodeCollection().AddCode(ret);
		}
	}
}
