/*
 * Models result = op1 % op2. collectInformation asks IVariableModuloImplementService for
 * implementing commands, stores them in impls, and then sets the program-wide VAROP_DIVIDE
 * configuration flag. validate reports a missing implementation, and codegen joins the commands'
 * Nyasm output. The step also declares loop, select and case path types as forbidden through
 * ForbiddenInPaths.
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

    class StepVarOpMod : AbstractStepVarOp, INY4plusStep
    {
        /// <summary>
        /// No explicit location is passed. The step's location is built by merging target's and
        /// op2's locations, so errors for this step refer to that combined range.
        /// </summary>
        public StepVarOpMod(Operand target, Operand op1, Operand op2)
            : base(TextLocationUtil.Merge(target.Location,op2.Location))
        {
            Operands.Add(target);
            Operands.Add(op1);
            Operands.Add(op2);
        }

        public bool SupportsNY4plus
        {
            get
            {
                // This returns true only when at least one command exists and all of them are
                // INY4plusOperandCommand.
                if (impls == null || !impls.Any())
                {
                    return false;
                }
                return impls.All(impl => impl is INY4plusOperandCommand);
            }
        }

        private IEnumerable<IOperandCommand> impls;

        public override void collectInformation(System.IServiceProvider serviceProvider)
        {
            base.collectInformation(serviceProvider);
            var service = serviceProvider.GetService<IVariableModuloImplementService>();
            // Operands[0] receives the remainder of Operands[1] divided by Operands[2], expressed
            // as an assignment tree for the lookup.
            impls = service.FindImplements(serviceProvider, new AssignExpression()
                                                               {
                                                                   Lhs = new SingleVariableExpression()
                                                                             {Op = Operands[0]}, 
                                                                   Rhs = new ModuloExpression()
                                                                             {
                                                                                    Lhs = Operands[1],
                                                                                    Rhs = Operands[2],
         }
                                                               });
            foreach (var o in impls)
            {
                o.CollectInformation(serviceProvider);
            }
            // The flag is set after the lookup whether or not any implementation was found. It is
            // the same flag StepVarOpPairDivide sets.
            var fs = serviceProvider.GetService<IProgramConfigService>();
            fs.Set(ConfigId.VAROP_DIVIDE);
        }

        public override void validate(System.IServiceProvider provider)
        {
            var errs = provider.GetService<IErrorCollect>();
            base.validate(provider);
            // Each found command validates itself. If none was found, a single VAR_OP_IS_UNIMPL
            // error is recorded instead.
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
            // With two or more fragments, a comment such as x=a%b and begin/end group markers
            // frame them. One fragment is emitted as is.
            if (lst.Count > 1)
            {
                lst.Insert(0, new NyasmComment(string.Format("{0}={1}%{2}", Operands[0], 
                                                          Operands[1],Operands[2])));
                lst.Insert(1, NyasmBeginGroupCode.Instance);
                lst.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().
                AddCode(lst);
        }
        /// <summary>
        /// This returns nine path types this step reports as forbidden: the four loop kinds,
        /// SELECT, and the case, default-case, case-else and default branches. A new array is built
        /// on every read.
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
