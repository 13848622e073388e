/*
 * Converts one voice file for the NX1 target as an unstarted task. Encode resolves the user file
 * and chooses a method by the voice's runtime type, checked in the order Telrevan, NYW, Vnx, then
 * anything else. Each method returns a ConvertedVoiceInfo whose copied paths point into
 * targetPath. Encode adds that info to the convert result service even when the conversion failed.
 * Converted outputs take the source's base name with the output's extension, while copied wave
 * files and NYW parts keep their own names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// Converts one voice file for the NX1 target. The voice type decides the converter: TELREVAN, NYW
    /// and Vnx are converted, and anything else is copied as a wave file.
    /// </summary>
    class NY5ToNX1EncodeVoiceTask
    {

        private NY5ToNX1EncodeVoiceTask(IQCodeVoiceFile file, string targetPath, IServiceProvider provider, CancellationToken cancel)
        {
            this.voice = file;
            this.targetPath = targetPath;
            this.provider = provider;
            this.cancel = cancel;
        }

        /// <summary>
        /// The task is returned unstarted. It runs Encode under the caller's culture, and not at
        /// all if cancel is signalled before it starts.
        /// </summary>
        public static Task Create(IQCodeVoiceFile voice, string targetPath, IServiceProvider provider, CancellationToken cancel)
        {
            var culture = CultureInfo.CurrentCulture;
            var item = new NY5ToNX1EncodeVoiceTask(voice, targetPath, provider, cancel);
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
            var file = fService.FindUserFile(voice.FileName.Text);
            var src = new SingleFileResource(file);
            ConvertedVoiceInfo result = null;
            // The first matching type check decides the route, which matters only if one voice
            // type derives from another.
            if (voice is QCodeTelrevanFile)
            {
                result = EncodeTelrevanFile(src);
            }
            else if (voice is QCodeNywFile)
            {
                result = EncodeNywFile(src);
            }
            else if (voice is QCodeVnxFile)
            {
                result = EncodeV5xFileToNyw(src);
            }
            else
            {
                // Anything that is none of the three types is treated as a wave file and copied as
                // it is.
                result = EncodeWavFile(file);
            }
            var convertService = provider.GetService<Services.IConvertResultService>();
            convertService.Add(voice, result);
        }

        private ConvertedVoiceInfo EncodeTelrevanFile(SingleFileResource src)
        {
            var cfg = new TelrevanConvertConfig();
            var converter = provider.GetService<IResourceConverter>();
            var context = new ConvertContext() { Provider = provider, Cancel = cancel };
            var convertResult = converter.ConvertOrGetResult(src, cfg, context) as TelrevanConvertResult;
            // The info is built from the result before Success is checked, so a failed conversion
            // still returns whatever CreateFrom produces.
            var converted = ConvertedVoiceInfo.CreateFrom(convertResult);
            if (convertResult.Success)
            {
                var fs = this.provider.GetService<Service.IFsService>();
                // The target file and the action file both take the source's base name with their
                // own extension. For example, in/v.src with tmp/t.out and tmp/t.act gives
                // targetPath/v.out and targetPath/v.act.
                var newFileName = Path.Combine(targetPath, Path.GetFileNameWithoutExtension(src.SourceFileName) + Path.GetExtension(convertResult.TargetFileName));
                fs.FileCopy(convertResult.TargetFileName, newFileName, true);
                converted.TargetFileName = newFileName;

                // The action file is optional. A null or empty name skips its copy and leaves
                // ActionFileName as CreateFrom set it.
                if (!string.IsNullOrEmpty(convertResult.ActionFileName))
                {
                    newFileName = Path.Combine(targetPath, Path.GetFileNameWithoutExtension(src.SourceFileName) + Path.GetExtension(convertResult.ActionFileName));
                    fs.FileCopy(convertResult.ActionFileName, newFileName, true);
                    converted.ActionFileName = newFileName;
                }
            }
            return converted;
        }

        private ConvertedVoiceInfo EncodeNywFile(SingleFileResource src)
        {
            // The split setting comes from the voice itself.
            var cfg = new NywConvertConfig() { EnableSplit = voice.EnableSplit };
            var context = new ConvertContext() { Provider = provider, Cancel = cancel };
            var converter = provider.GetService<IResourceConverter>();
            var result = converter.ConvertOrGetResult(src, cfg, context) as NywConvertResult;
            var converted = ConvertedVoiceInfo.CreateFrom(result);

            if (result.Success)
            {
                var fs = this.provider.GetService<Service.IFsService>();
                // Tracks source and target paths already copied, so a file shared by several
                // parts is copied only once.
                HashSet<string> allTargetFileName = new HashSet<string>();
                // The main output is optional here. A null TargetFileName skips the copy and
                // leaves that field as CreateFrom set it.
                if (result.TargetFileName != null)
                {
                    var newFileName = Path.Combine(targetPath, Path.GetFileNameWithoutExtension(src.SourceFileName) + Path.GetExtension(result.TargetFileName));
                    fs.FileCopy(result.TargetFileName, newFileName, true);
                    converted.TargetFileName = newFileName;
                }

                // Walks result.Parts and rewrites each part's paths in place; null paths are left
                // alone.
                foreach (var part in result.Parts)
                {
                    // A path that was copied before is not copied again on later parts, but is
                    // still rewritten.
                    if (part.VoicePath != null)
                    {
                        // Parts keep their own file names, not the source's base name. Of parts with
                        // the same file name from different folders, only the first is copied.
                        var newFileName = Path.Combine(targetPath, Path.GetFileName(part.VoicePath));
                        // Source and target paths share one set. The second Add runs only when the
                        // first succeeds, so a source that was already seen never has its target
                        // added again.
                        if (allTargetFileName.Add(part.VoicePath) && allTargetFileName.Add(newFileName))
                            fs.FileCopy(part.VoicePath, newFileName, true);
                        part.VoicePath = newFileName;
                    }

                    // VoiceSrcPath uses the same set as VoicePath, so a file already copied as
                    // some part's VoicePath is not copied again here.
                    if (part.VoiceSrcPath != null)
                    {
                        var newFileName = Path.Combine(targetPath, Path.GetFileName(part.VoiceSrcPath));
                        if (allTargetFileName.Add(part.VoiceSrcPath) && allTargetFileName.Add(newFileName))
                            fs.FileCopy(part.VoiceSrcPath, newFileName, true);
                        part.VoiceSrcPath = newFileName;
                    }
                }
            }

            return converted;
        }

        private ConvertedVoiceInfo EncodeV5xFileToNyw(SingleFileResource src)
        {
            // A single step only: the Vnx voice is converted to NYW, that output is copied, and no
            // further V5px step follows.
            var cfg = new V5xToNywConfig();
            var converter = provider.GetService<IResourceConverter>();
            var context = new ConvertContext() { Provider = provider, Cancel = cancel };
            var result = converter.ConvertOrGetResult(src, cfg, context) as SingleOutputConvertResult;
            var converted = ConvertedVoiceInfo.CreateFrom(result);
            // On failure nothing is copied, and the info from CreateFrom is returned as it is.
            if (result.Success)
            {
                var fs = this.provider.GetService<Service.IFsService>();
                var newFileName = Path.Combine(targetPath, Path.GetFileName(src.SourceFileName));
                // The copy keeps the source file name but takes the output's extension. For
                // example, in/v.src with tmp/r.out gives targetPath/v.out.
                newFileName = Path.ChangeExtension(newFileName, Path.GetExtension(converted.TargetFileName));
                fs.FileCopy(converted.TargetFileName, newFileName, true);
                converted.TargetFileName = newFileName;
            }
            return converted;
        }

        private ConvertedVoiceInfo EncodeWavFile(string sourceFileName)
        {
            // Copies the file unchanged under its own name, overwriting any existing file, and
            // reports an empty Parts list.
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
