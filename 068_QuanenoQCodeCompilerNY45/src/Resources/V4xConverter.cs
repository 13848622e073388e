/*
 * Accepts an already-encoded v4x resource and builds a result that describes it, without encoding
 * anything. The source is copied into a newly requested slot under a random name. It is then read
 * back as NYW4 audio to recover its sample rate, factor, frame size, noise filter and ROM size.
 */
using System;
using System.IO;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.Resources;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
    using Resource = Quaneno.Resources.Resource;
    internal class V4xConverter : AbstractResourceConverter
    {
        protected override IResourceConvertResult Convert(Resource s, ResourceConvertConfig c, ConvertContext context)
        {
            if(false == s is SingleV4xResource) throw new ArgumentException("not v4x source");
            if(false == c is V4xConvertConfig)throw new ArgumentException("not v5x config");
            SingleV4xResource src = s as SingleV4xResource;
            var slot = context.Provider.GetService<Compiler.Resources.IResourceSlotProvider>().Request();
            string srcFileName = Path.Combine(slot.Path, Path.ChangeExtension(Path.GetRandomFileName(), ".v4x"));
            // The copy runs before the try block, so a copy failure propagates to the caller
            // instead of becoming a failed result.
            File.Copy(src.SourceFileName, srcFileName);
            var provider = context.Provider.GetService<Compiler.Service.IMessageProvider>();
            try
            {
                var result = AudioManager.Read(srcFileName,new AudioReadConfigure() { FileType = Quaneno.Core.FileType.NYW4 });
                // A file that is not NYW4 data gives a failed result with the voice-type-mismatch
                // message.
                if(result.Code == Audio.Encode.EncodingResultCode.FormatNotSupport)return new V4xConvertResult(slot){Success = false}.AddMessage(provider.GetMessage(QCodeErrorId.QCode_VoiceCompile_VoiceTypeNotMatch));
                V4xFile srcFile = result.AudioSource as V4xFile;
                int sampleRate = srcFile.FileInfo.SamplesPerSecond;
                VoiceEncodingFactor factor = srcFile.FileInfo.Factor;
                NY4VoiceFrameSize frameSize = srcFile.FileInfo.FrameSize;
                bool noiseFilter = srcFile.FileInfo.NoiseFilter;
                return new V4xConvertResult(slot)
                {
                    SampleRate = sampleRate,
                    Factor = factor,
                    FrameSize = frameSize,
                    NoiseFilter = noiseFilter,
                    TargetFileName = srcFileName,
                    RomSizeInWord = (int)(srcFile.RomSizeInByte / 2),
                    Success = true
                };
            }
            catch(Exception)
            {
                // Any other read error gives a failed result with no message, unlike the format
                // mismatch above.
                return new V4xConvertResult(slot){Success = false};
            }
        }

        protected override bool Support(Quaneno.Resources.Resource src, Quaneno.Resources.ResourceConvertConfig config)
        {
            return src is SingleV4xResource && config is V4xConvertConfig;
        }
    }
}
