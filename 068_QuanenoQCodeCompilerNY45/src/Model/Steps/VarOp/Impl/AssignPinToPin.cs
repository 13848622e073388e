/*
 * Compiles the assignment of one pin to another pin. Validation rejects a target pin that the
 * chip's I/O info marks as pull-up or pull-down. Code generation emits Px@n_Py@n with the target
 * port and feet first, followed by the source port and feet.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Services;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    ///     Assigns one pin to another pin.
    /// </summary>
    internal class AssignPinToPin : AbstractSingleOperandAssignCommand
    {
        protected override SymbolType RequiredTargetOpType => SymbolType.Pin;

        protected override SymbolType RequiredSourceOpType => SymbolType.Pin;

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var ioInfo = provider.GetService<INY45IoInfo>();

            // Looks up the target by port and feet. A pin not listed in the I/O info yields null
            // and passes without error.
            var pin = ioInfo.Pins.FirstOrDefault(o => o.Name.Port == TargetOp.PinValue.Port && o.Name.Feet == TargetOp.PinValue.Feet);

            if (pin != null)
            {
                // Check for pullup/pulldown status
                if (pin.Mode == PinMode.Pullup || pin.Mode == PinMode.Pulldown)
                    ec.Add(TargetOp.Location, QCodeErrorId.CannotUsePinQualifierForWrite, pin.ToString());
            }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();

            var expressionCollection = new NyasmExpressionCollection();

            // The order matters: target port and feet come first, then the source. The collection
            // is then passed through AppendPrecharge together with the provider, and its result
            // becomes the command's arguments.
            expressionCollection.Add(
                CodegenHelper.AsExpression(TargetOp.PinValue.Port),
                CodegenHelper.AsExpression(TargetOp.PinValue.Feet),
                CodegenHelper.AsExpression(SourceOp.PinValue.Port),
                CodegenHelper.AsExpression(SourceOp.PinValue.Feet));

            return new NyasmCommand(
                "Px@n_Py@n",
                AppendPrecharge(expressionCollection, provider));
        }
    }
}
