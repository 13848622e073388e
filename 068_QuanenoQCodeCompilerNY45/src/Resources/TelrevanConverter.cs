/*
 * The conversion starts in a fresh resource slot, where the source is copied under a random name.
 * getConfig then turns the V4x or V5x settings into an NY4 or NY5 encoder configuration, and
 * VoiceEncodeManager.Encode runs on the copy. On success, the result carries target and table
 * names derived from the copy together with the encoder's figures. On failure, it carries a
 * message, with a dedicated one for sample errors.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using Quaneno.Resources;
using System;
using System.IO;
using System.Linq;
using System.Speech.AudioFormat;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
    using Resource = Quaneno.Resources.Resource;
	/// <summary>
	/// Encodes a copied TELREVAN file to V4x or V5x and reports its size, channel count, sample rate and
	/// mark range.
	/// </summary>
	internal class TelrevanConverter : AbstractResourceConverter
	{
		protected override IResourceConvertResult Convert(Resource s, ResourceConvertConfig config, ConvertContext context)
		{
			if (!(s is SingleTelrevanResource))
			{
				throw new ArgumentException("not telrevan resource");
			}
			// Support performs the same checks and returns false instead of throwing.
			if (!(config is Telrevan2V4xConvertConfig) && !(config is Telrevan2V5xConvertConfig))
			{
				throw new ArgumentException("not telrevan config");
			}
			SingleTelrevanResource singleTelrevanResource = s as SingleTelrevanResource;
			ResourceSlot resourceSlot = context.Provider.GetService<IResourceSlotProvider>().Request();
			string copiedFileName = Path.Combine(resourceSlot.Path, Path.ChangeExtension(Path.GetRandomFileName(), ".telrevan"));
			File.Copy(singleTelrevanResource.SourceFileName, copiedFileName);
			// Marks are read from the original file, not the copy. DefaultIfEmpty makes a file
			// without marks give 0 instead of Max throwing. The read file's source must be a
			// TelrevanFile, or the member access throws.
			ushort maxMarkNumber = (AudioManager.Read(singleTelrevanResource.SourceFileName, null).AudioSource as TelrevanFile).Marks.Select((Mark o) => o.Number).DefaultIfEmpty<ushort>().Max<ushort>();
			// The encoder is handed the copy's path, not the source's.
			EncodingResult encodingResult = VoiceEncodeManager.Encode(this.getConfig(config, copiedFileName)) as EncodingResult;
			if (encodingResult.Code == EncodingResultCode.Success)
			{
				// Names swap the copy's extension: "x1.telrevan" becomes "x1.v4x" or "x1.v5x", and
				// the table file becomes "x1_qm.tbl" in the same folder.
				string targetFileName = string.Empty;
				if (config is Telrevan2V4xConvertConfig)
				{
					targetFileName = Path.ChangeExtension(copiedFileName, ".v4x");
				}
				else if (config is Telrevan2V5xConvertConfig)
				{
					targetFileName = Path.ChangeExtension(copiedFileName, ".v5x");
				}
				string tableFileName = Path.Combine(Path.GetDirectoryName(copiedFileName), Path.GetFileNameWithoutExtension(copiedFileName) + "_qm.tbl");
				// The channel count is the number of syncs in the encoder's info, and the sample
				// rate comes from its speech audio format.
				return new TelrevanConvertResult(resourceSlot)
				{
					RomSizeInWord = encodingResult.SizeInWord,
					QioChannelCount = ((TelrevanFile)encodingResult.Info).Syncs.Count,
					SampleRate = ((SpeechAudioFormatInfo)((TelrevanFile)encodingResult.Info).Format).SamplesPerSecond,
					TargetFileName = targetFileName,
					TableFileName = tableFileName,
					MaxMarkNumber = (int)maxMarkNumber,
					Success = true
				};
			}
			IMessageProvider messageProvider = context.Provider.GetService<IMessageProvider>();
			// A sample error gets the voice-level-too-large message filled in with the source file
			// name; every other failure code is translated by VoiceEncodeResultCodeUtil.
			if (encodingResult.Code == EncodingResultCode.Telrevan_Error_Samples)
			{
				return new TelrevanConvertResult(resourceSlot)
				{
					Success = false
				}.AddMessage(string.Format(messageProvider.GetMessage(QCodeErrorId.VoiceLevelTooLarge), Path.GetFileName(singleTelrevanResource.SourceFileName)));
			}
			return new TelrevanConvertResult(resourceSlot)
			{
				Success = false
			}.AddMessage(VoiceEncodeResultCodeUtil.ConvertToErrorMessage(encodingResult, messageProvider, singleTelrevanResource.SourceFileName));
		}

		protected override bool Support(Resource src, ResourceConvertConfig config)
		{
			return src is SingleTelrevanResource && (config is Telrevan2V4xConvertConfig || config is Telrevan2V5xConvertConfig);
		}

		/// <summary>
		/// With no used channels, the QIO setup gets null lists and false; otherwise it gets the
		/// used channels and at most the masked channel.
		/// </summary>
		private IEncodingConfigure getConfig(ResourceConvertConfig config, string filename)
		{
			if (config is Telrevan2V4xConvertConfig)
			{
				Telrevan2V4xConvertConfig telrevan2V4xConvertConfig = config as Telrevan2V4xConvertConfig;
				if (telrevan2V4xConvertConfig.GetUsedChannels().Count<int>() > 0)
				{
					// The masked channel counts only when it is not -1 and is one of the used
					// channels: channels 1, 2, 3 with mask 5 give an empty mask list.
					bool maskedChannelValid = telrevan2V4xConvertConfig.MaskedChannel != -1 && telrevan2V4xConvertConfig.GetUsedChannels().Any((int ch) => ch == telrevan2V4xConvertConfig.MaskedChannel);
					QioConfigure qioConfigure = new QioConfigure(true, telrevan2V4xConvertConfig.GetUsedChannels().ToList<int>(), maskedChannelValid ? new List<int>(new int[] { telrevan2V4xConvertConfig.MaskedChannel }) : new List<int>(), true, null, null);
					return new NY4EncodingConfigure(filename, telrevan2V4xConvertConfig.Factor, telrevan2V4xConvertConfig.FrameSize, telrevan2V4xConvertConfig.NoiseFilter, false, telrevan2V4xConvertConfig.NoiseFilter, telrevan2V4xConvertConfig.Optimizer, qioConfigure, null, default(System.Threading.CancellationToken));
				}
				return new NY4EncodingConfigure(filename, telrevan2V4xConvertConfig.Factor, telrevan2V4xConvertConfig.FrameSize, telrevan2V4xConvertConfig.NoiseFilter, false, telrevan2V4xConvertConfig.NoiseFilter, telrevan2V4xConvertConfig.Optimizer, new QioConfigure(true, null, null, false, null, null), null, default(System.Threading.CancellationToken));
			}
			if (config is Telrevan2V5xConvertConfig)
			{
				Telrevan2V5xConvertConfig telrevan2V5xConvertConfig = config as Telrevan2V5xConvertConfig;
				if (telrevan2V5xConvertConfig.GetUsedChannels().Count<int>() > 0)
				{
					// The same masked-channel rule applies as in the V4x branch; the NY5
					// configuration takes only the factor and the QIO setup from these settings.
					bool maskedChannelValid = telrevan2V5xConvertConfig.MaskedChannel != -1 && telrevan2V5xConvertConfig.GetUsedChannels().Any((int ch) => ch == telrevan2V5xConvertConfig.MaskedChannel);
					QioConfigure qioConfigure = new QioConfigure(true, telrevan2V5xConvertConfig.GetUsedChannels().ToList<int>(), maskedChannelValid ? new List<int>(new int[] { telrevan2V5xConvertConfig.MaskedChannel }) : new List<int>(), true, null, null);
					return new NY5EncodingConfigure(filename, telrevan2V5xConvertConfig.Factor, false, null, default(System.Threading.CancellationToken), qioConfigure);
				}
				return new NY5EncodingConfigure(filename, telrevan2V5xConvertConfig.Factor, false, null, default(System.Threading.CancellationToken), new QioConfigure(true, null, null, false, null, null));
			}
			// Convert already rejects other config types before calling here.
			throw new ArgumentException("not supported telrevan convert config");
		}
	}
}
