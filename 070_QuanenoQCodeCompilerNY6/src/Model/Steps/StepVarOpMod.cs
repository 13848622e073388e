/*
 * Compiles a modulo step (target = dividend % divisor) through the modulo implementation service,
 * passing each phase on to the matched operand commands. Besides finding commands,
 * collectInformation sets the VAROP_DIVIDE program configuration flag. validate also rejects the
 * step when it sits in an interrupt. As in the other steps, impls is set only by
 * collectInformation, which must therefore come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepVarOpMod : AbstractStepVarOp
    {
        /// <summary>
        /// The step's location spans from the target's location to the second operand's location,
        /// merged by TextLocationUtil, rather than being passed in.
        /// </summary>
        public StepVarOpMod(Operand target, Operand op1, Operand op2) : base(TextLocationUtil.Merge(target.Location, op2.Location))
        {
            Operands.Add(target);
            Operands.Add(op1);
            Operands.Add(op2);
        }

        private IEnumerable<IOperandCommand> impls;

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            base.collectInformation(serviceProvider);
            var s = serviceProvider.GetService<IVariableModuloImplementService>();
            impls = s.FindImplements(serviceProvider, new AssignExpression
                                                           {
                                                               Lhs = new SingleVariableExpression{Op=Operands[0]},
                                                               Rhs =
                                                                   new ModuloExpression
                                                                       {Lhs = Operands[1], Rhs = Operands[2]}
                                                           });
            foreach(var scmd in impls)
            {
                scmd.CollectInformation(serviceProvider);
            }
            // The flag is set whether or not any implementation was found.
            var conf = serviceProvider.GetService<IProgramConfigService>();
            conf.Set(ConfigId.VAROP_DIVIDE);
        }

        public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
        {
            base.validate(ec, serviceProvider);
            // Unlike the steps that return early, this one keeps going after
            // UNSUPPORTED_OPERATION, so the interrupt check below still runs.
            if(impls.Any())
            {
                foreach(var scmd in impls)
                {
                    scmd.Validate(ec, serviceProvider);
                }
            }else{
                ec.Add(Location, QCodeErrorId.UNSUPPORTED_OPERATION);
            }
            // Inside an interrupt, an OPERATION_IN_INTERRUPT error naming the modulo command is
            // added as well, even when other errors were already recorded.
            if (InInterrupt) ec.Add(Location, QCodeErrorId.OPERATION_IN_INTERRUPT, "modulo command");
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            var codes = new List<INyasmCode>(impls.Select(o => o.Codegen(serviceProvider)));
            // Two or more commands are wrapped as comment "a=b%c", begin group, codes, end group.
            if(codes.Count > 1)
            {
                codes.Insert(0, new NyasmComment(string.Format("{0}={1}%{2}", Operands[0], Operands[1], Operands[2])));
                codes.Insert(1, NyasmBeginGroupCode.Instance);
                codes.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().AddCode(codes);
        }
    }
}
