/*
 * Writes a code file, an optional configure file and optional kernel files, then passes the code
 * file and family info chunks to QCodeBuildManager and writes a .user file from its result. Build
 * trims and restores trailing blank entries the same way the NY3 generator does. Its finally block
 * also deletes any temporary directory and copies the single used-ROM figure from the result into
 * the chip. The size methods only sum the lengths of encoded section data.
 */
using Ionic.Zip;
using Quaneno.Bin.Core.Options;
using Quaneno.Configure;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.QSpeech.Build;
using Quaneno.QSpeech.Core.BinFiles;
using Quaneno.QSpeech.Core.BinFiles.NY4;
using Quaneno.QSpeech.Core.BinInfo;
using Quaneno.QSpeech.Core.BinInfo.NY4;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Project;
using Quaneno.QSpeech.Core.Properties;
using Quaneno.Tools.QSpeech;
using Quaneno.Util;
using Quaneno.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;

namespace Quaneno.QSpeech.Core
{
	/// <summary>
	/// Builds NY4AB, NY4BB and IxbeZo projects into a code file plus a ROM image. It works through
	/// the family-specific builder and info generator.
	/// </summary>
	public class NY4BinFileGenerater : IBinFileGenerate
	{
		/// <summary>
		/// Build hands the handlers subscribed at that moment to the build manager, so subscribe
		/// before calling Build.
		/// </summary>
		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		/// <summary>
		/// Reads the project for the series, builds it, and reports the chip's ROM figures, which
		/// the finally block updates whenever a build result exists.
		/// </summary>
		public QSpeechConsoleResultMessage Build(string path, ChipSeries series, QSpeechProjectBuildConfig config, CancellationToken cancellationToken)
		{
			QSpeechProject project = QSpeechProjectManager.Read(path, series);
			Build(path, project, config, cancellationToken);
			return new QSpeechConsoleResultMessage(project.Chip.RomUsed, project.Chip.RomSize);
		}

