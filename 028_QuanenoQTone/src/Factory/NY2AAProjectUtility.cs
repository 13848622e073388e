/*
 * Copies NY2-specific settings from an origin QTone project into a destination project by filling
 * in the steps of AbstractProjectUtility. SetOption and SetAfterOption copy option values, and
 * SetPin copies per-pin settings, treating trigger pins differently. SpecialTreatment works on the
 * destination alone, appending a fresh trailing voice section, MIDI section or first-table step
 * when the last one is in use and capacity remains. The mute-section, page-2 sentence and
 * second-table POP hooks are empty, so those steps do nothing for this project type.
 */
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Core;

namespace Quaneno.QTone.Factory
{
	internal class NY2AAProjectUtility : AbstractProjectUtility
	{
		#region Method...

		/// <summary>
		/// Both projects must carry an NY2Option; if either cast fails, nothing is copied. The Key
		/// of InternalFeedback and of ToggleOnOff are copied in separate calls from their parent
		/// values.
		/// </summary>
		protected override void SetOption(QToneProject originProject, QToneProject destProject)
		{
			var originOption = originProject.Option as NY2Option;
			var destOption = destProject.Option as NY2Option;
			if (originOption == null || destOption == null) return;

			QToneProjectFactory.SetValue(originOption.VDD, destOption.VDD);
			QToneProjectFactory.SetValue(originOption.PowerOnPlay, destOption.PowerOnPlay);
			QToneProjectFactory.SetValue(originOption.PowerOnLoop, destOption.PowerOnLoop);
			QToneProjectFactory.SetValue(originOption.AlarmSnooze, destOption.AlarmSnooze);
			QToneProjectFactory.SetValue(originOption.ToggleOnOff, destOption.ToggleOnOff);
			QToneProjectFactory.SetValue(originOption.InternalFeedback, destOption.InternalFeedback);
			QToneProjectFactory.SetValue(originOption.InternalFeedback.Key, destOption.InternalFeedback.Key);
			QToneProjectFactory.SetValue(originOption.EdgeLoop, destOption.EdgeLoop);
			QToneProjectFactory.SetValue(originOption.LoopOnOff, destOption.LoopOnOff);
			QToneProjectFactory.SetValue(originOption.ToggleOnOff.Key, destOption.ToggleOnOff.Key);
			QToneProjectFactory.SetValue(originOption.VoiceSelect, destOption.VoiceSelect);
			QToneProjectFactory.SetValue(originOption.LevelSequential, destOption.LevelSequential);
			QToneProjectFactory.SetValue(originOption.NoiseTrigger, destOption.NoiseTrigger);
			QToneProjectFactory.SetValue(originOption.PWM, destOption.PWM);
			QToneProjectFactory.SetValue(originOption.LVR, destOption.LVR);
			QToneProjectFactory.SetValue(originOption.Tone2EnvelopeAsTone1, destOption.Tone2EnvelopeAsTone1);
			QToneProjectFactory.SetValue(originOption.Tone2PatchAsTone1, destOption.Tone2PatchAsTone1);
		}

