/*
 * Switch step that chooses a target from the system random value, reading its high 4 bits, its low
 * 4 bits or all 8. The RANDOM_LOW_LIMIT option sets the allowed path count and is checked against
 * the number of paths. Like the port switch, codegen emits a table of path entries as extra code
 * and returns an M_QCI_SwitchByVar command that ends with the IsRandom argument.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.CodeGen;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    /// Represent : Switch by Random ( $srn)
    /// </summary>
    class StepSwitchRandom : StepSwitchBase, INY4plusStep
    {
        /// <summary>
        /// Starts true, which gives the base limit of 256 paths. collectInformation lowers the
        /// limit to 16 when the low limit option is set to 15 or less.
        /// </summary>
        private bool over16 = true;

        public bool SupportsNY4plus
        {
            get { return true; }
        }

        protected override bool Over16Paths
        {
            get { return over16; }
        }

        /// <summary>
        /// Determin read random value, high 4 bit, low 4 bit or all of 8 bit.
        /// </summary>
        public ReadType Part { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();

            base.collectInformation(provider);

            if (optionService.IsOptionSet(OptionId.RANDOM_LOW_LIMIT) && (int)optionService.GetValue(OptionId.RANDOM_LOW_LIMIT) <= 15)
            {
                this.over16 = false;
            }
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect errCol = provider.GetService<IErrorCollect>();
            IOptionService optionService = provider.GetService<IOptionService>();

            // check random limit and path count;
            if (!optionService.IsOptionSet(OptionId.RANDOM_LOW_LIMIT))
            {
                errCol.Add(this.Location, QCodeErrorId.LowLimitOptionNotFound);
            }
            else if (((int)optionService.GetValue(OptionId.RANDOM_LOW_LIMIT) + 1) < this.Paths.Count)
            {
                // The check allows up to limit + 1 paths: a limit of 7 allows 8 paths, and 9 paths
                // are reported.
                errCol.Add(this.Location, QCodeErrorId.LowLimitTooSmall);
            }

            base.validate(provider);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Uses the same StepSwitchBase id counter as the port switch.
            int cgwkId = StepIdCounter.GetNextId(typeof(StepSwitchBase));
            string labelTmp = RenderFormat.SWITCH_TABLE_LABEL(cgwkId);

            NyasmCodeCollection natCode = new NyasmCodeCollection();
            natCode.AddCode(new NyasmLabel(labelTmp));

            foreach (StepSwitchPath path in this.Paths)
            {
                natCode.AddCode(new NyasmData().Add(IxbeZoCodegenHelper.GeneratePathTableEntry(((StepSwitchPath)path).Name, provider)));
            }
            natCode.AddCode(NyasmLineSeparator.Instance);

            provider.GetService<IExtraCodegenRoutineCollector>().Add(labelTmp, natCode);


            List<INyasmExpression> parameters = new List<INyasmExpression>();

            // ALL reads 8 bits; HIGH and LOW both read 4.
            parameters.Add(this.Part == ReadType.ALL ? FirmwareApi.Var8Bit : FirmwareApi.Var4Bit);
            parameters.Add(FBG);

            // low: low, high: high, all: low
            if (this.Part == ReadType.HIGH)
            {
                // HIGH reads from the address one past R_SYS_RANDOM; LOW and ALL read R_SYS_RANDOM
                // itself.
                parameters.Add(new NyasmAddExpression(CodegenHelper.AsExpression("R_SYS_RANDOM"), CodegenHelper.AsExpression(1)));
            }
            else
            {
                parameters.Add(CodegenHelper.AsExpression("R_SYS_RANDOM"));
            }
            // The remaining arguments are the entry count, the table label and then the IsRandom
            // flag.
            parameters.Add(CodegenHelper.AsExpression(this.Paths.Count));
            parameters.Add(CodegenHelper.AsExpression(RenderFormat.SWITCH_TABLE_LABEL(cgwkId)));
            parameters.Add(FirmwareApi.IsRandom);

            return new NyasmCommand("M_QCI_SwitchByVar", parameters);
        }

        public enum ReadType
        {
            HIGH, LOW, ALL
        }
    }
}
