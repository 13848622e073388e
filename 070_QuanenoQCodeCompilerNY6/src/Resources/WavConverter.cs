/*
 * Encodes a single WAV resource into one V6X file for NY6. The source is copied into a fresh slot
 * and encoded with the factor, noise filter and optimizer from Wav2V6xConvertConfig. The .v6x is
 * written next to the copy with the same random base name. A successful result reports the
 * encoder's sample rate, play mode and size in words; a failure carries either the encoder's
 * message or nothing.
 */
namespace Quaneno.QCode.Compiler.NY6.Resources
{
    using Quaneno.Audio.Core;
    using Quaneno.Audio.Encode;
    using Quaneno.Audio.Nyw;
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.Resources;
    using Quaneno.QCode.Compiler.Service;
    using Quaneno.QCode.Compiler.Util;
    using Quaneno.Resources;
    using System;
    using System.IO;

    class WavConverter : AbstractResourceConverter
    {
        protected override bool Support(Resource src, ResourceConvertConfig config)
        {
            return src is SingleWavResource && config is Wav2V6xConvertConfig;
        }

        protected override IResourceConvertResult Convert(Resource src, ResourceConvertConfig config, ConvertContext context)
        {
            if (!(src is SingleWavResource))
            {
                throw new ArgumentException("not wav source");
            }
            if (!(config is Wav2V6xConvertConfig))
            {
                throw new ArgumentException("not wav2v6x config");
            }
            return this.Execute((SingleWavResource)src, (Wav2V6xConvertConfig)config, context);
        }

        private IResourceConvertResult Execute(SingleWavResource src, Wav2V6xConvertConfig config, ConvertContext context)
        {
            var slot = context.Provider.GetService<IResourceSlotProvider>().Request();
            // Copying first keeps the encoder's output inside the slot, so it is removed with the
            // slot when the result is disposed.
            string wavPath = Path.ChangeExtension(Path.Combine(slot.Path, Path.GetRandomFileName()), ".wav");
            File.Copy(src.SourceFileName, wavPath);
            NoiseFilterEqOptimizerType optType = NoiseFilterEqOptimizerType.PerducedPass;
            // Only -1, 0 and 1 are accepted here; any other value returns a failed result at once,
            // after the copy and with no message.
            switch (config.Optimizer)
            {
                case -1:
                    optType = NoiseFilterEqOptimizerType.SpecialPass;
                    break;

                case 0:
                    optType = NoiseFilterEqOptimizerType.PerducedPass;
                    break;

                case 1:
                    optType = NoiseFilterEqOptimizerType.TMax1Pass;
                    break;
                default:
                    return new Wav2V6xConvertResult(slot) { Success = false };
            }
            try
            {
                // For a copy at slot/abc.wav the output is slot/abc.v6x, fixed through
                // VoiceEncodeFixOutputStreamProvider.
                var v6xPath = Path.ChangeExtension(wavPath, ".v6x");
                var config1 = new NY6EncodingConfigure(wavPath,
                    config.Factor, false, config.NoiseFilter, optType, true, new QioConfigure(false), null,
                    new VoiceEncodeFixOutputStreamProvider(v6xPath));
                // Encoder progress goes straight to the context's handler, unscaled, when one
                // exists.
                config1.ProgressChange += delegate(object sender, System.ComponentModel.ProgressChangedEventArgs p)
                {
                    context.Progress?.ProgressChange(p.ProgressPercentage);
                };
                var result = VoiceEncodeManager.Encode(config1) as EncodingResult;
                if (result.Code == 0)
                {
                    // The play mode is read from the V6X entry that the encoder records under its
                    // input info.
                    var factor = (result.EncodeInfo[result.Info] as V6xFile).FileInfo.PlayMode;
                    return new Wav2V6xConvertResult(slot)
                    {
                        TargetFileName = v6xPath,
                        SampleRate = result.Info.Format.SamplesPerSecond,
                        Factor = factor,
                        RomSizeInWord = result.SizeInWord,
                        Success = true
                    };
                }
                else
                {
                    // The message names the user's original file rather than the slot copy.
                    IMessageProvider msgProv = context.Provider.GetService<IMessageProvider>();
                    return new Wav2V6xConvertResult(slot) { Success = false }
                        .AddMessage(VoiceEncodeResultCodeUtil.ConvertToErrorMessage(result, msgProv, src.SourceFileName));
                }
            }
            catch (Exception)
            {
                // Any exception, including one raised while encoding, yields a failure with an
                // empty target name and no message.
                return new Wav2V6xConvertResult(slot) { TargetFileName = string.Empty, Success = false };
            }
        }
    }
}
