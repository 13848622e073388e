/*
 * Accepts an existing V6X file as a resource. It copies the file into a fresh slot under a random
 * name, reads its header, and reports sample rate, play mode, noise filter, Qio presence and ROM
 * size in a V6xConvertResult. No encoding takes place. Progress goes to 0, then 30 after the copy,
 * then 100.
 */
namespace Quaneno.QCode.Compiler.NY6.Resources
{
    using Quaneno.Audio;
    using Quaneno.Audio.Core;
    using Quaneno.Audio.Encode;
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.Resources;
    using Quaneno.Resources;
    using System;
    using System.IO;

    class V6xConverter : AbstractResourceConverter
    {
        protected override bool Support(Resource src, ResourceConvertConfig config)
        {
            return src is V6xSource && config is V6xConvertConfig;
        }

        protected override IResourceConvertResult Convert(Resource src, ResourceConvertConfig config, ConvertContext context)
        {
            if (!(src is V6xSource))
            {
                throw new ArgumentException("not v6x file");
            }
            if (!(config is V6xConvertConfig))
            {
                throw new ArgumentException("not v6x config");
            }
            return this.Execute((V6xSource)src, (V6xConvertConfig)config, context);
        }

        private IResourceConvertResult Execute(V6xSource src, V6xConvertConfig config, ConvertContext context)
        {
            var slot = context.Provider.GetService<IResourceSlotProvider>().Request();
            context.Progress?.ProgressChange(0);
            var v6xPath = Path.Combine(slot.Path, Path.ChangeExtension(Path.GetRandomFileName(), ".v6x"));
            // The copy sits outside the try blocks, so a failing copy throws to the caller instead
            // of producing a failed result.
            File.Copy(src.SourceFileName, v6xPath);
            context.Progress?.ProgressChange(30);

            try
            {
                V6xFile v6x = null;
                int sampleRate = 0;
                bool interpolation = false;
                bool containsQio = false;
                try
                {
                    v6x = AudioManager.Read(v6xPath, new AudioReadConfigure() { FileType = FileType.V6X }).AudioSource as V6xFile;
                    sampleRate = v6x.FileInfo.SamplesPerSecond;
                    interpolation = v6x.FileInfo.NoiseFilterEq;
                    containsQio = v6x.FileInfo.HasQio;
                }
                catch (Exception)
                {
                    return new V6xConvertResult(slot) { Success = false };
                }
                VoiceEncodingFactor factor = v6x.FileInfo.PlayMode;
                context.Progress?.ProgressChange(100);
                // ROM size in words is the byte count halved by integer division: 1000 bytes give
                // 500 words, and 1001 bytes also give 500.
                return new V6xConvertResult(slot)
                {
                    TargetFileName = v6xPath,
                    SampleRate = sampleRate,
                    Factor = factor,
                    Interpolation = interpolation,
                    ContainsQio = containsQio,
                    RomSizeInWord = (int)v6x.RomSizeInByte / 2,
                    Success = true
                };
            }
            catch (Exception ex)
            {
                // Any other exception still ends progress at 100 and fails the result with the
                // exception's message.
                context.Progress?.ProgressChange(100);
                return new V6xConvertResult(slot) { Success = false }.
                    AddMessage(ex.Message);
            }
        }
    }
}
