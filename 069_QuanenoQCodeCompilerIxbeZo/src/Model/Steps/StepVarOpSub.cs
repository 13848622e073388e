/*
 * Compiles result = op1 - op2 into the code of the implementations that the subtraction service
 * returns for that assignment. collectInformation builds the AssignExpression, stores the
 * implementations and calls CollectInformation on each. validate and codegen read the stored list,
 * so collectInformation has to run first. codegen concatenates the fragments and adds a comment
 * and group markers only when there are several.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepVarOpSub : AbstractStepVarOp, INY4plusStep
    {
        /// <summary>
        /// Operands are stored as result, minuend, subtrahend. SubExpression takes op1 as its left
        /// side, so the order matters.
        /// </summary>
        public StepVarOpSub(ITextLocation loc, Operand result, Operand op1, Operand op2)
            : base(loc)
        {
            Operands.Add(result);
            Operands.Add(op1);
            Operands.Add(op2);
        }


        #region INY4plusStep

        /// <summary>
        /// False before collectInformation or with no implementations. Otherwise it is true only
        /// when all of them are INY4plusOperandCommand.
        /// </summary>
        public bool SupportsNY4plus
        {
            get
            {
                if (impls == null || !impls.Any())
                {
                    return false;
                }

                return impls.All(impl => impl is INY4plusOperandCommand);
            }
        }

        #endregion

        /// <summary>
        /// Assigned only in collectInformation, and used by validate and codegen without a null
        /// check.
        /// </summary>
        private IEnumerable<IOperandCommand> impls;

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            base.collectInformation(serviceProvider);
            var svc = serviceProvider.GetService<IVariableSubImplementService>();
            // The result variable is the left side, and SubExpression(op1, op2) is the right side.
            impls = svc.FindImplements(serviceProvider, new AssignExpression()
            {
                Lhs = new SingleVariableExpression() { Op = Operands[0] },
                Rhs = new SubExpression() { Lhs = Operands[1], Rhs = Operands[2] },
            });
            foreach (var impl in impls)
            {
                impl.CollectInformation(serviceProvider);
            }
        }

        public override void validate(IServiceProvider serviceProvider)
        {
            base.validate(serviceProvider);
            var errorService = serviceProvider.GetService<IErrorCollect>();

            // An empty list adds one "not supported" error and returns, so none of the
            // implementations are validated.
            if (!impls.Any())
            {
                errorService.Add(Location, QCodeErrorId.PATH_NOT_SUPPORT_SIMPLE_EXPRESSION);
                return;
            }

            // Each implementation adds its findings to the same error collector.
            foreach (var impl in impls)
            {
                impl.Validate(errorService, serviceProvider);
            }
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            var codes = new List<INyasmCode>(impls.Select(o => o.Codegen(serviceProvider)));
            // Several fragments produce comment "a=b-c", begin-group, the fragments, end-group.
            // With one fragment only that fragment is emitted, and with none the collection is
            // empty.
            if (codes.Count > 1)
            {
                codes.Insert(0, new NyasmComment(string.Format("{0}={1}-{2}", Operands[0], Operands[1], Operands[2])));
                codes.Insert(1, NyasmBeginGroupCode.Instance);
                codes.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().AddCode(codes);
        }
    }
}
