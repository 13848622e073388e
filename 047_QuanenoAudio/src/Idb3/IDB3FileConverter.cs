/*
 * Turns an in-memory IdbFileV2Format into an idb3 package for one chip family. Execute checks the
 * settings and sets pitch and sample-rate limits for the chosen family. For every general and
 * percussion patch, ToWaveFile writes the AD and SR sample data as a temporary WAV, resampling it
 * when the rate is out of range. ConvertToXmlSubPatch then builds the XML sub-patch with its loop
 * range, clamped pitches, encoding and envelope nodes. The limit fields are set in Execute and
 * read by both helpers, so the helpers depend on that setup having run first. Finally the XML and
 * WAVs are packed and saved through Idb3File, the temporary WAVs are deleted, and progress moves
 * from 10 through at most 70 to 90 and 100.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Util;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Wave;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Quaneno.Audio.Idb3
{
	/// <summary>
	/// Changes the PatchContent objects of the source file while it works: pitches are clamped,
	/// sample rates are updated after a resample, and stream names are rewritten.
	/// </summary>
	class IDB3FileConverter
	{
		internal IdbFileV2Format IdbFile { get; }

		/// <summary>
		/// Copied from the settings once, in the constructor; Execute checks the settings' own
		/// values but builds the output paths from this copy.
		/// </summary>
		internal string Directory { get; }

		internal string Idb3FileName { get; }

		internal ConvertIdbSettings ConvertIdbSettings { get; }

		/// <summary>
		/// These defaults are the G81 limits; Execute overwrites all four for every accepted family
		/// before any helper reads them.
		/// </summary>
		private int _minPitch = 24;

		private int _maxPitch = 119;

		private int _minSampleRate = 4000;

		private int _maxSampleRate = 62500;

		/// <summary>
		/// With null settings, Directory and Idb3FileName stay null and Execute returns false.
		/// </summary>
		internal IDB3FileConverter(IdbFileV2Format idbFile, ConvertIdbSettings settings)
		{
			IdbFile = idbFile;
			ConvertIdbSettings = settings;
			if (ConvertIdbSettings != null)
			{
				Directory = ConvertIdbSettings.OutputDirectory;
				Idb3FileName = ConvertIdbSettings.OutputFileName;
			}
		}

		/// <summary>
		/// Returns true only after the package is saved and the temporary WAVs are removed. It
		/// returns false for missing input, blank output names, an unsupported family, or any
		/// exception thrown during conversion.
		/// </summary>
		public bool Execute()
		{
			if (IdbFile == null || ConvertIdbSettings == null)
			{
				return false;
			}
			if (ConvertIdbSettings != null)
			{
				// A blank or whitespace-only directory or file name is rejected before any WAV is
				// written.
				if (string.IsNullOrEmpty(ConvertIdbSettings.OutputDirectory) ||
					string.IsNullOrWhiteSpace(ConvertIdbSettings.OutputDirectory))
				{
					return false;
				}
				if (string.IsNullOrEmpty(ConvertIdbSettings.OutputFileName) ||
					string.IsNullOrWhiteSpace(ConvertIdbSettings.OutputFileName))
				{
					return false;
				}
				// Only these five families get past this check, so the switch below never reaches
				// its default branch.
				if (ConvertIdbSettings.ChipFamily != ChipFamily.G81 &&
					ConvertIdbSettings.ChipFamily != ChipFamily.G85 &&
					ConvertIdbSettings.ChipFamily != ChipFamily.G86 &&
					ConvertIdbSettings.ChipFamily != ChipFamily.NXP &&
					ConvertIdbSettings.ChipFamily != ChipFamily.NX1)
				{
					return false;
				}
			}

			var percentage = 0d;

			// Pitch limits are MIDI-style note numbers. NXP and NX1 allow notes down to 12, and
			// G81 accepts sample rates up to 62500 Hz instead of 44100.
			if (ConvertIdbSettings.ChipFamily == ChipFamily.G81)
			{
				_minPitch = 24;
				_maxPitch = 119;
				_minSampleRate = 4000;
				_maxSampleRate = 62500;
			}
			if (ConvertIdbSettings.ChipFamily == ChipFamily.G85)
			{
				_minPitch = 24;
				_maxPitch = 119;
				_minSampleRate = 4000;
				_maxSampleRate = 44100;
			}

			if (ConvertIdbSettings.ChipFamily == ChipFamily.G86)
			{
				_minPitch = 24;
				_maxPitch = 119;
				_minSampleRate = 4000;
				_maxSampleRate = 44100;
			}

			if (ConvertIdbSettings.ChipFamily == ChipFamily.NXP || ConvertIdbSettings.ChipFamily == ChipFamily.NX1)
			{
				_minPitch = 12;
				_maxPitch = 119;
				_minSampleRate = 4000;
				_maxSampleRate = 44100;
			}

			try
			{
				var wavFileList = new List<string>();
				var idb3Xml = new Idb3XmlFile();

				// Falls back to the calling assembly when there is no entry assembly. This
				// assembly supplies the tool name and version written into the XML.
				var assembly = System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly();

				var assemblyProductAttribute = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));
				var assemblyVersionAttribute = (AssemblyVersionAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyVersionAttribute));

				var major = 1;
				var minor = 0;
				var build = 0;
				var revision = 0;

				var version = assemblyVersionAttribute?.Version;
				if (version != null)
				{
					var versionParts = version.Split('.');
					if (versionParts.Length >= 1)
					{
						var parsed = int.TryParse(versionParts[0], NumberStyles.Any, new CultureInfo("en-US"), out major);
						if (!parsed) { major = 1; }
					}
					if (versionParts.Length >= 2)
					{
						var parsed = int.TryParse(versionParts[1], NumberStyles.Any, new CultureInfo("en-US"), out minor);
						if (!parsed) { minor = 0; }
					}
					if (versionParts.Length >= 3)
					{
						var parsed = int.TryParse(versionParts[2], NumberStyles.Any, new CultureInfo("en-US"), out build);
						if (!parsed) { build = 0; }
					}
					if (versionParts.Length >= 4)
					{
						var parsed = int.TryParse(versionParts[3], NumberStyles.Any, new CultureInfo("en-US"), out revision);
						if (!parsed) { revision = 0; }
					}
				}

				var toolInformation = new ToolInformation
				{
					Name = assemblyProductAttribute?.Product ?? string.Empty,
					Version = new System.Version(major, minor, build, revision),
				};

				idb3Xml.ToolInformation = toolInformation;

				percentage = 10d;
				ConvertIdbSettings.RaiseProgressChanged(percentage);

				// The general and percussion sections each cover 30 points of progress. With 3
				// general patches, each one adds 10, so general progress runs from 10 to 40.
				var generalStep = 30d / IdbFile.GeneralPatches.Count;
				var percussionStep = 30d / IdbFile.PercussionPatches.Count;

				var sourceFileList = new List<SourceFile>();

				foreach (var subPatch in IdbFile.GeneralPatches)
				{
					var patch = new Patch
					{
						Number = subPatch.Id,
						Name = subPatch.Name,
					};

					// Progress within one patch. With a step of 10 and 4 sub-patches, each
					// sub-patch adds 2.5.
					var subStep = generalStep / subPatch.SubPatches.Count;

					for (var k = 0; k < subPatch.SubPatches.Count; k++)
					{
						var item = (PatchContent)subPatch.SubPatches[k];

						// The tuple holds the WAV path (empty when nothing was written), the final
						// sample rate, the sample count after any resample, and whether a resample
						// happened.
						var fileInfo = ToWaveFile(Directory, item);
						var sampleCount = fileInfo.Item3;
						
						//重采样循环范围
						var resampleLoopInfo = new Tuple<bool, Quaneno.Audio.Idb2.Range>(false, new Quaneno.Audio.Idb2.Range(0, 0));

						// A sub-patch with no AD or SR data, or no name, produces no WAV and is
						// left out of the patch.
						if (fileInfo.Item1 != string.Empty)
						{
							var sourceFile = new SourceFile
							{
								Name = Path.GetFileName(fileInfo.Item1),
							};
							// Loop indices count 16-bit samples. With an AD of 2000 bytes and an
							// SR of 600 bytes, the loop is 1000..1299. With SR only, it is 0..299.
							// With AD only, no loop range is set here.
							if (item.HasAdPatch)
							{
								if (item.HasSrPatch)
								{
									var loopStartIndex = item.AdPatch.Length / 2;
									var loopEndIndex = (item.AdPatch.Length / 2) + (item.SrPatch.Length / 2) - 1;
									sourceFile.LoopRange = new Quaneno.Audio.Idb2.Range(loopStartIndex, loopEndIndex);
								}
							}
							else if (item.HasSrPatch)
							{
								sourceFile.LoopRange = new Quaneno.Audio.Idb2.Range(0, (item.SrPatch.Length / 2) - 1);
							}
							sourceFile.BasePitch = item.BasePitch.ToString();
							// Length is in bytes, two per sample.
							sourceFile.Length = sampleCount * 2;
							sourceFile.SampleRate = item.SampleRate;

							//判断重采样是否发生改变
							if (fileInfo.Item4)
							{
								//计算重采样循环范围
								var scale = (double)fileInfo.Item2 / sourceFile.SampleRate;
								// Loop indices are scaled by the ratio of the new rate to the old
								// one, and the end index is reduced by one more. For example,
								// resampling 48000 to 44100 Hz (scale 0.91875) turns the loop
								// 1000..1299 into 919..1192.
								var startIndex = (int)Math.Round(sourceFile.LoopRange.StartIndex * scale, MidpointRounding.AwayFromZero);
								var endIndex = (int)Math.Round(sourceFile.LoopRange.EndIndex * scale, MidpointRounding.AwayFromZero) - 1;
								sourceFile.LoopRange = new Quaneno.Audio.Idb2.Range(startIndex, endIndex);

								sourceFile.Length = fileInfo.Item3 * 2;
								sourceFile.SampleRate = fileInfo.Item2;

								// The new rate is written back to the PatchContent, because
								// ConvertToXmlSubPatch converts sample counts to milliseconds
								// using subPatch.SampleRate.
								item.SampleRate = fileInfo.Item2;

								// When the flag is set, ConvertToXmlSubPatch uses this scaled
								// range instead of computing the loop from the AD and SR byte
								// lengths.
								resampleLoopInfo = new Tuple<bool, Quaneno.Audio.Idb2.Range>(true, new Quaneno.Audio.Idb2.Range(startIndex, endIndex));
							}

							// The first source entry with a given file name is kept. A later one
							// is not added to the source list, but its sub-patch still refers to
							// that name.
							var add = false;
							foreach (var file in sourceFileList)
							{
								if (file.Name == sourceFile.Name)
								{
									add = true;
									break;
								}
							}
							if (!add)
							{
								sourceFileList.Add(sourceFile);
							}
							else
							{
								sourceFile = null;
							}

							// The full paths collected here are packed into the idb3 file and
							// deleted afterwards.
							if (!wavFileList.Contains(fileInfo.Item1))
							{
								wavFileList.Add(fileInfo.Item1);
							}

							var sourceWavFileName = Path.GetFileName(fileInfo.Item1);

							var xmlSubPatch = ConvertToXmlSubPatch(item, sourceWavFileName, sampleCount, resampleLoopInfo);
							patch.SubPatches.Add(xmlSubPatch);

							// Reported before the sub-patch's share is added, so the first
							// sub-patch reports the patch's starting percentage.
							var subPatchPercentage = percentage + (k * subStep);
							ConvertIdbSettings.RaiseProgressChanged(subPatchPercentage);
						}
					}
					idb3Xml.Instruments.Add(patch);

					// After the last sub-patch, progress lands exactly on the patch's end value.
					percentage = percentage + generalStep;
					ConvertIdbSettings.RaiseProgressChanged(percentage);
				}

				// Percussion patches have one content each. A patch whose WAV is empty is not
				// added to Percussions and does not advance progress.
				foreach (var perPatch in IdbFile.PercussionPatches)
				{
					var patch = new Patch
					{
						Number = perPatch.Id,
						Name = perPatch.Name,
					};

					var fileInfo = ToWaveFile(Directory, perPatch.Content);
					var sampleCount = fileInfo.Item3;

					//重采样循环范围
					var resampleLoopInfo = new Tuple<bool, Quaneno.Audio.Idb2.Range>(false, new Quaneno.Audio.Idb2.Range(0, 0));

					if (fileInfo.Item1 != string.Empty)
					{
						var sourceFile = new SourceFile
						{
							Name = Path.GetFileName(fileInfo.Item1),
						};
						if (perPatch.Content.HasAdPatch)
						{
							if (perPatch.Content.HasSrPatch)
							{
								var loopStartIndex = perPatch.Content.AdPatch.Length / 2;
								var loopEndIndex = (perPatch.Content.AdPatch.Length / 2) + (perPatch.Content.SrPatch.Length / 2) - 1;
								sourceFile.LoopRange = new Quaneno.Audio.Idb2.Range(loopStartIndex, loopEndIndex);
							}
						}
						else if (perPatch.Content.HasSrPatch)
						{
							sourceFile.LoopRange = new Quaneno.Audio.Idb2.Range(0, (perPatch.Content.SrPatch.Length / 2) - 1);
						}
						sourceFile.BasePitch = perPatch.Content.BasePitch.ToString();
						sourceFile.Length = sampleCount * 2;
						sourceFile.SampleRate = perPatch.Content.SampleRate;

						//判断重采样是否发生改变
						if (fileInfo.Item4)
						{
							//计算重采样循环范围
							var scale = (double)fileInfo.Item2 / sourceFile.SampleRate;
							var startIndex = (int)Math.Round(sourceFile.LoopRange.StartIndex * scale, MidpointRounding.AwayFromZero);
							var endIndex = (int)Math.Round(sourceFile.LoopRange.EndIndex * scale, MidpointRounding.AwayFromZero) - 1;
							sourceFile.LoopRange = new Quaneno.Audio.Idb2.Range(startIndex, endIndex);

							sourceFile.Length = fileInfo.Item3 * 2;
							sourceFile.SampleRate = fileInfo.Item2;

							perPatch.Content.SampleRate = fileInfo.Item2;

							resampleLoopInfo = new Tuple<bool, Quaneno.Audio.Idb2.Range>(true, new Quaneno.Audio.Idb2.Range(startIndex, endIndex));
						}

						var add = false;
						foreach (var file in sourceFileList)
						{
							if (file.Name == sourceFile.Name)
							{
								add = true;
								break;
							}
						}
						if (!add)
						{
							sourceFileList.Add(sourceFile);
						}
						else
						{
							sourceFile = null;
						}

						if (!wavFileList.Contains(fileInfo.Item1))
						{
							wavFileList.Add(fileInfo.Item1);
						}

						var sourceWavFileName = Path.GetFileName(fileInfo.Item1);

						var xmlSubPatch = ConvertToXmlSubPatch(perPatch.Content, sourceWavFileName, sampleCount, resampleLoopInfo);
						patch.SubPatches.Add(xmlSubPatch);

						idb3Xml.Percussions.Add(patch);

						percentage = percentage + percussionStep;
						ConvertIdbSettings.RaiseProgressChanged(percentage);
					}
				}


				idb3Xml.SourceFiles = sourceFileList;

				idb3Xml.Type = IdbType.Midi;
				idb3Xml.IdbFileInfo = new IdbFileInfo();

				//芯片系列
				switch (ConvertIdbSettings.ChipFamily)
				{
					case ChipFamily.G81:
						idb3Xml.IdbFileInfo.IcSeries = "IxbeZo";
						break;
					case ChipFamily.G85:
						idb3Xml.IdbFileInfo.IcSeries = "NY6";
						break;
					case ChipFamily.G86:
						idb3Xml.IdbFileInfo.IcSeries = "VALRATRA";
						break;
					// NXP and NX1 share one series, and they are the only families that also set
					// IcBody.
					case ChipFamily.NXP:
					case ChipFamily.NX1:
						idb3Xml.IdbFileInfo.IcSeries = "NX1";
						idb3Xml.IdbFileInfo.IcBody = "NX1OTP";
						break;
					default:
						break;
				}

				//写入idb3文件
				var ezFile = new Idb3File();
				// The WAV files are registered before the XML is saved into the package, and the
				// package is written to Directory/Idb3FileName.
				ezFile.AddWaveSourceFiles(wavFileList);
				ezFile.SaveIdbFile(idb3Xml);

				var filePath = Path.Combine(Directory, Idb3FileName);
				ezFile.Save(filePath);
				ezFile.Dispose();

				percentage = 90d;
				ConvertIdbSettings.RaiseProgressChanged(percentage);

				// Removes the temporary WAVs that ToWaveFile wrote, once the package has been
				// saved.
				foreach (var file in wavFileList)
				{
					if (File.Exists(file))
					{
						File.Delete(file);
					}
				}

				percentage = 100d;
				ConvertIdbSettings.RaiseProgressChanged(percentage);

				return true;
			}
			catch
			{
				// Any exception ends the conversion with false and no further progress event.
				return false;
			}
		}

		/// <summary>
		/// Builds one XML sub-patch from a PatchContent, the WAV name, the sample count after any
		/// resample, and the optional resampled loop. It clamps the content's pitches in place into
		/// the family's range. The synthesis envelope is laid out from the head length, loop length
		/// and envelope points, and SynthesizedWavTime is rounded up from the last node. When
		/// neither AD nor SR is present, SynthesizeMode and the envelope stay unset.
		/// </summary>
		private SubPatch ConvertToXmlSubPatch(PatchContent subPatch, string wavFileName, int sampleCount, Tuple<bool, Quaneno.Audio.Idb2.Range> reampleLoop)
		{
			var patch = new SubPatch
			{
				Name = subPatch.Name,
				SourceFile = Path.GetFileName(wavFileName),
			};

			if (subPatch.HasAdPatch && subPatch.HasSrPatch)
			{
				patch.SynthesizeMode = "Head+Tail";
			}
			else if (subPatch.HasAdPatch && !subPatch.HasSrPatch)
			{
				patch.SynthesizeMode = "HeadOnly";
			}
			else if (!subPatch.HasAdPatch && subPatch.HasSrPatch)
			{
				patch.SynthesizeMode = "TailOnly";
			}

			//调整音高取值范围
			var minPitchLimit = _minPitch;
			var maxPitchLimit = _maxPitch;

			// The clamps change the PatchContent itself. A base pitch of 10 becomes 12 for NXP or
			// NX1, and 24 for the other families.
			if (subPatch.BasePitch < minPitchLimit)
			{
				subPatch.BasePitch = minPitchLimit;
			}
			else if (subPatch.BasePitch > maxPitchLimit)
			{
				subPatch.BasePitch = maxPitchLimit;
			}

			if (subPatch.MaxPitch < minPitchLimit)
			{
				subPatch.MaxPitch = minPitchLimit;
			}
			else if (subPatch.MaxPitch > maxPitchLimit)
			{
				subPatch.MaxPitch = maxPitchLimit;
			}

			if (subPatch.MinPitch < minPitchLimit)
			{
				subPatch.MinPitch = minPitchLimit;
			}
			else if (subPatch.MinPitch > maxPitchLimit)
			{
				subPatch.MinPitch = maxPitchLimit;
			}

			patch.BasePitch = subPatch.BasePitch.ToString();
			patch.MaxPitch = subPatch.MaxPitch.ToString();
			patch.MinPitch = subPatch.MinPitch.ToString();

			if (subPatch.HasAdPatch)
			{
				if (subPatch.HasSrPatch)
				{
					// Same loop rule as in Execute; a resampled range passed in below replaces it.
					var loopStartIndex = subPatch.AdPatch.Length / 2;
					var loopEndIndex = (subPatch.AdPatch.Length / 2) + (subPatch.SrPatch.Length / 2) - 1;
					patch.LoopRange = new Quaneno.Audio.Idb2.Range(loopStartIndex, loopEndIndex);
				}
			}
			else if (subPatch.HasSrPatch)
			{
				patch.LoopRange = new Quaneno.Audio.Idb2.Range(0, (subPatch.SrPatch.Length / 2) - 1);
			}

			//判断是否要计算重采样后的循环点信息
			if (reampleLoop.Item1)
			{
				patch.LoopRange = reampleLoop.Item2;
			}

			// Only the encoding factor for the selected family is filled in.
			if (ConvertIdbSettings.ChipFamily == ChipFamily.G81)
			{
				patch.EncodingMode.IxbeZoEncodingFactor = new HeadTailEncodingFactor
				{
					HeadEncodingFactor = "ADPCM5",
					TailEncodingFactor = "PCM",
				};
			}

			if (ConvertIdbSettings.ChipFamily == ChipFamily.G85)
			{
				patch.EncodingMode.NY6EncodingFactor = new HeadTailEncodingFactor
				{
					HeadEncodingFactor = "PCM",
					TailEncodingFactor = "PCM",
				};
			}

			if (ConvertIdbSettings.ChipFamily == ChipFamily.G86)
			{
				patch.EncodingMode.NY7EncodingFactor = new HeadTailEncodingFactor
				{
					HeadEncodingFactor = "PCM",
					TailEncodingFactor = "PCM",
				};
			}

			if (ConvertIdbSettings.ChipFamily == ChipFamily.NXP || ConvertIdbSettings.ChipFamily == ChipFamily.NX1)
			{
				patch.EncodingMode.NXPEncodingFactor = new HeadTailEncodingFactor
				{
					HeadEncodingFactor = "M_LAW",
					TailEncodingFactor = "PCM",
				};
			}

			//底波
			var sourceNode1 = new AmplitudeNode(0, 100, AmplitudeNodeType.Line);
			// Sound length in seconds. For example, 44100 samples at 22050 Hz gives 2 s, so the
			// second source node sits at 2000 ms.
			var vv = (double)sampleCount / subPatch.SampleRate;
			var sourceNode2 = new AmplitudeNode(vv * 1000, 100, AmplitudeNodeType.Line);
			patch.SourceNodes = new List<AmplitudeNode> { sourceNode1, sourceNode2 };

			//底波的合成节点
			patch.SynthesizeNodes = new List<AmplitudeNode>();
			if (subPatch.HasAdPatch)
			{
				var synthesizeNode1 = new AmplitudeNode(0, 100, AmplitudeNodeType.Line);
				// Head length in milliseconds; after a resample the head sample count is scaled by
				// the ratio of sample counts so it matches the new rate.
				var headSamples = (double)subPatch.AdPatch.Length / 2;
				if (reampleLoop.Item1)
				{
					// For example, a head of 1000 samples in an original total of 1300 that became
					// 1195 samples gives about 919.2 head samples.
					headSamples = headSamples * sampleCount / ((double)(subPatch.AdPatch.Length + (subPatch.HasSrPatch ? subPatch.SrPatch.Length : 0)) / 2);
				}
				var v = headSamples / subPatch.SampleRate;
				var synthesizeNode2 = new AmplitudeNode(v * 1000, 100, AmplitudeNodeType.Line);
				patch.SynthesizeNodes.Add(synthesizeNode1);
				patch.SynthesizeNodes.Add(synthesizeNode2);

				// ADSR ranges are indices into SynthesizeNodes: attack runs from node 0 to node 1,
				// at the end of the head.
				patch.ADSR.Attack = new Quaneno.Audio.Idb2.Range(0, 1);

				if (subPatch.HasSrPatch)
				{
					// Node 3 sits 6 ms after the head ends and marks the end of the decay, which
					// stays at 100%.
					var synthesizeNode3 = new AmplitudeNode(synthesizeNode2.Time + 6, 100, AmplitudeNodeType.Line);
					patch.SynthesizeNodes.Add(synthesizeNode3);

					patch.ADSR.Decay = new Quaneno.Audio.Idb2.Range(1, 2);

					// Loop length in milliseconds. For example, loop 0..299 at 22050 Hz is about
					// 13.6 ms and is not stretched.
					var loopActualTime = (double)(patch.LoopRange.EndIndex - patch.LoopRange.StartIndex + 1) / subPatch.SampleRate;
					loopActualTime *= 1000;

					// Short loops are stretched to a whole multiple of the loop time of at least
					// 10 ms, e.g. a 3 ms loop becomes 12 ms; a loop of zero or negative length is
					// left as it is.
					if (loopActualTime > 0 && loopActualTime < 10)
					{
						var n = 2;
						var p = loopActualTime;
						while (p < 10)
						{
							p = loopActualTime * n;
							n++;
						}
						loopActualTime = p;
					}

					var synthesizeNode4 = new AmplitudeNode(synthesizeNode3.Time + loopActualTime, 100, AmplitudeNodeType.Line);
					patch.SynthesizeNodes.Add(synthesizeNode4);
					patch.ADSR.Sustain = new Quaneno.Audio.Idb2.Range(2, 3);

					// Envelope points follow the sustain end, with X as a millisecond offset and Y
					// scaled from 0..255 to percent, so 128 becomes about 50.2. With no points,
					// the release is the single node 3.
					foreach (var item in subPatch.EnvList)
					{
						var x = item.X;
						double y = item.Y / 255f * 100f;
						var node = new AmplitudeNode(synthesizeNode4.Time + x, y, AmplitudeNodeType.Line);
						patch.SynthesizeNodes.Add(node);
					}
					patch.ADSR.Release = new Quaneno.Audio.Idb2.Range(3, patch.SynthesizeNodes.Count - 1);
				}
			}
			else if (subPatch.HasSrPatch)
			{
				//ap列表保存
				for (int i = 0; i < subPatch.EnvList.Count; i++)
				{
					// With only an SR part, the envelope points are used at their own times,
					// starting from 0.
					var item = subPatch.EnvList[i];

					var x = item.X;
					double y = item.Y / 255f * 100f;
					var node = new AmplitudeNode(x, y, AmplitudeNodeType.Line);
					patch.SynthesizeNodes.Add(node);
				}

				// A copy of the second-to-last point is inserted before it, and the last two
				// points move later by the loop time. For A, B, C this gives A, B, B+L, C+L.
				// Sustain holds B's level from index 1 to 2, and release runs from 2 to 3.
				if (patch.SynthesizeNodes.Count >= 2)
				{
					var lastNode2 = patch.SynthesizeNodes[patch.SynthesizeNodes.Count - 2];
					var newNode = new AmplitudeNode(lastNode2.Time, lastNode2.Percentage, AmplitudeNodeType.Line);

					var loopActualTime = (double)(patch.LoopRange.EndIndex - patch.LoopRange.StartIndex + 1) / subPatch.SampleRate;
					loopActualTime *= 1000;

					if (loopActualTime > 0 && loopActualTime < 10)
					{
						var n = 2;
						var p = loopActualTime;
						while (p < 10)
						{
							p = loopActualTime * n;
							n++;
						}
						loopActualTime = p;
					}

					for (int i = patch.SynthesizeNodes.Count - 2; i < patch.SynthesizeNodes.Count; i++)
					{
						patch.SynthesizeNodes[i].Time += loopActualTime;
					}

					patch.SynthesizeNodes.Insert(patch.SynthesizeNodes.Count - 2, newNode);
					patch.ADSR.Release = new Quaneno.Audio.Idb2.Range(patch.SynthesizeNodes.Count - 2, patch.SynthesizeNodes.Count - 1);
					patch.ADSR.Sustain = new Quaneno.Audio.Idb2.Range(patch.ADSR.Release.StartIndex - 1, patch.ADSR.Release.StartIndex);
				}
				else
				{
					// With fewer than two points, a fixed shape is used: full level over the sound
					// length, 10 ms more at full level, then a fall to 0 over another sound
					// length. The ADSR ranges are not set here.
					var synthesizeNode1 = new AmplitudeNode(0, 100, AmplitudeNodeType.Line);
					var synthesizeNode2 = new AmplitudeNode(vv * 1000, 100, AmplitudeNodeType.Line);
					var synthesizeNode3 = new AmplitudeNode(synthesizeNode2.Time + 10.0, 100, AmplitudeNodeType.Line);
					var synthesizeNode4 = new AmplitudeNode(synthesizeNode3.Time + (vv * 1000), 0, AmplitudeNodeType.Line);
					patch.SynthesizeNodes.Add(synthesizeNode1);
					patch.SynthesizeNodes.Add(synthesizeNode2);
					patch.SynthesizeNodes.Add(synthesizeNode3);
					patch.SynthesizeNodes.Add(synthesizeNode4);
				}
			}

			if (patch.SynthesizeNodes.Count > 0)
			{
				var lastNode = patch.SynthesizeNodes[patch.SynthesizeNodes.Count - 1];
				var lastNodeTime = lastNode.Time;
				// The last node time is rounded up to a whole number, then up to the next multiple
				// of 10 raised to the digit count minus 2. For example, 1234.2 becomes 1235 and
				// then 1300, 57 becomes 58, and an exact 1200 still becomes 1300.
				if (lastNodeTime % 1 != 0)
				{
					lastNodeTime = (int)lastNode.Time + 1;
				}
				var lastNodeTimeStr = lastNodeTime.ToString();
				if (lastNodeTimeStr.Length >= 2)
				{
					var automaticRoundingScale = Math.Pow(10, lastNodeTimeStr.Length - 2);
					patch.SynthesizedWavTime = (((int)(lastNodeTime / automaticRoundingScale)) + 1) * automaticRoundingScale;
				}
				else
				{
					// A one-digit time is kept as it is after rounding up.
					patch.SynthesizedWavTime = lastNodeTime;
				}
			}

			patch.Vibrato.IsEnabled = false;

			return patch;
		}

		/// <summary>
		/// Joins the AD bytes and then the SR bytes into 16-bit samples, in the machine's byte
		/// order, and resamples them into the family's rate range. It writes them as a WAV under a
		/// name that no existing file uses. The tuple holds the path, rate, final sample count, the
		/// resampled flag, and the sample count before resampling; when nothing is written, the
		/// path is empty and the count is 0.
		/// </summary>
		private Tuple<string, int, int, bool, int> ToWaveFile(string directory, PatchContent subPatch)
		{
			var str = string.Empty;
			var totalSampleCount = 0;
			var sampleRate = subPatch.SampleRate;

			var length = 0;
			string patchName = string.Empty;

			if (subPatch.HasAdPatch)
			{
				length += subPatch.AdPatch.Length;
				patchName = subPatch.AdPatch.Name;
			}
			if (subPatch.HasSrPatch)
			{
				length += subPatch.SrPatch.Length;
				if (string.IsNullOrEmpty(patchName))
				{
					patchName = subPatch.SrPatch.Name;
				}
			}

			// One suffix is removed, without regard to case. For example, "Piano_AD" becomes
			// "Piano" and "Bell_256" becomes "Bell".
			var patchNameLower = patchName.ToLower();
			if (patchNameLower.EndsWith("_ad") || patchNameLower.EndsWith("_sr"))
			{
				patchName = patchName.Substring(0, patchName.Length - 3);
			}
			else if (patchNameLower.EndsWith("_256"))
			{
				patchName = patchName.Substring(0, patchName.Length - 4);
			}

			var wavDataShort = new short[(int)length / 2];
			var wavDataIndex = 0;

			if (subPatch.HasAdPatch)
			{
				var bytes = new byte[subPatch.AdPatch.Length];
				subPatch.AdPatch.Read(bytes, 0, bytes.Length);
				//转为16bit的wav数据
				for (int i = 0; i < bytes.Length; i += 2)
				{
					wavDataShort[wavDataIndex] = BitConverter.ToInt16(bytes, i);
					wavDataIndex++;
				}
			}

			if (subPatch.HasSrPatch)
			{
				var bytes = new byte[subPatch.SrPatch.Length];
				subPatch.SrPatch.Read(bytes, 0, bytes.Length);
				//转为16bit的wav数据
				for (int i = 0; i < bytes.Length; i += 2)
				{
					wavDataShort[wavDataIndex] = BitConverter.ToInt16(bytes, i);
					wavDataIndex++;
				}
			}

			//重采样
			var resampleType = 0;

			// Without sample data or a name, no file is written and the empty path tells Execute
			// to skip this content.
			if (length != 0 && !string.IsNullOrEmpty(patchName))
			{
				// Any folder part is dropped, and both streams take the shortened name.
				patchName = Path.GetFileName(patchName);

				if (subPatch.HasAdPatch)
				{
					subPatch.AdPatch.Name = patchName;
				}
				if (subPatch.HasSrPatch)
				{
					subPatch.SrPatch.Name = patchName;
				}

				//偏上重采样
				var maxSampleRate = _maxSampleRate;

				var minSampleRate = _minSampleRate;

				// Above the maximum, G81 resamples to 22050 Hz rather than to its own 62500 limit,
				// while the other families go to 44100. resampleType keeps the sample count before
				// the resample.
				if (sampleRate > maxSampleRate)
				{
					resampleType = wavDataShort.Length;

					if (ConvertIdbSettings.ChipFamily == ChipFamily.G81)
					{
						sampleRate = 22050;
					}
					else
					{
						sampleRate = maxSampleRate;
					}

					wavDataShort = Algorithm.ReSampleRate(wavDataShort, subPatch.SampleRate, sampleRate);
				}

				//偏下重采样
				if (sampleRate < minSampleRate)
				{
					resampleType = wavDataShort.Length;

					sampleRate = minSampleRate;

					wavDataShort = Algorithm.ReSampleRate(wavDataShort, subPatch.SampleRate, minSampleRate);
				}

				var sourceFile = new WavFile(sampleRate, wavDataShort);
				str = Path.Combine(directory, patchName + "." + EnumEx.GetFileTypeExtension(FileType.Wav));

				// An underscore is added until the name is free, so an existing Piano.wav leads to
				// Piano_.wav. The stream names follow the final name.
				while (File.Exists(str))
				{
					patchName += "_";
					if (subPatch.HasAdPatch)
					{
						subPatch.AdPatch.Name = patchName;
					}
					if (subPatch.HasSrPatch)
					{
						subPatch.SrPatch.Name = patchName;
					}
					str = Path.Combine(directory, patchName + "." + EnumEx.GetFileTypeExtension(FileType.Wav));
				}

				sourceFile.ToWaveFile(str);

				totalSampleCount = wavDataShort.Length;
			}

			return new Tuple<string, int, int, bool, int>(str, sampleRate, totalSampleCount, resampleType != 0, resampleType);
		}
	}
}
