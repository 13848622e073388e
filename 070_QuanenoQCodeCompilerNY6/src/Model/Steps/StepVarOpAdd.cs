/*
 * Compiles a three-operand addition step (target = first + second) by asking the add
 * implementation service for operand commands that match the expression, then passing each
 * compiler phase on to them. collectInformation must run before validate and codegen, because it
 * fills impls, which both of those read. Each phase calls every matched command in the order the
 * service returned them. When no command matches, validate reports an unsupported operation.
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
    class StepVarOpAdd : AbstractStepVarOp
    {
        /// <summary>
        /// Operand order is fixed: index 0 is the target and indexes 1 and 2 are the addends.
        /// collectInformation and the codegen comment read them by these positions.
        /// </summary>
        public StepVarOpAdd(ITextLocation loc, Operand result, Operand op1, Operand op2) : base(loc)
        {
            Operands.Add(result);
            Operands.Add(op1);
            Operands.Add(op2);
        }

        /// <summary>
        /// Commands matched for this step's expression. The field stays null until
        /// collectInformation assigns it.
        /// </summary>
        private IEnumerable<IOperandCommand> impls;

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            base.collectInformation(serviceProvider);
            // A label operand anywhere leaves impls empty without asking the service, so validate
            // later reports UNSUPPORTED_OPERATION for this step.
            if (Operands.Any(o => o.Type == SymbolType.LABEL))
            {
                impls = new IOperandCommand[0];
                return;
            }
            var s = serviceProvider.GetService<IVariableAddImplementService>();
            impls = s.FindImplements(serviceProvider, new AssignExpression
                                            {
                                                Lhs = new SingleVariableExpression
                                                          {
                                                              Op = Operands[0]
                                                          },
                                                Rhs = new AddExpression
                                                          {
                                                              Lhs = Operands[1],
                                                              Rhs = Operands[2]
                                                          }
                                            });
            foreach(var scmd in impls)
            {
                scmd.CollectInformation(serviceProvider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
        {
            base.validate(ec, serviceProvider);
            // With no matching implementation, the step cannot be compiled, so the per-command
            // checks are skipped.
            if (!impls.Any())
            {
                ec.Add(Location, QCodeErrorId.UNSUPPORTED_OPERATION);
                return;
            }
            foreach(var scmd in impls)
            {
                scmd.Validate(ec, serviceProvider);
            }
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            var codes = new List<INyasmCode>(impls.Select(o => o.Codegen(serviceProvider)));
            // When there are several commands, the output is wrapped in a source comment and a
            // group: c1, c2 becomes comment, begin, c1, c2, end. A single command is emitted bare,
            // and zero commands give an empty collection.
            if(codes.Count > 1)
            {
                codes.Insert(0, new NyasmComment(string.Format("{0}={1}+{2}", Operands[0], Operands[1], Operands[2])));
                codes.Insert(1, NyasmBeginGroupCode.Instance);
                codes.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().AddCode(codes);
        }
    }
}
