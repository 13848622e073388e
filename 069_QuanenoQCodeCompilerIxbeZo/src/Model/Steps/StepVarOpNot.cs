/*
 * Compiles a NOT on one operand into the code of whichever implementations the not-implement
 * service offers. collectInformation asks that service for implementations of a NotExpression over
 * the operand, and each one gathers its own information. validate and codegen reuse the stored
 * list, so collectInformation must run before them. codegen joins the fragments and wraps several
 * of them in a commented group.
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
    class StepVarOpNot : AbstractStepVarOp, INY4plusStep
    {
        /// <summary>
        /// The single operand sits at index 0, and it is what the NotExpression and the group
        /// comment are built from.
        /// </summary>
        public StepVarOpNot(ITextLocation loc, Operand result)
            : base(loc)
        {
            Operands.Add(result);
        }

        #region INY4plusStep

        /// <summary>
        /// False before collectInformation has run, or when no implementation was found. Otherwise
        /// it is true only when every implementation is an INY4plusOperandCommand.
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
        /// Assigned only in collectInformation. validate and codegen use it without a null check.
        /// </summary>
        private IEnumerable<IOperandCommand> impls;

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            base.collectInformation(serviceProvider);
            var svc = serviceProvider.GetService<IVariableNotImplementService>();
            // Each returned implementation gets its own CollectInformation call, in the order the
            // service returns them.
            impls = svc.FindImplements(serviceProvider, new NotExpression()
            {
                Op = Operands[0],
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

            // With no implementation, the step reports that the expression is not supported and
            // returns, so nothing else is validated.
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
            var codes = new List<INyasmCode>(impls.Select(o => o.Codegen(serviceProvider)));
            // A single fragment is emitted bare. Two fragments become comment, begin-group, first,
            // second, end-group, where the comment reads "!" followed by the operand. Zero
            // fragments give an empty collection.
            if (codes.Count > 1)
            {
                codes.Insert(0, new NyasmComment(string.Format("!{0}", Operands[0])));
                codes.Insert(1, NyasmBeginGroupCode.Instance);
                codes.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().AddCode(codes);
        }
    }
}
