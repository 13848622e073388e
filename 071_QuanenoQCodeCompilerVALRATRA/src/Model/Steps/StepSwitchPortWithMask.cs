/*
 * Switch step that branches on a subset of the four pins of a port operand. Each pin mask marked
 * COMPARE sets one bit of a selection mask, and the allowed path count is two to the power of the
 * compared pins. collectInformation resolves the operand and computes that limit, which validate
 * enforces through the base class, so collectInformation must run first; before it the limit is 1.
 * codegen emits an M_QCI_SwitchByPx command and hands the matching jump table, one entry per path,
 * to the extra-routine collector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.CodeGen;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSwitchPortWithMask : StepSwitchBase
    {
        /// <summary>
        /// The base limit does not consult this here, because MaxPathCount is overridden below.
        /// </summary>
        protected override bool Over16Paths
        {
            get
            {
                return false;
            }
        }

        public Operand Op { get; set; }
        public StepPortMask Pin0Mask { get; set; }
        public StepPortMask Pin1Mask { get; set; }
        public StepPortMask Pin2Mask { get; set; }
        public StepPortMask Pin3Mask { get; set; }

        /// <summary>
        /// Bit n is set when pin n is COMPARE; for example, comparing Pin0 and Pin3 gives 0x01 |
        /// 0x08 = 0x09.
        /// </summary>
        private int Mask
        {
            get
            {
                int result = 0;
                if (Pin0Mask.Type == PortMaskValueType.COMPARE) result = result | 0x01;
                if (Pin1Mask.Type == PortMaskValueType.COMPARE) result = result | 0x02;
                if (Pin2Mask.Type == PortMaskValueType.COMPARE) result = result | 0x04;
                if (Pin3Mask.Type == PortMaskValueType.COMPARE) result = result | 0x08;
                return result;
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            var opSvr = provider.GetService<IOperandService>();
            // Operand
            opSvr.findOperand(Op);
            // Count paths
            maxPath = 1;
            // Each compared pin doubles the count, so k compared pins allow 2^k paths; two
            // compared pins give 1 << 2 = 4.
            if (Pin0Mask.Type == PortMaskValueType.COMPARE) maxPath <<= 1;
            if (Pin1Mask.Type == PortMaskValueType.COMPARE) maxPath <<= 1;
            if (Pin2Mask.Type == PortMaskValueType.COMPARE) maxPath <<= 1;
            if (Pin3Mask.Type == PortMaskValueType.COMPARE) maxPath <<= 1;
        }

        /// <summary>
        /// The value is reset to 1 on every collectInformation call before the doubling, so
        /// repeated calls do not compound it.
        /// </summary>
        private int maxPath = 1;

        protected override int MaxPathCount
        {
            get
            {
                return maxPath;
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            var opSvr = provider.GetService<IOperandService>();
            // Operand
            opSvr.validateOperand(ec, Op);
            // A non-port operand ends validation here, so the mask checks and the base path checks
            // are skipped.
            if (Op.Type != SymbolType.PORT)
            {
                ec.Add(Location, QCodeErrorId.INCORRECT_VARIABLE_TYPE, SymbolType.PORT.QcText());
                return;
            }
            // Mask
            foreach (var mask in new[] { Pin3Mask, Pin2Mask, Pin1Mask, Pin0Mask }.Where(mask => mask.Type != PortMaskValueType.INVALID))
            {
                // Masks that are not INVALID must be ON or COMPARE; checking from Pin3 down to
                // Pin0 reports the errors in that order.
                if (mask.Type != PortMaskValueType.ON && mask.Type != PortMaskValueType.COMPARE)
                {
                    ec.Add(mask.Location, QCodeErrorId.INCORRECT_VARIABLE_TYPE, "D | X");
                }
            }
            // Base
            base.validate(ec, provider);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var stepId = StepIdCounter.GetId();
            var nc = new NyasmCodeCollection();

            //M_QCI_SwitchByPx Var, FBG, mask, ct, table
            var args = new List<INyasmExpression>();
            args.Add(CodegenHelper.AsExpression(Op.PortValue));
            args.Add(FBG);
            args.Add(CodegenHelper.AsExpression(Mask));
            // The count passed is the number of listed paths, not the 2^k limit.
            args.Add(CodegenHelper.AsExpression(Paths.Count));
            args.Add(CodegenHelper.AsExpression(RenderFormat.SWITCH_TABLE_LABEL(stepId)));
            nc.AddCode(new NyasmCommand("M_QCI_SwitchByPx", args.ToArray()));

            // The jump table is not part of the returned code. Its label, built from the same
            // stepId as the command argument, and one entry per path in list order go to the
            // extra-routine collector to be emitted elsewhere.
            var extraRoutineCollector = provider.GetService<IExtraCodegenRoutineCollector>();
            var ec = new NyasmCodeCollection();
            ec.AddCode(new NyasmLabel(RenderFormat.SWITCH_TABLE_LABEL(stepId)));
            foreach (var path in Paths)
            {
                ec.AddCode(NY7CodegenHelper.GeneratePathTableEntry(path.Name, provider));
            }
            extraRoutineCollector.Add(ec);

            return nc;
        }
    }
}