		/// <summary>
		/// The pin is looked up by the same key in both projects, and the method returns if either
		/// is not an NY2Pin. Trigger pins skip IO and the output options, and get TriggerFunction
		/// and Reset instead.
		/// </summary>
		protected override void SetPin(PinType key, QToneProject originProject, QToneProject destProject)
		{
			var originPin = originProject.Pins[key] as NY2Pin;
			var destPin = destProject.Pins[key] as NY2Pin;
			if (originPin == null || destPin == null) return;

			if (!IsTriggerPin(key))
				QToneProjectFactory.SetValue(originPin.IO, destPin.IO);

			//** Input Option
			QToneProjectFactory.SetValue(originPin.InputOption.InputType, destPin.InputOption.InputType);
			// Each of the three trigger-mode fields is copied on its own.
			QToneProjectFactory.SetValue(originPin.InputOption.TriggerMode.EL, destPin.InputOption.TriggerMode.EL);
			QToneProjectFactory.SetValue(originPin.InputOption.TriggerMode.UH, destPin.InputOption.TriggerMode.UH);
			QToneProjectFactory.SetValue(originPin.InputOption.TriggerMode.RI, destPin.InputOption.TriggerMode.RI);
			QToneProjectFactory.SetValue(originPin.InputOption.Debounce, destPin.InputOption.Debounce);

			if (!IsTriggerPin(key))
			{
				// OUTPUT Option
				QToneProjectFactory.SetValue(originPin.OutputOption.OutputType, destPin.OutputOption.OutputType);
				QToneProjectFactory.SetValue(originPin.OutputOption.ConnectType, destPin.OutputOption.ConnectType);
			}
			else
			{ // TRIGGER_x
			  //** Input Option
				QToneProjectFactory.SetValue(originPin.InputOption.TriggerFunction, destPin.InputOption.TriggerFunction);
				QToneProjectFactory.SetValue(originPin.InputOption.Reset, destPin.InputOption.Reset);
			}
		}

		/// <summary>
		/// This override and the ones below with empty bodies leave their base steps as no-ops for
		/// NY2.
		/// </summary>
		protected override void SetMuteSection(QToneProject originProject, QToneProject destProject) { }

		protected override void SetSentences_Page2(QToneProject originProject, QToneProject destProject) { }

		/// <summary>
		/// Uses the same NY2Option guard as SetOption and copies only the toggle key, repeating the
		/// copy made there.
		/// </summary>
		protected override void SetAfterOption(QToneProject originProject, QToneProject destProject)
		{
			var originOption = originProject.Option as NY2Option;
			var destOption = destProject.Option as NY2Option;
			if (originOption == null || destOption == null) return;

			QToneProjectFactory.SetValue(originOption.ToggleOnOff.Key, destOption.ToggleOnOff.Key);
		}

		protected override void SpecialTreatment(QToneProject destProject)
		{
			// The count check keeps the last-item index from becoming -1. A voice counts as used
			// if it has a path or a non-zero mute. A new 8-bit section is then added only if it
			// fits, so with 3 of 4 used one is added, and with 4 of 4 none is.
			if (destProject.VoiceSection.Items.Count > 0)
			{
				var lastVoice = destProject.VoiceSection.Items[destProject.VoiceSection.Items.Count - 1] as NY2VoiceSection;
				if (lastVoice != null)
				{
					if ((string.IsNullOrEmpty(lastVoice.Path.Value) == false) || (lastVoice.Mute.Value != 0))
					{
						if (destProject.VoiceSection.Items.Count + 1 <= destProject.VoiceSection.Max)
							destProject.AddVoiceSection(VoiceEncodingFactor.NY2_8bit);
					}
				}
			}

			// Unlike voices, a MIDI section counts as used only by its path; mute is not checked.
			if (destProject.MidiSection.Items.Count > 0)
			{
				var lastMidi = destProject.MidiSection.Items[destProject.MidiSection.Items.Count - 1] as NY2MidiSection;
				if ((lastMidi != null && string.IsNullOrEmpty(lastMidi.Path.Value) == false))
				{
					if (destProject.MidiSection.Items.Count + 1 <= destProject.MidiSection.Max)
						destProject.AddMidiSection((PlayTempo)117);
				}
			}

			// If the last first-table step has a section assigned and one more step fits, a step
			// with that step's SentenceNO and a null section is appended.
			if (destProject.Sentences.Items[StepTableType.Step1st].Count > 0)
			{
				var lastStep = destProject.Sentences.Items[StepTableType.Step1st][destProject.Sentences.Items[StepTableType.Step1st].Count - 1];
				if (lastStep.Section.Value != null && destProject.Sentences[StepTableType.Step1st].Count + 1 <= destProject.Sentences[StepTableType.Step1st].MaxStepCount)
					destProject.AddStep(StepTableType.Step1st, lastStep.SentenceNO, null);
			}
		}

		protected override void POPSentence_2nd(QToneProject originProject, QToneProject destProject) { }
		#endregion
	}
}
