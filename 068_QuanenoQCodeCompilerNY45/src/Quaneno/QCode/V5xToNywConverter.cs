/*
 * Decodes a V5x voice file to PCM samples and writes them as a .nyw file under a random name from
 * IRandomFilenameService. The source is read as V5x, decoded with VoiceDecodeManager, and wrapped
 * in a NywFile with default file info and no cue points before AudioManager writes it. A failed
 * read or write returns Success false with a message. The output name is set before writing, so a
 * failed write still reports it.
 */
using System;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Decode;
using Quaneno.Audio.Nyw;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using Quaneno.Resources;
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
                    class V5xToNywConverter : AbstractResourceConverter
                    {
                        protected override IResourceConvertResult Convert(Resource src, ResourceConvertConfig config, ConvertContext context)
                        {
                            // Any resource that is not a SingleFileResource would reach the
                            // overload as null; Support admits only SingleFileResource with
                            // V5xToNywConfig.
                            return Convert(src as SingleFileResource, context);
                        }

                        private IResourceConvertResult Convert(SingleFileResource src, ConvertContext context)
                        {
                            IRandomFilenameService randomFilenameService = context.Provider.GetService<IRandomFilenameService>();
                            SingleOutputConvertResult result = new SingleOutputConvertResult();

                            AudioSourceResult audioSourceResult = AudioManager.Read(src.SourceFileName, new AudioReadConfigure() { FileType = FileType.V5x });
                            // The reader's own message becomes the error text.
                            if (!audioSourceResult.IsReadOk)
                            {
                                result.Success = false;
                                result.ErrorMsgs.Add(audioSourceResult.Message);
                                return result;
                            }
                            Quaneno.Audio.Core.V5xFile v5xFile = audioSourceResult.AudioSource as Quaneno.Audio.Core.V5xFile;
                            var v5xinfo = v5xFile.FileInfo;
 

                            IDecodingResult decodeResult = VoiceDecodeManager.Decode(new NY5RawDataDecodingConfigure(v5xFile));

                            // With 16-bit samples on one channel, the rate times 2 gives bytes per
                            // second and 2 gives bytes per frame; at 8000 Hz that is 16000. The
                            // length is the decoded sample count.
                            NywFile nywFile = new NywFile(new Audio.Core.AudioSourceFormat(System.Speech.AudioFormat.EncodingFormat.Pcm, decodeResult.SamplesPerSecond, 16, 1, decodeResult.SamplesPerSecond * 2, 2, decodeResult.SampleDatas.Length),
                                decodeResult.SampleDatas, new Audio.Core.NywFileInfo(), new Quaneno.Audio.Wave.WaveCue.WaveCuePoint[0]);

                            result.OutputFileName = randomFilenameService.GetRandomName(".nyw");

                            // Write reports failure by returning false, and only the fixed message
                            // is recorded.
                            if (!AudioManager.Write(nywFile, result.OutputFileName))
                            {
                                result.Success = false;
                                result.ErrorMsgs.Add("write nyw file with error");
                                return result;
                            }

                            result.Success = true;
                            return result;
                        }

                        protected override bool Support(Resource src, ResourceConvertConfig config)
                        {
                            return src is SingleFileResource && config is V5xToNywConfig;
                        }
                    }
                }
            }
        }
    }
}
