/*
 * Turns a single-variable assignment step into Nyasm code by handing the work to whatever
 * implementations the variable-assign service finds for the expression. collectInformation fills
 * the impls field, and validate, codegen and IsForbiddenIn all read it, so collectInformation has
 * to run first. validate reports an error when no implementation was found. codegen wraps output
 * of more than one code in a comment and a group. Usage restriction comes from those
 * implementations that are themselves restricted.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using Op = Quaneno.QCode.Compiler.Operand;
namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepVarAssign : AbstractStepVarOp , IUsageRestrictedStep
    {

        public StepVarAssign(ITextLocation loc, Op lhs, Op rhs)
            : base(loc)
        {
            // Operand 0 is the target and operand 1 the source; later methods index Operands by
            // these positions.
            Operands.Add(lhs);
            Operands.Add(rhs);
        }

        /// <summary>
        /// Stays null until collectInformation assigns it.
        /// </summary>
        IEnumerable<IOperandCommand> impls;
        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            var service = provider.GetService<IVariableAssignImplementService>();
            impls = service.FindImplements(provider, new AssignExpression()
            {
                Lhs = new SingleVariableExpression() { Op = Operands[0] },
                Rhs = new SingleVariableExpression() { Op = Operands[1] },
            });
            foreach (var impl in impls)
            {
                // The interrupt flag is set before CollectInformation so each implementation can
                // take it into account while gathering information.
                if (impl is INY45OperandCommand)
                    ((INY45OperandCommand)impl).ParentIsInterrupt = InInterrupt;
                impl.CollectInformation(provider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            // Writing to ROM is reported, but validation goes on, so the implementations are still
            // checked.
            if (Operands[0].Type == SymbolType.ROM)
            {
                ec.Add(Location, QCodeErrorId.GenVariableAssignToROM);
            }
            // A null impls, meaning collectInformation never ran, and an empty result both lead to
            // GenInvalidResultType.
            if (impls != null && impls.Any())
            {
                foreach (var impl in impls)
                {
                    impl.Validate(ec, provider);
                }
            }
            else
            {
                ec.Add(Location, QCodeErrorId.GenInvalidResultType);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            INyasmCodeCollection codes  = new NyasmCodeCollection().AddCode(
                impls.Select(o => o.Codegen(provider)));
            
            // With two implementation codes the output is comment "a=b", begin-group, the two
            // codes, end-group; a single code is returned without a comment or group.
            if(codes.CodeCount>1)
            {
                codes.InsertCode(0, new NyasmComment(string.Format("{0}={1}", Operands[0],Operands[1])));
                codes.InsertCode(1, NyasmBeginGroupCode.Instance);
                codes.AddCode(NyasmEndGroupCode.Instance);
            }

            return codes;
        }


        public override bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            // True when any restricted implementation forbids the path; implementations that are
            // not restricted are ignored.
            return impls.OfType<IUsageRestrictedStep>().Any(o => o.IsForbiddenIn(path, provider));
        }
    }
}
