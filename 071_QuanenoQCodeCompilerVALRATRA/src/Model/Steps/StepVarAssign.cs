/*
 * Compiles a variable assignment step. It asks the registered assignment implement service for the
 * operand commands that carry out "lhs = rhs", then hands validation, code generation and usage
 * checks to those commands. collectInformation must run first, because it is the only place that
 * fills the impls field read by validate, codegen, codegenForSentence, SupportsSentence and
 * IsForbiddenIn. When more than one command is found, their code is wrapped in a comment and a
 * begin/end group pair; a single command's code is emitted bare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// 变量赋值
    /// </summary>
    class StepVarAssign : AbstractStepVarOp
    {
        public StepVarAssign(ITextLocation loc, Operand lhs, Operand rhs)
            : base(loc)
        {
            // Order matters: Operands[0] is the target and Operands[1] the source in every method
            // below.
            this.Operands.Add(lhs);
            this.Operands.Add(rhs);
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            IErrorCollect ec = provider.GetService<IErrorCollect>();

            var service = provider.GetService<IVariableAssignImplementService>();

            // Both sides go to the lookup as single-variable expressions. The result may be empty,
            // which validate reports as SyntaxError.
            impls = service.FindImplements(provider, new AssignExpression()
            {
                Lhs = new SingleVariableExpression() { Op = Operands[0] },
                Rhs = new SingleVariableExpression() { Op = Operands[1] }
            });

            foreach (var impl in impls)
            {
                impl.CollectInformation(provider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            if (!impls.Any())
            {
                ec.Add(this.Location, QCodeErrorId.SyntaxError);
            }

            // A Port target is rejected with MachineMultiPrecIsWrongEncodeType even when
            // implementations were found, so one step can report two errors.
            if (this.Operands[0].Type == SymbolType.Port)
            {
                ec.Add(this.Location, QCodeErrorId.MachineMultiPrecIsWrongEncodeType);
            }

            foreach (var impl in impls)
            {
                impl.Validate(ec, provider);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            List<INyasmCode> codes = new List<INyasmCode>();
            codes.AddRange(impls.Select(o => o.Codegen(provider)));

            // Example: commands c1 and c2 give [comment "a=b", begin, c1, c2, end]. One command
            // gives [c1] with no markers, and none gives an empty collection.
            if (codes.Count > 1)
            {
                codes.Insert(0, new NyasmComment(string.Format("{0}={1}", Operands[0], Operands[1])));
                codes.Insert(1, NyasmBeginGroupCode.Instance);
                codes.Add(NyasmEndGroupCode.Instance);
            }

            return new NyasmCodeCollection().AddCode(codes);
        }

        public override bool SupportsSentence
        {
            get
            {
                // All on an empty impls returns true, so a step with no implementations still
                // counts as supporting sentences.
                return impls.All(o => o is IOperandSentenceCommand);
            }
        }

        public override INyasmCode codegenForSentence(IServiceProvider provider)
        {
            INyasmFormatterProvider formatterProvider = provider.GetService<INyasmFormatterProvider>();

            List<INyasmCode> codes = new List<INyasmCode>();
            codes.AddRange(impls.Select(o => o.Codegen(provider)));

            if (codes.Count > 1)
            {
                codes.Insert(0, new NyasmComment(string.Format("{0}={1}", Operands[0], Operands[1])));
                codes.Insert(1, NyasmBeginGroupCode.Instance);
                codes.Add(NyasmEndGroupCode.Instance);
            }

            return new NyasmCodeCollection().AddCode(codes);
        }

        public override bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            // Only commands that implement IUsageRestrictedStep are asked. One forbidding answer
            // is enough, and if none forbids the path the result is false.
            return impls.OfType<IUsageRestrictedStep>().Any(o => o.IsForbiddenIn(path, provider));
        }

        /// <summary>
        /// Null until collectInformation assigns it, and possibly empty after that.
        /// </summary>
        IEnumerable<IOperandCommand> impls;
    }

}
