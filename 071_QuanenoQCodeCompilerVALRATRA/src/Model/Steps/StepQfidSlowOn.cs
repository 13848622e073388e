/*
 * Emits M_QCI_QFIDSlowOn and, during collection, sets the QFID_SLOW config that StepQfidSlowOff
 * requires. Validation reports a missing QFID firmware option and a missing VALUE_FQID_SLOW_DOWN
 * option as separate errors, so both can appear together.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
	class StepQfidSlowOn : Step
	{
		public override void collectInformation(IServiceProvider provider)
		{
			provider.GetService<IProgramConfig>().Set(ConfigId.QFID_SLOW);
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var option = provider.GetService<IOptionService>();

			if (!option.IsOptionSet(OptionId.FIRMWARE_QFID))
			{
				ec.Add(Location, QCodeErrorId.ERR_NEED_FIRMWARE, OptionId.FIRMWARE_QFID.QcText());
			}

			// The slow-down amount comes from an option; the step carries no operand of its own.
			if (!option.IsOptionSet(OptionId.VALUE_FQID_SLOW_DOWN))
			{
				ec.Add(Location, QCodeErrorId.ERR_OPTION_NOT_GIVEN, OptionId.VALUE_FQID_SLOW_DOWN.QcText());
			}

		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_QFIDSlowOn");
		}

		/// <summary>
		/// Same six forbidden path kinds as StepQfidSlowOff.
		/// </summary>
		protected override IEnumerable<PathType> ForbiddenInPaths
		{
			get
			{
				return new PathType[] { 
					PathType.Call,
					PathType.Callback,
					PathType.Debug,
					PathType.Exit,
					PathType.Main,
					PathType.Midi
				};
			}
		}
	}

}
