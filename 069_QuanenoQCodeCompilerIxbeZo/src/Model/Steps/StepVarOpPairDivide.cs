/*
 * Models a division step in two shapes: a single result, x = a / b, or a pair of results, [q, r] =
 * a / b. The shape is chosen by which constructor ran and detected later by the operand count.
 * collectInformation builds the matching assignment tree for IVariableDivideImplementService,
 * stores the commands in impls, and sets the VAROP_DIVIDE configuration flag. validate and codegen
 * then work from impls, and ForbiddenInPaths declares loop, select and case paths forbidden.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.CodeGen;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepVarOpPairDivide : AbstractStepVarOp, INY4plusStep
    {
        /// <summary>
        /// This is the pair form. Operands 0 and 1 are the two destinations, 2 is the dividend and
        /// 3 is the divisor.
        /// </summary>
        public StepVarOpPairDivide(ITextLocation loc, Operand op1, Operand op2, Operand op3, Operand op4)
            : base(loc)
        {
            Operands.Add(op1);
            Operands.Add(op2);
            Operands.Add(op3);
            Operands.Add(op4);
        }

        public bool SupportsNY4plus
        {
            get {
                // False when no commands exist. Otherwise it is true only if every command is an
                // INY4plusOperandCommand.
                if (impls == null || !impls.Any())
                {
                    return false;
                }
                return impls.All(impl => impl is INY4plusOperandCommand);
            }
        }


        /// <summary>
        /// This is the single form. Operand 0 is the destination, 1 is the dividend and 2 is the
        /// divisor.
        /// </summary>
        public StepVarOpPairDivide(ITextLocation loc, Operand op1, Operand op2, Operand op3)
            : base(loc)
        {
            Operands.Add(op1);
            Operands.Add(op2);
            Operands.Add(op3);
        }

        private IEnumerable<IOperandCommand> impls;

        public override void collectInformation(System.IServiceProvider serviceProvider)
        {
            base.collectInformation(serviceProvider);
            var service = serviceProvider.GetService<IVariableDivideImplementService>();
            // The operand count tells the two constructors apart: four selects the pair form and
            // three selects the single form.
            if (Operands.Count == 4)
            {
                impls = service.FindImplements(serviceProvider, 
                            new AssignExpression()
                                {
                                    Lhs = new MultipleVariableExpression().Add(Operands[0]).Add(Operands[1]),
                                    Rhs = new DivideExpression()
                                    {
                                        Lhs = Operands[2],
                                        Rhs = Operands[3]
                                    }
                                }); 
                foreach (var o in impls)
                {
                    o.CollectInformation(serviceProvider);
                }
            }
            else if (Operands.Count == 3)
            {
                // In the single form, the tree has the same shape as the other binary steps: one
                // variable assigned a DivideExpression.
                impls = service.FindImplements(serviceProvider, 
                          new AssignExpression()
                                {
                                    Lhs =  new SingleVariableExpression()
                                                                 {Op = Operands[0]}, 
                                    Rhs = new DivideExpression()
                                                                   {
                                                                       Lhs = Operands[1],
                                                                       Rhs = Operands[2]
                                                                   },
                                                               });
                foreach (var o in impls)
                {
                    o.CollectInformation(serviceProvider);
                }
            }
            // The divide flag is set after either branch, even if no implementation was found.
            var fs = serviceProvider.GetService<IProgramConfigService>();
            fs.Set(ConfigId.VAROP_DIVIDE);
        }

        public override void validate(System.IServiceProvider provider)
        {
            var errs = provider.GetService<IErrorCollect>();
            base.validate(provider);
            // Found commands validate themselves. An empty set produces one VAR_OP_IS_UNIMPL error
            // at the step's location.
            if (impls.Any())
            {
                foreach (var o in impls)
                {
                    o.Validate(errs, provider);
                }
            }
            else
            {
                errs.Add(Location, QCodeErrorId.VAR_OP_IS_UNIMPL);
            }
        }

        public override INyasmCode codegen(System.IServiceProvider serviceProvider)
        {
            var lst = new List<INyasmCode>(impls.Select(o => o.Codegen(serviceProvider)));
            if (lst.Count > 1)
            {
                // The comment text follows the form. With operands q, r, a, b it reads [q,r]=a/b,
                // and with x, a, b it reads x=a/b. It is added only when two or more fragments
                // exist.
                lst.Insert(0, new NyasmComment(Operands.Count == 3 ?
                    string.Format("{0}={1}/{2}", Operands[0], Operands[1], Operands[2]) :
                    string.Format("[{0},{1}]={2}/{3}", Operands[0], Operands[1], Operands[2], Operands[3])));
                lst.Insert(1, NyasmBeginGroupCode.Instance);
                lst.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().
                AddCode(lst);
        }
        /// <summary>
        /// This is the same nine-entry list as the modulo step: the loop kinds, SELECT, and every
        /// case and default branch type.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] { PathType.FOR, PathType.FOREACH, PathType.WHILE, PathType.DO_WHILE
                               ,PathType.SELECT, PathType.CASE, PathType.DEFAULT_CASE, PathType.CASE_ELSE, PathType.DEFAULT };
            }
        }
    }
}
