/*
 * Compiles "result = op1 + op2" by looking up addition implementations through
 * IVariableAddImplementService. Information collection, validation and code generation are then
 * passed on to each command found. If any operand is a MultiPoint, the lookup is skipped and the
 * command list stays empty. collectInformation must come before validate and codegen, because it
 * assigns impls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// 加法运算
    /// </summary>
    class StepVarOpAdd : AbstractStepVarOp
    {
        /// <summary>
        /// Holds the commands found in collectInformation. It is empty when the lookup is skipped
        /// or finds nothing.
        /// </summary>
        IEnumerable<IOperandCommand> impls;

        public StepVarOpAdd(ITextLocation loc, Operand result, Operand op1, Operand op2)
            : base(loc)
        {
            this.Operands.Add(result);
            this.Operands.Add(op1);
            this.Operands.Add(op2);
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            // Mulit坐标运算不在此实现，移交MutilPoint类处理。
            impls = new IOperandCommand[] { };
            // The empty array set just above keeps impls non-null when the lookup below is skipped
            // because an operand is a MultiPoint.
            if (this.Operands.All(op => op.Type != SymbolType.MultiPoint))
            {
                var addService = provider.GetService<IVariableAddImplementService>();
                // The target is a single-variable expression, and the two sources become the Lhs
                // and Rhs of an AddExpression in constructor order.
                impls = addService.FindImplements(provider, new AssignExpression()
                {
                    Lhs = new SingleVariableExpression() { Op = Operands[0] },
                    Rhs = new AddExpression() { Lhs = Operands[1], Rhs = Operands[2] }
                });

                foreach (var impl in impls)
                {
                    impl.CollectInformation(provider);
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            var op0 = Operands[0];
            var op1 = Operands[1];
            var op2 = Operands[2];
            // An empty impls, including the MultiPoint case, adds SyntaxError and returns before
            // any per-command validation.
            if (!impls.Any())
            {
                ec.Add(this.Location, QCodeErrorId.SyntaxError);
                return;
            }

            foreach (var impl in impls)
            {
                impl.Validate(ec, provider);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            INyasmFormatterProvider formatterProvider = provider.GetService<INyasmFormatterProvider>();
            List<INyasmCode> codes = new List<INyasmCode>();
            codes.AddRange(impls.Select(o => o.Codegen(provider)));

            // Code from several commands gets a comment such as "x=a+b" and begin/end group
            // markers around it. A single command's code is returned as it is.
            if (codes.Count > 1)
            {
                codes.Insert(0, new NyasmComment(string.Format("{0}={1}+{2}", Operands[0], Operands[1], Operands[2])));
                codes.Insert(1, NyasmBeginGroupCode.Instance);
                codes.Add(NyasmEndGroupCode.Instance);
            }

            return new NyasmCodeCollection().AddCode(codes);
        }
    }
}
