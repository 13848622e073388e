/*
 * Switch step that selects a target from the bits of one port read through four pin masks. Each
 * pin whose mask is D contributes one bit, with pin 0 as bit 0 up to pin 3 as bit 3, and all other
 * pins are ignored. collectInformation registers the operand and sets MaxPaths to 2 raised to the
 * number of D pins. validate checks that the operand is a port, then the body-specific port limits
 * and the mask kinds, before the base checks run. codegen rewrites Paths so each target sits at
 * the index equal to its masked port value, then uses the base flat table with the accumulator
 * loaded by renderLoadToAcc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.Resources;
using BodyType = Quaneno.Core.MaskRomId;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    /// <summary>
    /// 端口输入切片情报 : STEP IF {PXX} AM {XX} AN {XX} AZ {XX} AD {XX} HJJ ~ HKK
    /// </summary>
    internal class StepSwitchPortWithMask : StepSwitchBase
    {
        /// <summary>
        /// Only a mask Type of D makes that pin part of the selector.
        /// </summary>
        public StepPortMask Pin0Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin1Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin2Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin3Mask { get; set; } = StepPortMask.DEFAULT;

        private NY9TOperand op;
        public NY9TOperand Op
        {
            get { return op; }
            set { op = value; }
        }

        /// <summary>
        /// Set only by collectInformation; until then it stays 0.
        /// </summary>
        private int maxPaths;
        protected override int MaxPaths
        {
            get { return maxPaths; }
        }

        protected override bool Over16Paths { get { return false; } }

        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService operandService = provider.GetService<IOperandService>();

            base.collectInformation(provider);
            operandService.findOperand(op);

            var maskCount = 0;
            if (Pin0Mask.Type == PortMaskValueType.D)
            {
                maskCount++;
            }
            if (Pin1Mask.Type == PortMaskValueType.D)
            {
                maskCount++;
            }
            if (Pin2Mask.Type == PortMaskValueType.D)
            {
                maskCount++;
            }
            if (Pin3Mask.Type == PortMaskValueType.D)
            {
                maskCount++;
            }

            // Two D pins give 4 paths. With no D pins the result is forced to 0 instead of 2^0 =
            // 1, so any listed path exceeds the limit.
            maxPaths = (int)Math.Pow(2, maskCount);
            if (maskCount == 0)
            {
                maxPaths = 0;
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();

            // A non-port operand is reported and the method returns at once, skipping the mask
            // checks and the base checks.
            if (op.NY9TType != NY9TSymbolType.PORT)
            {
                ec.Add(op.Location, QCodeErrorId.E0379, NY9TSymbolType.PORT.QcText());
                return;
            }
            else
            {
                // On the NY9T_8BIT body, port value 4 may not use pin 3 as a D pin (E0348), and
                // port value 0 is reported as E0406.
                if (optionService.Body.Id == BodyType.NY9T_8BIT &&
                    (int)op.PortValue == 4 &&
                    Pin3Mask.Type == PortMaskValueType.D)
                {
                    ec.Add(op.Location, QCodeErrorId.E0348);
                }

                if (optionService.Body.Id == BodyType.NY9T_8BIT &&
                    op.NY9TType == NY9TSymbolType.PORT &&
                    op.PortValue == 0)
                {
                    ec.Add(op.Location, QCodeErrorId.E0406, op.PortValue);
                }
            }

            // Masks left NOT_SET are excluded; each set mask must be D or DontCare, otherwise
            // E0379 names the allowed kinds.
            StepPortMask[] pinMask = new[] { Pin3Mask, Pin2Mask, Pin1Mask, Pin0Mask }
                .Where(mask => mask.Type != PortMaskValueType.NOT_SET).ToArray();

            foreach (StepPortMask pinMaske in pinMask)
            {
                if (pinMaske.Type != PortMaskValueType.D && pinMaske.Type != PortMaskValueType.DontCare)
                {
                    ec.Add(pinMaske.Location, QCodeErrorId.E0379, "D | X");
                }
            }

            base.validate(ec, provider);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // 重新构建Paths
            int maskPattern = 0;
            // Bit n of maskPattern is set when pin n is a D pin.
            if (Pin0Mask.Type == PortMaskValueType.D)
            {
                maskPattern |= 1;
            }
            if (Pin1Mask.Type == PortMaskValueType.D)
            {
                maskPattern |= 0b10;
            }
            if (Pin2Mask.Type == PortMaskValueType.D)
            {
                maskPattern |= 0b100;
            }
            if (Pin3Mask.Type == PortMaskValueType.D)
            {
                maskPattern |= 0b1000;
            }
            List<int> foundPatterns = new List<int>();
            // Masking 0 through 15 and keeping the distinct results yields every value the masked
            // port can read, sorted ascending; for example, mask 0b1010 gives 0, 2, 8 and 10.
            for (int i = 0; i < 0b1_0000; i++)
            {
                int data = i & maskPattern;
                if (!foundPatterns.Contains(data))
                {
                    foundPatterns.Add(data);
                }
            }
            foundPatterns.Sort();

            // 把不需要的路径消除
            var tmpFoundPath = new Dictionary<int, StepSwitchPath>();
            // Path k goes to the k-th possible value, so with mask 0b1010 paths A, B, C, D land at
            // 0, 2, 8, 10. Paths beyond the number of possible values are dropped.
            for (int i = 0; i < Paths.Count; i++)
            {
                if (i >= foundPatterns.Count)
                {
                    break;
                }
                tmpFoundPath[foundPatterns[i]] = Paths[i];
            }
            // Paths is rebuilt in place, so anything reading it afterwards sees the index-aligned
            // list.
            Paths.Clear();

            // 把剩余的路径排序
            var max = foundPatterns.Max();
            // Fills indexes 0 through the largest value, which equals maskPattern, with
            // empty-named entries in the gaps; the mask 0b1010 example yields 11 entries.
            for (int i = 0; i <= max; i++)
            {
                if (tmpFoundPath.ContainsKey(i))
                {
                    Paths.Add(tmpFoundPath[i]);
                }
                else
                {
                    Paths.Add(new StepSwitchPath() { Name = string.Empty });
                }
            }

            // Over16Paths is false here, so the base emits the flat table.
            return base.codegen(provider);
        }

        protected override INyasmCode renderLoadToAcc(IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();

            // Uses the same bit mapping as codegen, so the masked accumulator values line up with
            // the rebuilt Paths indexes.
            int maskPattern = 0;
            if (Pin0Mask.Type == PortMaskValueType.D)
            {
                maskPattern |= 1;
            }
            if (Pin1Mask.Type == PortMaskValueType.D)
            {
                maskPattern |= 0b10;
            }
            if (Pin2Mask.Type == PortMaskValueType.D)
            {
                maskPattern |= 0b100;
            }
            if (Pin3Mask.Type == PortMaskValueType.D)
            {
                maskPattern |= 0b1000;
            }

            // MVTA loads the port value and ANDL clears the non-D bits, leaving the selector the
            // table compares against.
            return new NyasmCodeCollection()
                .AddCode(new NyasmCommand(AsmCommand.MVTA, CodegenHelper.AsExpression(op.PortValue)))
                .AddCode(new NyasmCommand(AsmCommand.ANDL, CodegenHelper.AsExpression(maskPattern)));
        }
    }
}
