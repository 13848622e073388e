/*
 * Converts or copies one voice file for the IxbeZo target as an unstarted task. Encode resolves
 * the user file and picks the route by voice type: Vnx files go through EncodeV5xFileToV5px, and
 * all others go through copyVoiceFile. Whatever comes back, failed conversions included, is added
 * to the convert result service for that voice.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using System.IO;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.NY45.QcConverter.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Resources;
using Quaneno.Audio;
using Quaneno.QCode.Compiler.NY45.QcConverter.Services;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using System.Globalization;
using System.Resources;
using Quaneno.Audio.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.QcConverter;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    /// <summary>
    /// Converts one voice file for the IxbeZo target. Vnx voices go through two steps, first to
    /// NYW and then to V5px. Every other voice type is copied unchanged.
    /// </summary>
    class NY5ToIxbeZoEncodeVoiceTask
    {

        private NY5ToIxbeZoEncodeVoiceTask(IQCodeVoiceFile file, string targetPath, IServiceProvider provider, CancellationToken cancel)
        {
            this.voice = file;
            this.targetPath = targetPath;
            this.provider = provider;
            this.cancel = cancel;
        }

        /// <summary>
        /// The task is returned unstarted. It runs Encode under the caller's culture, and skips it
        /// if cancel is signalled before the start.
        /// </summary>
        public static Task Create(IQCodeVoiceFile voice, string targetPath, IServiceProvider provider, CancellationToken cancel)
        {
            var culture = CultureInfo.CurrentCulture;
            var item = new NY5ToIxbeZoEncodeVoiceTask(voice, targetPath, provider, cancel);
            return new Task(() =>
            {
                Thread.CurrentThread.CurrentCulture = culture;
                item.Encode();
            }, cancel);
        }

        private IServiceProvider provider;

        private CancellationToken cancel;

        private IQCodeVoiceFile voice;

        private string targetPath;
        
        private void Encode()
        {   
            var fService = provider.GetService<IFindUserFileService>();
            // Uses the Text of voice.FileName to resolve the real path of the user file.
            var file = fService.FindUserFile(voice.FileName.Text);
            ConvertedVoiceInfo result = null;
            if (voice is QCodeVnxFile)
            {
                var src = new SingleFileResource(file);
                result = EncodeV5xFileToV5px(src);
            }
            else
            {
                result = copyVoiceFile(file);
            }
            var convertService = provider.GetService<Services.IConvertResultService>();
            convertService.Add(voice, result);
        }
        
        private ConvertedVoiceInfo EncodeV5xFileToV5px(SingleFileResource src)
        {
            var cfg = new V5xToNywConfig();
            var context = new ConvertContext() { Provider = provider, Cancel = cancel };
            // The Factor is read from the original V5x file before any conversion, then handed to
            // the second step.
            var factor = (AudioManager.Read(src.SourceFileName, null).AudioSource as V5xFile).FileInfo.Factor;
            var converter = provider.GetService<IResourceConverter>();
            var result = converter.ConvertOrGetResult(src, cfg, context) as SingleOutputConvertResult;
            var converted = ConvertedVoiceInfo.CreateFrom(result);

            if (!result.Success)
            {//変換に失敗したらNYW→V5pxへの変換は行わない
                // A failed first step returns that step's info with an empty TargetFileName, so
                // the record names no file.
                converted.TargetFileName = String.Empty;
                return converted;
            }

            // The NYW output is looked up by its file name inside targetPath.
            var nywSrc = new SingleNywResource(Path.Combine(targetPath, result.OutputFileName));
            var cfg2 = new NywToV5pxConvertConfig() { Factor = factor };
            var result2 = converter.ConvertOrGetResult(nywSrc, cfg2, context) as SingleOutputConvertResult;
            // The second result replaces the first, so the record describes only the V5px step.
            converted = ConvertedVoiceInfo.CreateFrom(result2);
            if (!result2.Success)
            {
                // A failed second step likewise returns its info with an empty TargetFileName, and
                // nothing is copied.
                converted.TargetFileName = String.Empty;
                return converted;
            }
            var fs = this.provider.GetService<Service.IFsService>();
            // The final name is the source's base name with .v5px. For example, source in/v1.src
            // gives targetPath/v1.v5px.
            var newFileName = Path.Combine(targetPath, Path.GetFileNameWithoutExtension(src.SourceFileName) + ".v5px");
            fs.FileCopy(converted.TargetFileName, newFileName, true);
            converted.TargetFileName = newFileName;

            return converted;
        }

        private ConvertedVoiceInfo copyVoiceFile(string sourceFileName)
        {
            // Non-Vnx voices are copied unchanged under their own name, overwriting any existing
            // file, and reported with an empty Parts list.
            var converted = new ConvertedVoiceInfo();
            var fs = this.provider.GetService<Service.IFsService>();
            var newFileName = Path.Combine(targetPath, Path.GetFileName(sourceFileName));
            fs.FileCopy(sourceFileName, newFileName, true);
            converted.TargetFileName = newFileName;
            converted.Parts = new List<Quaneno.QCode.Compiler.Model.VoiceSplitPart>();
            return converted;
        }       
    }
}
