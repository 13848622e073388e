/*
 * Builds an NY3-family project into one output file and estimates ROM usage. Build first trims
 * trailing blank entries from the project: an empty voice section, a mute-zero mute section, and a
 * last step without a section. It then asks series-specific EV and OTP builders for their byte
 * images and writes the combined file. Its finally block re-adds the trimmed entries where room
 * allows, on success, failure and cancellation alike. The size methods use the same builders and
 * write nothing.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Build;
using Quaneno.QSpeech.Core.BinFiles;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Project;
using Quaneno.Tools.QSpeech;
using Quaneno.Util;
using Quaneno.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;

namespace Quaneno.QSpeech.Core
{
	public class NY3BinFileGenerater : IBinFileGenerate
	{
		private static readonly EVBuilderColleciton EVBuilders = new EVBuilderColleciton();

		private static readonly OTPBuilderColleciton OTPBuilders = new OTPBuilderColleciton();

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		/// <summary>
		/// Reads the project file for the given series, builds it next to that file, and reports
		/// the chip's ROM used and ROM size.
		/// </summary>
		public QSpeechConsoleResultMessage Build(string path, ChipSeries series, QSpeechProjectBuildConfig config, CancellationToken cancellationToken)
		{
			QSpeechProject project = QSpeechProjectManager.Read(path, series);
			Build(path, project, config, cancellationToken);
			return new QSpeechConsoleResultMessage(project.Chip.RomUsed, project.Chip.RomSize);
		}

		public void Build(string path, QSpeechProject project, QSpeechProjectBuildConfig config, CancellationToken cancellationToken)
		{
			// Checked before the project is touched, so cancelling here needs no restoration.
			if (cancellationToken.IsCancellationRequested)
			{
				throw new Exception(Quaneno.QSpeech.Core.Factory.MessageFactory.GetMessage(ErrorCode.E0059));
			}
			if (!project.RuleEnable)
			{
				project.RuleTable.RunAllRule?.Excuse();
			}
			bool voiceSectionRemoved = false;
			bool muteSectionRemoved = false;
			Dictionary<StepTableType, int> removedSteps = new Dictionary<StepTableType, int>();
			Dictionary<StepTableType, int> removedStepsPage2 = new Dictionary<StepTableType, int>();
			VoiceEncodingFactor factor = (VoiceEncodingFactor)6;
			// The last mute section is not counted when its mute value is zero, because it is
			// itself trimmed below. For example, three mute sections ending in zero give muteCount
			// 2.
			int muteCount = project.MuteSection.Items.Count;
			if (muteCount > 0 && project.MuteSection.Items[project.MuteSection.Items.Count - 1].Mute.Value == 0)
			{
				muteCount--;
			}
			// If any counted mute section remains, one voice section is enough for trimming.
			// Otherwise at least two are required, so one voice section always remains.
			int minVoiceCount = ((muteCount > 0) ? 1 : 2);
			// Only a last voice section with an empty path and mute value zero is trimmed. Its
			// factor is saved so the finally block can re-add it with the same factor.
			if (project.VoiceSection.Enabled && project.VoiceSection.Items.Count >= minVoiceCount && project.VoiceSection.Items[project.VoiceSection.Items.Count - 1].Path.Value == "" && project.VoiceSection.Items[project.VoiceSection.Items.Count - 1].Mute.Value == 0)
			{
				voiceSectionRemoved = true;
				factor = project.VoiceSection.Items[project.VoiceSection.Items.Count - 1].Factor.Value;
				project.RemoveVoiceSection(project.VoiceSection.Items.Count - 1);
			}
			// A mute-zero last mute section is trimmed; the finally block re-adds it with mute 0
			// and the project's default play speed.
			if (project.MuteSection.Enabled && project.MuteSection.Items.Count > 0 && project.MuteSection.Items[project.MuteSection.Items.Count - 1].Mute.Value == 0)
			{
				muteSectionRemoved = true;
				project.RemoveMuteSection(project.MuteSection.Items.Count - 1);
			}
			if (project.Sentences.Enabled)
			{
				foreach (KeyValuePair<StepTableType, NY3StepTable> item in project.Sentences.Items)
				{
					// In each enabled table with more than one step, a last step with no section
					// is removed and its sentence number is recorded, so at least one step is
					// left.
					if (item.Value.Enabled && item.Value.Count > 1 && project.Sentences[item.Key][item.Value.Count - 1].Section.Value == null)
					{
						removedSteps.Add(item.Key, project.Sentences[item.Key][item.Value.Count - 1].SentenceNO);
						project.RemoveStep(item.Key, item.Value.Count - 1);
					}
				}
			}
			if (project.Sentences_Page2.Enabled)
			{
				foreach (KeyValuePair<StepTableType, NY3StepTable> pageItem in project.Sentences_Page2.Items)
				{
					if (pageItem.Value.Enabled && pageItem.Value.Count > 1 && project.Sentences_Page2[pageItem.Key][pageItem.Value.Count - 1].Section.Value == null)
					{
						removedStepsPage2.Add(pageItem.Key, project.Sentences_Page2[pageItem.Key][pageItem.Value.Count - 1].SentenceNO);
						project.RemoveStep_Page2(pageItem.Key, pageItem.Value.Count - 1);
					}
				}
			}
			try
			{
				if (cancellationToken.IsCancellationRequested)
				{
					throw new Exception(Quaneno.QSpeech.Core.Factory.MessageFactory.GetMessage(ErrorCode.E0059));
				}
				// Any existing output file is deleted first, so a failed build leaves no output
				// from an earlier run.
				string binFilePath = Path.ChangeExtension(path, FileType.NY.GetFileTypeExtension());
				// Throws E0057 with the output path when the project path has protected access
				// rules and the user is not an administrator.
				if (SystemInfo.AreAccessRulesProtected(path) && !SystemInfo.IsUserAdministrator)
				{
					throw new Exception(Quaneno.QSpeech.Core.Factory.MessageFactory.GetMessage(ErrorCode.E0057, binFilePath));
				}
				if (File.Exists(binFilePath))
				{
					File.Delete(binFilePath);
				}
				if (cancellationToken.IsCancellationRequested)
				{
					throw new Exception(Quaneno.QSpeech.Core.Factory.MessageFactory.GetMessage(ErrorCode.E0059));
				}
				IEVBuilder evBuilder = EVBuilders.GetBuilder(project.Chip.ICSeries);
				IOTPBuilder otpBuilder = OTPBuilders.GetBuilder(project.Chip.ICSeries);
				if (cancellationToken.IsCancellationRequested)
				{
					throw new Exception(Quaneno.QSpeech.Core.Factory.MessageFactory.GetMessage(ErrorCode.E0059));
				}
				// Both images are built before anything is written; the EV builder then combines
				// the two into the file contents.
				byte[] ev = evBuilder.Build(project);
				byte[] otp = otpBuilder.Build(project);
				if (cancellationToken.IsCancellationRequested)
				{
					throw new Exception(Quaneno.QSpeech.Core.Factory.MessageFactory.GetMessage(ErrorCode.E0059));
				}
				BinFileManager.Write(Path.ChangeExtension(path, FileType.NY.GetFileTypeExtension()), evBuilder.GenerateBinFile(project, ev, otp));
			}
			finally
			{
				// Each trimmed entry is re-added only while its container is below its maximum.
				if (voiceSectionRemoved && project.VoiceSection.Max > project.VoiceSection.Items.Count)
				{
					project.AddVoiceSection(factor);
				}
				if (muteSectionRemoved && project.MuteSection.Max > project.MuteSection.Items.Count)
				{
					project.AddMuteSection(0, ChipFactory.GetDefaultPlaySpeed(project));
				}
				foreach (KeyValuePair<StepTableType, NY3StepTable> item in project.Sentences.Items)
				{
					// A removed step comes back only if the table is below MaxStepCount. If its
					// sentence number equals the current last step's, it is added without a
					// sentence check; otherwise SentenceCount must also be below MaxSentenceCount.
					// For example, a step from sentence 3 with the last step now in sentence 2
					// needs room for another sentence.
					if (removedSteps.ContainsKey(item.Key) && project.Sentences[item.Key].MaxStepCount > item.Value.Count)
					{
						if (removedSteps[item.Key] == project.Sentences[item.Key][project.Sentences[item.Key].Count - 1].SentenceNO)
						{
							project.AddStep(item.Key, removedSteps[item.Key], null);
						}
						else if (project.Sentences[item.Key].MaxSentenceCount > project.Sentences[item.Key].SentenceCount)
						{
							project.AddStep(item.Key, removedSteps[item.Key], null);
						}
					}
				}
				foreach (KeyValuePair<StepTableType, NY3StepTable> pageItem in project.Sentences_Page2.Items)
				{
					if (removedStepsPage2.ContainsKey(pageItem.Key) && project.Sentences_Page2[pageItem.Key].MaxStepCount > pageItem.Value.Count)
					{
						if (removedStepsPage2[pageItem.Key] == project.Sentences_Page2[pageItem.Key][project.Sentences_Page2[pageItem.Key].Count - 1].SentenceNO)
						{
							project.AddStep_Page2(pageItem.Key, removedStepsPage2[pageItem.Key], null);
						}
						else if (project.Sentences_Page2[pageItem.Key].MaxSentenceCount > project.Sentences_Page2[pageItem.Key].SentenceCount)
						{
							project.AddStep_Page2(pageItem.Key, removedStepsPage2[pageItem.Key], null);
						}
					}
				}
			}
		}

		/// <summary>
		/// The EV size comes from the EV builder. The OTP size is requested twice, once with size
		/// alignment and once without, and the unaligned figure is stored as a byte count.
		/// </summary>
		public RomsizeResult CalculateTotalROMSize(QSpeechProject project)
		{
			IEVBuilder evBuilder = EVBuilders.GetBuilder(project.Chip.ICSeries);
			IOTPBuilder otpBuilder = OTPBuilders.GetBuilder(project.Chip.ICSeries);
			return new RomsizeResult
			{
				EV_ROMUsed = evBuilder.CaculateTotalROMSize(project),
				OTP_ROMUsed = otpBuilder.CaculateTotalROMSize(project, sizeAlignment: true),
				OTP_ROMUsed_Byte = otpBuilder.CaculateTotalROMSize(project, sizeAlignment: false)
			};
		}

		public RomsizeResult CalculateVoiceSize(ListRuleOption_Chip chip, NY3Section section)
		{
			RomsizeResult romsizeResult = new RomsizeResult();
			IEVBuilder evBuilder = EVBuilders.GetBuilder(chip.ICSeries);
			IOTPBuilder otpBuilder = OTPBuilders.GetBuilder(chip.ICSeries);
			// Each figure uses the chip's own body for its own kind and RecommedIC for the other
			// kind. An OTP chip takes its OTP sizes from Value and its EV size from RecommedIC; a
			// non-OTP chip does the reverse.
			if (chip.IsOTP)
			{
				romsizeResult.EV_ROMUsed = evBuilder.CaculateVoiceSize(chip.RecommedIC, section);
				romsizeResult.OTP_ROMUsed = otpBuilder.CaculateVoiceSize(chip.Value, section, sizeAlignment: true);
				romsizeResult.OTP_ROMUsed_Byte = otpBuilder.CaculateVoiceSize(chip.Value, section, sizeAlignment: false);
			}
			else
			{
				romsizeResult.EV_ROMUsed = evBuilder.CaculateVoiceSize(chip.Value, section);
				romsizeResult.OTP_ROMUsed = otpBuilder.CaculateVoiceSize(chip.RecommedIC, section, sizeAlignment: true);
				romsizeResult.OTP_ROMUsed_Byte = otpBuilder.CaculateVoiceSize(chip.RecommedIC, section, sizeAlignment: false);
			}
			return romsizeResult;
		}
	}
}
