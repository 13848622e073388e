/*
 * Converts an Md2File into one packed output file. It first builds a timbre database file, one
 * converted MIDI file per entry in MidiFiles, and an XML option file, all inside a fresh temp
 * directory. It then hands the collected paths to QmdFileWriter on a stream opened from the
 * config's provider. A failed conversion step, a missing intermediate file or any exception gives
 * false. The temp directory is deleted in the finally block on every path.
 * ResourceConvertManager.MD2FileConvert sets Md2File.IdbFile before it calls Execute, and the
 * generated-database branch here reads it.
 */
using Quaneno.Audio;
using Quaneno.Audio.Idb3;
using Quaneno.Core;
using Quaneno.Md2FileConverter;
using Quaneno.Md2FileConverter.Core;
using Quaneno.QFile;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Resource.Convert
{
	internal class MD2FileConverter
	{
		internal Md2File Md2File { get; }

		internal MD2FileConvertConfig Config { get; }

		internal string FileName { get; }

		internal MD2FileConverter(Md2File md2File, string fileName, MD2FileConvertConfig config)
		{
			Md2File = md2File;
			FileName = fileName;
			Config = config;
		}

		public bool Execute()
		{
			string tempFileDir = TempFileManager.CreateTempDirectory();
			try
			{
				// Default database name, used when the database is generated; it is replaced when
				// a given database file is copied in.
				var typeFilePath = Path.Combine(tempFileDir, "ConvertMd2.idb3");
                // For IxbeZo with a database path given, that file is copied into the package
                // under its own name instead of being generated. A path that does not exist fails
                // the conversion.
                if (Config.ChipFamily == ChipFamily.IxbeZo && (!string.IsNullOrEmpty(Config.TimbreDatabaseFilePath)))
                {
                    if (!File.Exists(Config.TimbreDatabaseFilePath))
                    {
						return false;
					}
                    typeFilePath = Path.Combine(tempFileDir, Path.GetFileName(Config.TimbreDatabaseFilePath));
                    File.Copy(Config.TimbreDatabaseFilePath, typeFilePath, true);
                }
                else
                {
					var idb3Config = new ConvertIdbSettings
					{
						OutputDirectory = tempFileDir,
						OutputFileName = "ConvertMd2.idb3",
						ChipFamily = Config.ChipFamily
					};
					if (!AudioManager.ConvertToIdb3File(Md2File.IdbFile, idb3Config))
					{
						return false;
					}
				}

				// Checks typeFilePath in both branches, so it covers the copied file and the
				// generated file alike.
				if (!File.Exists(typeFilePath))
				{
					return false;
				}

				// List order is the database file first, then the MIDI files in MidiFiles order,
				// then the option file last; QmdFile receives them in this order.
				var flieList =  new List<string>(){typeFilePath };

				foreach (var midiFile in Md2File.MidiFiles)
				{
					// Each MIDI file keeps its own FileName inside the temp directory, so entries
					// that share a FileName map to the same temp path.
					var midiFilePath = Path.Combine(tempFileDir, midiFile.FileName);
					if (!AudioManager.ConvertToNY5MIDIFile(midiFile,midiFilePath))
					{
						return false;
					}
					if (!File.Exists(midiFilePath))
					{
						return false;
					}
					flieList.Add(midiFilePath);
				}

				var optionFilePath = Path.Combine(tempFileDir, "midiOption.xml");
				// Only MainChipFamily, the NX1 SystemClock, MIDIChannel and OutputSampleRate come
				// from Config; every other value, including the whole IxbeZoConfig section, is
				// fixed text.
				File.WriteAllLines(optionFilePath, new List<string>
				{
					"<?xml version=\"1.0\" encoding=\"utf-8\"?>",
					"<QmdFile Version=\"5\">",
					$"  <MainChipFamily>{Config.ChipFamily}</MainChipFamily>",
					"  <SupportChipFamily>",
					"    <ChipFamily>NX1</ChipFamily>",
					"    <ChipFamily>IxbeZo</ChipFamily>",
					"  </SupportChipFamily>",
					"  <NX1Config>",
					$"    <SystemClock>{Config.SystemClock}</SystemClock>",
					"    <PushPullGain>11</PushPullGain>",
					"    <InitialVolume>6</InitialVolume>",
					"    <VoiceOutput>Push_Pull</VoiceOutput>",
					"    <NoiseFilter>False</NoiseFilter>",
					$"    <MIDIChannel>{Config.MIDIChannel}</MIDIChannel>",
					$"    <OutputSampleRate>{Config.OutputSampleRate}</OutputSampleRate>",
					"  </NX1Config>",
					"  <IxbeZoConfig>",
					"    <SystemClock>2000000</SystemClock>",
					"    <TimeBase>0.256</TimeBase>",
					"    <InitialVolume>5</InitialVolume>",
					"    <VoiceOutput>Auto_Detect</VoiceOutput>",
					"    <NoiseFilter>False</NoiseFilter>",
					"    <EnvelopeServiceTime>5.12</EnvelopeServiceTime>",
					"    <EnvelopeDecayTime>50</EnvelopeDecayTime>",
					"  </IxbeZoConfig>",
					"</QmdFile>",
				});

				if (!File.Exists(optionFilePath))
				{
					return false;
				}

				flieList.Add(optionFilePath);

				// The output name is the input file name with its extension replaced, e.g.
				// "song.md2" becomes "song." followed by the QmdFile extension.
				using (var outStream = Config.OutputStreamProvider.Open($"{Path.GetFileNameWithoutExtension(FileName)}.{EnumEx.GetFileTypeExtension(FileType.QmdFile)}"))
				{
					// The writer is created and disposed with an empty body, so any writing it
					// does happens in those two steps, before outStream is disposed.
					using (new QmdFileWriter(outStream, new QmdFile(flieList)))
					{

					}
				}
				return true;
			}
			catch
			{
				return false;
			}
			finally
			{
				// Runs after every return above as well, including the early false returns.
				IOUtils.SafeDeleteDirectory(tempFileDir);
			}
		}
	}
}