		public void Build(string path, QSpeechProject project, QSpeechProjectBuildConfig config, CancellationToken cancellationToken)
		{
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
			// Starts as the project's default factor and is replaced by the factor of a trimmed
			// voice section.
			VoiceEncodingFactor factor = project.DefaultFactor;
			int muteCount = project.MuteSection.Items.Count;
			if (muteCount > 0 && project.MuteSection.Items[project.MuteSection.Items.Count - 1].Mute.Value == 0)
			{
				muteCount--;
			}
			int minVoiceCount = ((muteCount > 0) ? 1 : 2);
			// Trimming follows the NY3 rules: an empty-path, mute-zero last voice section; a
			// mute-zero last mute section; and a last step without a section in tables of more
			// than one step.
			if (project.VoiceSection.Enabled && project.VoiceSection.Items.Count >= minVoiceCount && project.VoiceSection.Items[project.VoiceSection.Items.Count - 1].Path.Value == "" && project.VoiceSection.Items[project.VoiceSection.Items.Count - 1].Mute.Value == 0)
			{
				voiceSectionRemoved = true;
				factor = project.VoiceSection.Items[project.VoiceSection.Items.Count - 1].Factor.Value;
				project.RemoveVoiceSection(project.VoiceSection.Items.Count - 1);
			}
			if (project.MuteSection.Enabled && project.MuteSection.Items.Count > 0 && project.MuteSection.Items[project.MuteSection.Items.Count - 1].Mute.Value == 0)
			{
				muteSectionRemoved = true;
				project.RemoveMuteSection(project.MuteSection.Items.Count - 1);
			}
			if (project.Sentences.Enabled)
			{
				foreach (KeyValuePair<StepTableType, NY3StepTable> item in project.Sentences.Items)
				{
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
			if (cancellationToken.IsCancellationRequested)
			{
				throw new Exception(Quaneno.QSpeech.Core.Factory.MessageFactory.GetMessage(ErrorCode.E0059));
			}
			// Stays null unless the build manager fills it; the finally block uses it to decide
			// whether to update the chip's ROM figures.
			BuildResult result = null;
			// Set only for a full IxbeZo build; when non-empty, the finally block deletes the
			// directory.
			string tempDirectory = string.Empty;
			try
			{
				// IxbeZo emits assembly source; the other families emit a .qc file.
				string qcFilePath = Path.ChangeExtension(path, (project.Chip.ICSeries == ChipSeries.IxbeZo) ? "asm" : "qc");
				if (SystemInfo.AreAccessRulesProtected(path) && !SystemInfo.IsUserAdministrator)
				{
					throw new Exception(Quaneno.QSpeech.Core.Factory.MessageFactory.GetMessage(ErrorCode.E0057, qcFilePath));
				}
				// The code, output and .user files from an earlier build are removed first, so
				// after a failed build none of them is left over from a previous run.
				if (File.Exists(qcFilePath))
				{
					File.Delete(qcFilePath);
				}
				string binFilePath = Path.ChangeExtension(path, FileType.NY.GetFileTypeExtension());
				if (File.Exists(binFilePath))
				{
					File.Delete(binFilePath);
				}
				string userFilePath = Path.ChangeExtension(path, "user");
				if (File.Exists(userFilePath))
				{
					File.Delete(userFilePath);
				}
				IQCBuilder builder = GetBuilder(project.Chip.ICSeries);
				// Validation runs before any content is generated or written.
				builder.CheckProjectForBuild(project);
				if (cancellationToken.IsCancellationRequested)
				{
					throw new Exception(Quaneno.QSpeech.Core.Factory.MessageFactory.GetMessage(ErrorCode.E0059));
				}
				string contents = builder.Build(project);
				// Can be null, and then no configure file is written.
				AbstractConfigureFile configureFile = builder.BuildConfigure(project);
				string outputQcPath;
				// For a full IxbeZo build, the code file goes to a temporary directory unless it
				// was explicitly requested. Only the .bin files are then copied next to the
				// project.
				if (project.Chip.ICSeries == ChipSeries.IxbeZo && !config.OnlyBuildQcFile && !config.ForcedOutputQcFile)
				{
					tempDirectory = TempFileManager.CreateTempDirectory();
					outputQcPath = Path.Combine(tempDirectory, Path.GetFileName(qcFilePath));
				}
				else
				{
					outputQcPath = qcFilePath;
				}
				File.WriteAllText(outputQcPath, contents, Encoding.UTF8);
				if (configureFile != null)
				{
					// Written beside the code file with the same base name.
					ConfigureFileManager.Write(Path.ChangeExtension(outputQcPath, FileType.Configure.GetFileTypeExtension()), configureFile);
				}
				// Kernel files from the embedded zip are unpacked into the code file's directory,
				// overwriting files already there. In a full IxbeZo build that directory is the
				// temporary one.
				if (project.Chip.ICSeries == ChipSeries.IxbeZo && config.GenerateKernel)
				{
					using MemoryStream stream = new MemoryStream(Properties.Resources.Kernel_IxbeZo);
					using ZipFile zipFile = ZipFile.Read(stream);
					zipFile.ExtractAll(Path.GetDirectoryName(outputQcPath), ExtractExistingFileAction.OverwriteSilently);
				}
				if (cancellationToken.IsCancellationRequested)
				{
					throw new Exception(Quaneno.QSpeech.Core.Factory.MessageFactory.GetMessage(ErrorCode.E0059));
				}
				// Returning here still runs the finally block, which restores trimmed entries.
				// Result stays null, so the ROM figures are left unchanged.
				if (config.OnlyBuildQcFile)
				{
					return;
				}
				QCodeBuildManager buildManager = new QCodeBuildManager();
				buildManager.ProgressChanged = this.ProgressChanged;
				// Info chunks from the family-specific generator are passed to the build manager
				// along with the code file.
				List<IExternalRiffSerializable> externalChunks = GetInfoGenerater(project.Chip.ICSeries).GenerateBinFileInfo(project);
				if (cancellationToken.IsCancellationRequested)
				{
					throw new Exception(Quaneno.QSpeech.Core.Factory.MessageFactory.GetMessage(ErrorCode.E0059));
				}
				buildManager.Build(outputQcPath, project, BinFileFactory.QuanenoProductName, 65536, out result, externalChunks, cancellationToken);
				if (!string.IsNullOrEmpty(tempDirectory))
				{
					IEnumerable<string> files = Directory.EnumerateFiles(tempDirectory, $"*.{FileType.NY.GetFileTypeExtension()}");
					foreach (string file in files)
					{
						File.Copy(file, Path.Combine(Path.GetDirectoryName(qcFilePath), Path.GetFileName(file)), overwrite: true);
					}
				}
				// The .user file is written only when an output file exists and the build manager
				// returned a result.
				if (File.Exists(binFilePath) && result != null)
				{
					QSpeechProjectManager.WriteUserFile(userFilePath, path, project, result);
				}
				if (cancellationToken.IsCancellationRequested)
				{
					throw new Exception(Quaneno.QSpeech.Core.Factory.MessageFactory.GetMessage(ErrorCode.E0059));
				}
			}
			finally
			{
				// The temporary directory is removed on every exit path once it has been created,
				// before the entries are restored.
				if (!string.IsNullOrEmpty(tempDirectory))
				{
					IOUtils.SafeDeleteDirectory(tempDirectory);
				}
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
				// EV and OTP used figures both take the one UsedROMSize that the build result
				// carries.
				if (result != null)
				{
					project.Chip.RomUsed_EV = result.UsedROMSize;
					project.Chip.RomUsed_OTP = result.UsedROMSize;
					project.Chip.LockRomUsed = true;
					project.Chip.RealRomUsed = true;
				}
			}
		}

		/// <summary>
		/// Sums the lengths of each voice section's EV and OTP encoded data; OTP_ROMUsed_Byte stays
		/// zero. For example, two sections with 100 and 40 bytes of EV data give an EV_ROMUsed of
		/// 140.
		/// </summary>
		public RomsizeResult CalculateTotalROMSize(QSpeechProject project)
		{
			RomsizeResult romsizeResult = new RomsizeResult();
			foreach (NY3Section item in project.VoiceSection.Items)
			{
				romsizeResult.EV_ROMUsed += item.EncodeData_EV.Length;
				romsizeResult.OTP_ROMUsed += item.EncodeData_OTP.Length;
			}
			return romsizeResult;
		}

		/// <summary>
		/// The sizes are the section's own encoded data lengths, and OTP_ROMUsed_Byte stays zero.
		/// </summary>
		public RomsizeResult CalculateVoiceSize(ListRuleOption_Chip chip, NY3Section section)
		{
			return new RomsizeResult
			{
				EV_ROMUsed = section.EncodeData_EV.Length,
				OTP_ROMUsed = section.EncodeData_OTP.Length
			};
		}

		/// <summary>
		/// Returns a new generator on each call; any series other than the three listed gets a
		/// NullQCBuilder.
		/// </summary>
		private IQCBuilder GetBuilder(ChipSeries series)
		{
			switch (series)
			{
			case ChipSeries.NY4AB:
				return new NY4ABQCGenerater();
			case ChipSeries.NY4BB:
				return new NY4BBQCGenerater();
			case ChipSeries.IxbeZo:
				return new IxbeZoQCGenerater();
			default:
				return new NullQCBuilder();
			}
		}

		/// <summary>
		/// Picks the info generator the same way, returning NullInfoGenerater for any other series.
		/// </summary>
		private IBinInfoGenerater GetInfoGenerater(ChipSeries series)
		{
			switch (series)
			{
			case ChipSeries.NY4AB:
				return new NY4ABInfoGenerate();
			case ChipSeries.NY4BB:
				return new NY4BBInfoGenerate();
			case ChipSeries.IxbeZo:
				return new IxbeZoInfoGenerate();
			default:
				return new NullInfoGenerater();
			}
		}
	}
}
