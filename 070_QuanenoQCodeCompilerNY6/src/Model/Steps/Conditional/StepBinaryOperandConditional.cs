/*
 * Builds a two-operand conditional step by mapping OpType to a binary comparison expression and
 * asking the conditional-jump service for the commands that implement it. collectInformation must
 * run before the other phases. It resolves both operands and fills impls. It also copies FBG and
 * the true-path label into commands derived from AbstractBinaryOperandCondition before each
 * command collects its own information. validate, codegen and IsForbiddenIn then delegate to those
 * commands. codegen emits their code in service order and appends the false path last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional {
	internal class StepBinaryOperandConditional : StepConditionalBase {
		/// <summary>
		/// Assigned only in collectInformation, so it stays null until that phase has run.
		/// </summary>
		IEnumerable<IOperandCommand> impls;

		public StepBinaryOperandConditional() {
			Type = StepType.CONDITION;
		}

		public Operand Op1 { get; set; }
		public Operand Op2 { get; set; }
		public ConditionalOpType OpType { get; set; }

		public override INyasmCode codegen(IServiceProvider provider) {
			NyasmCodeCollection col = new NyasmCodeCollection();

			// Each implementation's code is added in the order FindImplements returned them, and
			// the base class's false-path code follows all of them.
			foreach (INyasmCode code in (from o in impls select o.Codegen(provider))) {
				col.AddCode(code);
			}

			codegenFalsePath(col, provider);

			return col;
		}

		public override void collectInformation(System.IServiceProvider provider) {
			base.collectInformation(provider);
			IOperandService ios = provider.GetService<IOperandService>();
			ios.FindOperand(Op1);
			ios.FindOperand(Op2);

			IExpression exp = null;
			// An OpType matching none of the six cases leaves exp null, and that null is what
			// FindImplements receives.
			switch (OpType) {
				case ConditionalOpType.EQUAL: exp = new BinaryEqualExpression { Op1 = Op1, Op2 = Op2 }; break;
				case ConditionalOpType.GREATER: exp = new BinaryGreaterExpression { Op1 = Op1, Op2 = Op2 }; break;
				case ConditionalOpType.GREATER_EQUAL: exp = new BinaryGreaterOrEqualExpression { Op1 = Op1, Op2 = Op2 }; break;
				case ConditionalOpType.LESS: exp = new BinaryLessExpression { Op1 = Op1, Op2 = Op2 }; break;
				case ConditionalOpType.LESS_EQUAL: exp = new BinaryLessOrEqualExpression { Op1 = Op1, Op2 = Op2 }; break;
				case ConditionalOpType.NOT_EQUAL: exp = new BinaryNotEqualExpression { Op1 = Op1, Op2 = Op2 }; break;
			}

			IConditionalJumpImplementService cjis = provider.GetService<IConditionalJumpImplementService>();
			impls = cjis.FindImplements(provider, exp);

			foreach (IOperandCommand command in impls) {
				// FBG and the true-path label are copied before command.CollectInformation so the
				// command already has them during its own collection; other command types get
				// neither.
				if (command is Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.AbstractBinaryOperandCondition) {
					var abc = command as Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.AbstractBinaryOperandCondition;
					abc.FBG = this.FBG;
					if (TruePath != null) {
						abc.TruePath = TruePath.Text;
					}
				}
				command.CollectInformation(provider);
			}
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider) {
			base.validate(ec, provider);

			IOperandService ios = provider.GetService<IOperandService>();
			ios.ValidateOperand(Op1);
			ios.ValidateOperand(Op2);

			// An empty implementation set reports MISSING_IMPLEMENTATION at this step's location;
			// otherwise each implementation adds its own errors.
			if (impls.Any()) {
				foreach (IOperandCommand impl in impls) {
					impl.Validate(ec, provider);
				}
			} else {
				ec.Add(this.Location, QCodeErrorId.MISSING_IMPLEMENTATION);
			}
		}

		public override bool IsForbiddenIn(IQCodePath path, IServiceProvider provider) {
			// The step is forbidden if any usage-restricted implementation is forbidden in the
			// path; implementations without IUsageRestrictedStep never block it.
			return impls.OfType<IUsageRestrictedStep>().Any(o => o.IsForbiddenIn(path, provider));
		}
	}
}
