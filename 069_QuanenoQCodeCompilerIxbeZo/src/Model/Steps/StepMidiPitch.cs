/*
 * Emits M_QCI_ChangePitch for a semitone shift. Collection marks MELODY_PITCH and resolves the
 * operand. Validation requires a PlayM configuration, a nonzero pitch-shift range in the converted
 * melody database, and a numeric Semitone within plus or minus that range.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Validators;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	internal class StepMidiPitch : Step
	{
		public Operand Semitone
		{
			get;
			set;
		}

		public override void collectInformation(IServiceProvider provider) {
			var pcs = provider.GetService<IProgramConfigService>();
			pcs.Set(ConfigId.MELODY_PITCH);

			var os = provider.GetService<IOperandService>();
			if (this.Semitone != null)
				os.FindOperand(this.Semitone);
		}

		public override void validate(IServiceProvider provider) {
			var errors	= provider.GetService<IErrorCollect>();
			var pcs		= provider.GetService<IProgramConfigService>();
			if (!pcs.IsAnySet(CompositeConfigId.PLAYM))
				errors.Add(Location, QCodeErrorId.NotConfigured, "PlayM");

			var convMdb = provider.GetService<IConvertedResultService>().GetMdbInfo();
			// With a range of 0 an error is reported, and the range check below would then admit
			// only 0.
			if (convMdb.PitchShiftRange == 0)
				errors.Add(Location, QCodeErrorId.NoPitchShiftRangeInMdb);

			if (this.Semitone != null) {
				ParameterRules.Apply(
					ParameterRules.Range(
						ParameterRules.OfType(SymbolType.Number),
						-(int)convMdb.PitchShiftRange, (int)convMdb.PitchShiftRange
					),
					this.Semitone
				).PopulateTo(errors);
			}
		}

		public override INyasmCode codegen(IServiceProvider provider) {
			var semitone = this.Semitone.NumberValue;
			// Only -1 to -4 are remapped, onto 8 to 11. Any other value, such as 3 or -5, is
			// emitted unchanged.
			switch (semitone)
			{
			case -1:
				//  -1  = 8
				semitone = 8;
				break;
			case -2:
				//  -2  = 9
				semitone = 9;
				break;
			case -3:
				//  -3  = 10
				semitone = 10;
				break;
			case -4:
				//  -4  = 11
				semitone = 11;
				break;
			}
			return new NyasmCommand("M_QCI_ChangePitch", CodegenHelper.AsExpression(semitone));
		}
	}
}
