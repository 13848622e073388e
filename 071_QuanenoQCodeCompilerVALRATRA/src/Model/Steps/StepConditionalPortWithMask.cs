using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    // Conditional Step: if (pa == [1, 0, x, 1])
    // The masks are written pin 3 first; x leaves a pin out of the comparison.

    /// <summary>
    /// Jumps to the true path when the port pins that are not masked out hold the given levels
    /// (M_QCI_JmpPxEquDat FBG, port, mask, data, path); otherwise runs the false path.
    /// </summary>
    internal class StepConditionalPortWithMask : StepConditionalBase
    {
        private readonly List<StepPortMask> masks = new List<StepPortMask>();

        public Operand Op { get; set; }

        /// <summary>
        /// Replaces the masks; the list runs from pin 3 down to pin 0, as written.
        /// </summary>
        public void SetPortMasks(IEnumerable<StepPortMask> values)
        {
            masks.Clear();
            masks.AddRange(values);
        }

        /// <summary>
        /// The mask of one pin, or null when the list does not reach it.
        /// </summary>
        private StepPortMask PinMask(int pin)
        {
            var index = masks.Count - 1 - pin;
            return index >= 0 && pin < 4 ? masks[index] : null;
        }

        /// <summary>
        /// One bit per compared pin (pin 0 in bit 0): every pin given as 0 or 1.
        /// </summary>
        private int MaskValue
        {
            get
            {
                var result = 0;
                for (var pin = 0; pin < 4; pin++)
                {
                    var mask = PinMask(pin);
                    if (mask != null && (mask.Type == PortMaskValueType.ON || mask.Type == PortMaskValueType.OFF))
                        result |= 1 << pin;
                }
                return result;
            }
        }

        /// <summary>
        /// The levels the compared pins must hold: one bit per pin given as 1.
        /// </summary>
        private int DataValue
        {
            get
            {
                var result = 0;
                for (var pin = 0; pin < 4; pin++)
                {
                    var mask = PinMask(pin);
                    if (mask != null && mask.Type == PortMaskValueType.ON)
                        result |= 1 << pin;
                }
                return result;
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            provider.GetService<IOperandService>().findOperand(Op);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            provider.GetService<IOperandService>().validateOperand(ec, Op);
            if (Op.Type != SymbolType.PORT)
            {
                ec.Add(Op.Location ?? Location, QCodeErrorId.INCORRECT_VARIABLE_TYPE);
                return;
            }

            // A port has four pins; each mask is 0, 1 or x.
            if (masks.Count != 4)
            {
                ec.Add(Location, QCodeErrorId.INVALID_PARAMETER, "[p3, p2, p1, p0]");
            }
            foreach (var mask in masks.Where(o => o.Type != PortMaskValueType.ON && o.Type != PortMaskValueType.OFF && o.Type != PortMaskValueType.X))
            {
                ec.Add(mask.Location, QCodeErrorId.INVALID_PARAMETER, "0 | 1 | x");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var code = new NyasmCodeCollection();
            code.AddCode(
                new NyasmCommand(
                    FirmwareApi.ConditionPortMask,
                    new INyasmExpression[]
                    {
                        FBG,
                        Op.PortValue.AsExpression(),
                        MaskValue.AsExpression(),
                        DataValue.AsExpression()
                    }.Concat(PathUtils.ConvertToPathParameter(provider, TruePath.Text)).ToArray()
                )
            );

            // The false path follows the jump, so it runs when the pins do not match.
            codegenFalsePath(code, provider);
            return code;
        }
    }
}
