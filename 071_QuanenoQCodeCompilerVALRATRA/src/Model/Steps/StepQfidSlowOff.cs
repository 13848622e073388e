/*
 * Emits M_QCI_QfidSlowOff with no operands and records nothing during collection. Validation needs
 * the QFID firmware option and the QFID_SLOW config. StepQfidSlowOn.collectInformation sets that
 * config, so this step passes only once such a step has been collected.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
	class StepQfidSlowOff : Step
	{
		public override void collectInformation(IServiceProvider provider)
		{
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var optservice = provider.GetService<IOptionService>();
			var cfgservice = provider.GetService<IProgramConfig>();

			if (!optservice.IsOptionSet(OptionId.FIRMWARE_QFID))
			{
				ec.Add(Location, QCodeErrorId.ERR_NEED_FIRMWARE, OptionId.FIRMWARE_QFID.QcText());
			}

			// The error text names QFID_SlowOn, the step whose collection sets this config.
			if (!cfgservice.IsAnySet(ConfigId.QFID_SLOW))
			{
				ec.Add(Location, QCodeErrorId.ERR_NEED_CONFIG, "QFID_SlowOn");
			}
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_QfidSlowOff");
		}


		/// <summary>
		/// The six path kinds in which this step may not appear; StepQfidSlowOn lists the same six.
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
