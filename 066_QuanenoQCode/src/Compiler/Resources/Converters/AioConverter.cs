/*
 * Converts a set of action files into a single vdx file placed in a newly requested resource slot.
 * createResources builds the port layout from the configured pins and loads one channel for each
 * distinct pin label. The converter turns these into byte data for each channel, and Convert joins
 * that data and writes it with the timing settings. Progress moves through fixed steps from 5 to
 * 100, and the converter's own progress is passed through a handler given the 10 to 80 span.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.Action;
using Quaneno.Action.Core;
using Quaneno.ActionConverter;
using Quaneno.ActionConverter.Action;
using Quaneno.Signal;

namespace Quaneno.QCode.Compiler.Resources.Converters
{
	class AioConverter : AbstractResourceConverter
	{
		protected override bool Support(Quaneno.Resources.Resource src, ResourceConvertConfig config)
		{
			return src is MultiFileSource && config is AioConvertConfig;
		}

		/// <summary>
		/// Rejects a source or config of the wrong type with ArgumentException before handing off
		/// to the typed overload.
		/// </summary>
		protected override IResourceConvertResult Convert(Quaneno.Resources.Resource src, ResourceConvertConfig config, ConvertContext context)
		{
			if(!(src is MultiFileSource))
			{
				throw new ArgumentException("not vio source");
			}

			if(!(config is AioConvertConfig))
			{
				throw new ArgumentException("not vdx config");
			}

			return Convert(src as MultiFileSource, config as AioConvertConfig, context);
		}

		private IResourceConvertResult Convert(MultiFileSource src, AioConvertConfig config, ConvertContext context)
		{
			// The slot's path serves as the directory for both the list file and the written vdx
			// file.
			ResourceSlot slot = context.Provider.GetService<IResourceSlotProvider>().Request();
			if (context.Progress != null)
			{
				context.Progress.ProgressChange(5);
			}

			PortsState ps;
			List<IChannel> channelGroup;
			createResources(config, src, out ps, out channelGroup);

			NY4Converter aioConverter = new NY4Converter();
			ConvertSettings settings = new ConvertSettings();
			settings.PortsState = ps;
			settings.FrameRate = config.Resolution;
			// The timebase arrives in microseconds and is divided by 1000, so 500 becomes 0.5.
			settings.TimeBase = config.TimebaseInUs / 1000f;
			settings.Type = ConvertFileType.ListVdxFile;
			settings.Period = config.Compression;
			settings.DiscardRemainder = config.DiscardRemainder;
			settings.ListFileDirectory = slot.Path;
			settings.MultiChannelListFileName = Path.Combine(slot.Path, "aio.vdxlst");
			settings.OutputListFile = true;

			aioConverter.IsOutputListFile = true;
			string outputFilename = Path.Combine(slot.Path, "aio.vdx");
			if (context.Progress != null)
			{
				context.Progress.ProgressChange(10);
			}
			// When the caller gives no progress handler, a NullProgressHandler receives the
			// converter's reports, so the event lambda never dereferences null.
			IProgressHandler convProg = new NullProgressHandler();
			if (context.Progress != null)
			{
				convProg = new RangeProgressHandler(context.Progress, 10, 80);
			}
			settings.ProgressChange += (sender, p) =>
				convProg.ProgressChange(p.ProgressPercentage);

			Dictionary<string, List<byte>> vdxDatas;
			var convResult = aioConverter.Convert(settings, channelGroup, out vdxDatas);
			// On failure no file is written; the result carries the slot with Success set to
			// false, and progress is still completed.
			if(convResult.Result == ConverterResults.Fail)
			{
				VdxConvertResult result = new VdxConvertResult(slot){ Success = false };

				if (context.Progress != null)
				{
					context.Progress.ProgressChange(100);
				}

				return result;
			}
			if (context.Progress != null)
			{
				context.Progress.ProgressChange(80);
			}
			List<byte> resultData = new List<byte>();
			// Channel data is joined in the dictionary's enumeration order, and null entries are
			// skipped.
			foreach (KeyValuePair<string, List<byte>> kvp in vdxDatas)
			{
				if (kvp.Value != null)
				{
					resultData.AddRange(kvp.Value);
				}
			}
			// When no channel produced any data, a fixed four-byte sequence is written instead.
			if(resultData.Count == 0)
			{
				resultData.AddRange(new byte[]{0x80, 0x03, 0x04, 0x01});
			}

			// The timebase is divided again here, this time as a double for the file's info block.
			VdxFile tarFile = new VdxFile
			{
				Datas = resultData.ToArray(),
				Info =
				{
					FrameRate = config.Resolution,
					TimeBase = config.TimebaseInUs / 1000d,
					Period = config.Compression
				}
			};
			SignalFileManager.Write(outputFilename, tarFile);
			if (context.Progress != null)
			{
				context.Progress.ProgressChange(90);
			}
			VdxConvertResult vdxResult =  new VdxConvertResult(slot)
				{
					TargetFileName = outputFilename,
					Success = true,
				};

			if (context.Progress != null)
			{
				context.Progress.ProgressChange(100);
			}

			return vdxResult;
		}

		void createResources(AioConvertConfig config, MultiFileSource files, out PortsState portState, out List<IChannel> channels)
		{
			portState = new PortsState();

			channels = new List<IChannel>();

			Dictionary<string, IChannel> loadedChannels = new Dictionary<string, IChannel>();
			Dictionary<MicronPort, Port> portMap = new Dictionary<MicronPort,Port>();

			// Each port used by any pin appears once, in sorted order, and gets a Port named by
			// dropping the first character of the port's text.
			var whichPorts = config.Pins.Select(pin => pin.Port).OrderBy(port => port).Distinct();
			foreach (var port in whichPorts)
			{
				Port p = new Port( port.ToString().Substring(1), 4 );
				portMap.Add(port, p);
			}

			foreach (var kvp in config.PinLabels)
			{
				PinName pin = kvp.Key;
				// Labels are lowercased, so labels that differ only in case share one loaded
				// channel.
				string actionLabel = kvp.Value.ToLower();

				// Every labelled pin's port must be among config.Pins, or this lookup throws
				// KeyNotFoundException.
				portMap[pin.Port].Pins[pin.Feet].CorrespondingActionLabel = actionLabel;

				if(!loadedChannels.ContainsKey(actionLabel))
				{
					loadedChannels[actionLabel] = loadChannel(actionLabel, files);
				}
			}

			// 加入所有繞線後的腳位 
			portState.Ports.AddRange(portMap.Select(kvp => kvp.Value));

			// 加入所有使用到的Channels
			channels.AddRange(loadedChannels.Select(kvp => kvp.Value));
		}

		IChannel loadChannel(string actionLabel, MultiFileSource files)
		{
			// The label must have the form FILE.SIG in word characters, where FILE selects the
			// source file and SIG names the channel.
			Regex r = new Regex(@"^(?<FILE>\w+)\.(?<SIG>\w+)$", RegexOptions.IgnoreCase);
			Match m = r.Match(actionLabel);
			string fileLabel = m.Groups["FILE"].Value;
			string sigLabel = m.Groups["SIG"].Value;

			VioFile file = new VioFile(files[fileLabel]);
			// SIG matches a channel's Name or its Label without regard to case, and the first
			// match wins.
			IChannel ch = file.Channels.FirstOrDefault(
				tch => string.Compare(sigLabel, tch.Name, true) == 0 || string.Compare(sigLabel, tch.Label, true) == 0
				);

			if (ch == null) // 找不到设定的channel时预设为ch1
			{
				ch = new DefaultChannel();
				ch.Nodes.Add(new GeneralNode(0, 0));
				ch.Nodes.Add(new GeneralNode(1, 0));
			}

			// The channel is relabelled with the full lowercased action label, so it equals the
			// CorrespondingActionLabel set on its pins.
			ch.Label = actionLabel;

			return ch;
		}
	}
}
