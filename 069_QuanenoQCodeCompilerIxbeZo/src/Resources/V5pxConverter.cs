/*
 * Takes an existing V5px file as a voice resource. It copies the file into a fresh slot under a
 * random name and reads its header through AudioManager. From the header it reports sample rate,
 * factor, interpolation flag, QIO flag, highest mark and ROM size. An unsupported file type or an
 * exception while reading gives a failed result with a message.
 */
using Quaneno.QCode.Compiler.Resources;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Resources;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Resources
{
    using Resource = Quaneno.Resources.Resource;

    class V5pxConverter : AbstractResourceConverter
    {
        protected override bool Support(Resource src, ResourceConvertConfig config)
        {
            return src is V5pxSource && config is V5pxConvertConfig;
        }

        protected override IResourceConvertResult Convert(Resource src, ResourceConvertConfig config, ConvertContext context)
        {
            // Support already checks these types. The throws only guard direct calls to Convert.
            if (!(src is V5pxSource)) throw new ArgumentException("not v5px file");
            if (!(config is V5pxConvertConfig)) throw new ArgumentException("not v5px config");

            return Execute(src as V5pxSource, config as V5pxConvertConfig, context);
        }

        private IResourceConvertResult Execute(V5pxSource src, V5pxConvertConfig config, ConvertContext context)
        {
            var slot = context.Provider.GetService<IResourceSlotProvider>().Request();
            context.Progress?.ProgressChange(0);

            // A random file name keeps copies apart within the slot. The copy runs before the try
            // block, so a copy failure is thrown to the caller instead of becoming a failed
            // result.
            var output = Path.Combine(slot.Path, Path.ChangeExtension(Path.GetRandomFileName(), ".v5px"));
            File.Copy(src.SourceFileName, output);
            context.Progress?.ProgressChange(30);

            try
            {
                var allSource = AudioManager.Read(output,new AudioReadConfigure() { FileType = FileType.V5px });
                // Only these two codes are treated as format errors. Other non-success codes go on
                // to the cast below.
                if(allSource.Code == Quaneno.Audio.Encode.EncodingResultCode.UNKNOWN_FILE_TYPE || allSource.Code == Quaneno.Audio.Encode.EncodingResultCode.FILE_TYPE_ERR)
                {
                    var services = context.Provider.GetService<IMessageProvider>();
                    return new V5pxConvertResult(slot){  Success=false }.AddMessage(services.GetMessage(QCodeErrorId.音频编码_不支持的格式));
                }    
                var v5px = allSource.AudioSource as V5pxFile;
                var sampleRate = v5px.FileInfo.SamplesPerSecond;
                var qio = v5px.FileInfo.NoiseFilterEq;
                var hasPio = v5px.FileInfo.HasQio;
                // The mark number stays -1 when the file has no marks. Otherwise it is the highest
                // index; for example, marks {0, 3, 1} give 3.
                var maxMark = -1;
                if(v5px.FileInfo.MarkIndex.Any()) maxMark = v5px.FileInfo.MarkIndex.Max();
                var factor = v5px.FileInfo.Factor;
                context.Progress?.ProgressChange(100);
                return new V5pxConvertResult(slot) { TargetFileName = output, SampleRate = sampleRate, Factor = factor, Interpolation = qio,
                    HasQio = hasPio,MaxMarkNumber = maxMark ,RomSizeInWord = (int)v5px.RomSizeInByte / 2, Success = true };
            }
            catch (Exception err)
            {
                context.Progress?.ProgressChange(100);
                return new V5pxConvertResult(slot) { Success = false }.AddMessage(err.Message);
            }
        }
    }
}
