/*
 * Generates a switch whose selector is the system random register. collectInformation reads the
 * random-range option to decide whether more than 16 paths must be supported. validate requires
 * that option and checks that it covers the number of paths. codegen sends the path table to the
 * extra-routine collector and returns a single switch command. Part selects a 4-bit read one past
 * the register (HIGH), a 4-bit read at the register (LOW), or an 8-bit read (ALL).
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.CodeGen;
using Quaneno.QCode.Compiler.NY6.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSwitchRandom : StepSwitchBase
    {
        public enum ReadType
        {
            HIGH,
            LOW,
            ALL
        }

        /// <summary>
        /// Starts true and turns false only when the random-range option is set to 15 or less.
        /// </summary>
        private bool over16 = true;
        protected override bool Over16Paths
        {
            get
            {
                if (this.over16 == false)
                {
                    return false; // optimization
                }
                return over16;
            }
        }

        public ReadType Part
        {
            get;
            set;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IOptionService os = provider.GetService<IOptionService>();
            base.collectInformation(provider);
            if (os.IsOptionSet(OptionId.OPT_RANDOM_RANGE))
            {
                if ((int)os.GetValue(OptionId.OPT_RANDOM_RANGE) <= 15)
                {
                    this.over16 = false;
                }
            }
        }

        // Check if op range is legal.
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService os = provider.GetService<IOptionService>();
            // check if range is set.
            if (!os.IsOptionSet(OptionId.OPT_RANDOM_RANGE))
            {
                ec.Add(this.Location, QCodeErrorId.QCE_USAGE_RANDOM_RANGE_NOT_SET);
            }
            else if ((int)os.GetValue(OptionId.OPT_RANDOM_RANGE) + 1 < this.Paths.Count)
            {
                // defined with global option
                ec.Add(this.Location, QCodeErrorId.QCE_USAGE_RANDOM_RANGE_NOT_ENOUGH);
            }

            base.validate(ec, provider);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            int id = StepIdCounter.GetId();

            NyasmCodeCollection nc = new NyasmCodeCollection();
            // The table is built before the switch command, with no line separators between
            // entries.
            nc.AddCode(new NyasmLabel(RenderFormat.SWITCH_TABLE_LABEL(id)));
            foreach (StepSwitchPath sw in this.Paths)
            {
                nc.AddCode(new NyasmData().Add(NY6CodegenHelper.GeneratePathTableEntry(sw.Name, provider)));
            }
            provider.GetService<IExtraCodegenRoutineCollector>().Add(nc);

            List<INyasmExpression> op = new List<INyasmExpression>();
            // Only ALL reads 8 bits. HIGH and LOW both read 4 bits, and HIGH reads at the register
            // address plus one.
            op.Add(this.Part == ReadType.ALL ? FirmwareApi.Var8Bit : FirmwareApi.Var4Bit);
            op.Add(FBG);
            op.Add("SYS_PAGE".AsExpression());
            if (this.Part == ReadType.HIGH)
            {
                op.Add(new NyasmAddExpression("R_SYS_RANDOM".AsExpression(), 1.AsExpression()));
            }
            else
            {
                op.Add("R_SYS_Random".AsExpression());
            }
            op.Add(this.Paths.Count.AsExpression());
            op.Add(RenderFormat.SWITCH_TABLE_LABEL(id).AsExpression());
            op.Add(FirmwareApi.IsRandom);
            return (new NyasmCommand("M_QCI_SwitchByVar", op));
        }
    }
}
