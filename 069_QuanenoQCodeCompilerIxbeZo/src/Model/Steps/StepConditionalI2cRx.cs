/*
 * Models a branch taken on received I2C data. collectInformation resolves the single operand,
 * validate requires the I2C slave option and a number from 0 to 0xFF, and codegen emits a jump
 * macro that compares the received byte with that number, followed by the false path from the base
 * class. All three phases run on the same instance, so the operand resolved first is the one later
 * phases read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal class StepConditionalI2cRx : StepConditionalBase, INY4plusStep
    {
        public bool SupportsNY4plus { get { return true; } }
        public StepConditionalI2cRx() { }

        private Operand op;

        public ConditionalOpType OpType { get; set; }
        public Operand Op { get { return op; } set { op = value; } }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            var operands = provider.GetService<IOperandService>();
            
            // Op may be null here; the lookup is then skipped instead of failing.
            if (op != null)
                operands.FindOperand(op);
        }

        public override void validate(IServiceProvider provider)
        {
            var errors = provider.GetService<IErrorCollect>();

            base.validate(provider);

            var option = provider.GetService<IOptionService>();

            {
                // Without USE_I2C_SLAVE the step is reported as unsupported, named by the option's
                // QCode text, and validation still goes on to the operand check.
                if (!option.IsOptionSet(OptionId.USE_I2C_SLAVE))
                    errors.Add(this.Location, QCodeErrorId.FEATURE_NOT_SUPPORTED, OptionId.USE_I2C_SLAVE.QcText());
            }

            ParameterRules.Apply(ParameterRules.Range(ParameterRules.OfType(SymbolType.NUMBER), 0, 0xFF), this.op)
                .PopulateTo(errors);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            
            var ret = new NyasmCodeCollection();

            // EqualTo picks the Equ macro and NotEqualTo the Neq macro; both pass the operand
            // value and the true path's label, and the false path code is placed after the jump.
            if (this.OpType == ConditionalOpType.EqualTo)
            {
                ret.AddCode(new NyasmCommand("M_QCI_JmpI2CRxEquDat", 
                    new NyasmExpressionCollection()
                        .Add(FBG, CodegenHelper.AsExpression(this.op.NumberValue))
                        .Add(this.TruePathLabel(provider, TruePath.Text))
                    ));
            }
            else if (this.OpType == ConditionalOpType.NotEqualTo)
            {
                ret.AddCode(new NyasmCommand("M_QCI_JmpI2CRxNeqDat",
                    new NyasmExpressionCollection()
                        .Add(FBG, CodegenHelper.AsExpression(this.op.NumberValue))
                        .Add(this.TruePathLabel(provider, TruePath.Text))
                    ));
            }

            this.codegenFalsePath(ret, provider);

            return ret;
        }

        /// <summary>
        /// Path types handed to StepConditionalBase: both I2C and UART directions, beep, sound, IR
        /// encode and decode, and LCD; a new array is built on each read.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return new[] {
                PathType.I2C_RX,PathType.I2C_TX,
                PathType.UART_RX,PathType.UART_TX,
                PathType.BEEP,PathType.SOUND,
                PathType.IR_ENCODE,PathType.IR_DECODE,
                PathType.LCD
            }; }
        }
    }
}
