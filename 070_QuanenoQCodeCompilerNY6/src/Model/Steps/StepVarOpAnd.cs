/*
 * Compiles a three-operand bitwise-and step (target = first & second) by looking up matching
 * operand commands through the and implementation service and passing information collection,
 * validation and code generation on to them. impls is assigned only in collectInformation, so that
 * call has to come before validate and codegen. Unlike the add step, label operands are not
 * filtered here; they go straight to the service. An empty result from the service becomes an
 * unsupported-operation error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepVarOpAnd : AbstractStepVarOp
    {
        /// <summary>
        /// Operands are stored as target, left operand, right operand. Later methods read them by
        /// index 0, 1 and 2.
        /// </summary>
        public StepVarOpAnd(ITextLocation loc, Operand result, Operand op1, Operand op2) : base(loc)
        {
            Operands.Add(result);
            Operands.Add(op1);
            Operands.Add(op2);
        }

        /// <summary>
        /// Commands that implement this and. The field is null until collectInformation runs.
        /// </summary>
        private IEnumerable<IOperandCommand> impls;

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            base.collectInformation(serviceProvider);
            var s = serviceProvider.GetService<IVariableAndImplementService>();
            impls = s.FindImplements(serviceProvider, new AssignExpression
                                                          {
                                                              Lhs = new SingleVariableExpression
                                                                        {
                                                                            Op = Operands[0]
                                                                        },
                                                              Rhs = new AndExpression
                                                                        {
                                                                            Lhs = Operands[1],
                                                                            Rhs = Operands[2]
                                                                        }
                                                          });
            foreach (var o in impls)
            {
                o.CollectInformation(serviceProvider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
        {

            base.validate(ec, serviceProvider);
            // If the service found nothing, the step gets a single UNSUPPORTED_OPERATION error at
            // its location and returns early.
            if (!impls.Any())
            {
                ec.Add(Location, QCodeErrorId.UNSUPPORTED_OPERATION);
                return;
            }
            foreach (var o in impls)
            {
                o.Validate(ec, serviceProvider);
            }
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            var codes = new List<INyasmCode>(impls.Select(o => o.Codegen(serviceProvider)));
            // Only a multi-command result gets the "a=b&c" comment and begin/end group markers
            // around it. For example, three commands produce five codes in total.
            if(codes.Count > 1)
            {
                codes.Insert(0, new NyasmComment(string.Format("{0}={1}&{2}", Operands[0], Operands[1], Operands[2])));
                codes.Insert(1, NyasmBeginGroupCode.Instance);
                codes.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().AddCode(codes);
        }
    }
}
