/*
 * Rule classes react to changes in a SpiEncoderProject: its voice and user-defined sections,
 * section parameters, and demo chip settings. Reload rules re-read section files whose last-write
 * time differs from the stored one and refresh the section metadata. The "before path changed"
 * rules reject duplicated or unsupported files by throwing. The path-changed rules recompute
 * section data and re-run the NX1Rule adjustments. The demo rules adjust gain, PWM, voice output
 * and voltage through GlobalRule. Most section rules end by setting RomSize to 0, and failures are
 * rethrown as a plain Exception that carries only the original message.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.Signal.Core;
using Quaneno.SpiEncoder.Core.Factory;
using MessageFactory = Quaneno.SpiEncoder.Core.Factory.MessageFactory;
using System;
using System.IO;

namespace Quaneno.SpiEncoder.Core.Rules {
	/// <summary>
	/// Walks every voice section on each run; sections with a virtual path or a file that no longer
	/// exists are skipped without error.
	/// </summary>
	class NY7Rule_VoiceReloadSection : AbstractRule<string> {
		public NY7Rule_VoiceReloadSection(SpiEncoderProject project) :base(project) { }

		public override void Excuse() {
			foreach(Voice_Section section in Project.VoiceSection.Items) {
				if (!section.IsVirtualPath&&File.Exists(section.Path)) {
					try {
						// Format validation runs before the timestamp comparison, so an
						// unsupported file throws even when it has not changed since the last
						// load.
						EncodeFactory.IsSupportVoiceFile(section.Path, Project.Info.Chip.Value); // 驗證音檔格式
						DateTime newDateTime = File.GetLastWriteTime(section.Path);
						// Only a differing write time triggers the re-read; if the stored and
						// current times are equal, the section is left exactly as it was.
						if (section.LastWriteTime != newDateTime) {
							AudioSourceResult audioSourceResult = AudioManager.Read(section.Path);
							if (!audioSourceResult.IsReadOk)
								throw new Exception(audioSourceResult.Message);
							// If the source is not an IRawAudioSource, this is null and the Reload
							// call below is skipped.
							IRawAudioSource rawAudioSource = audioSourceResult.AudioSource as IRawAudioSource;
							// 註冊資料暫存
							if (rawAudioSource != null)
								EncodeFactory.AudioSourceRecord.Add(section.Path, rawAudioSource);
							// 修改資訊
							if (rawAudioSource != null)
							section.Reload(
								newDateTime,
								rawAudioSource.Format.SamplesPerSecond,
								rawAudioSource.Format.SampleCount,
								audioSourceResult.AudioSource.FileType,
								(audioSourceResult.AudioSource as TelrevanFile)?.FileInfo?.SyncCount ?? 32,
								audioSourceResult.AudioSource.FileType != FileType.FilterCoefficient ? rawAudioSource.Marks.Count : 0
							);
							// The play speed is recomputed from the section's SampleRate whether
							// or not Reload ran above.
							NY7Option? ny7Option = section.Options.GetOption<NY7Option>();
							if (ny7Option is not null)
								ny7Option.PlaySpeed.Value = GlobalRule_VALRATRA.GetPlaySpeed(section.SampleRate);
							if (!string.IsNullOrEmpty(section.Path))
								section.FileSize = new FileInfo(section.Path).Length;
							section.RomSize = 0;
						}
					} catch (Exception ex) {
						// On any failure, every step that points at this section is detached
						// first, and then the path is cleared. As a result, no step is left
						// referencing a section without a file. The loop over the remaining
						// sections stops at the rethrow.
						foreach (Step step in Project.Sentences.Items) 
							if (step.Section.Value != null && step.Section.Value.Equals(section))
								step.Section.Value = null;
						section.Path = string.Empty;
						section.RomSize = 0;
						throw new Exception(ex.Message);
					}
				}
			}
		}
	}

	/// <summary>
	/// Assigns each user-defined section to the inherited Section in turn and runs the
	/// single-section reload; after the loop, Section still holds the last item.
	/// </summary>
	class NY7Rule_UserDefinedReloadSections : NY7Rule_UserDefinedReloadSection {
		public NY7Rule_UserDefinedReloadSections(SpiEncoderProject project) : base(project) { }
		public override void Excuse() {
			foreach (UserDefined_Section section in Project.UserDefinedSection.Items) {
				Section = section;
				base.Excuse();
			}
		}
	}

	/// <summary>
	/// Reloads the one section held in Section. Unlike the voice reload, validation happens only
	/// after the timestamp shows a change.
	/// </summary>
	class NY7Rule_UserDefinedReloadSection : AbstractUserDefined_SectionRule<string, UserDefined_Section> {

		public NY7Rule_UserDefinedReloadSection(SpiEncoderProject project) :base(project) { }

		public override void Excuse() {
			if (!Section.IsVirtualPath && File.Exists(Section.Path.Value)) {
				try {
					DateTime newDateTime = File.GetLastWriteTime(Section.Path.Value);
					if (Section.LastWriteTime != newDateTime) {
						EncodeFactory.IsSupportUserDefinedFile(Section.Path.Value, false); // 驗證音檔格式
						GlobalRule.ReloadUserDefinedSectionData(Project, newDateTime, Section);
						if (!string.IsNullOrEmpty(Section.Path.Value))
							Section.FileSize = new FileInfo(Section.Path.Value).Length;
						Section.RomSize = 0;
					}
				} catch (Exception ex) {
					// Clears the path and RomSize but, unlike the voice reload, does not detach
					// any steps that use this section.
					Section.Path.Value = string.Empty;
					Section.RomSize = 0;
					throw new Exception(ex.Message);
				}
			}
		}
	}

	class NY7Rule_RemoveSection : AbstractSectionRule<ISection> {

		public NY7Rule_RemoveSection(SpiEncoderProject project) :base(project) { }

		public override void Excuse() {
			// Removal is delegated entirely to the VALRATRA global rule with the current Section.
			GlobalRule_VALRATRA.RemoveSection(Project,Section);
		}
	}

	/// <summary>
	/// Runs before a voice section's path is replaced. Value is the candidate path, and Section
	/// still holds the old state.
	/// </summary>
	class NY7Rule_BeforeVoiceSectionPathChanged :AbstractSectionRule<string, Voice_Section>{
		public NY7Rule_BeforeVoiceSectionPathChanged(SpiEncoderProject project) :base(project) { }
		public override void Excuse() {
			try {
				// 如果是虛擬音檔，不作處理
				if (!Section.IsVirtualPath && File.Exists(Value)) {
					// 驗證音檔
					string? rep = Project.VoiceSection.IsDuplicatedFile(Value, Section);
					// A non-null rep means another section already uses this file; E0000 is raised
					// with both the candidate path and rep.
					if (rep != null)
						throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0000, Value, rep));
					EncodeFactory.IsSupportVoiceFile(Value, Project.Info.Chip.Value); // 驗證音檔格式

				}
			} catch (Exception ex) {
				throw new Exception(ex.Message);
			}
		}
	}

	/// <summary>
	/// Same pre-change check as the voice rule, but duplicates are searched among the user-defined
	/// sections and validated as user-defined files.
	/// </summary>
	class NY7Rule_BeforeUserDefinedSectionPathChanged : AbstractUserDefined_SectionRule<string, UserDefined_Section> {
		public NY7Rule_BeforeUserDefinedSectionPathChanged(SpiEncoderProject project) : base(project) { }
		public override void Excuse() {
			try {
				// 如果是虛擬音檔，不作處理
				if (!Section.IsVirtualPath && File.Exists(Value)) {
					// 驗證音檔
					string? rep = Project.UserDefinedSection.IsDuplicatedFile(Value, Section);
					if (rep != null)
						throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0000, Value, rep));
					EncodeFactory.IsSupportUserDefinedFile(Value, false); // 驗證音檔格式

				}
			} catch (Exception ex) {
				throw new Exception(ex.Message);
			}
		}
	}

	/// <summary>
	/// Runs after a voice section's path has changed and rebuilds the data that depends on the new
	/// file.
	/// </summary>
	class NY7Rule_VoiceSectionPathChanged : AbstractSectionRule<string, Voice_Section> {

		public NY7Rule_VoiceSectionPathChanged(SpiEncoderProject project) : base(project) { }

		public override void Excuse() {
			// ModifySectionData runs before the play speed is set, so the speed is computed from
			// the SampleRate present after that call.
			NY7Rule.ModifySectionData(Project, Section);
			// 修正播放速度
			NY7Option? ny7Option = Section.Options.GetOption<NY7Option>();
			if (ny7Option is not null)
				ny7Option.PlaySpeed.Value = GlobalRule_VALRATRA.GetPlaySpeed(Section.SampleRate);

			#region 與音源形態相依設定修改
			// 虛擬音檔
			if (!Section.IsVirtualPath && File.Exists(Section.Path)) {
				IRawAudioSource? rawAudioSource;
				// 讀取暫存資料
				Tuple<ResourceInformation<IRawAudioSource>, ResourceInformation<IRawAudioSource>?>? record = EncodeFactory.AudioSourceRecord.Search(Section.Path);

				// Item2 holds a cached source for this path when one exists. Otherwise the file is
				// read, and the result is cached under Item1 for later lookups.
				if (record.Item2 != null)
					rawAudioSource = record.Item2.Source;
				else {
					// If the read does not yield an IRawAudioSource, SampleDataLength keeps its
					// old value, but FileSize is still refreshed below.
					rawAudioSource = AudioManager.Read(Section.Path).AudioSource as IRawAudioSource;
					if(rawAudioSource != null)
						EncodeFactory.AudioSourceRecord.Add(record.Item1, rawAudioSource);
				}
				if (rawAudioSource != null)
					Section.SampleDataLength = rawAudioSource.Format.SampleCount;
				Section.FileSize = new FileInfo(Section.Path).Length;
			}
			// 重新调整
			NX1Rule.SubbandBandwidthRule(Section, true);
			// The subband, loop and QioNumber rules run in this order before the mark rule; all
			// but the mark rule receive true.
			NX1Rule.LoopRule(Section,true);
			NX1Rule.QioNumberRule(Section, true);

			/// 記號
			NX1Rule.MarkRule(Section);
			// ROM大小清空
			Section.RomSize = 0;
			#endregion
		}
	}

	/// <summary>
	/// An encoding-factor change alters nothing except RomSize.
	/// </summary>
	class NY7Rule_SectionFactorChanged : AbstractSectionRule<VoiceEncodingFactor, Voice_Section> {
		public NY7Rule_SectionFactorChanged(SpiEncoderProject project) :base(project) { }

		public override void Excuse() {
			// 只影響音源，預設強制編碼
			Section.RomSize = 0;
		}
	}

	class NY7Rule_DemoVoiceOutputChanged : AbstractRule<VoiceOutputTypes> {
		public NY7Rule_DemoVoiceOutputChanged(SpiEncoderProject project) :base(project) { }

		public override void Excuse() {
			// Nothing is adjusted unless the project carries an VALRATRA information option of the
			// expected type.
			if (!Project.Info.Options.ContainsKey(ChipSeries.VALRATRA))
				return;
			// A missing key or an option of another type makes the rule return without changes.
			NY7InformationOption? option = Project.Info.Options[ChipSeries.VALRATRA] as NY7InformationOption;
			if (option == null)
				return;

			// The PP gain is adjusted before the PWM, and both use the option's current
			// VoiceOutput.
			GlobalRule.ModifyPpGain(Project.Info.Chip.Value, Project.Info.ICBody.Value, option.PpGain, option.VoiceOutput);
			// 修正PWM
			GlobalRule.ModifyPwm(option.PWM, option.VoiceOutput.Value);
		}
	}

	class NY7Rule_DemoChipSeriesChange : AbstractRule<ChipSeries> {
		public NY7Rule_DemoChipSeriesChange(SpiEncoderProject project) :base(project) { }

		public override void Excuse() {
			if (!Project.Info.Options.ContainsKey(ChipSeries.VALRATRA))
				return;
			NY7InformationOption? option = Project.Info.Options[ChipSeries.VALRATRA] as NY7InformationOption;
			if (option == null)
				return;
            // Value is the newly selected ChipSeries. Voice output is adjusted first, so the
            // following PP gain call sees the updated output.
            GlobalRule.ModifyVoiceOutput(Project.Info.Chip.Value, null, Value, option.VoiceOutput);
			GlobalRule.ModifyPpGain(Project.Info.Chip.Value, Value, option.PpGain, option.VoiceOutput);
		}
	}

	class NY7Rule_UserDefinedSectionPathChanged : AbstractUserDefined_SectionRule<string, UserDefined_Section>{
		public NY7Rule_UserDefinedSectionPathChanged(SpiEncoderProject project) : base(project) { }

		public override void Excuse() {
			GlobalRule.ModifyUserDefinedSectionData(Project, Section);
		}
	}

	/// <summary>
	/// Forwards the new voltage type unchanged to the registry voltage update.
	/// </summary>
	class NY7Rule_DemoVoltageSupplyChanged : AbstractRule<VoltageType> {
		public NY7Rule_DemoVoltageSupplyChanged(SpiEncoderProject project) : base(project) { }

		public override void Excuse() {
			GlobalRule.ModifyRegistryVoltage(Value);
		}
	}
	/// <summary>
	/// Any padding change on a voice section only resets RomSize.
	/// </summary>
	class NY7Rule_VoiceSectionPaddingChanged : AbstractSectionRule<int, Voice_Section> {
		public NY7Rule_VoiceSectionPaddingChanged(SpiEncoderProject project) : base(project) { }
		public override void Excuse() {
			Section.RomSize = 0;
		}
	}

	/// <summary>
	/// Any padding change on a user-defined section likewise only resets RomSize.
	/// </summary>
	class NY7Rule_UserDefinedSectionPaddingChanged : AbstractUserDefined_SectionRule<int, UserDefined_Section> {
		public NY7Rule_UserDefinedSectionPaddingChanged(SpiEncoderProject project) : base(project) { }
		public override void Excuse() {
			Section.RomSize = 0;
		}
	}
}
