/*
 * Reads older NY1BA bin files through the past-format NY1 reader. It creates NY1BAStep objects and
 * uses the NY1BA register maps with 32 signal sections and 32 sentences. After the base settings,
 * it marks sentence ends in the first and second step tables and gives IO3 a default IO mode. It
 * then blanks the output signals of output pins in both tables.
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
	internal class NY1BAPastBinFileReader : absNY1PastBinFileReader
	{
		internal NY1BAPastBinFileReader(string fileName)
			: this((Stream)File.OpenRead(fileName), (Tuple<BinFileLimitInfo, uint, long>)null)
		{
		}

		internal NY1BAPastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, uint, long> information = null)
			: base(inStream, information)
		{
		}

		protected override NY1BaseStep GetStep => new NY1BAStep();

		protected override void SpecialOptionSetting()
		{
			base.SpecialOptionSetting();
			// The last step of each table, and any step followed by one with a different Sentence,
			// is flagged IsEnd; sentences 3, 3, 4, 4 flag the second and fourth steps.
			foreach (KeyValuePair<StepTableType, List<IStep>> sentence in Sentences)
			{
				NY1BAStep previousStep = null;
				for (int i = 0; i < sentence.Value.Count; i++)
				{
					NY1BAStep step = (NY1BAStep)sentence.Value[i];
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
			// The second sentence set gets the same end marking.
			foreach (KeyValuePair<StepTableType, List<IStep>> stepTable in Sentences_2nd)
			{
				NY1BAStep previousStep = null;
				for (int j = 0; j < stepTable.Value.Count; j++)
				{
					NY1BAStep step = (NY1BAStep)stepTable.Value[j];
					if (j == stepTable.Value.Count - 1)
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
			// This runs before the output pass, so an IO3 defaulted to Output when ModeSwitch is
			// not enabled also has its signals blanked.
			if (BaseViewBinFile.Pins.ContainsKey(PinType.IO3) && !((Pin)BaseViewBinFile.Pins[PinType.IO3]).Option.ContainsKey(OptionItem.PinIOMode))
			{
				if (BaseViewBinFile.GetOption<SwitchType>(OptionItem.ModeSwitch).Value == SwitchType.Enabled)
				{
					((Pin)BaseViewBinFile.Pins[PinType.IO3]).Option.Add(OptionItem.PinIOMode, PinIoModeType.Input, 1L, (string)null);
				}
				else
				{
					((Pin)BaseViewBinFile.Pins[PinType.IO3]).Option.Add(OptionItem.PinIOMode, PinIoModeType.Output, 0L, (string)null);
				}
			}
			foreach (KeyValuePair<PinType, IOption> pin in BaseViewBinFile.Pins)
			{
				// Pins whose PinIOMode is missing or not Output are skipped; for the rest, every
				// matching OutputSignal entry in both sets becomes "-".
				if (!((Pin)pin.Value).Option.ContainsKey(OptionItem.PinIOMode) || pin.Value.GetOption<PinIoModeType>(OptionItem.PinIOMode).Value != PinIoModeType.Output)
				{
					continue;
				}
				foreach (KeyValuePair<StepTableType, List<IStep>> stepTable in Sentences)
				{
					foreach (NY1BAStep step in stepTable.Value.Cast<NY1BAStep>())
					{
						if (step.OutputSignal.ContainsKey(pin.Key))
						{
							step.OutputSignal[pin.Key] = "-";
						}
					}
				}
				foreach (KeyValuePair<StepTableType, List<IStep>> stepTable in Sentences_2nd)
				{
					foreach (NY1BAStep step in stepTable.Value.Cast<NY1BAStep>())
					{
						if (step.OutputSignal.ContainsKey(pin.Key))
						{
							step.OutputSignal[pin.Key] = "-";
						}
					}
				}
			}
		}

		protected override int MaxSignalSectionCount => 32;

		protected override int MaxSentenceCount => 32;

		protected override BaseOptionRegister OptionRegister
		{
			get
			{
				return new Map_NY1BA_OptionRegister();
			}
		}

		protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister
		{
			get
			{
				return new Map_NY1BA_PinsOptionRegister();
			}
		}
	}
}
