/*
 * Delay whose length is read at runtime from variables and registers listed from high to low.
 * collectInformation resolves each operand through IOperandService and records the total bit width
 * with the delay service for the current thread. validate checks each operand and limits the list
 * to Variable or Register operands totalling at most 32 bits. codegen builds M_QCI_DelayByVar with
 * FBG followed by eight operand slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	internal class StepSystemFunctionDelayRegister : StepSystemFunctionDelayBase, INY4plusStep
	{
        /// <summary>
        /// The first entry is the most significant, and the slots keep this order in the emitted
        /// command.
        /// </summary>
        public readonly List<Operand> OpListHighToLow = new List<Operand>();

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            IOperandService operandService = provider.GetService<IOperandService>();
            foreach (var item in OpListHighToLow)
            {
                operandService.FindOperand(item);
            }
            IDelayService delayService = provider.GetService<IDelayService>();
            // The total width is the sum of BitWidth, so operands of 16 and 8 bits give 24. The
            // thread choice checks BG1, then BG2, and otherwise uses FG.
            int numberOfBits = OpListHighToLow.Sum(op => op.BitWidth);
            if (IsBg1)
                delayService.SetUsedTimeBits(ThreadType.BG1, numberOfBits);
            else if (IsBg2)
                delayService.SetUsedTimeBits(ThreadType.BG2, numberOfBits);
            else
                delayService.SetUsedTimeBits(ThreadType.FG, numberOfBits);
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect collect = provider.GetService<IErrorCollect>();
            base.validate(provider);
            IOperandService operandService = provider.GetService<IOperandService>();
            foreach (var item in OpListHighToLow)
            {
                operandService.ValidateOperand(provider, item);
            }
            // The 32-bit limit applies to the whole list, not to each operand.
            ParameterRules.Apply(ParameterRules.BitsMax(
                ParameterRules.OfType(SymbolType.Variable,SymbolType.Register),32),OpListHighToLow).PopulateTo(collect);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            IRegisterService registerService = provider.GetService<IRegisterService>();

            List<INyasmExpression> exps = new List<INyasmExpression>();
            // A Variable fills one slot with its RegisterValue, and a Register fills two, with "h"
            // and then "l" appended. Operands of any other type add no slot.
            foreach (var item in OpListHighToLow)
            {
                if (item.Type == SymbolType.Variable)
                {
                    exps.Add(CodegenHelper.AsExpression(item.RegisterValue));
                }
                else if(item.Type==SymbolType.Register)
                {
                    exps.Add(CodegenHelper.AsExpression(item.RegisterValue + "h"));
                    exps.Add(CodegenHelper.AsExpression(item.RegisterValue + "l"));
                }
            }
            // Pads at the front with FirmwareApi.RamNoUsed, so one register v becomes six unused
            // slots, "vh" and "vl". Once FBG is added the command has nine arguments, and a list
            // already at eight or more slots is not padded.
            while (exps.Count < 8)
                exps.Insert(0,FirmwareApi.RamNoUsed);

            exps.Insert(0, FBG);
            return new NyasmCommand("M_QCI_DelayByVar",exps.ToArray());
        }
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[]
                {
                    PathType.BG1_LOOP,
                    PathType.BG1_NO_LOOP,
                    PathType.BG2_LOOP,
                    PathType.BG2_NO_LOOP,
                    PathType.BG3_SLEEP,
                    PathType.BG4_SLEEP,
                    PathType.BG5_SLEEP,
                    PathType.BG6_SLEEP,
                    PathType.FG_SLEEP,
                };

            }
        }

	}
}
