/*
 * Encodes a single WAV resource into V5px. It copies the input into a new slot and turns the
 * optimizer setting into an encoder optimizer type. It then builds an IxbeZo encoding
 * configuration with marks optional and runs VoiceEncodeManager. The result is a
 * Wav2V5pxConvertResult with target path, sample rate and size in words, or a failed result
 * carrying the encoder's error message. Encoder progress is passed straight to the caller's
 * progress sink.
 */
using Quaneno.QCode.Compiler.Service;
using Quaneno.Audio;
using Quaneno.Audio.Encode;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.Resources;
using System;
using System.IO;
using Quaneno.Audio.Core;
using Quaneno.Tools;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.IxbeZo.Resources
{
    using Resource = Quaneno.Resources.Resource;

    class WavConverter : AbstractResourceConverter
    {
        protected override bool Support(Resource src, ResourceConvertConfig config)
        {
            return src is SingleWavResource && config is Wav2V5pxConvertConfig;
        }

        protected override IResourceConvertResult Convert(Resource src, ResourceConvertConfig config, ConvertContext context)
        {
            if (!(src is SingleWavResource)) throw new ArgumentException("not wav source");
            if (!(config is Wav2V5pxConvertConfig)) throw new ArgumentException("not wav2v6x config");

            return Execute(src as SingleWavResource, config as Wav2V5pxConvertConfig, context);
        }

        private IResourceConvertResult Execute(SingleWavResource src, Wav2V5pxConvertConfig config, ConvertContext context)
        {
            var slot = context.Provider.GetService<IResourceSlotProvider>().Request();
            // The input copy gets a random name with a .wav extension. The output below uses the
            // same base name with .v5px, so both files sit side by side in the slot.
            var tmpinput = Path.ChangeExtension(Path.Combine(slot.Path, Path.GetRandomFileName()), ".wav");
            File.Copy(src.SourceFileName, tmpinput);
            NoiseFilterEqOptimizerType optimizerType = NoiseFilterEqOptimizerType.C_Optimizer;
            // Optimizer -1 maps to T4, 0 to C and 1 to T2. Any other value returns at once, before
            // encoding.
            switch (config.Optimizer)
            {
                case -1: { optimizerType = NoiseFilterEqOptimizerType.T4_Optimizer; break; }
                case +0: { optimizerType = NoiseFilterEqOptimizerType.C_Optimizer; break; }
                case +1: { optimizerType = NoiseFilterEqOptimizerType.T2_Optimizer; break; }
                default:
                    {
                        // This early failure adds no message, so its ErrorMessages is empty.
                        return new Wav2V5pxConvertResult(slot) { Success = false };
                    }
            }
            //完成输出文件夹
            var internalFileName = Path.ChangeExtension(tmpinput, ".v5px");
            //配置打标
            var markPiece = new QioConfigure(false, null, null, false, null, null);//默认不打标
            // Starts the same as the hardware setting and is replaced only when marks are enabled.
            var qioSetting = new QioConfigure(false, null, null, false, null, null);
            //如果打标
            if (config.EnableMarks)
            {
                qioSetting = new QioConfigure(true, null, null, false, null, null);//默认打标
            }
            // Marks go with the software QIO setting; the hardware PWM IO setting stays unmarked.
            var cfg = new IxbeZoEncodingConfigure(tmpinput,
                     config.Factor,
                     split: false,
                     noiseFilterEq: config.NoiseFilter,
                     noiseFilterEqValue: optimizerType,
                     hasHeader: true,
                     outputStreamProvider: new VoiceEncodeFixOutputStreamProvider(internalFileName),
                     cancellationToken: new System.Threading.CancellationToken(),
                     softwareQIOConfigure: qioSetting,
                     hardwareQIOConfigure: markPiece
                    );
            // Percentages go straight through with no range mapping, so the encoder's 0–100 is the
            // overall progress.
            cfg.ProgressChange += (sender, p) =>
            {
                context.Progress?.ProgressChange(p.ProgressPercentage);
            };
            //验证是否成功
            var result = VoiceEncodeManager.Encode(cfg) as EncodingResult;
            if (result.Code == EncodingResultCode.OK)
            {
                var len = (result.EncodeInfo[result.Info] as V5pxFile).FileInfo.Factor;
                //完成输出文件夹结果信息
                var convertResult = new Wav2V5pxConvertResult(slot) { TargetFileName = internalFileName, SampleRate = result.Info.Format.SamplesPerSecond, RomSizeInWord = result.SizeInWord , Success = true };
                return convertResult;
            }
            else
            {
                //error log
                var services = context.Provider.GetService<IMessageProvider>();
                // The source file name is passed along so that the error text refers to the user's
                // original WAV rather than the slot copy.
                var ret = VoiceEncodeResultCodeUtil.ConvertToErrorMessage(result, services,sourceExceptionName: src.SourceFileName);
                var convertResult = new Wav2V5pxConvertResult(slot) { Success = false };
                convertResult.AddMessage(ret);
                return convertResult;
            }
        }
    }
}
