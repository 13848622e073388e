/*
 * Switch step that branches on up to four masked pins of one port. collectInformation resolves the
 * port operand and sets the path limit to two to the power of the number of DIGITAL pins, so it
 * must run before validate reads that limit. validate checks the operand kind, the mask kinds and
 * that the port exists, then runs the base path checks. codegen emits a jump table through the
 * extra-routine collector and returns one command that reads the port through the bit mask.
 */
using Quaneno.Core;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.CodeGen;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepSwitchPortWithMask : StepSwitchBase
    {
        /// <summary>
        /// Has no effect on the limit here, because MaxPathCount is overridden to return maxPath.
        /// </summary>
        protected override bool Over16Paths => false;

        public Operand Op { get; set; }

        public StepPortMask Pin0Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin1Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin2Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin3Mask { get; set; } = StepPortMask.DEFAULT;

        /// <summary>
        /// One bit per DIGITAL pin, pin0 as bit 0 up to pin3 as bit 3; e.g. pins 0 and 2 DIGITAL
        /// give 0x5.
        /// </summary>
        private int Mask
        {
            get
            {
                int retValue = 0;

                if (Pin0Mask.Type == PortMaskValueType.DIGITAL)
                {
                    retValue |= 0x1;
                }

                if (Pin1Mask.Type == PortMaskValueType.DIGITAL)
                {
                    retValue |= 0x2;
                }

                if (Pin2Mask.Type == PortMaskValueType.DIGITAL)
                {
                    retValue |= 0x4;
                }

                if (Pin3Mask.Type == PortMaskValueType.DIGITAL)
                {
                    retValue |= 0x8;
                }

                return retValue;
            }
        }

        /// <summary>
        ///     count path's count
        /// </summary>
        private int maxPath = 1;

        /// <summary>
        /// Stays 1 until collectInformation runs, so validating before that would allow only one
        /// path.
        /// </summary>
        protected override int MaxPathCount => maxPath;

        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService operandService = provider.GetService<IOperandService>();
            base.collectInformation(provider);
            operandService.FindOperand(Op);

            // Reset first so repeated calls do not keep doubling; each DIGITAL pin doubles the
            // count, e.g. three DIGITAL pins give 8 and all four give 16.
            maxPath = 1;

            if (Pin0Mask.Type == PortMaskValueType.DIGITAL)
            {
                maxPath <<= 1;
            }

            if (Pin1Mask.Type == PortMaskValueType.DIGITAL)
            {
                maxPath <<= 1;
            }

            if (Pin2Mask.Type == PortMaskValueType.DIGITAL)
            {
                maxPath <<= 1;
            }

            if (Pin3Mask.Type == PortMaskValueType.DIGITAL)
            {
                maxPath <<= 1;
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (Op.Type != SymbolType.PORT)
            {
                //error 
                ec.Add(Op.Location, QCodeErrorId.NY6_VALIDATE_STEP_RECIPROCAL_EXPR_TYPE_WRONG, SymbolType.PORT.QcText());
                // Returning here skips the base path and count checks when the operand is not a
                // port.
                return;
            }
            // IGNORE masks are skipped; every other mask must be DIGITAL or ZERO, checked from
            // pin3 down to pin0.
            foreach (var item in new[] { Pin3Mask, Pin2Mask, Pin1Mask, Pin0Mask }.Where(mask => mask.Type != PortMaskValueType.IGNORE))
            {
                if (item.Type != PortMaskValueType.DIGITAL && item.Type != PortMaskValueType.ZERO)
                {
                    ec.Add(item.Location, QCodeErrorId.NY6_VALIDATE_STEP_RECIPROCAL_EXPR_TYPE_WRONG, "D | X");
                }
            }

            // The port number must match the port of at least one pin listed in the option
            // service's body.
            if (!((IMicronMaskRom)provider.GetService<IOptionService>().Body).Pins.Any(o => o.Port == Op.PortValue))
            {
                ec.Add(Location, QCodeErrorId.COMPILER_VALIDATE_PORT_INDEX_NOT_EXIST, Op.PortValue.ToString());
            }

            base.validate(ec, provider);
        }


        public override INyasmCode codegen(IServiceProvider provider)
        {
            int id = StepIdCounter.GetId();
            var ret = new NyasmCodeCollection();
            ret.AddCode(new NyasmLabel(RenderFormat.SWITCH_TABLE_LABEL(id)));

            foreach (StepSwitchPath path in this.Paths)
            {
                ret.AddCode(new NyasmData().Add(NY6CodegenHelper.GeneratePathTableEntry(path.Name, provider)));
            }

            // The table is handed to the collector to be emitted apart from this command, which
            // refers to it only by its label.
            provider.GetService<IExtraCodegenRoutineCollector>().Add(ret);

            List<INyasmExpression> exprs = new List<INyasmExpression>();
            exprs.Add(Op.PortValue.AsExpression());
            exprs.Add(FBG);
            exprs.Add(Mask.AsExpression());

            // Operands in order are port, FBG, pin mask, number of table entries and table label;
            // table entry i comes from Paths[i].
            exprs.Add(this.Paths.Count.AsExpression());
            exprs.Add(RenderFormat.SWITCH_TABLE_LABEL(id).AsExpression());

            return new NyasmCommand("M_QCI_SwitchByPx", exprs);
        }
    }
}
