/*
 * Conditional step that compares up to four port pins against a pattern and branches to the true
 * target when they match. SetPortMasks stores per-pin mask values in reverse pin order. codegen
 * folds them into a bit mask and a data value for M_QCI_JmpPxEquDat. collectInformation registers
 * the port operand, and validate checks that the operand is a port and that no pin uses a
 * pattern-only value type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Validators;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal class StepConditionalPortWithMask : StepConditionalBase,INY4plusStep
    {
        /// <summary>
        /// The port operand; codegen reads op.PortValue directly, so it must be set.
        /// </summary>
        private Operand op;

        #region INY4plusStep Members

        public bool SupportsNY4plus
        {
            get { return true; }
        }

        public Operand Op
        {
            get { return op; }
            set { op = value; }
        }

        /// <summary>
        /// The list is read from the end: index 3 is pin 0 and index 0 is pin 3. With only two
        /// stored values [a, b], Pin3Mask is a, Pin2Mask is b, and pins 1 and 0 fall back to
        /// DEFAULT.
        /// </summary>
        public StepPortMask Pin0Mask
        {
            get { return _portMaskValues.Count > 3 ? _portMaskValues[3] : StepPortMask.DEFAULT; }
        }

        public StepPortMask Pin1Mask
        {
            get { return _portMaskValues.Count > 2 ? _portMaskValues[2] : StepPortMask.DEFAULT; }
        }

        public StepPortMask Pin2Mask
        {
            get { return _portMaskValues.Count > 1 ? _portMaskValues[1] : StepPortMask.DEFAULT; }
        }

        public StepPortMask Pin3Mask
        {
            get { return _portMaskValues.Count > 0 ? _portMaskValues[0] : StepPortMask.DEFAULT; }
        }
        #endregion

        /// <summary>
        /// Bit n of mask marks pin n as compared (any type other than DEFAULT), and bit n of pdat
        /// is set only when pin n is PORT_LOW. For example, pin 0 PORT_LOW, pin 1 another
        /// non-DEFAULT type and pins 2 and 3 DEFAULT give mask 3 and pdat 1.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            //Set Mask
            int mask = 0;
            if (Pin0Mask.Type != PortMaskValueType.DEFAULT)
                mask |= 1;
            if (Pin1Mask.Type != PortMaskValueType.DEFAULT)
                mask |= 2;
            if (Pin2Mask.Type != PortMaskValueType.DEFAULT)
                mask |= 4;
            if (Pin3Mask.Type != PortMaskValueType.DEFAULT)
                mask |= 8;

            //Set Value
            int pdat = 0;
            //PORT_LOW
            if (Pin0Mask.Type == PortMaskValueType.PORT_LOW)
                pdat |= 1;
            if (Pin1Mask.Type == PortMaskValueType.PORT_LOW)
                pdat |= 2;
            if (Pin2Mask.Type == PortMaskValueType.PORT_LOW)
                pdat |= 4;
            if (Pin3Mask.Type == PortMaskValueType.PORT_LOW)
                pdat |= 8;

            NyasmCodeCollection codes = new NyasmCodeCollection();

            // The operands are FBG, port value, mask and pdat, then the true target's thread
            // selector and label.
            codes.AddCode(new NyasmCommand("M_QCI_JmpPxEquDat", new NyasmExpressionCollection()
                                                                    .Add(FBG,
                                                                         CodegenHelper.AsExpression(op.PortValue),
                                                                         CodegenHelper.AsExpression(mask),
                                                                         CodegenHelper.AsExpression(pdat)
                                                                    )
                                                                    .Add(TruePathLabel(provider, TruePath.Text))));

            codegenFalsePath(codes, provider);
            return codes;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            var opService = provider.GetService<IOperandService>();

            // Registers the operand with the operand service before validation and code generation
            // use it.
            opService.FindOperand(op);
        }

        #region IStepConditionalPortWithMask members

        /// <summary>
        /// Starts empty, so every pin reads as DEFAULT and the mask is 0 until SetPortMasks is
        /// called; entries past index 3 are never read.
        /// </summary>
        private List<StepPortMask> _portMaskValues = new List<StepPortMask>();
        
        #endregion

        /// <summary>
        /// Replaces any earlier values instead of merging with them.
        /// </summary>
        public void SetPortMasks(IList<StepPortMask> values)
        {
            _portMaskValues.Clear();
            _portMaskValues.AddRange(values);
        }

        public override void validate(IServiceProvider provider)
        {
            var collector = provider.GetService<IErrorCollect>();

            base.validate(provider);

            var operandService = provider.GetService<IOperandService>();

            // Operand checks run before the rule that the operand's symbol type must be PORT.
            operandService.ValidateOperand(provider, op);

            ParameterRules.Apply(
                ParameterRules.OfType(SymbolType.PORT),
                op
            ).PopulateTo(collector);

            // Pattern value types are rejected for port tests; the error text lists the accepted
            // forms.
            if (Pin0Mask.Type == PortMaskValueType.PATTERN_HIGHLOW || Pin0Mask.Type == PortMaskValueType.PATTERN_DELETE)
            {
                collector.Add(Pin0Mask.Location, QCodeErrorId.INVALID_N_VALUE_TYPES, "0 | 1 | X");
            }
            if (Pin1Mask.Type == PortMaskValueType.PATTERN_HIGHLOW || Pin1Mask.Type == PortMaskValueType.PATTERN_DELETE)
            {
                collector.Add(Pin1Mask.Location, QCodeErrorId.INVALID_N_VALUE_TYPES, "0 | 1 | X");
            }
            if (Pin2Mask.Type == PortMaskValueType.PATTERN_HIGHLOW || Pin2Mask.Type == PortMaskValueType.PATTERN_DELETE)
            {
                collector.Add(Pin2Mask.Location, QCodeErrorId.INVALID_N_VALUE_TYPES, "0 | 1 | X");
            }
            if (Pin3Mask.Type == PortMaskValueType.PATTERN_HIGHLOW || Pin3Mask.Type == PortMaskValueType.PATTERN_DELETE)
            {
                collector.Add(Pin3Mask.Location, QCodeErrorId.INVALID_N_VALUE_TYPES, "0 | 1 | X");
            }
        }
    }
}
