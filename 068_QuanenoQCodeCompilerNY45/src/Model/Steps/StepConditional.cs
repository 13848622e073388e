/*
 * Compiles a two-operand comparison step into NYASM by delegating to implementations chosen by
 * IConditionalJumpImplementService. collectInformation has to run first: it resolves both
 * operands, builds a compare expression from OpType, and stores the matching implementations in
 * impls, which validate, IsForbiddenIn and codegen then read. Code generation emits each
 * implementation's output, wraps binary ones in the conditional body, and ends with the false
 * path.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.CodeGen;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
	internal class StepConditional : StepConditionalBase, IUsageRestrictedStep
	{
		Operand _op1;
		public Operand Op1
		{
			get { return _op1; }
			set { _op1 = value; }
		}

		Operand _op2;
		public Operand Op2
		{
			get { return _op2; }
			set { _op2 = value; }
		}

		ConditionalOpType _opType;
		public ConditionalOpType OpType
		{
			get { return _opType; }
			set { _opType = value; }
		}
		
		public StepConditional()
		{
			this.Type = StepType.TYPE_CONDITION;
		}
		
		public override INyasmCode codegen(IServiceProvider provider)
		{
			var codes = new NyasmCodeCollection();
			// A binary implementation returns a NyasmCommand, and codegenBody rebuilds it from the
			// command name, the parameter expressions and the precharge flag; code from any other
			// implementation is added unchanged.
			foreach (var impl in impls) {
				var cmd = impl.Codegen(provider);
			    if (impl is AbstractBinaryOperandConditionalCommand) {
			        var binCode = cmd as NyasmCommand;
			        codes.AddCode(codegenBody(provider, binCode.Command, (impl as AbstractBinaryOperandConditionalCommand).NeedPrecharge, binCode.Parameters.Expressions));
			    } else {
			        codes.AddCode(cmd);
			    }
			}
			// The false path is appended only after the code of every implementation.
			codes.AddCode(codegenFalsePath(provider));
			return codes;
		}

		
		/// <summary>
		/// Assigned in collectInformation; holds the implementations found for the current
		/// comparison.
		/// </summary>
		System.Collections.Generic.IEnumerable<IOperandCommand> impls;
		
		public override void collectInformation(IServiceProvider provider)
		{
		    base.collectInformation(provider);
			var operandService = provider.GetService<IOperandService>();
			operandService.findOperand(_op1);
			operandService.findOperand(_op2);
			var conditional = default(IBinaryCompareExpression);

		    // An OpType outside these six cases leaves conditional null, and that null is what
		    // FindImplements receives.
		    switch (OpType) {
		        case ConditionalOpType.EQUAL:
		            conditional = new BinaryEqualExpression { Op1 = Op1, Op2 = Op2 };
		            break;
                case ConditionalOpType.NOT_EQUAL:
                    conditional = new BinaryNotEqualExpression { Op1 = Op1, Op2 = Op2 };
		            break;
		        case ConditionalOpType.GREATER:
		            conditional = new BinaryGreaterExpression { Op1 = Op1, Op2 = Op2 };
		            break;
		        case ConditionalOpType.GREATER_OR_EQUAL:
		            conditional = new BinaryGreaterOrEqualExpression { Op1 = Op1, Op2 = Op2 };
		            break;
		        case ConditionalOpType.LESS:
		            conditional = new BinaryLessExpression { Op1 = Op1, Op2 = Op2 };
		            break;
		        case ConditionalOpType.LESS_OR_EQUAL:
		            conditional = new BinaryLessOrEqualExpression { Op1 = Op1, Op2 = Op2 };
		            break;
		    }
			var service = provider.GetService<IConditionalJumpImplementService>();
			impls = service.FindImplements(provider, conditional);
		    foreach (var impl in impls) {
		        if (impl is AbstractBinaryOperandConditionalCommand) {
		            var abinary = impl as AbstractBinaryOperandConditionalCommand;
		            // The true-path label text is given to each binary implementation before its
		            // own CollectInformation runs.
		            if (TruePath != null) {
		                abinary.TruePath = TruePath.Text;
		            }
		        }
				impl.CollectInformation(provider);
			}
		}
		
		public override bool IsForbiddenIn(IQCodePath path, IServiceProvider provider) {
		    // The step is forbidden in a path if any usage-restricted implementation forbids it.
		    if (impls.OfType<IUsageRestrictedStep>().Any(o => o.IsForbiddenIn(path, provider))) return true;
		    return false;
		}


		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var service = provider.GetService<IOperandService>();
			service.validateOperand(ec, Op1);
			service.validateOperand(ec, Op2);

		    // A null or empty implementation list is reported as INVALID_BINARY_OP_TYPE instead of
		    // validating implementations.
		    if (impls != null && impls.Any()) {
				foreach (var impl in impls)
				{
					impl.Validate(ec, provider);
				}
			} else {
			    ec.Add(this.Location, QCodeErrorId.INVALID_BINARY_OP_TYPE);
			}

		    base.validate(ec, provider);
		}


	}
}
