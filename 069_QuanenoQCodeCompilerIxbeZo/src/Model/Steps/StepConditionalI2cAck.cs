/*
 * Compiles a conditional step that branches on the firmware I2C acknowledge check. Validation runs
 * the base conditional checks first, then adds a CommandNeedI2cMOption error when the I2C_MODE
 * option is I2CS or USE_NOT_SET. Code generation emits ConditionI2cAck with FBG and the label of
 * the true path, then lets the base class add the false path.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Util;
using IServiceProvider = System.IServiceProvider;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepConditionalI2cAck : StepConditionalBase, INY4plusStep
    {
		public bool SupportsNY4plus { get { return true; } }
		public override void collectInformation(IServiceProvider provider) {
			base.collectInformation (provider);
		}
		public override void validate(IServiceProvider provider) {
            base.validate(provider);
            var errors = provider.GetService<IErrorCollect>();
            var options = provider.GetService<IOptionService>();

            // The option value is cast straight to I2cMode, so it must hold an I2cMode value.
            var i2cMode = (I2cMode) options.GetValue(OptionId.I2C_MODE);
            if (i2cMode == I2cMode.I2CS || i2cMode == I2cMode.USE_NOT_SET) {
                errors.Add(Location, QCodeErrorId.CommandNeedI2cMOption, OptionId.I2C_MODE.QcText());
            }
		}
		public override INyasmCode codegen(IServiceProvider provider) {
            var codes = new NyasmCodeCollection();
            codes.AddCode(
                new NyasmCommand(FirmwareApi.ConditionI2cAck
                    /* FBG */ ,   new NyasmExpressionCollection()
                                   .Add(FBG)
                                   .Add(TruePathLabel(provider, TruePath.Text))
                )
            );
            // The false-path code goes into the same collection, directly after the conditional
            // command.
            codegenFalsePath(codes, provider);
			return codes;
		}
		protected override IEnumerable<PathType> ForbiddenInPaths {
			get {
				return forbiddenPathFor.JmpI2CAck;
			}
		}
	}
}
