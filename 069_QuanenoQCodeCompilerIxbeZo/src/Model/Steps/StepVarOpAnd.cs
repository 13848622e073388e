/*
 * Models a statement that stores the bitwise AND of two operands in a result variable.
 * collectInformation asks IVariableAndImplementService for the operand commands that realize
 * result = op1 & op2 and keeps them in impls. validate and codegen work only on that stored set,
 * so collectInformation must run first. codegen joins the Nyasm output of each found command.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.CodeGen;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps {
    class StepVarOpAnd : AbstractStepVarOp, INY4plusStep
    {
        public StepVarOpAnd(ITextLocation loc, Operand result, Operand op1, Operand op2)
            : base(loc)
        {
            // Operand order is fixed: index 0 is the result, and 1 and 2 are the AND inputs.
            // collectInformation and the codegen comment read them by these positions.
            Operands.Add(result);
            Operands.Add(op1);
            Operands.Add(op2);
        }

        /// <summary>
        /// Commands that together implement the statement. This is assigned only in
        /// collectInformation.
        /// </summary>
        private IEnumerable<IOperandCommand> impls;

        public bool SupportsNY4plus
        {
            get
            {
                // When no commands were found, the step reports no support. Otherwise it would get
                // the vacuous true that All returns for an empty set.
                if (impls == null || !impls.Any())
                {
                    return false;
                }
                return impls.All(impl => impl is INY4plusOperandCommand);
            }
        }

        public override void collectInformation(System.IServiceProvider serviceProvider)
        {
            base.collectInformation(serviceProvider);
            var service = serviceProvider.GetService<IVariableAndImplementService>();
            // The service matches implementations against this assignment expression tree rather
            // than the step itself. Each match then gathers its own information with the same
            // provider.
            impls = service.FindImplements(serviceProvider,new AssignExpression()
                                                               {
                                                                   Lhs = new SingleVariableExpression()
                                                                             {Op = Operands[0]}, 
                                                                   Rhs = new AndExpression()
                                                                             {
                                                                                    Lhs = Operands[1],
                                                                                    Rhs = Operands[2],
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
            // If nothing implements the AND, the error is recorded at this step's location and
            // per-command validation is skipped.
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
            // A single fragment is emitted bare. With three fragments, the list becomes a comment
            // such as x=a&b, a begin-group marker, the three fragments and an end-group marker,
            // six entries in all.
            if (lst.Count>1)
            {
                lst.Insert(0,new NyasmComment(string.Format("{0}={1}&{2}", Operands[0], 
                                                          Operands[1],Operands[2])));
                lst.Insert(1, NyasmBeginGroupCode.Instance);
                lst.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().
                AddCode(lst);
        }
    }
}
