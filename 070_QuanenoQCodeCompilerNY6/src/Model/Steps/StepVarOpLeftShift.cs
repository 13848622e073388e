/*
 * Compiles a three-operand left-shift step (target = value << amount) by building an assignment
 * expression, letting the left-shift implementation service choose matching operand commands, and
 * passing each phase on to them. collectInformation has to run first because it is the only place
 * impls is set. validate turns an empty match into an unsupported-operation error, and codegen
 * joins the commands' output.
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
    class StepVarOpLeftShift : AbstractStepVarOp
    {
        /// <summary>
        /// The positions matter: 0 is the target, 1 is the shifted value and 2 is the shift amount,
        /// matching the Lhs and Rhs of the LeftShiftExpression built later.
        /// </summary>
        public StepVarOpLeftShift(ITextLocation loc, Operand result, Operand op1, Operand op2) : base(loc)
        {
            Operands.Add(result);
            Operands.Add(op1);
            Operands.Add(op2);
        }

        /// <summary>
        /// Matched commands, or null before collectInformation.
        /// </summary>
        private IEnumerable<IOperandCommand> impls;

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            base.collectInformation(serviceProvider);
            var s = serviceProvider.GetService<IVariableLeftShiftImplementService>();
            impls = s.FindImplements(serviceProvider, new AssignExpression
                                                          {
                                                              Lhs = new SingleVariableExpression
                                                                        {
                                                                            Op = Operands[0]
                                                                        },
                                                              Rhs = new LeftShiftExpression
                                                                        {
                                                                            Lhs = Operands[1],
                                                                            Rhs = Operands[2]
                                                                        }
                                                          });
            // Each command gathers its own information here, so its validate and codegen see it
            // later.
            foreach (var o in impls)
            {
                o.CollectInformation(serviceProvider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
        {
            base.validate(ec, serviceProvider);
            // When no command matches, the error is recorded once and the loop is skipped.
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
            // Multiple commands are emitted as comment "a=b<<c", begin group, the codes, end
            // group.
            if(codes.Count > 1)
            {
                codes.Insert(0, new NyasmComment(string.Format("{0}={1}<<{2}", Operands[0], Operands[1], Operands[2])));
                codes.Insert(1, NyasmBeginGroupCode.Instance);
                codes.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().AddCode(codes);
        }
    }
}
