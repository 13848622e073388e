/*
 * Keeps an NY2 project consistent after edits. It re-encodes MIDI and voice sections when their
 * files change on disk, or when a section's path or encoding factor changes, and it checks a
 * proposed path before the change is accepted. When global options or a pin's mode change, it
 * re-runs the dependent option, pin, sentence and step rules. Each class overrides Excuse, reads
 * the changed Value together with its Section or Pin from the base class, and hands most of the
 * work to static helpers in NY2CARule and GlobalRule. The encoding rules pass themselves to
 * EncodeFactory, and their EncodeFinally methods forward an encoded result with the project to
 * NY2CARule's shared finally rules.
 */
namespace Quaneno.QTone.Core.Rules
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.IO;


	using Quaneno.Core;
	using Quaneno.Bin.Core.Options;

	using Quaneno.MIDIConverter.NY2;

	using Quaneno.QTone.Core;
	using Quaneno.QTone.Coro;
    using Quaneno.QTone.Core.Collection;

	using Quaneno.QTone.Core.Factory;


	using Quaneno.Audio.Encode;
	using Quaneno.Audio.Encode.NY3;


	#region reload rule
	/// <summary>
	/// NY2 compoment automatic rule
	/// project load and tab in rule
	/// </summary>
	internal class NY2CARule_ReloadSection:AbstractMidiEncodeRule<string>,IVoiceEncodeRule
	{
		#region constructor
		/// <summary>
		/// NY2 compoment automatic rule
		/// NY2 CA rule of reload section
		/// 
		/// </summary>
		/// <param name="project"></param>
		public NY2CARule_ReloadSection(QToneProject project)
			:base(project) { }
		#endregion


		#region override
		/// <summary>
		/// NY2 compoment automatic rule
		/// NY2 CA rule of reload section
		/// 
		/// Excuse this function project load and tab in rule
		/// </summary>
		public override void Excuse()
		{
			// Holds the MIDI item list's lock for the whole scan, so other code locking the same
			// list waits until every MIDI section has been checked.
			lock (this.Project.MidiSection.Items)
			{
				// OfType skips any section in the list that is not an NY2MidiSection, without
				// throwing.
				foreach (NY2MidiSection sect in this.Project.MidiSection.Items.OfType<NY2MidiSection>())
				{
					// Skips sections with a virtual path and sections whose file no longer exists,
					// so only real files on disk have their timestamps compared.
					if (!sect.IsVirtualPath && System.IO.File.Exists(sect.Path.Value))
					{
						DateTime date = System.IO.File.GetLastWriteTime(sect.Path.Value);
						// Re-encodes only when the file's timestamp on disk differs from the
						// stored LastWriteTime. A file saved by another program after the project
						// loaded gets a new write time and is re-encoded; an untouched file is
						// left as it is.
						if (sect.LastWriteTime != date)
						{
							var config = new EncodeMidiSectionConfig(this.Project, sect, ChannelModeType.NY2Extend);

							// Reads the Ignore flag before clearing it so the section is encoded.
							// The negated original goes in as the third argument, so a section
							// that was ignored is encoded with false there and any other with
							// true.
							bool isIgnore = config.Section.Ignore;
							config.Section.Ignore = false;
							EncodeFactory.EncodeMidFile(config, this, !isIgnore);
						}
					}
				}
			}
			// Voice pass mirrors the MIDI pass above, under the voice item list's own lock; the
			// MIDI lock is already released by this point.
			lock (this.Project.VoiceSection.Items)
			{
				foreach (NY2VoiceSection sect in this.Project.VoiceSection.Items.OfType<NY2VoiceSection>())
				{
					if (!sect.IsVirtualPath && System.IO.File.Exists(sect.Path.Value))
					{
						DateTime date = System.IO.File.GetLastWriteTime(sect.Path.Value);
						if (sect.LastWriteTime != date)
						{
							var config = new EncodeVoiceSectionConfig(this.Project, sect);
							bool isIgnore = config.Section.Ignore;
							config.Section.Ignore = false;
							EncodeFactory.EncodeVoiceFile(config, this, !isIgnore);
						}
					}
				}
			}
			// Recomputes the total ROM size once, after both passes, so it includes every section
			// re-encoded above.
			this.Project.CaculateTotalRomSize();
		}

		/// <summary>
		/// Completion of a MIDI encode started by this rule; all buffers and timing values go
		/// unchanged to the shared MIDI finally rule together with this project.
		/// </summary>
		public override void EncodeFinally(NY2MidiSection section, List<byte> evDataBuffer, List<byte> otpDataBuffer, short[] sourceData, int midiTempo, long playTime, int alignmentAddressCount, Dictionary<byte, List<NY2ConverterMessage>> outputSignalMessage, bool isChangePlayTempo = true)
		{
			NY2CARule.Midi_Encode_Finally_Rule(this.Project,
				section, evDataBuffer, otpDataBuffer, sourceData, midiTempo, playTime, alignmentAddressCount, outputSignalMessage, isChangePlayTempo);
		}

		/// <summary>
		/// Voice counterpart of the method above; it is a plain public method that satisfies
		/// IVoiceEncodeRule rather than an override.
		/// </summary>
		public void EncodeFinally(NY2VoiceSection section, NY3EncodingResult result, bool isChangePlaySpeed = true)
		{

			NY2CARule.Voice_Encode_Finally_Rule(this.Project, section, result, isChangePlaySpeed);
		}
		#endregion
	}
	#endregion

    #region Before section path change rule
    /// <summary>
    /// NY2 compoment automatic rule
    /// NY2 CA rule before MIDI section path has been changed
    /// 
    /// Excuse this function check midi file and voice file path before file change
    /// </summary>
    internal class NY2CARule_Before_MidiSectionPath_Changed : AbstractSectionRule<string>
    {
        #region constructor
        /// <summary>
        /// NY2 compoment automatic rule
        /// NY2 CA rule before MIDI section path has been changed
        /// </summary>
        /// <param name="project"></param>
        public NY2CARule_Before_MidiSectionPath_Changed(QToneProject project)
            : base(project) { }
        #endregion

        #region override
        /// <summary>
        /// NY2 compoment automatic rule
        /// NY2 CA rule before MIDI section path has been changed
        /// 
        /// Excuse this function check midi file and voice file path before file change
        /// </summary>
        public override void Excuse()
        {
            // Validates only a proposed path that exists on disk; a path to a missing file passes
            // with no checks here.
            if (System.IO.File.Exists(this.Value))
            {
                // When the MIDI collection reports the file as duplicated for this section, an
                // exception carrying error E0020, the path and the section label aborts the
                // change.
                if (this.Project.MidiSection.IsDuplicatedFile(this.Value, this.Section))
                {
                    throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.E0020, this.Value, this.Section.Label));
                }
                // The support check is reached only for an existing, non-duplicated file; its
                // return value is not read here.
                EncodeFactory.IsSupportMidiFile(this.Value);
            }
        }
        #endregion
    }


    /// <summary>
    /// NY2 compoment automatic rule
    /// NY2 CA rule before Voice section path has been changed
    /// 
    /// Excuse this function check midi file and voice file path before file change
    /// </summary>
    internal class NY2CARule_Before_VoiceSectionPath_Changed : AbstractSectionRule<string>
    {
        #region constructor
        /// <summary>
        /// NY2 compoment automatic rule
        /// NY2 CA rule before Voice section path has been changed
        /// </summary>
        /// <param name="project"></param>
        public NY2CARule_Before_VoiceSectionPath_Changed(QToneProject project)
            : base(project) { }
        #endregion

        #region override
        /// <summary>
        /// NY2 compoment automatic rule
        /// NY2 CA rule before Voice section path has been changed
        /// 
        /// Excuse this function check midi file and voice file path before file change
        /// </summary>
        public override void Excuse()
        {
            // Same validation as the MIDI rule above, but the duplicate and support checks go
            // against the voice collection.
            if (System.IO.File.Exists(this.Value))
            {
                if (this.Project.VoiceSection.IsDuplicatedFile(this.Value, this.Section))
                {
                    throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.E0020, this.Value, this.Section.Label));
                }
                EncodeFactory.IsSupportVoiceFile(this.Value);
            }
        }
        #endregion
    }
    #endregion
	#region Section change rule

	


	


	#region Midi section change
	/// <summary>
	/// Re-encodes a MIDI section after its path changes; if the new path has no file, it empties
	/// the section's encoded data and removes the section.
	/// </summary>
	internal class NY2CARule_MidiSectionPath_Changed : AbstractSectionRule<string>,IMidiEncodeRule
	{
		#region constructor
		protected System.Globalization.CultureInfo CultureInfo { get; private set; }
		public NY2CARule_MidiSectionPath_Changed(QToneProject project)
			: base(project) { }
		#endregion

		#region override
		/// <summary>
		/// 重新編碼音樂檔案
		/// </summary>
		public override void Excuse()
		{
			
			// Locking the section serialises rule runs on the same section, so two path changes
			// cannot start encodes of it at once.
			lock (this.Section)
			{

				NY2MidiSection _section = this.Section as NY2MidiSection;
				if (_section != null)
				{
					// Cancels any encode in progress first, so that the spin-wait below is not
					// left waiting on a full encode that is no longer wanted.
					if (_section.Configure != null) _section.Configure.Cancel();
					//若舊檔名存在，編碼正在進行，則等待
					if (!string.IsNullOrEmpty(this.Value)) System.Threading.SpinWait.SpinUntil(() => !_section.IsEncodeing);
					// Tests the section's current Path, not this.Value, to choose between
					// re-encoding and removal.
					if (System.IO.File.Exists(_section.Path.Value))
					{
						var config = new EncodeMidiSectionConfig(this.Project, _section, ChannelModeType.NY2Extend);

						bool isIgnore = config.Section.Ignore;
						config.Section.Ignore = false;
						// As in the reload rule, Ignore is cleared and its negated original value
						// is passed into the encode.
						EncodeFactory.EncodeMidFile(config, this, !isIgnore);
					}
					else
					{
						// No file at the new path: encoded data is set to empty buffers with zero
						// tempo, play time and alignment before the section is removed from the
						// project.
						_section.ModifyEncodeData(
							new byte[] { },
							new byte[] { },
							new short[] { }, 0, 0, 0, new Dictionary<byte, List<NY2ConverterMessage>>());
						GlobalRule.RemoveSection(this.Project, this.Section);

						// The ROM size is recalculated for this section after its data has been
						// emptied.
						this.Project.CalculateVoiceRomSize(_section);
					}
				}
			}
		}
		#endregion

		#region IMidiEncodeRule 成員

		public void EncodeFinally(NY2MidiSection section, List<byte> evDataBuffer, List<byte> otpDataBuffer, short[] sourceData, int midiTempo, long playTime, int alignmentAddressCount, Dictionary<byte, List<NY2ConverterMessage>> outputSignalMessage, bool isChangePlayTempo = true)
		{
			NY2CARule.Midi_Encode_Finally_Rule(this.Project,
				section, evDataBuffer, otpDataBuffer, sourceData, midiTempo, playTime, alignmentAddressCount, outputSignalMessage, isChangePlayTempo);
		}

		#endregion

	}
	#endregion

	#region Voice section change

	/// <summary>
	/// Voice counterpart of the MIDI path-change rule: it re-encodes from the new path or, when no
	/// file exists there, empties and removes the section.
	/// </summary>
	internal class NY2CARule_VoiceSectionPath_Changed : AbstractSectionRule<string>, IVoiceEncodeRule
	{
		#region constructor
		public NY2CARule_VoiceSectionPath_Changed(QToneProject project)
			: base(project) { }
		#endregion

		#region override
		/// <summary>
		/// 重新編碼音樂檔案
		/// </summary>
		public override void Excuse()
		{
			lock (this.Section)
			{

				NY2VoiceSection _section = this.Section as NY2VoiceSection;
				if (_section != null)
				{
					if (_section.Configure != null) _section.Configure.Cancel();
					//若舊檔名存在，編碼正在進行，則等待
					if (!string.IsNullOrEmpty(this.Value)) System.Threading.SpinWait.SpinUntil(() => !_section.IsEncodeing);
					if (System.IO.File.Exists(_section.Path.Value))
					{
						var config = new EncodeVoiceSectionConfig(this.Project, _section);
						bool isIgnore = config.Section.Ignore;
						config.Section.Ignore = false;
						EncodeFactory.EncodeVoiceFile(config, this, !isIgnore);
					}
					else
					{
						// Empties the samples and both byte arrays before removal, so no stale
						// encoded voice data stays on the section.
						_section.ModifySectionData(new short[] { }, new byte[] { }, new byte[] { });
						GlobalRule.RemoveSection(this.Project, this.Section);

						this.Project.CalculateVoiceRomSize(_section);
					}
				}
			}
		}
		#endregion


		#region IVoiceEncodeRule 成員

		public void EncodeFinally(NY2VoiceSection section, NY3EncodingResult result, bool isChangePlaySpeed = true)
		{
			NY2CARule.Voice_Encode_Finally_Rule(this.Project, section, result, isChangePlaySpeed);
		}

		#endregion

	}
	#endregion


	#region Voice section factor change rule
	/// <summary>
	/// NY2 音訊片段編碼偏移量變更
	/// NY2 Voce Encoding Factor Change
	/// </summary>
	internal class NY2CARule_Factor_Changed : AbstractSectionRule<VoiceEncodingFactor>, IVoiceEncodeRule
	{
		#region constructor
		protected System.Globalization.CultureInfo CultureInfo { get; private set; }

		/// <summary>
		/// NY2 音訊片段編碼偏移量變更
		/// NY2 CA Rule Voice Encoding Factor Change
		/// </summary>
		/// <param name="project">專案</param>
		public NY2CARule_Factor_Changed(QToneProject project)
			: base(project) { }
		#endregion

		#region override
		/// <summary>
		/// 重新編碼音樂檔案
		/// </summary>
		public override void Excuse()
		{
			// Unlike the path-change rules, the section's own Path decides the wait, the Ignore
			// flag is left alone and false is always passed into the encode.
			lock (this.Section)
			{

				NY2VoiceSection _section = this.Section as NY2VoiceSection;
				if (_section != null)
				{
					//Cancel encode
					if (_section.Configure != null) _section.Configure.Cancel();

					//若編碼正在進行，則等待
					if (!string.IsNullOrEmpty(_section.Path.Value)) System.Threading.SpinWait.SpinUntil(() => !_section.IsEncodeing);
					if (System.IO.File.Exists(_section.Path.Value))
					{
						EncodeFactory.EncodeVoiceFile(new EncodeVoiceSectionConfig(this.Project, _section), this, false);
					}
					else
					{
						_section.ModifySectionData(new short[] { }, new byte[] { }, new byte[] { });
						GlobalRule.RemoveSection(this.Project, this.Section);

						this.Project.CalculateVoiceRomSize(_section);
					}
				}
			}
		}
		#endregion
		#region IVoiceEncodeRule 成員

		public void EncodeFinally(NY2VoiceSection section, NY3EncodingResult result, bool isChangePlaySpeed = true)
		{
			NY2CARule.Voice_Encode_Finally_Rule(this.Project, section, result, isChangePlaySpeed);
		}

		#endregion
	}
	#endregion

	#endregion
	#region Global option rule
	#region Play tempo change

	/// <summary>
	/// NY2 專用 Step速度變更
	/// NY2 Play Tempo Change
	/// </summary>
	internal class NY2CARule_SectionPlayTempo_Changed : AbstractSectionRule<PlayTempo>
	{
		#region constructor
		/// <summary>
		/// NY2 專用 Step速度變更
		/// NY2 CA Rule Play Tempo Change
		/// </summary>
		/// <param name="project">專案</param>
		public NY2CARule_SectionPlayTempo_Changed(QToneProject project)
			: base(project) { }

		#endregion

		#region override
		/// <summary>
		/// 異動輸出訊號(NY2才有)
		/// </summary>
		public override void Excuse()
		{
			// Walks the steps on both sentence pages; the null test comes before Equals so that
			// steps with no section are skipped instead of throwing. Each step that uses this
			// section gets the tempo rule again.
			foreach (var step in from sentences in new Option_Sentence[] { this.Project.Sentences, this.Project.Sentences_Page2 }
								 from sentence in sentences.Items
								 from step in sentence.Value
								 where step.Section.Value != null
								 where step.Section.Value.Equals(this.Section)
								 select step)
			{
				GlobalRule.OPTION_Step_PlayTempo_Rule(step);
			}
		}
		#endregion
	}
	#endregion



	#region Power on play change rule
	/// <summary>
	/// NY2 上電即啟動模式變更(僅NY2專案)
	/// NY2 Power On Play Change(NY2 Only)
	/// </summary>
	internal class NY2CARule_PowerOnPlay_Changed : AbstractRule<SwitchType>
	{
		#region constructor
		/// <summary>
		/// NY2 上電即啟動模式變更(僅NY2專案)
		/// NY2 Power On Play Change(NY2 Only)
		/// </summary>
		/// <param name="project"></param>
		public NY2CARule_PowerOnPlay_Changed(QToneProject project)
			: base(project) { }
		#endregion


		#region override
		/// <summary>
		/// Runs the four option rules only when the project option is an NY2Option; the OKY step
		/// table rule runs in every case.
		/// </summary>
		public override void Excuse()
		{
			NY2Option option = this.Project.Option as NY2Option;
			if (option != null)
			{
				NY2CARule.SENTENCE_POPSentences_Rule(this.Project, option);
				NY2CARule.OPTION_PowerOnLoop_Rule(option);
				NY2CARule.OPTION_AlarmSnooze_Rule(this.Project, option);
				NY2CARule.OPTION_POPModeSwitch_Rule(option);
			}
			NY2CARule.OKYStepTableRule(this.Project);
		}
		#endregion
	}
	#endregion

	#region Internal feedback change rule
	/// <summary>
	/// NY2 Internal Feedback 
	/// </summary>
	internal class NY2CARule_InternalFeedback_Changed : AbstractRule<SwitchType>
	{
		#region constructor

		/// <summary>
		/// NY2 Internal Feedback Process
		/// </summary>
		/// <param name="project"></param>
		public NY2CARule_InternalFeedback_Changed(QToneProject project)
			: base(project) { }
		#endregion
		#region abstract
		/// <summary>
		/// Re-applies the option rules tied to internal feedback, then the pin, output-signal and
		/// sentence-range rules for each NY2 pin, and finally rebuilds the OKY step table.
		/// </summary>
		public override void Excuse()
		{
			NY2Option option = this.Project.Option as NY2Option;
			if (option != null)
			{
				NY2CARule.OPTION_MatrixCombination_Rule(this.Project, option);
				NY2CARule.OPTION_ModeSwitch_Rule(this.Project, option);
				NY2CARule.OPTION_ModeSwitch_Key_Rule(this.Project, option);
				NY2CARule.OPTION_MotorRecover_Rule(this.Project, option);
				NY2CARule.OPTION_MotorRecover_OutputPin_Rule(option);
				NY2CARule.OPTION_MotorRecover_InputPin_Rule(this.Project, option);
				NY2CARule.OPTION_InternalFeedback_Key_Rule(this.Project, option);

				// Takes the pin objects from the project's pin dictionary and keeps only the
				// NY2Pin instances.
				foreach (NY2Pin localPin in from localPin in this.Project.Pins.Select(pair => pair.Value) where localPin is NY2Pin select localPin)
				{
					NY2CARule.PIN_TriggerMode_UH_Rule(option, localPin);
					NY2CARule.OutputSignal_Rule(option, localPin);
					// An IO3 pin follows the InternalFeedback option, while an IO4 pin follows
					// InternalFeedback_2nd below; other pins skip the step update.
					if (localPin.PinType == PinType.IO3)
					{
						NY2CARule.PIN_OutputType_Rule(option, localPin);
						foreach (NY2Step step in from sentences in new Option_Sentence[] { this.Project.Sentences, this.Project.Sentences_Page2 }
												  from sentence in sentences.Items
												  from step in sentence.Value
												  select step)
						{
							// Rebuilds the step's output-signal list for this pin; inside this
							// branch the PinType test is always true, so the flag reduces to
							// whether InternalFeedback is enabled.
							GlobalRule.ModifyOutputSignalList(this.Project.Chip.ICSeries, step, localPin, option.InternalFeedback.Value == SwitchType.Enable && localPin.PinType == PinType.IO3);
							// && binds tighter than ||, so the step's signal is reset when both
							// enable flags are off, or when its current value is no longer in the
							// rebuilt list. Example: both flags off resets the signal to None even
							// if the list still holds the value.
							if (!localPin.OutputSignalEnabled2 && !localPin.OutputSignalEnabled || !step.OutputSignal[localPin.PinType].List.ContainsKey(step.OutputSignal[localPin.PinType].Value))
							{
								step.OutputSignal[localPin.PinType].Value = StepOutputSignalType.None;
							}
							
						}
					}
					if (localPin.PinType == PinType.IO4)
					{
						NY2CARule.PIN_OutputType_Rule(option, localPin);
						foreach (NY2Step step in from sentences in new Option_Sentence[] { this.Project.Sentences, this.Project.Sentences_Page2 }
												  from sentence in sentences.Items
												  from step in sentence.Value
												  select step)
						{
							// Same update as the IO3 branch, but driven by InternalFeedback_2nd.
							GlobalRule.ModifyOutputSignalList(this.Project.Chip.ICSeries, step, localPin, option.InternalFeedback_2nd.Value == SwitchType.Enable && localPin.PinType == PinType.IO4);
							if (!localPin.OutputSignalEnabled2 && !localPin.OutputSignalEnabled || !step.OutputSignal[localPin.PinType].List.ContainsKey(step.OutputSignal[localPin.PinType].Value))
							{
								step.OutputSignal[localPin.PinType].Value = StepOutputSignalType.None;
							}					
							
						}
					}
					// The sentence-range rules run for every NY2 pin, after any output-signal
					// update in the branches above.
					NY2CARule.SENTENCE_SentenceRange_Rule(option, localPin);
					NY2CARule.SENTENCE_Matrix_SentenceRange_Rule(option, localPin);
				}
			}
			// Rebuilds the OKY step table even when the option is not an NY2Option.
			NY2CARule.OKYStepTableRule(this.Project);
		}
		#endregion
	}
	#endregion
	#endregion


	#region Pin section change
	#region IO Mode change rule
	/// <summary>
	/// NY2 控制埠 IO Mode 模式改變
	/// </summary>
	internal class NY2CARule_PIN_IOMode_Changed : AbstractPinRule<PinIoModeType>
	{

		#region constructor

		/// <summary>
		/// NY2 控制埠 IO Mode 模式改變
		/// </summary>
		/// <param name="project"></param>
		public NY2CARule_PIN_IOMode_Changed(QToneProject project) : base(project) { }
		#endregion

		#region abstract
		/// <summary>
		/// 處理控制埠 IO Mode 是否變動其他模式
		/// </summary>
		public override void Excuse()
		{
			NY2Option option = this.Project.Option as NY2Option;
			// The pin is null when the key is missing from the project or its value is not an
			// NY2Pin; the whole rule is skipped in that case.
			NY2Pin pin = this.Project.Pins.ContainsKey(this.Pin) ? this.Project.Pins[this.Pin] as NY2Pin : null;
			if (option != null && pin != null)
			{
				// Option-level rules run first, then this pin's trigger, input, output and
				// connection rules, then its output-signal and sentence-range rules.
				NY2CARule.OPTION_Toggle_Rule(this.Project, option);
				NY2CARule.OPTION_EdgeLoop_Rule(this.Project, option);
				NY2CARule.OPTION_Toggle_Key_Rule(this.Project, option);
				NY2CARule.PIN_TriggerMode_EL_Rule(option, pin);
				NY2CARule.PIN_TriggerMode_UH_Rule(option, pin);
				NY2CARule.PIN_TriggerMode_IR_Rule(option, pin);
				NY2CARule.PIN_TriggerFunciton_Rule(option, pin);
				NY2CARule.PIN_ResetOnOff_Rule(this.Project, option, pin);
				NY2CARule.PIN_InputType_Rule(option, pin);
				NY2CARule.PIN_Debounce_Rule(option, pin);
				NY2CARule.PIN_OutputType_Rule(option, pin);
				NY2CARule.PIN_ConnectedType_Rule(option, pin);
				
				NY2CARule.OutputSignal_Rule(option, pin);
				NY2CARule.SENTENCE_SentenceRange_Rule(option, pin);
				NY2CARule.SENTENCE_Matrix_SentenceRange_Rule(option, pin);

				foreach (var step in from sentences in new Option_Sentence[] { this.Project.Sentences, this.Project.Sentences_Page2 }
									 from sentence in sentences.Items
									 from step in sentence.Value
									 select step)
				{
					// The flag is true for an IO3 pin while InternalFeedback is enabled, or for an
					// IO4 pin while InternalFeedback_2nd is enabled; && binds before ||.
					GlobalRule.ModifyOutputSignalList(this.Project.Chip.ICSeries, step, pin, option.InternalFeedback.Value == SwitchType.Enable && pin.PinType == PinType.IO3 || option.InternalFeedback_2nd.Value == SwitchType.Enable && pin.PinType == PinType.IO4);
					// Reads as Input, or as Output while the pin is part of an IO3 or IO4 matrix
					// combination; Output outside such a combination leaves step signals alone.
					if (this.Value == PinIoModeType.Input || this.Value == PinIoModeType.Output &&(NY2CARule.Is_MatrixCombination_IO3(option, this.Pin) || NY2CARule.Is_MatrixCombination_IO4(option,this.Pin)))
					{
						//設定非 InternalFeedback(Input)则禁用InternalFeedback訊號(Output)
						if (!pin.OutputSignalEnabled2)
						{
							// The signal is cleared under this.Pin only when OutputSignalEnabled2
							// is off on the pin.
							step.OutputSignal[this.Pin].Value = StepOutputSignalType.None;
						}
						
					}
				}
				// Reset on/off is applied again to every NY2 pin, not only to the one whose mode
				// changed.
				foreach (NY2Pin localPin in from localPin in this.Project.Pins.Select(pair => pair.Value) where localPin is NY2Pin select localPin)
				{
					NY2CARule.PIN_ResetOnOff_Rule(this.Project, option, localPin);
				}
				NY2CARule.OKYStepTableRule(this.Project);
			}
		}
		#endregion
	}
	#endregion

	#region Trigger Mode of Key change rule
	/// <summary>
	/// NY2 控制埠 UH 觸發模式 不選(None)
	/// </summary>
	internal class NY2CARule_PIN_UH_Changed : AbstractPinRule<PinTriggerMode2>
	{

		#region constructor

		/// <summary>
		/// NY2 控制埠 UH 觸發模式 不選(None)
		/// </summary>
		/// <param name="project"></param>
		public NY2CARule_PIN_UH_Changed(QToneProject project) : base(project) { }
		#endregion

		#region abstract
		/// <summary>
		/// 控制埠與觸發模式變更 至 不選(None)
		/// </summary>
		public override void Excuse()
		{
			// When the UH trigger mode changes, only the IR trigger-mode rule re-runs for this
			// pin; the pin is null if the key is absent or is not an NY2Pin.
			NY2Option option = this.Project.Option as NY2Option;
			NY2Pin pin = this.Project.Pins.ContainsKey(this.Pin) ? this.Project.Pins[this.Pin] as NY2Pin : null;
			NY2CARule.PIN_TriggerMode_IR_Rule(option, pin);
		}
		#endregion

	}
	#endregion
	#endregion

}
