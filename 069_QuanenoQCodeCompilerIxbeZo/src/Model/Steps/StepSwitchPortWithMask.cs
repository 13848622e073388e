/*
 * Switch step that picks a target from the state of a port's four pins, where each pin mask is
 * don't-care, always low or always high. collectInformation must run before validate, because it
 * resolves the operand and sets maxPath, which MaxPathCount returns in place of the 16/256 rule.
 * validate checks the pin masks and that the port appears in the option body's pin list, then runs
 * the shared path checks. codegen emits a jump table of path entries as extra code and returns a
 * SwitchByPort command that points at that table.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.CodeGen;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Pin = Quaneno.QCode.Compiler.Model.StepPortMask;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    /// Represent : Switch by Masked Port
    /// </summary>
    internal class StepSwitchPortWithMask : StepSwitchBase, INY4plusStep
    {
        /// <summary>
        /// Limit computed in collectInformation; until that runs it stays 1, so any second path
        /// would exceed it.
        /// </summary>
        private int maxPath = 1;


        protected override bool Over16Paths
        {
            get { return false; }
        }

        /// <summary>
        /// Init port pin mask
        /// </summary>
        public StepPortMask Pin0Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin1Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin2Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin3Mask { get; set; } = StepPortMask.DEFAULT;

        public bool SupportsNY4plus
        {
            get { return true; }
        }

        public Operand Op { get; set; }

        /// <summary>
        /// Bit n is set when pin n is don't-care. With pins 0 and 2 don't-care the value is 0b0101
        /// = 5.
        /// </summary>
        private int Mask
        {
            get
            {
                int ret = 0;
                if (this.Pin0Mask.Type == PortMaskValueType.DONT_CARE)
                {
                    ret |= 1 << 0;
                }
                if (this.Pin1Mask.Type == PortMaskValueType.DONT_CARE)
                {
                    ret |= 1 << 1;
                }
                if (this.Pin2Mask.Type == PortMaskValueType.DONT_CARE)
                {
                    ret |= 1 << 2;
                }
                if (this.Pin3Mask.Type == PortMaskValueType.DONT_CARE)
                {
                    ret |= 1 << 3;
                }
                return ret;
            }
        }

        /// <summary>
        /// Ignores Over16Paths and returns the value derived from the pin masks.
        /// </summary>
        protected override int MaxPathCount
        {
            get
            {
                return maxPath;
            }
        }


        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService operandService = provider.GetService<IOperandService>();

            base.collectInformation(provider);

            operandService.FindOperand(Op);

            // Each don't-care pin doubles the count: one such pin gives 2 paths and all four give
            // 16. Resetting to 1 first keeps repeated calls from compounding.
            this.maxPath = 1;
            if (this.Pin0Mask.Type == PortMaskValueType.DONT_CARE)
            {
                this.maxPath = this.maxPath << 1;
            }
            if (this.Pin1Mask.Type == PortMaskValueType.DONT_CARE)
            {
                this.maxPath = this.maxPath << 1;
            }
            if (this.Pin2Mask.Type == PortMaskValueType.DONT_CARE)
            {
                this.maxPath = this.maxPath << 1;
            }
            if (this.Pin3Mask.Type == PortMaskValueType.DONT_CARE)
            {
                this.maxPath = this.maxPath << 1;
            }
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect errCol = provider.GetService<IErrorCollect>();

            // A non-port operand returns early, so the mask, pin and path checks are all skipped
            // for it.
            if (Op.Type != SymbolType.PORT)
            {
                errCol.Add(Op.Location, QCodeErrorId.InvalidOperandTypeLoose, SymbolType.PORT.QcText());
                return;
            }

            // only F | 0 | 1 is allowed;
            foreach (StepPortMask mask in new StepPortMask[] { this.Pin3Mask, this.Pin2Mask, this.Pin1Mask, this.Pin0Mask }.Where(mask => mask.Type != PortMaskValueType.ALWAYS_HIGH))
            {
                // The filter drops always-high masks. Each remaining mask must be don't-care or
                // always low, and a failure is reported at that mask's own location.
                if (mask.Type != PortMaskValueType.DONT_CARE && mask.Type != PortMaskValueType.ALWAYS_LOW)
                {
                    errCol.Add(mask.Location, QCodeErrorId.InvalidOperandTypeLoose, "D | X");
                }
            }

            // Check port pin
            if (!((IMicronMaskRom)provider.GetService<IOptionService>().Body).Pins.Any(o => o.Port == Op.PortValue))
            {
                // The option body is cast to IMicronMaskRom, and its pin list must contain the
                // operand's port.
                errCol.Add(this.Location, QCodeErrorId.OperandMaskPinNotFound, Op.PortValue.ToString());
            }

            base.validate(provider);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Ids are drawn under the StepSwitchBase key, so this switch and the random switch
            // take their table labels from one counter.
            int cgwkId = StepIdCounter.GetNextId(typeof(StepSwitchBase));
            string labelTmp = RenderFormat.SWITCH_TABLE_LABEL(cgwkId);

            NyasmCodeCollection natCode = new NyasmCodeCollection();
            natCode.AddCode(new NyasmLabel(labelTmp));

            foreach (StepSwitchPath path in this.Paths)
            {
                natCode.AddCode(new NyasmData().Add(IxbeZoCodegenHelper.GeneratePathTableEntry(((StepSwitchPath)path).Name, provider)));
            }
            natCode.AddCode(NyasmLineSeparator.Instance);

            // The table goes to the extra-routine collector under its label rather than being
            // returned inline; the command below only refers to it by that label.
            provider.GetService<IExtraCodegenRoutineCollector>().Add(labelTmp, natCode);

            // Arguments in order: port, FBG, don't-care mask, number of table entries and table
            // label.
            List<INyasmExpression> parameters = new List<INyasmExpression>();
            parameters.Add(CodegenHelper.AsExpression(Op.PortValue));
            parameters.Add(FBG);
            parameters.Add(CodegenHelper.AsExpression(this.Mask));
            parameters.Add(CodegenHelper.AsExpression(this.Paths.Count));
            parameters.Add(CodegenHelper.AsExpression(RenderFormat.SWITCH_TABLE_LABEL(cgwkId)));

            return new NyasmCommand(FirmwareApi.SwitchByPort, parameters);
        }
    }
}
