/*
 * Turns a single telrevan file into a voice file and a .vio action file. It runs
 * IQcConvertTelrevanToWavVio with an output provider that writes into a new temp directory and
 * records which files it opened. The recorded .vio path is then read with IVioFileReader. A failed
 * read disposes the directory and returns a failed result. A successful read hands the directory,
 * both paths and the channel count to the result, which then owns the directory.
 */
using System;
using System.Linq;
using System.Text;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using System.IO;
using Quaneno.Util;
using Quaneno.QCode;
using Quaneno.Action;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.QCode.Compiler.Util;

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
                    /// <summary>
                    /// Converts a telrevan file into a voice file and an action track, both placed in a
                    /// temporary directory that the result owns.
                    /// </summary>
                    class TelrevanToWavVioConverter : AbstractResourceConverter
                    {
                        /// <summary>
                        /// Puts each output in the temp directory under its bare file name,
                        /// dropping any folder in the requested path. It records the most recent
                        /// .vio path and the most recent .wav or .nyw path, matching the extension
                        /// without regard to case; other extensions are written but not recorded.
                        /// For example, Open("x/song.WAV") creates tempdir/song.WAV and sets
                        /// VoiceFileName.
                        /// </summary>
                        class MyOutputStreamProvider : Quaneno.Core.IOutputStreamProvider
                        {
                            public string VoiceFileName { get; private set; }
                            public string VioFileName { get; private set; }
                            TempDir outputDir;

                            public MyOutputStreamProvider(TempDir outputDir)
                            {
                                this.outputDir = outputDir;
                            }

                            public Stream Open(string fileName)
                            {
                                string ext = Path.GetExtension(fileName);
                                string path = outputDir.Combine(Path.GetFileName(fileName));
                                if (string.Compare(ext, ".vio", true) == 0)
                                {
                                    this.VioFileName = path;
                                }
                                else if (string.Compare(ext, ".wav", true)== 0 || string.Compare(ext, ".nyw", true) == 0)
                                {
                                    this.VoiceFileName = path;
                                }
                                // FileMode.Create truncates an existing file, so a second output
                                // with the same name replaces the first.
                                return new FileStream(path,FileMode.Create);
                            }
                        }
                        protected override bool Support(Resource src, Quaneno.Resources.ResourceConvertConfig config)
                        {
                            return src is SingleFileResource && config is TelrevanConvertConfig;
                        }

                        protected override IResourceConvertResult Convert(Resource src, Quaneno.Resources.ResourceConvertConfig config, Quaneno.Resources.ConvertContext context)
                        {
                            IServiceProvider provider = context.Provider;

                            string inputFileName = (src as SingleFileResource).SourceFileName;
                            // Created before the service runs; ownership passes to the result only
                            // on success.
                            TempDir tempDir = new TempDir();

                            TelrevanToWavVioConverter.MyOutputStreamProvider streamProvider = new TelrevanToWavVioConverter.MyOutputStreamProvider(tempDir);

                            IQcConvertTelrevanToWavVio qcConvertTelrevanToWavVio = provider.GetService<IQcConvertTelrevanToWavVio>();

                            IVioFileReader vioFileReader = provider.GetService<IVioFileReader>();

                            // Whether the conversion worked is judged afterwards, by reading the
                            // action file.
                            qcConvertTelrevanToWavVio.Convert(inputFileName, streamProvider);
                            // VioFileName is still null here if the service opened no .vio stream.
                            VioFileReadResult result = vioFileReader.Read(streamProvider.VioFileName);
                            if (!result.Success)
                            {
                                // Released here because the failed result carries no CacheDir to
                                // release it later.
                                tempDir.Dispose();
                                return new TelrevanConvertResult() { Success = false };
                            }
                            else
                            {
                                // The voice name can be null if the service wrote no .wav or .nyw
                                // stream.
                                return new TelrevanConvertResult()
                                {
                                    CacheDir = tempDir,
                                    TargetFileName = streamProvider.VoiceFileName,
                                    ActionFileName = streamProvider.VioFileName,
                                    ActionEntryCount = result.Channels.Count,
                                    Success = true
                                };
                            }
                        }
          
                    }
                }
            }
        }
    }
}
