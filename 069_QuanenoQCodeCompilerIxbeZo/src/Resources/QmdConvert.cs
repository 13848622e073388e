/*
 * Defines settings classes that compare by value, and three converters that turn voice and action
 * resources into ROM data inside a requested resource slot. Each converter's Support checks the
 * source and config types. Convert requests a slot and writes its output there under a random file
 * name. It then runs an encoder and returns a result carrying success, ROM size in words and
 * format details. The voice converters also attach error messages on failure. They copy the source
 * into the slot before encoding, so the encoder's output lands beside the copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno;
using Quaneno.Core;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Action;
using Quaneno.Action.Core;
using Quaneno.MIDIConverter;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.IxbeZo.Resources
{
    using Resource = Quaneno.Resources.Resource;

	/// <summary>
	/// Two settings are equal only when both Encrypt and NY5Compatible match, and the hash mixes
	/// both flags with the type name's hash so it agrees with Equals.
	/// </summary>
	class QmdConvertConfig : ResourceConvertConfig
	{
		public bool Encrypt = true;
		public bool NY5Compatible;

		public override bool Equals(object obj)
		{
			if(!(obj is QmdConvertConfig))
				return false;
			else
				return this.NY5Compatible == (obj as QmdConvertConfig).NY5Compatible
					&& this.Encrypt == (obj as QmdConvertConfig).Encrypt;
		}

		public override int GetHashCode()
		{
			return HashCodeHelper.GetHashCode(this.NY5Compatible, this.Encrypt, "QmdConvertConfig".GetHashCode());
		}
	}

	/// <summary>
	/// Carries no settings, so any two instances are equal and all share one hash.
	/// </summary>
	class V5pxConvertConfig : ResourceConvertConfig
	{
		public override bool Equals(object obj)
		{
			return (obj is V5pxConvertConfig);
		}

		public override int GetHashCode()
		{
			return "V5pxConvertConfig".GetHashCode();
		}
	}

	/// <summary>
	/// Equality covers all four fields, and the hash mixes the same four plus the type name, so
	/// configs with the same settings hash alike.
	/// </summary>
	class Wav2V5pxConvertConfig : ResourceConvertConfig
	{
		public VoiceEncodingFactor Factor = Info.DefaultVoiceEncodingFactor;
		public bool NoiseFilter = true;
		public int Optimizer;

		public bool EnableMarks;

		public override bool Equals(object obj)
		{
			var o = obj as Wav2V5pxConvertConfig;
			if(o == null) return false;

			if(o.Factor != this.Factor) return false;
			if(o.NoiseFilter != this.NoiseFilter) return false;
			if(o.Optimizer != this.Optimizer) return false;
			if(o.EnableMarks != this.EnableMarks) return false;

			return true;
		}

		public override int GetHashCode()
		{
			return HashCodeHelper.GetHashCode(this.Factor, this.NoiseFilter, this.Optimizer, this.EnableMarks, "Wav2V5pxConvertConfig".GetHashCode());
		}
	}

	class TelrevanConverter : AbstractResourceConverter
	{
		protected override IResourceConvertResult Convert(Resource s, ResourceConvertConfig config, ConvertContext context)
		{
			if(!(s is SingleTelrevanResource))
				throw new ArgumentException("not telrevan resource");
			if(!(config is Telrevan2V5pxConvertConfig) && !(config is Telrevan2V5pxConvertConfig))
				throw new ArgumentException("not telrevan config");

			var src = s as SingleTelrevanResource;

			// The copy and the encoded .v5px both live in this slot; the .v5px reuses the copy's
			// random base name with its extension swapped.
			var slot = context.Provider.GetService<IResourceSlotProvider>().Request();
			var telrevanTargetFileName = Path.Combine(slot.Path, Path.ChangeExtension(Path.GetRandomFileName(), ".telrevan"));
			File.Copy(src.SourceFileName, telrevanTargetFileName);
			// Marks are read from the original source file, not the copy. With no marks the
			// maximum stays -1; marks numbered 2, 5 and 3 give 5.
			var telrevanResource = AudioManager.Read(src.SourceFileName, new AudioReadConfigure()).AudioSource as Quaneno.Audio.Core.TelrevanFile;
			var maxMarkNumber = -1;
			if(telrevanResource.Marks.Any())
				maxMarkNumber = telrevanResource.Marks.Select(o => o.Number).Max();

			var vnxTargetFileName = Path.ChangeExtension(telrevanTargetFileName, ".v5px");
			var enc = VoiceEncodeManager.Encode(getConfig(config as Telrevan2V5pxConvertConfig, telrevanTargetFileName, vnxTargetFileName)) as EncodingResult;

			// The channel count is the number of syncs in the info the encoder returns, not in the
			// file read above.
			if(enc.Code == Audio.Encode.EncodingResultCode.OK)
				return new TelrevanConvertResult(slot) {
					RomSizeInWord = enc.SizeInWord,
					QioChannelCount = (enc.Info as Quaneno.Audio.Core.TelrevanFile).Syncs.Count,
					SampleRate = (enc.Info as Quaneno.Audio.Core.TelrevanFile).Format.SamplesPerSecond,
					TargetFileName = vnxTargetFileName,
					MaxMarkNumber = maxMarkNumber,
					Success = true
				};
			else
			{   //构造错误消息
				var msgProvider = context.Provider.GetService<IMessageProvider>();
				return new TelrevanConvertResult(slot) { Success = false }
					.AddMessage(VoiceEncodeResultCodeUtil.ConvertToErrorMessage(enc, msgProvider, src.SourceFileName));
			}
		}

		protected override bool Support(Resource src, ResourceConvertConfig config)
		{
			return (src is SingleTelrevanResource) && (config is Telrevan2V5pxConvertConfig);
		}

		/// <summary>
		/// Software channels get an enabled channel config with thresholds computed from the clock
		/// and port count. Its mask list holds MaskedSwChannel only when that is not -1 and is one
		/// of the used channels: used {1, 3} with mask 3 gives [3], with mask 2 it gives an empty
		/// list. Hardware channels are enabled when any are used or wavemarks are required, with
		/// fixed thresholds 100 and 0. A side with nothing to do gets a disabled config.
		/// </summary>
		IEncodingConfigure getConfig(Telrevan2V5pxConvertConfig config, string filename, string vnxname)
		{
			QioConfigure qio = null;
			if(config.UsedSwChannels.Any())
			{
				var hasMask = config.MaskedSwChannel != -1 && config.UsedSwChannels.Any(ch => ch == config.MaskedSwChannel);
				qio = new QioConfigure(true, config.UsedSwChannels, hasMask ? new int[] { config.MaskedSwChannel }.ToList() : new List<int>(), true,
					(a, b) => QioHelper.CalcHighThreshold(a, b, config.ClockInMhz, config.SwPortCount),
					(a, b) => QioHelper.CalcLowThreshold(a, b, config.ClockInMhz, config.SwPortCount));
			} else
			{
				qio = new QioConfigure(false, null, null, false, null, null);
			}
			QioConfigure hwio = null;
			if(config.UsedHwChannels.Any() || config.RequireWavemarks)
			{
				hwio = new QioConfigure(true, config.UsedHwChannels, null, true, (a, b) => 100, (a, b) => 0);
			} else
			{
				hwio = new QioConfigure(false, null, null, false, null, null);
			}
			if((object)qio != null || (object)hwio != null)
				return new IxbeZoEncodingConfigure(filename, config.Factor, false, false, NoiseFilterEqOptimizerType.NonCutOff, true, new VoiceEncodeFixOutputStreamProvider(vnxname), default, qio, hwio);
			else
				return new IxbeZoEncodingConfigure(filename, config.Factor, false, false, NoiseFilterEqOptimizerType.NonCutOff, true, new VoiceEncodeFixOutputStreamProvider(vnxname), default, new QioConfigure(true, new List<int>(), null, false, null, null), null);
		}
	}

	class NywConverter : AbstractResourceConverter
	{
		protected override bool Support(Resource src, ResourceConvertConfig config)
		{
			return (src is SingleNywResource) && (config is NywConvertConfig);
		}

		protected override IResourceConvertResult Convert(Resource s, ResourceConvertConfig c, ConvertContext context)
		{
			if(!(s is SingleNywResource))
				throw new ArgumentException("not nyw file");
			if(!(c is NywConvertConfig))
				throw new ArgumentException("not nyw config");
			var src = s as SingleNywResource;
			var config = c as NywConvertConfig;

			// Progress reports 0 at start and 5 after the copy. Encoding events come next, then
			// the split steps from 90, and finally 100.
			context.Progress?.ProgressChange(0);

			var slot = context.Provider.GetService<IResourceSlotProvider>().Request();

			var targetFileName = Path.Combine(slot.Path, Path.ChangeExtension(Path.GetRandomFileName(), ".nyw"));
			File.Copy(src.SourceFileName, targetFileName);

			context.Progress?.ProgressChange(5);

			// Cancellation is checked only here, after the copy. A cancelled run returns an
			// unsuccessful result with no messages, and the copied file stays in the slot.
			if(context.Cancel.IsCancellationRequested)
				return new NywConvertResult(slot) { Success = false };

			// Optimizer values -3 to 3 choose a cut-off or EQ mode; any other value keeps
			// NonCutOff.
			var noiseFilter = NoiseFilterEqOptimizerType.NonCutOff;
			switch(config.Optimizer)
			{
				case -3:
					noiseFilter = NoiseFilterEqOptimizerType.AggressiveCutOff;
					break;
				case -2:
					noiseFilter = NoiseFilterEqOptimizerType.UncontrolledCutOff;
					break;
				case -1:
					noiseFilter = NoiseFilterEqOptimizerType.ModerateCutOff;
					break;
				case 0:
					noiseFilter = NoiseFilterEqOptimizerType.NonCutOff;
					break;
				case 1:
					noiseFilter = NoiseFilterEqOptimizerType.NonClipingWeakEQ;
					break;
				case 2:
					noiseFilter = NoiseFilterEqOptimizerType.UncontrolledWeakEQ;
					break;
				case 3:
					noiseFilter = NoiseFilterEqOptimizerType.AggressiveWeakEQ;
					break;
			}

			// Without a progress sink the encoder's events go to a null handler; otherwise they
			// pass through a handler built with the bounds 5 and 90.
			IProgressHandler convProg = new NullProgressHandler();
			if(context.Progress != null)
				convProg = new RangeProgressHandler(context.Progress, 5, 90);
			// The encoder writes into the slot folder. Marks are enabled only through EnableMarks,
			// and no hardware channel config is given.
			var encodeConfig = new IxbeZoEncodingConfigure(targetFileName, config.Factor, config.EnableSplit, config.NoiseFilter, noiseFilter, true,
					new VoiceEncodeFolderOutputStreamProvider(slot.Path), default,
					new QioConfigure(config.EnableMarks, null, null, false, null, null), null);
			encodeConfig.ProgressChange += (object sender, System.ComponentModel.ProgressChangedEventArgs p) =>
			{
				convProg.ProgressChange(p.ProgressPercentage);
			};
			var enc = VoiceEncodeManager.Encode(encodeConfig);
			if(enc.Code == Audio.Encode.EncodingResultCode.OK)
			{
				var info = (enc as EncodingResult).Info as Quaneno.Audio.Core.NywFile;

				if(config.EnableSplit)
				{
					//每个完成后进度+10/count
					var splitProg = 10 / info.SplitSection.Count();
					var progress = 90;

					var parts = new List<VoiceSplitPart>();
					//是否生成了 2002v 结果文件
					bool is2k = false;

					// Index is the section's position among all sections and is used only in file
					// names. parts.Count is the part's position among the parts kept so far, so a
					// section of another type leaves a gap in the file names only.
					foreach(var entry in info.SplitSection.Select((o, index) => new { Section = o, Index = index }))
					{
						if(entry.Section.Type == Quaneno.Audio.Nyw.SectionType.Voice)
						{
							if(string.IsNullOrEmpty(entry.Section.ReplacePath))
							{
								// The encoder leaves each section's .v5px beside its section file,
								// and it is moved into the slot under the copy's name plus the
								// section index. For example, abc.nyw with index 2 gives
								// abc._2.v5px, since ChangeExtension adds a leading dot.
								var src_path = Path.ChangeExtension(entry.Section.FilePath, ".v5px");
								var dest_path = Path.Combine(slot.Path, Path.ChangeExtension(targetFileName, $"_{entry.Index}.v5px"));
								File.Move(src_path, dest_path);
								parts.Add(new VoiceSplitPart(dest_path, parts.Count) { VoicePath = dest_path, VoiceSrcPath = entry.Section.FilePath });
								// Each moved file is read back. If any part was encoded at 2002v
								// quality, the whole result reports that factor; otherwise it
								// reports GoodQuality.
								if((AudioManager.Read(dest_path, new AudioReadConfigure() { FileType = FileType.V51N16Pcm }).AudioSource as V5pxFile).FileInfo.Factor == VoiceEncodingFactor.GoodQuality2002v)
									is2k = true;
							} else
								parts.Add(new VoiceSplitPart(entry.Section.FilePath, parts.Count, true) { VoiceSrcPath = entry.Section.FilePath });
						} else if(entry.Section.Type == Quaneno.Audio.Nyw.SectionType.Mute)
							parts.Add(new VoiceSplitPart((int)entry.Section.Mute, parts.Count));
						context.Progress?.ProgressChange(progress + splitProg);
						progress += splitProg;
					}

					//隶属同一语音文件的重复区间赋值 Repeat
					foreach(var part in parts)
						if(part.Type == VoiceSplitPartType.Repeat)
						{
							// First throws if no voice part shares the source path; otherwise the
							// earliest such part is taken. The match uses string.Compare, which is
							// case-sensitive and culture-aware.
							var repeatSource = parts.First(o => o.Type == VoiceSplitPartType.Voice && string.Compare(o.VoiceSrcPath, part.VoiceSrcPath) == 0);
							part.Repeat = repeatSource;
						}

					var result = new NywConvertResult(slot) {
						Factor = is2k ? VoiceEncodingFactor.GoodQuality2002v : VoiceEncodingFactor.GoodQuality,
						Interpolation = config.NoiseFilter,
						EnableSplit = config.EnableSplit,
						SampleRate = info.Format.SamplesPerSecond,
						RomSizeInWord = (enc as EncodingResult).SizeInWord,
						Success = true
					};
					foreach(var part in parts)
						result.AddEntry(part);
					context.Progress?.ProgressChange(100);
					return result;
				} else
				{
					// Without splitting, the encoder writes one .v5px next to the copy, and the
					// quality factor is read back from that file rather than taken from the
					// config.
					var vnxName = Path.ChangeExtension(targetFileName, ".v5px");
					var vnx = AudioManager.Read(vnxName, new AudioReadConfigure() { FileType = FileType.V51N16Pcm }).AudioSource as V5pxFile;
					var quality = vnx.FileInfo.Factor;
					context.Progress?.ProgressChange(100);
					return new NywConvertResult(slot) {
						InternalFileName = vnxName,
						Factor = quality,
						Interpolation = config.NoiseFilter,
						EnableSplit = config.EnableSplit,
						SampleRate = info.Format.SamplesPerSecond,
						RomSizeInWord = (enc as EncodingResult).SizeInWord,
						Success = true
					};
				}
			} else
			{
				context.Progress?.ProgressChange(100);
				var msger = context.Provider.GetService<IMessageProvider>();
				return new NywConvertResult(slot) { Success = false }.AddMessage(VoiceEncodeResultCodeUtil.ConvertToErrorMessage(enc, msger, src.SourceFileName));
			}
		}
	}

	class PioConverter : AbstractResourceConverter
	{
		protected override bool Support(Resource src, ResourceConvertConfig config)
		{
			return (src is PioMultiFileSource) && (config is PioConvertConfig);
		}

		protected override IResourceConvertResult Convert(Resource s, ResourceConvertConfig c, ConvertContext context)
		{
			var source = s as PioMultiFileSource;
			var config = c as PioConvertConfig;

			var slot = context.Provider.GetService<IResourceSlotProvider>().Request();
			// The .dat receives the DW listing, while the converter's own listing goes to a .lst
			// with the same name.
			var targetFileName = Path.ChangeExtension(Path.Combine(slot.Path, Path.GetRandomFileName()), ".dat");
			var result = new PioConvertResult(slot);
			result.OutputFileName = targetFileName;

			var channels = new List<IChannel>();
			var index = 0;
			// Each item becomes one channel labelled by its position, PIO_A0, PIO_A1 and so on, so
			// the item order fixes the channel order. An item is either x, in any case, for a
			// placeholder, or FILE.SIG.
			foreach(var name in config.Items)
			{
				var label = $"PIO_A{index}";
				if(string.Compare("x", name, true) == 0)
				{
					var ch = createEmptySignalData();
					ch.Label = ch.Name = label;
					channels.Add(ch);
				} else
				{
					// The pattern needs a letter or underscore followed by at least one word
					// character on each side of the dot, ignoring case: motor.s1 matches, a.b does
					// not. If it fails, both groups are empty strings. An unresolved signal falls
					// back to the placeholder, so every item still yields a channel.
					var match = signalRegex.Match(name);
					var file = match.Groups["FILE"].Value;
					var sign = match.Groups["SIG"].Value;
					var signalData = tryFetchSignalData(file, sign, source);
					if(signalData == null)
						signalData = createEmptySignalData();
					signalData.Label = signalData.Name = label;
					channels.Add(signalData);
				}
				index++;
			}

			// The sample interval is given in microseconds and passed in milliseconds, so 250
			// becomes 0.25. Only the first data entry of the result is written out.
			var enc = new Quaneno.ActionConverter.Action.IxbeZoConverter().ConvertPwmIO(channels, toConverterMode(config.Mode), config.SampleIntervalInUs / 1000d, Path.ChangeExtension(targetFileName, ".lst"));
			if(enc.Result == Quaneno.ActionConverter.ConverterResults.Succeed)
			{
				writeDataToFile(targetFileName, enc.Datas.First().Value.ToArray());
				result.Success = true;
				// The output is assembler text, not raw binary, so the word count is taken from
				// the data bytes, two bytes per word.
				result.RomSizeInWord = enc.Datas.First().Value.ToArray().Length / 2;
				// The maximum delta time comes back in milliseconds and is stored as truncated
				// microseconds: 1.2345 gives 1234.
				result.DeltaTimeInUs = (int)(enc.DeltaTimeMaximum * 1000);
				result.MaxMarkNumber = enc.MarkerNumberMaximum;
			} else
			{
				result.Success = false;
			}
			return result;
		}

		/// <summary>
		/// The action converter knows two modes: the level of every sample (PWM duty per sample)
		/// or the slopes between the signal's nodes (segments).
		/// </summary>
		static Quaneno.ActionConverter.Action.ConvertMode toConverterMode(PioConvertMode mode)
		{
			switch(mode)
			{
				case PioConvertMode.BY_SLOPE:
				case PioConvertMode.ContinueWithin:
					return Quaneno.ActionConverter.Action.ConvertMode.Slope;
				// Any other mode value falls back to per-sample conversion.
				default:
					return Quaneno.ActionConverter.Action.ConvertMode.Sample;
			}
		}

		/// <summary>
		/// 尝试根据文件名载入相应信号数据
		/// </summary>
		IChannel tryFetchSignalData(string fileLabel, string signalLabel, PioMultiFileSource source)
		{
			// Returns null when the source doesn't know the file label, when the path doesn't
			// exist, or when no channel label matches signalLabel ignoring case. Otherwise the
			// first match is returned.
			if(source.TryGetFile(fileLabel, out var path))
			{
				// 尝试获取信号
				if(File.Exists(path))
				{
					var file = new VioFile(path);
					return file.Channels.FirstOrDefault(ch => string.Compare(signalLabel, ch.Label, true) == 0);
				}
			}
			return null;
		}

		IChannel createEmptySignalData()
		{
			// A placeholder channel with two nodes, (0, 0) and (100, 0). Callers overwrite its
			// Label and Name.
			return new DefaultChannel()
			{
				Nodes = new List<Quaneno.Action.Core.INode>()
				{
					new GeneralNode(0, 0),
					new GeneralNode(100, 0)
				}
			};
		}

		/// <summary>
		/// Bytes are read as big-endian pairs, so 0x01, 0x2A gives 0x12A, and an odd trailing byte
		/// is dropped. Values are written 16 per DW line in hex padded to at least three digits, so
		/// 5 prints as 0x005.
		/// </summary>
		void writeDataToFile(string targetFileName, byte[] data)
		{
			var rowData = new List<int>();
			for(var i = 0; i < data.Length / 2; i++)
			{
				var high = (int)(data[i * 2] & 0xFF);
				var low = (int)(data[i * 2 + 1] & 0xFF);
				rowData.Add((high << 8) + low);
			}
			var sb = new System.Text.StringBuilder();
			var index = 0;
			// The do-while always writes at least one line, so empty data still produces a bare DW
			// line.
			do
			{
				var group = rowData.Skip(index).Take(16);
				sb.Append("\tDW\t" + string.Join(", ", group.Select(d => $"0x{d:X3}").ToArray()) + Environment.NewLine);
				index += group.Count();
			} while(index < rowData.Count);
			File.WriteAllText(targetFileName, sb.ToString());
		}

		//  FILE_LABEL.SIGNAL_LABEL
		static Regex signalRegex = new Regex(@"^(?<FILE>[a-z_]\w+)\.(?<SIG>[a-z_]\w+)$", RegexOptions.IgnoreCase);
	}
}
