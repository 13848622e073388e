/*
 * Compiles a multiplication into the code of the implementations found by the multiply-implement
 * service, for either a single result or a pair of result variables. The constructor chosen fixes
 * the operand count: four operands mean [op1,op2] = op3 * op4, and three mean op1 = op2 * op3.
 * collectInformation builds the matching AssignExpression, stores the implementations, lets each
 * collect information and marks the multiply feature in the program configuration. validate and
 * codegen reuse the stored list and also read the operand count.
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
    class StepVarOpPairMultiply : AbstractStepVarOp, INY4plusStep
    {
        /// <summary>
        /// Pair form: op1 and op2 receive the result of op3 * op4.
        /// </summary>
        public StepVarOpPairMultiply(ITextLocation loc, Operand op1, Operand op2, Operand op3, Operand op4)
            : base(loc)
        {
            Operands.Add(op1);
            Operands.Add(op2);
            Operands.Add(op3);
            Operands.Add(op4);
        }

        #region INY4plusStep

        /// <summary>
        /// False before collectInformation or when nothing was found. Otherwise it requires every
        /// implementation to be an INY4plusOperandCommand.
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
        /// Assigned only inside the three- or four-operand branches of collectInformation. validate
        /// and codegen call it without checking for null.
        /// </summary>
        private IEnumerable<IOperandCommand> impls;

        /// <summary>
        /// Single form: op1 receives op2 * op3.
        /// </summary>
        public StepVarOpPairMultiply(ITextLocation loc, Operand op1, Operand op2, Operand op3)
            : base(loc)
        {
            Operands.Add(op1);
            Operands.Add(op2);
            Operands.Add(op3);
        }

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            base.collectInformation(serviceProvider);
            var svc = serviceProvider.GetService<IVariableMultiplyImplementService>();
            // The operand count picks the expression. With four operands, the left side is a
            // MultipleVariableExpression of indexes 0 and 1, and the multiply uses indexes 2 and
            // 3. With three operands, the left side is the single variable at index 0, multiplied
            // from indexes 1 and 2.
            if (Operands.Count == 4)
            {
                impls = svc.FindImplements(serviceProvider, new AssignExpression()
                {
                    Lhs = new MultipleVariableExpression().Add(Operands[0]).Add(Operands[1]),
                    Rhs = new MultiplyExpression() { Lhs = Operands[2], Rhs = Operands[3] },
                });
                foreach (var impl in impls)
                {
                    impl.CollectInformation(serviceProvider);
                }
            }
            else if (Operands.Count == 3)
            {
                impls = svc.FindImplements(serviceProvider, new AssignExpression()
                {
                    Lhs = new SingleVariableExpression() { Op = Operands[0] },
                    Rhs = new MultiplyExpression() { Lhs = Operands[1], Rhs = Operands[2] },
                });
                foreach (var impl in impls)
                {
                    impl.CollectInformation(serviceProvider);
                }
            }
            // VAROP_MULTIPLY is set after either branch, whether or not any implementation was
            // found.
            serviceProvider.GetService<IProgramConfigService>().Set(ConfigId.VAROP_MULTIPLY);
        }

        public override void validate(IServiceProvider serviceProvider)
        {
            base.validate(serviceProvider);
            var errorService = serviceProvider.GetService<IErrorCollect>();

            // With no implementation, one "not supported" error is added and the implementations
            // are not validated.
            if (!impls.Any())
            {
                errorService.Add(Location, QCodeErrorId.PATH_NOT_SUPPORT_SIMPLE_EXPRESSION);
                return;
            }

            foreach (var impl in impls)
            {
                impl.Validate(errorService, serviceProvider);
            }
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            // Several fragments are grouped under a comment. With three operands it reads "a=b*c",
            // and with four it reads "[a,b]=c*d". A single fragment stays bare, and none gives an
            // empty collection.
            var codes = new List<INyasmCode>(impls.Select(o => o.Codegen(serviceProvider)));
            if (codes.Count > 1)
            {
                codes.Insert(0, new NyasmComment(Operands.Count == 3 ? string.Format("{0}={1}*{2}", Operands[0], Operands[1], Operands[2]) : string.Format("[{0},{1}]={2}*{3}", Operands[0], Operands[1], Operands[2], Operands[3])));
                codes.Insert(1, NyasmBeginGroupCode.Instance);
                codes.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().AddCode(codes);
        }      

        /// <summary>
        /// Nine monitor, menu and fixed-rotation path kinds returned to the base class as forbidden
        /// for this step.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] { PathType.MonitorP1, PathType.MonitorP2, PathType.MonitorV1, PathType.MonitorV2, PathType.Menu, PathType.MenuOpen, PathType.MenuDemo, PathType.FixedRotationStart, PathType.FixedRotationEnd };
            }
        }
    }
}
