/*
 * Builds a SPI flash project into a .bin file with a random name, using the ISpiEncoder service.
 * Before the build, DoBuild applies any action timing changes, regenerated MIDI configuration data
 * and any LED string settings to the project, and records encoder errors as it goes. After a
 * successful build it may clone project files and then refreshes the stored last write time.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.MIDIConverter;
using Quaneno.MIDIConverter.Core;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.Resources.Converters
{
	class SpiFlashProjectConverter : AbstractResourceConverter
	{
		protected override IResourceConvertResult Convert(Quaneno.Resources.Resource src, ResourceConvertConfig config, ConvertContext context)
		{
			return DoBuild(src as SpiFlashProjectResource, config, context);
		}


		protected override bool Support(Quaneno.Resources.Resource src, ResourceConvertConfig config)
		{
			return src is SpiFlashProjectResource && config is SpiFlashProjectConvertConfig;
		}

		IResourceConvertResult DoBuild(SpiFlashProjectResource src, ResourceConvertConfig c, ConvertContext context)
		{
			ISpiEncoder encoder = context.Provider.GetService<ISpiEncoder>();
			IRandomFilenameService rfs = context.Provider.GetService<IRandomFilenameService>();

			// Without an encoder the build fails at once with no error text.
			if (encoder == null)
			{
				return new SingleOutputConvertResult { Success = false };
			}
			SpiFlashProjectConvertConfig cfg = c as SpiFlashProjectConvertConfig;
			string destFilename = rfs.GetRandomName(".bin");
			SingleOutputConvertResult result = new SingleOutputConvertResult();

			// 变更output file中如果有变更speed的状况，先做list file的变更，在后续的改变中会依照此结果(如果不呼叫也会产生新的list file)
			if (cfg.ActionTimebase != -1 || cfg.ActionFrameRate != -1)
			{
				// Reached only when the timebase or the frame rate holds a value other than -1; -1
				// in both leaves the action options untouched.
				if (!encoder.ChangeActionOption(src.SourceFileName, cfg.ActionTimebase, cfg.ActionFrameRate))
				{
					result.Success = false;

					if (encoder.LastErrorMessage != null)
					{
						result.ErrorMsgs.Add(encoder.LastErrorMessage);
					}
				}
			}

			// 变更MIDI设定
			Quaneno.MIDIConverter.FileOutputStreamProvider fileProvider = new Quaneno.MIDIConverter.FileOutputStreamProvider(Path.GetDirectoryName(destFilename));
			// The MIDI configuration is generated into a temporary file beside the output, then
			// read back into memory and deleted. SystemClock is multiplied by one million here (32
			// becomes 32000000), but it is cast to a byte below, so only values from 0 to 255 pass
			// through unchanged.
			MidiConfigService.GenerateMidiConfigData(
				fileProvider, MaskRomManager.GetBody(cfg.Body), cfg.SystemClock * 1000 * 1000,
				default(bool), true, false, convertSpiAccessMode(cfg.SpiAccessMode),
				MidiFormatVersion.V2);
			byte[] midiData = File.ReadAllBytes(fileProvider.FilePath);
			File.Delete(fileProvider.FilePath);

			// Only QUAD_144 gives 4 here; every other mode, QUAD_114 included, gives 1.
			if (!encoder.ChangeMIDIOption(src.SourceFileName, (byte)cfg.SystemClock,
				(byte)(cfg.SpiAccessMode == SpiMode.QUAD_144 ? 4 : 1), cfg.IsEmbeddedFlash, midiData))
			{
				result.Success = false;

				if (!string.IsNullOrEmpty(encoder.LastErrorMessage))
				{
					result.ErrorMsgs.Add(encoder.LastErrorMessage);
				}
			}

			// 变更LEDStr设定
			if (cfg.GetLedStrConfigData() != null)
			{
				if (!encoder.ChangeLedStrOption(src.SourceFileName, cfg.GetLedStrConfigData()))
				{
					result.Success = false;

					if (!string.IsNullOrEmpty(encoder.LastErrorMessage))
					{
						result.ErrorMsgs.Add(encoder.LastErrorMessage);
					}
				}
			}

			// The build runs even if an option step above failed, and its warnings are kept either
			// way.
			bool isOk = encoder.Build(src.SourceFileName, destFilename, context.Progress, context.Cancel);

			// 加入警告讯息
			if (encoder.LastWarningMessages != null)
			{
				result.WarningMsgs.AddRange(encoder.LastWarningMessages);
			}

			if (isOk)
			{
				result.OutputFileName = destFilename;
				result.Success = true;

				// When SourceFileName differs from OrigUserProject, CloneProjectFile gets the
				// original as its first argument and the built file as its second. This is the
				// same source-then-destination order that SpiFlashUserProjectConverter uses.
				if(src.OrigUserProject != src.SourceFileName)
				{
					bool isClone = encoder.CloneProjectFile(src.OrigUserProject, src.SourceFileName, context.Cancel);

					if (!isClone)
					{
						result.ErrorMsgs.Add(encoder.LastErrorMessage);
						result.Success = false;
					}
				}

				// 當編譯成功後，同步project的最後修改時間
				src.LoadFileLastWriteTime();
			}
			else
			{
				result.Success = false;

				if (encoder.LastErrorMessage != null)
				{
					result.ErrorMsgs.Add(encoder.LastErrorMessage);
				}
			}

			return result;
		}

		/// <summary>
		/// Maps the detailed SPI modes onto DISABLE, SINGLE, DUAL or QUAD; any mode not listed
		/// throws ArgumentException.
		/// </summary>
		Quaneno.Core.SpiAccessMode convertSpiAccessMode(Quaneno.QCode.SpiMode mode)
		{
			switch (mode)
			{
				case SpiMode.DISABLE: return Quaneno.Core.SpiAccessMode.DISABLE;
				case SpiMode.SINGLE:
				case SpiMode.SINGLE_3: return Quaneno.Core.SpiAccessMode.SINGLE;
				case SpiMode.DUAL_112:
				case SpiMode.DUAL_122: return Quaneno.Core.SpiAccessMode.DUAL;
				case SpiMode.QUAD_114:
				case SpiMode.QUAD_144: return Quaneno.Core.SpiAccessMode.QUAD;
				default: throw new ArgumentException("unknown spi access mode!");
			}
		}
	}
}
