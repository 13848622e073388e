/*
 * Models a modulo step, target = op1 % op2, whose location spans from the target operand to op2.
 * collectInformation finds matching implementations through IVariableModuloImplementService and
 * lets each collect information. validate and codegen use the stored list, so collectInformation
 * must run first. It sets the same VAROP_DIVIDE flag that division sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System.Collections;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepVarOpMod : AbstractStepVarOp
    {
        /// <summary>
        /// Null until collectInformation runs; empty when no implementation matches.
        /// </summary>
        IEnumerable<IOperandCommand> impls;
        /// <summary>
        /// The location merges target's and op2's locations, so both operands must be non-null;
        /// operands are stored as target, op1, op2.
        /// </summary>
        public StepVarOpMod(Operand target, Operand op1, Operand op2)
            : base(TextLocationUtil.Merge(target.Location, op2.Location))
        {
            this.Operands.Add(target);
            this.Operands.Add(op1);
            this.Operands.Add(op2);
        }

        public override void collectInformation(System.IServiceProvider provider)
        {
            base.collectInformation(provider);
            IVariableModuloImplementService implService = provider.GetService<IVariableModuloImplementService>();
            impls = implService.FindImplements(provider, new AssignExpression() { Lhs = new SingleVariableExpression() { Op = Operands[0] }, Rhs = new ModuloExpression() { Lhs = Operands[1], Rhs = Operands[2] } });
            foreach (var impl in this.impls)
            {
                impl.CollectInformation(provider);
            }
            IProgramConfig progConfig = provider.GetService<IProgramConfig>();
            progConfig.Set(ConfigId.VAROP_DIVIDE);
        }
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            base.validate(ec, provider);
            if (impls.Any())
            {
                foreach (var impl in this.impls)
                {
                    impl.Validate(ec, provider);
                }
            }
            else
            {
                ec.Add(this.Location, QCodeErrorId.VariableOpNoImplent);
            }
            // Even with implementations found, a step inside an interrupt is rejected with
            // OperationNotSupportInInterrupt, naming the modulo command.
            if (this.InInterrupt)
            {
                ec.Add(this.Location, QCodeErrorId.OperationNotSupportInInterrupt, "modulo command");
            }
        }
        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(System.IServiceProvider provider)
        {
            List<Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode> codeList = new List<Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode>(impls.Select(o => o.Codegen(provider)));
            // More than one piece is wrapped as a comment like x=y%z, a begin group, the pieces
            // and an end group; a single piece is emitted as is.
            if (codeList.Count > 1)
            {
                codeList.Insert(0, new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmComment(
                                                                     string.Format("{0}={1}%{2}", Operands[0],Operands[1],Operands[2]) 
                                                                ));
                codeList.Insert(1, Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmBeginGroupCode.Instance);
                codeList.Add(Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmEndGroupCode.Instance);
            }
            return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCodeCollection().AddCode(codeList);
        }
    }
}
