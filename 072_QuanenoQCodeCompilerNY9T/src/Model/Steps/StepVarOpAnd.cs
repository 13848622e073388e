/*
 * Compiles a bitwise AND step, result = op1 & op2, through the commands the variable-and implement
 * service finds for that assignment shape. The commands are stored by collectInformation, which
 * has to run before validate and codegen because both read them. An empty set is reported as an
 * expression error rather than validated.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps {
	internal class StepVarOpAnd : AbstractStepVarOp {
		private IEnumerable<IOperandCommand> impls;

		public StepVarOpAnd(Quaneno.Core.ITextLocation loc, NY9TOperand result,NY9TOperand op1,
			NY9TOperand op2)
			: base(loc) {
			Operands.Add(result);
			Operands.Add(op1);
			Operands.Add(op2);
		}

		public override INyasmCode codegen(IServiceProvider provider) {
			var nc = new NyasmCodeCollection().AddCode(impls.Select(o => {
				return o.Codegen(provider);
			}));

			// Only output with several items is framed: comment "r=a&b" goes to index 0, the begin
			// marker to index 1, and the end marker last.
			if (nc.CodeCount > 1) {
				nc.InsertCode(0, new NyasmComment(string.Format("{0}={1}&{2}", Operands[0], Operands[1], Operands[2])));
				nc.InsertCode(1, NyasmBeginGroupCode.Instance);
				nc.AddCode(NyasmEndGroupCode.Instance);
			}
			return nc;
		}

		public override void collectInformation(System.IServiceProvider provider) {
			base.collectInformation(provider);
			var finder = provider.GetService<IVariableAndImplementService>();

			// Operand 0 is the target; operands 1 and 2 become the two sides of the AND.
			this.impls = finder.FindImplements(provider, new AssignExpression {
				Lhs = new SingleVariableExpression {
					Op = Operands[0]
				},
				Rhs = new AndExpression {
					Lhs = Operands[1],
					Rhs = Operands[2]
				}
			});

			foreach (var impl in impls) {
				impl.CollectInformation(provider);
			}
		}


		public override void validate(IErrorCollect ec, System.IServiceProvider provider) {
			base.validate(ec, provider);

			if (impls.Any()) {
				foreach (var impl in impls) {
					impl.Validate(ec, provider);
				}
			} else {
				ec.Add(Location, QCodeErrorId.ERROR_05_EXPR_01);
			}
		}
	}
}
