/*
 * Three operand-free steps, each emitting one fixed command: M_QCI_KeyNoteSustEnd,
 * M_QCI_KeyNoteSustOff or M_QCI_KeyNoteSustOn. Each marks the OKON_SUSTAIN program configuration
 * during collection. In validation, each reports an error when the melody database service says it
 * is not included, and another when no PlayM configuration is set.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	internal class StepOkonSustainEnd : Step
	{
		public override void collectInformation(IServiceProvider provider) {
			var pcs = provider.GetService<IProgramConfigService>();
			pcs.Set(ConfigId.OKON_SUSTAIN);
		}

		public override void validate(IServiceProvider provider) {
			var errors = provider.GetService<IErrorCollect>();
			var mdbCfg = provider.GetService<IMelodyDatabaseService>();
			var prgCfg = provider.GetService<IProgramConfigService>();
			// The two checks are independent, so one step can report both errors.
			if (!mdbCfg.Included())
				errors.Add(Location, QCodeErrorId.UsedMidiFunctionsNotInMdb, "OKON_SustainOff");
			if (!prgCfg.IsAnySet(CompositeConfigId.PLAYM))
				errors.Add(Location, QCodeErrorId.NotConfigured, "PlayM");
		}

		/// <summary>
		/// Takes no operands; the command name alone selects the action.
		/// </summary>
		public override INyasmCode codegen(IServiceProvider provider) {
			return new NyasmCommand("M_QCI_KeyNoteSustEnd");
		}
	}

	internal class StepOkonSustainOff : Step
	{
		public override void collectInformation(IServiceProvider provider) {
			var pcs = provider.GetService<IProgramConfigService>();
			pcs.Set(ConfigId.OKON_SUSTAIN);
		}

		public override void validate(IServiceProvider provider) {
			var errors = provider.GetService<IErrorCollect>();
			var mdbCfg = provider.GetService<IMelodyDatabaseService>();
			var prgCfg = provider.GetService<IProgramConfigService>();
			if (!mdbCfg.Included())
				errors.Add(Location, QCodeErrorId.UsedMidiFunctionsNotInMdb, "OKON_SustainOff");
			// Same PlayM requirement as the other two steps in this file.
			if (!prgCfg.IsAnySet(CompositeConfigId.PLAYM))
				errors.Add(Location, QCodeErrorId.NotConfigured, "PlayM");
		}

		public override INyasmCode codegen(IServiceProvider provider) {
			return new NyasmCommand("M_QCI_KeyNoteSustOff");
		}
	}

	internal class StepOkonSustainOn : Step
	{
		public override void collectInformation(IServiceProvider provider) {
			var pcs = provider.GetService<IProgramConfigService>();
			pcs.Set(ConfigId.OKON_SUSTAIN);
		}

		public override void validate(IServiceProvider provider) {
			var errors = provider.GetService<IErrorCollect>();
			var mdbCfg = provider.GetService<IMelodyDatabaseService>();
			var prgCfg = provider.GetService<IProgramConfigService>();
			if (!mdbCfg.Included())
				errors.Add(Location, QCodeErrorId.UsedMidiFunctionsNotInMdb, "OKON_SustainOff");
			if (!prgCfg.IsAnySet(CompositeConfigId.PLAYM))
				errors.Add(Location, QCodeErrorId.NotConfigured, "PlayM");
		}

		/// <summary>
		/// Emits a bare command with no expressions.
		/// </summary>
		public override INyasmCode codegen(IServiceProvider provider) {
			return new NyasmCommand("M_QCI_KeyNoteSustOn");
		}
	}
}
