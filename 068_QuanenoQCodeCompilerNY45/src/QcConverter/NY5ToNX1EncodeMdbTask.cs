/*
 * Converts one music data file to the NX1 format as an unstarted task. It follows the same path as
 * the IxbeZo music task: resolve the user file, convert it, copy the output into the target folder
 * under the source's base name, and record it. It differs by reading IQcConvertConfig and passing
 * on a MIDI output sample rate when one is set. Nothing is recorded when the conversion fails.
 */
using System;
using System.Threading.Tasks;
using Quaneno.QCode.Compiler.Service;
using System.IO;
using System.Threading;
using System.Globalization;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Syntax.Parser;
using Quaneno.QCode.Compiler.NY45.QcConverter.Resources;
using Quaneno.QCode.Compiler.NY45.QcConverter.Services;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.QcConverter;
using Quaneno.QCode.Syntax.Transform;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    /// <summary>
    /// Same flow as the IxbeZo music task, but it converts to the NX1 format and can pass on a
    /// MIDI output sample rate.
    /// </summary>
    class NY5ToNX1EncodeMdbTask
    {
        IQCodeMdbFile mdb;

        string targetPath;

        IServiceProvider provider;

        CancellationToken cancel;

        private NY5ToNX1EncodeMdbTask(IQCodeMdbFile file, string targetPath, IServiceProvider provider, CancellationToken cancel)
        {
            this.mdb = file;
            this.targetPath = targetPath;
            this.provider = provider;
            this.cancel = cancel;
        }

        public static Task Create(IQCodeMdbFile file, string targetPath, IServiceProvider provider, CancellationToken cancel)
        {
            var culture = CultureInfo.CurrentCulture;
            var t = new NY5ToNX1EncodeMdbTask(file, targetPath, provider, cancel);
            // The worker thread takes the culture captured in Create. Cancelling cancel before the
            // task starts stops Encode from running at all.
            return new Task(() =>
            {
                Thread.CurrentThread.CurrentCulture = culture;

                t.Encode();
            }, cancel);
        }

        private void Encode()
        {
            var fsService = provider.GetService<IFindUserFileService>();
            var converter = provider.GetService<IResourceConverter>();
            var convertService = provider.GetService<NY45.QcConverter.Services.IConvertResultService>();
            var config = this.provider.GetService<IQcConvertConfig>();
            var resource = new SingleFileResource(fsService.FindUserFile(mdb.FileName));
            var cfg = new Md2ToNX1ConvertConfig();
            var context = new ConvertContext() { Provider = provider, Cancel = cancel };

            // Zero means no rate was configured, so Md2ToNX1ConvertConfig keeps its own value. Any
            // other value, for example 16000, is copied over.
            if (config.MidiOutputSampleRate != 0)
            {
                cfg.MidiOutputSampleRate = config.MidiOutputSampleRate;
            }

            var convertResult = converter.ConvertOrGetResult(resource, cfg, context) as Md2ConvertResult;
            
            if (convertResult.Success)
            {
                var converted = ConvertedMdbInfo.CreateFrom(convertResult);

                var fs = this.provider.GetService<Service.IFsService>();
                // A successful result with no target file is still recorded, only without a copy.
                if (converted.TargetFileName != null)
                {
                    // For example, source song.src and output tmp/x.out become
                    // targetPath/song.out, overwriting any earlier copy.
                    var newFileName = Path.Combine(targetPath, Path.GetFileNameWithoutExtension(mdb.FileName) + Path.GetExtension(converted.TargetFileName));
                    fs.FileCopy(converted.TargetFileName, newFileName, true);
                    // From here on the record points at the copy in targetPath, not at the
                    // converter's output.
                    converted.TargetFileName = newFileName;
                }
                convertService.Add(mdb, converted);
            }
        }
    }
}
