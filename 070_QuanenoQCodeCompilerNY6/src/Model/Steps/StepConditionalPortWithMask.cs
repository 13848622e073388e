/*
 * Branch step that compares a port operand with a four-pin pattern of 0, 1 or X and jumps to the
 * true target on a match. SetPortMasks stores the pin masks in order from pin 3 to pin 0, and the
 * PinN properties read them back from the end, with DEFAULT for any missing entry. codegen folds
 * the pins into two 4-bit numbers and passes them with the port value to M_QCI_JmpPxEquDat.
 * Validation checks that the operand is a PORT symbol and that every pin mask is a valid 0/1/X
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    /// <summary>
    /// 外部端子がマスクを掛けた値と一致する場合に指定パスに移動するステップ
    /// </summary>
    internal class StepConditionalPortWithMask : StepConditionalBase
    {
        #region Properties

        /// <summary>
        /// 外部端子状態の値を判断できるモノ。ポート値である可能性、レジスタである可能性がある     
        /// </summary>
        private Operand op;
        /// <summary>
        /// Op holds the operand whose PortValue is emitted as the port to test. It is located in
        /// collectInformation and checked in validate.
        /// </summary>
        public Operand Op
        {
            get { return op; }
            set { op = value; }
        }

        /// <summary>
        /// 外部端子0のマスク値
        /// </summary>
        public StepPortMask Pin0Mask
        {
            // Pin0 is list element 3, so the list runs from pin 3 to pin 0. For example, [ON, X,
            // ON, ON] gives Pin3=ON, Pin2=X, Pin1=ON and Pin0=ON.
            get
            {
                // With fewer than four entries, the lowest pins get DEFAULT. For example, two
                // entries fill Pin3 and Pin2 only. Entries beyond the fourth are never read.
                if (_portMaskValues.Count > 3)
                {
                    return _portMaskValues[3];
                }
                
                return StepPortMask.DEFAULT;
            }
        }

        /// <summary>
        /// 外部端子1のマスク値
        /// </summary>
        public StepPortMask Pin1Mask
        {
            get
            {
                if (_portMaskValues.Count > 2)
                {
                    return _portMaskValues[2];
                }
                
                return StepPortMask.DEFAULT;
            }
        }

        /// <summary>
        /// 外部端子2のマスク値
        /// </summary>
        public StepPortMask Pin2Mask
        {
            get
            {
                if (_portMaskValues.Count > 1)
                {
                    return _portMaskValues[1];
                }
                
                return StepPortMask.DEFAULT;
            }
        }

        /// <summary>
        /// 外部端子3のマスク値
        /// </summary>
        public StepPortMask Pin3Mask
        {
            get
            {
                if (_portMaskValues.Count > 0)
                {
                    return _portMaskValues[0];
                }
                
                return StepPortMask.DEFAULT;
            }
        }

        /// <summary>
        /// 解析した外部端子マスク値のリスト
        /// </summary>
        private List<StepPortMask> _portMaskValues = new List<StepPortMask>();

        #endregion

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Mask bit N is set for every pin N whose type is not X. For example, Pin3=ON, Pin2=X,
            // Pin1 neither X nor ON, and Pin0=ON give mask 1|2|8 = 11.
            var maskValue = 0;
            if (Pin0Mask.Type != PortMaskValueType.X)
            {
                maskValue = (maskValue | 1);
            }
            if (Pin1Mask.Type != PortMaskValueType.X)
            {
                maskValue = (maskValue | 2);
            }
            if (Pin2Mask.Type != PortMaskValueType.X)
            {
                maskValue = (maskValue | 4);
            }
            if (Pin3Mask.Type != PortMaskValueType.X)
            {
                maskValue = (maskValue | 8);
            }

            // Only ON pins set a value bit, so value bits are always a subset of mask bits. In the
            // same example the value is 1|8 = 9.
            var powerValue = 0;
            if (Pin0Mask.Type == PortMaskValueType.ON)
            {
                powerValue = (powerValue | 1);
            }
            if (Pin1Mask.Type == PortMaskValueType.ON)
            {
                powerValue = (powerValue | 2);
            }
            if (Pin2Mask.Type == PortMaskValueType.ON)
            {
                powerValue = (powerValue | 4);
            }
            if (Pin3Mask.Type == PortMaskValueType.ON)
            {
                powerValue = (powerValue | 8);
            }

            NyasmCodeCollection codes = new NyasmCodeCollection();
            // Arguments go in this order: FBG, port value, mask, value, then the true target's
            // thread and label.
            codes.AddCode(
                new NyasmCommand(
                    "M_QCI_JmpPxEquDat",
                    (INyasmExpressionCollection)new NyasmExpressionCollection()
                        .Add(
                            FBG,
                            CodegenHelper.AsExpression(op.PortValue),
                            CodegenHelper.AsExpression(maskValue),
                            CodegenHelper.AsExpression(powerValue))
                        .Add(TruePathLabel(provider, TruePath.Text))
                    )
                );

            codegenFalsePath(codes, provider);
            return codes;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            var operandService = provider.GetService<IOperandService>();
            // The operand is looked up during collection, then checked in validate through
            // ValidateOperand.
            operandService.FindOperand(op);
        }

        public void SetPortMasks(IList<StepPortMask> values)
        {
            // Replaces any earlier masks rather than adding to them.
            _portMaskValues.Clear();
            _portMaskValues.AddRange(values);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            var operandService = provider.GetService<IOperandService>();
            operandService.ValidateOperand(op);

            ParameterRules.Apply(
                ParameterRules.OfType(
                    SymbolType.PORT
                ), op).PopulateTo(ec);

            // An UNKNOWN or NUMBER mask is reported with ERR0379, and the message lists "0 | 1 |
            // X" as the accepted values. The same check runs for each of the four pins.
            if (Pin0Mask.Type == PortMaskValueType.UNKNOWN ||
                Pin0Mask.Type == PortMaskValueType.NUMBER)
            {
                ec.Add(Pin0Mask.Location, QCodeErrorId.ERR0379, "0 | 1 | X");
            }

            if (Pin1Mask.Type == PortMaskValueType.UNKNOWN ||
                Pin1Mask.Type == PortMaskValueType.NUMBER)
            {
                ec.Add(Pin1Mask.Location, QCodeErrorId.ERR0379, "0 | 1 | X");
            }

            if (Pin2Mask.Type == PortMaskValueType.UNKNOWN ||
                Pin2Mask.Type == PortMaskValueType.NUMBER)
            {
                ec.Add(Pin2Mask.Location, QCodeErrorId.ERR0379, "0 | 1 | X");
            }

            if (Pin3Mask.Type == PortMaskValueType.UNKNOWN ||
                Pin3Mask.Type == PortMaskValueType.NUMBER)
            {
                ec.Add(Pin3Mask.Location, QCodeErrorId.ERR0379, "0 | 1 | X");
            }
        }
    }
}
