/*
 * Converts one music data file to the IxbeZo format as an unstarted task. Create captures the
 * caller's culture and builds the task. When the task runs, Encode resolves the user file,
 * converts it through the resource converter, copies the output into the target folder under the
 * source's base name, and adds the result to the convert result service. A failed conversion adds
 * no record.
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
    /// Wraps the conversion of one music data file into the IxbeZo format as a background task,
    /// and records the result for that file.
    /// </summary>
    class NY5ToIxbeZoEncodeMdbTask
    {
        IQCodeMdbFile mdb;

        string targetPath;

        IServiceProvider provider;

        CancellationToken cancel;

        private NY5ToIxbeZoEncodeMdbTask(IQCodeMdbFile file, string targetPath, IServiceProvider provider, CancellationToken cancel)
        {
            this.mdb = file;
            this.targetPath = targetPath;
            this.provider = provider;
            this.cancel = cancel;
        }

        /// <summary>
        /// The returned Task is not started, so the caller must start it. Because cancel is passed
        /// to the Task, a token cancelled before the start keeps Encode from running.
        /// </summary>
        public static Task Create(IQCodeMdbFile file, string targetPath, IServiceProvider provider, CancellationToken cancel)
        {
            var culture = CultureInfo.CurrentCulture;
            var t = new NY5ToIxbeZoEncodeMdbTask(file, targetPath, provider, cancel);
            return new Task(() =>
            {
                // The worker thread takes the culture of the thread that called Create, so
                // culture-dependent formatting matches.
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
            var cfg = new Md2ToIxbeZoConvertConfig();
            // The context hands the provider and the cancellation token on to the converter.
            var context = new ConvertContext() { Provider = provider, Cancel = cancel };
            var convertResult = converter.ConvertOrGetResult(resource, cfg, context) as Md2ConvertResult;

            if (convertResult.Success)
            {
                var converted =  ConvertedMdbInfo.CreateFrom(convertResult);

                var fs = this.provider.GetService<Service.IFsService>();
                if (converted.TargetFileName != null)
                {
                    // Keeps the source's base name with the output's extension. For example,
                    // source song.src and output tmp/b.out give targetPath/song.out.
                    var newFileName = Path.Combine(targetPath, Path.GetFileNameWithoutExtension(mdb.FileName) + Path.GetExtension(converted.TargetFileName));
                    // Overwrites any existing file of that name. The record then points at the
                    // copy, not at the converter's own output.
                    fs.FileCopy(converted.TargetFileName, newFileName, true);
                    converted.TargetFileName = newFileName;
                }
                convertService.Add(mdb, converted);
            }
        }
    }
}
