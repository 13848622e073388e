/*
 * Emits the M_QCI_VOLX2 command with no arguments, and marks the program config as using volume
 * during collection. Validation accepts it only on the Q1008 chip series and then requires the VOL
 * option to be on.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
	internal class StepVolX2 : Step
	{

		public override void collectInformation(IServiceProvider provider)
		{
			provider.GetService<IProgramConfig>().HasVol = true;
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var optionService = provider.GetService<IOptionService>();
			if (optionService.Body.Series != ChipSeries.Q1008)
			{
				ec.Add(this.Location, QCodeErrorId.P239);
				return;
			}

			// Reached only for Q1008 bodies; P359 names the VOL option's text.
			if (!OptionSwitch.ON.Equals(optionService.GetValue(OptionId.VOL)))
			{
				ec.Add(this.Location, QCodeErrorId.P359, OptionId.VOL.QcText());
			}
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_VOLX2");
		}
	}

}
