/*
 * Models a statement storing a left shift, result = op1 << op2. collectInformation hands that
 * assignment tree to IVariableLeftShiftImplementService and keeps the matching operand commands in
 * impls. validate, codegen and SupportsNY4plus only read impls, so collectInformation must precede
 * them. codegen concatenates one Nyasm fragment per command and labels a multi-fragment result as
 * a group.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.CodeGen;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepVarOpLeftShift : AbstractStepVarOp, INY4plusStep
    {
        public StepVarOpLeftShift(ITextLocation loc, Operand result, Operand op1, Operand op2)
            : base(loc)
        {
            // Index 0 is the destination, 1 is the value being shifted and 2 is the shift amount.
            // The expression tree and the codegen comment rely on this order.
            Operands.Add(result);
            Operands.Add(op1);
            Operands.Add(op2);
        }

        public bool SupportsNY4plus
        {
            get
            {
                // Without commands there is nothing to run on NY4plus. With commands, a single one
                // that is not an INY4plusOperandCommand turns the answer to false.
                if (impls == null || !impls.Any())
                {
                    return false;
                }
                return impls.All(impl => impl is INY4plusOperandCommand);
            }
        }


        /// <summary>
        /// Commands found for this shift, in the order the service returned them. codegen emits
        /// their fragments in that order.
        /// </summary>
        private IEnumerable<IOperandCommand> impls;

        public override void collectInformation(System.IServiceProvider serviceProvider)
        {
            base.collectInformation(serviceProvider);
            var service = serviceProvider.GetService<IVariableLeftShiftImplementService>();
            // The key is an assignment of a LeftShiftExpression to a single variable. Each
            // returned command then collects its own information.
            impls = service.FindImplements(serviceProvider, new AssignExpression()
                                                               {
                                                                   Lhs = new SingleVariableExpression()
                                                                             {Op = Operands[0]}, 
                                                                   Rhs = new LeftShiftExpression()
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

        public override void validate(System.IServiceProvider provider)
        {
            var errs = provider.GetService<IErrorCollect>();
            base.validate(provider);
            // An empty result means no implementation exists for these operands, so one error is
            // recorded and nothing else is validated.
            if (!impls.Any())
            {
                errs.Add(Location, QCodeErrorId.VAR_OP_IS_UNIMPL);
                return;
            }
            foreach (var o in impls)
            {
                o.Validate(errs, provider);
            }
        }

        public override INyasmCode codegen(System.IServiceProvider serviceProvider)
        {
            var lst = new List<INyasmCode>(impls.Select(o => o.Codegen(serviceProvider)));
            // For destination r, value a and amount b, the leading comment reads r=a<<b. It and
            // the group markers are added only when two or more fragments exist.
            if (lst.Count > 1)
            {
                lst.Insert(0, new NyasmComment(string.Format("{0}={1}<<{2}", Operands[0],
                                                          Operands[1], Operands[2])));
                lst.Insert(1, NyasmBeginGroupCode.Instance);
                lst.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().
                AddCode(lst);
        }
    }
}
