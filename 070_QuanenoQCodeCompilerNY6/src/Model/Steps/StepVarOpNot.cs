/*
 * Models a step that applies logical NOT to one operand in place, with the single operand stored
 * as Operands[0]. collectInformation looks up the operand commands through the NOT implement
 * service, and each command then collects its own information. validate delegates to those
 * commands or reports one generic error if there are none. codegen joins their output and groups
 * it when there is more than one command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
	internal class StepVarOpNot : AbstractStepVarOp
	{
		public StepVarOpNot(ITextLocation loc, Operand result)
			: base(loc)
		{
			Operands.Add(result);
		}

		/// <summary>
		/// Assigned only in collectInformation, so that method must run before validate or codegen.
		/// </summary>
		private IEnumerable<IOperandCommand> impls;

		// ------------------------------------------------------------

		public override void collectInformation(IServiceProvider serviceProvider)
		{
			base.collectInformation(serviceProvider);

			IVariableNotImplementService service = serviceProvider.GetService<IVariableNotImplementService>();

			// No assignment wrapper is built, unlike the binary steps: the NotExpression holds the
			// one operand, which is both source and target.
			impls = service.FindImplements(serviceProvider, new NotExpression {
				Op = Operands[0],
			});

			foreach (IOperandCommand o in impls) {
				o.CollectInformation(serviceProvider);
			}
		}

		public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
		{
			base.validate(ec, serviceProvider);

			// When no commands are found, only the generic error is added and no command-level
			// validation runs.
			if (impls.Any()) {
				foreach (IOperandCommand c in impls) {
					c.Validate(ec, serviceProvider);
				}
			} else {
				ec.Add(Location, QCodeErrorId.GenericVariableOperationCommandParameterError);
			}
		}

		public override INyasmCode codegen(IServiceProvider serviceProvider)
		{
			var ret = new List<INyasmCode>(impls.Select(o=>o.Codegen(serviceProvider)));

			// With several commands, a comment like "!x", then a begin marker, go in front and an
			// end marker goes after, so the emitted group reads as one operation.
			if (ret.Count > 1) {
				ret.Insert(0, new NyasmComment(string.Format("!{0}", Operands[0])
				));
				ret.Insert(1, NyasmBeginGroupCode.Instance);
				ret.Add(NyasmEndGroupCode.Instance);
			}

			return new NyasmCodeCollection().AddCode(ret);
		}
	}
}
