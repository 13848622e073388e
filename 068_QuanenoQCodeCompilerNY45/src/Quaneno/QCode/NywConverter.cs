/*
 * Prepares a .nyw voice resource either whole or split into parts. Convert checks EnableSplit.
 * When it is false, encodeNyw copies the source into a new cache temp directory. When it is true,
 * encodeMultipleNyw reads and splits the file, encodes each new voice section through
 * IQcConvertToNyw into the cache directory, and records voice, repeat and mute parts in section
 * order. It then links each RepeatVoice part to the first Voice part with the same source path. In
 * both paths the result owns the temp directory and releases it in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.Resources;
using System.IO;
using Quaneno.Action;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Audio;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Audio.Core;
using Quaneno.Audio.Split;
using Quaneno.Util;

namespace Quaneno.QCode
{
    using Resource = Quaneno.Resources.Resource;
    namespace Compiler
    {
        namespace NY45
        {
            namespace QcConverter
            {
                namespace Resources
                {
                    class NywConverter : AbstractResourceConverter
                    {
                        /// <summary>
                        /// Ignores the requested name and creates, or truncates, the path given at
                        /// construction, so each encoding writes exactly to the target the caller
                        /// chose.
                        /// </summary>
                        class MyOutputStreamProvider : Quaneno.Core.IOutputStreamProvider
                        {
                            string sourceFileName;
                            IServiceProvider provider;

                            public MyOutputStreamProvider(string sourceFileName, IServiceProvider provider)
                            {
                                this.sourceFileName = sourceFileName;
                                this.provider = provider;
                            }

                            public System.IO.Stream Open(string fileName)
                            {
                                return new FileStream(this.sourceFileName, FileMode.Create);
                            }
                        }

                        protected override bool Support(Resource src, Quaneno.Resources.ResourceConvertConfig config)
                        {
                            return src is SingleFileResource && config is NywConvertConfig;
                        }

                        /// <summary>
                        /// The casts rely on the resource and config pairing that Support accepts;
                        /// the stream provider built here is not passed to either path.
                        /// </summary>
                        protected override IResourceConvertResult Convert(Resource src, ResourceConvertConfig c, ConvertContext context)
                        {
                            NywConvertConfig config = c as NywConvertConfig;
                            string sourceFileName = (src as SingleFileResource).SourceFileName;
                            var outputStreamProvider = new MyOutputStreamProvider(sourceFileName, context.Provider);
                            if (config.EnableSplit)
                            {
                                return encodeMultipleNyw(sourceFileName, context.Provider);
                            }
                            else
                            {
                                return encodeNyw(sourceFileName, context.Provider);
                            }
                        }

                        /// <summary>
                        /// Copies the file unchanged into a new cache directory under its own file
                        /// name, overwriting any file of that name there. The result takes
                        /// ownership of the directory.
                        /// </summary>
                        private Quaneno.Resources.IResourceConvertResult encodeNyw(string sourceFileName, System.IServiceProvider provider)
                        {
                            TempDir cacheDir = new TempDir("cache");
                            var target = cacheDir.Combine(Path.GetFileName(sourceFileName));
                            System.IO.File.Copy(sourceFileName, target, true);

                            return new NywConvertResult() { Success = true, CacheDir = cacheDir, TargetFileName = target };
                        }
                        private IResourceConvertResult encodeMultipleNyw(string sourceFileName, System.IServiceProvider provider)
                        {
                            // Starts as failed, so the early return below reports failure with no
                            // cache directory.
                            NywConvertResult result = new NywConvertResult() { Success = false };



                            IQcConvertToNyw handle = provider.GetService<IQcConvertToNyw>();


                            // A source that is not read as a NywFile ends the conversion here with
                            // Success false, before any temp directory is created.
                            NywFile nywFile = AudioManager.Read(sourceFileName, null).AudioSource as NywFile;
                            if (nywFile == null)
                            {
                                return result;
                            }

                            // The directory is attached to the result before any encoding, so the
                            // result's Dispose will remove it.
                            TempDir cacheDir = new TempDir("cache");
                            result.CacheDir = cacheDir;

                            nywFile.Split();


                            List<VoiceSplitPart> parts = new List<VoiceSplitPart>();

                            // Each part is numbered by parts.Count at the moment it is added.
                            // Numbers therefore run consecutively over added parts only, and
                            // sections that are neither voice nor mute are skipped without using a
                            // number.
                            foreach (var w in nywFile.SplitSection.Select((o, index) => new { Section = o, Index = index }))
                            {
                                if (w.Section.Type == Quaneno.Audio.Nyw.SectionType.Voice)
                                {
                                    // A voice section without a replacement path is encoded again.
                                    // Its wave goes to the section's file name with .nyw in the
                                    // cache directory, for example a/hello.wav becomes
                                    // cache/hello.nyw, and that path is both its voice path and
                                    // the key that repeats match on.
                                    if (string.IsNullOrEmpty(w.Section.ReplacePath))
                                    {
                                        WavFile wave = w.Section.WavFile;
                                        var target = cacheDir.Combine(Path.GetFileNameWithoutExtension(w.Section.FilePath) + ".nyw");
                                        handle.Convert(wave, new MyOutputStreamProvider(target, provider));

                                        parts.Add(new VoiceSplitPart(target, parts.Count, false) { VoicePath = target, VoiceSrcPath = target });
                                    }
                                    else
                                    {
                                        // A section with a replacement path gets no encoding. Its
                                        // VoiceSrcPath is built the same way as a new voice's
                                        // target, so a section whose file name is hello maps to
                                        // cache/hello.nyw.
                                        parts.Add(new VoiceSplitPart(w.Section.FilePath, parts.Count, true) { VoiceSrcPath = cacheDir.Combine(Path.GetFileNameWithoutExtension(w.Section.FilePath) + ".nyw") });
                                    }
                                }
                                else if (w.Section.Type == Quaneno.Audio.Nyw.SectionType.Mute)
                                {
                                    // A mute section keeps its Mute value as an int.
                                    parts.Add(new VoiceSplitPart((int)w.Section.Mute, parts.Count));
                                }

                            }

                            // For each RepeatVoice part, takes the first Voice part whose
                            // VoiceSrcPath matches case-sensitively. First throws
                            // InvalidOperationException when no Voice part matches.
                            foreach (var part in (from o in parts
                                                  where o.Type == VoiceSplitPartType.RepeatVoice
                                                  select o))
                            {
                                var p = (from o in parts
                                         where o.Type == VoiceSplitPartType.Voice &&
                                             string.Compare(o.VoiceSrcPath, part.VoiceSrcPath) == 0
                                         select o).First();
                                part.Repeat = p;
                            }

                            // Success is set only after every part has been resolved.
                            result.Parts = parts;
                            result.Success = true;
                            return result;
                        }
                    }
                }
            }
        }
    }
}
