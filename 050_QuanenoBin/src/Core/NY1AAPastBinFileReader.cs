/*
 * Reads older NY1AA bin files through the past-format NY1 reader. It creates an NY1AAStep for each
 * step and uses the NY1AA register maps with 8 signal sections and 1 sentence. After the base
 * settings, it marks sentence ends in each step table and blanks the output signals of pins
 * configured as outputs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	internal class NY1AAPastBinFileReader : absNY1PastBinFileReader
	{
		internal NY1AAPastBinFileReader(string fileName)
			: this((Stream)File.OpenRead(fileName), (Tuple<BinFileLimitInfo, uint, long>)null)
		{
		}

		internal NY1AAPastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, uint, long> information = null)
			: base(inStream, information)
		{
		}

		protected override NY1BaseStep GetStep => new NY1AAStep();

		protected override void SpecialOptionSetting()
		{
			base.SpecialOptionSetting();
			// A step ends a sentence when it is last in its table or when the next step has a
			// different Sentence; steps with sentences 1, 1, 2 flag the second and third.
			foreach (KeyValuePair<StepTableType, List<IStep>> sentence in Sentences)
			{
				NY1AAStep previousStep = null;
				for (int i = 0; i < sentence.Value.Count; i++)
				{
					NY1AAStep step = (NY1AAStep)sentence.Value[i];
					if (i == sentence.Value.Count - 1)
					{
						step.IsEnd = true;
					}
					if (previousStep != null && previousStep.Sentence != step.Sentence)
					{
						previousStep.IsEnd = true;
					}
					previousStep = step;
				}
			}
			foreach (KeyValuePair<PinType, IOption> pin in BaseViewBinFile.Pins)
			{
				// Only pins whose PinIOMode is Output are processed; their entries in every step's
				// OutputSignal become "-".
				if (!((Pin)pin.Value).Option.ContainsKey(OptionItem.PinIOMode) || pin.Value.GetOption<PinIoModeType>(OptionItem.PinIOMode).Value != PinIoModeType.Output)
				{
					continue;
				}
				foreach (KeyValuePair<StepTableType, List<IStep>> stepTable in Sentences)
				{
					foreach (NY1AAStep step in stepTable.Value.Cast<NY1AAStep>())
					{
						if (step.OutputSignal.ContainsKey(pin.Key))
						{
							step.OutputSignal[pin.Key] = "-";
						}
					}
				}
			}
		}

		protected override int MaxSignalSectionCount => 8;

		protected override int MaxSentenceCount => 1;

		protected override BaseOptionRegister OptionRegister
		{
			get
			{
				return new Map_NY1AA_OptionRegister();
			}
		}

		protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister
		{
			get
			{
				return new Map_NY1AA_PinsOptionRegister();
			}
		}
	}
}
