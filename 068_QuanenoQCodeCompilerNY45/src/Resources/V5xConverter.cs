/*
 * Accepts an already-encoded v5x resource and reports its properties without re-encoding it. The
 * source is copied into a newly requested slot under a random name and read back as Nyw5 audio.
 * Only the sample rate, factor, the copy's path and the ROM size go into the result.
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
    internal class V5xConverter : AbstractResourceConverter
    {
        protected override IResourceConvertResult Convert(Resource s, ResourceConvertConfig c, ConvertContext context)
        {
            if(false == s is SingleV5xResource) throw new ArgumentException("not v5x source");
            if(false == c is V5xConvertConfig)throw new ArgumentException("not v5x config");
            SingleV5xResource src = s as SingleV5xResource;
            var slot = context.Provider.GetService<Compiler.Resources.IResourceSlotProvider>().Request();
            string srcFileName = Path.Combine(slot.Path, Path.ChangeExtension(Path.GetRandomFileName(), ".v5x"));
            // The copy happens outside the try block, so copy errors propagate to the caller.
            File.Copy(src.SourceFileName, srcFileName);
            try
            {
                var readResult = AudioManager.Read(srcFileName,new AudioReadConfigure() { FileType = Quaneno.Core.FileType.Nyw5 });
                if(readResult.Code == Audio.Encode.EncodingResultCode.FormatNotSupport)
                {
                    // The message provider is fetched only for a format mismatch, which yields a
                    // failed result carrying the voice-type-mismatch message.
                    var provider = context.Provider.GetService<Compiler.Service.IMessageProvider>();
                    return new V5xConvertResult(slot){Success = false}.AddMessage(provider.GetMessage(QCodeErrorId.QCode_VoiceCompile_VoiceTypeNotMatch));
                }
                V5xFile srcFile = readResult.AudioSource as V5xFile;
                int sampleRate = srcFile.FileInfo.SamplesPerSecond;
                VoiceEncodingFactor factor = srcFile.FileInfo.Factor;


                return new V5xConvertResult(slot)
                {
                    SampleRate = sampleRate,
                    Factor = factor,
                    TargetFileName = srcFileName,
                    RomSizeInWord = (int)(srcFile.RomSizeInByte / 2),
                    Success = true
                };
            }
            catch(Exception)
            {
                // Any read exception yields a failed result without a message.
                return new V5xConvertResult(slot){Success = false};
            }
        }

        protected override bool Support(Quaneno.Resources.Resource src, ResourceConvertConfig config)
        {
            return src is SingleV5xResource && config is V5xConvertConfig;
        }
    }
}
