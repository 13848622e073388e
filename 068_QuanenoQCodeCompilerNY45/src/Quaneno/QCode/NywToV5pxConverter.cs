/*
 * Encodes a .nyw voice resource into a .v5px file. Convert checks the resource and config types,
 * then copies the source under a random name into a slot from IResourceSlotProvider. It hands that
 * copy to VoiceEncodeManager with the config's factor and an output provider rooted at the slot.
 * Progress is reported at 0 and 5, then through a handler bounded by 5 and 90 that receives the
 * encoder's events, and at 100 whether encoding succeeded or failed. On success the .v5px beside
 * the copy is read back and returned; on failure the encoder's result becomes an error message.
 */
using System;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Util;
using Quaneno.Audio.Core;
using Quaneno.Audio;
using Quaneno.Audio.Decode;
using System.Speech;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Util;
using Quaneno.Audio.Encode;
using Quaneno.QCode.Compiler.Service;
using System.IO;
using Quaneno.Action;
using Quaneno.Audio.Wave;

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
                    class NywToV5pxConverter : AbstractResourceConverter
                    {
                        /// <summary>
                        /// Writes every requested name under TargetPath and first creates any
                        /// folders in its relative path. For example, Open("sub/x.v5px") creates
                        /// TargetPath/sub. FileMode.OpenOrCreate opens an existing file without
                        /// truncating it.
                        /// </summary>
                        class MyOutputStreamProvider : Quaneno.Core.IOutputStreamProvider
                        {
                            public string TargetPath
                            {
                                get;
                                private set;
                            }
                            public MyOutputStreamProvider(string path)
                            {
                                this.TargetPath = path;
                            }
                            public System.IO.Stream Open(string fileName)
                            {
                                string dir = Path.GetDirectoryName(fileName);
                                if(!string.IsNullOrEmpty(dir))
                                {
                                    Directory.CreateDirectory(Path.Combine(TargetPath, dir));
                                }   
                                return new FileStream(Path.Combine(TargetPath, fileName),FileMode.OpenOrCreate,
                                        FileAccess.ReadWrite);
                            }
                        }

                        protected override IResourceConvertResult Convert(Resource s, ResourceConvertConfig c, ConvertContext context)
                        {
                            // Where Support only returns false, a wrong resource or config type
                            // here throws ArgumentException.
                            if (!(s is SingleNywResource))
                                throw new ArgumentException("not nyw file");
                            if (!(c is NywToV5pxConvertConfig))
                                throw new ArgumentException("not nyw to v5px config");
                            SingleNywResource src = s as SingleNywResource;
                            NywToV5pxConvertConfig config = c as NywToV5pxConvertConfig;

                            if (context.Progress != null)
                                context.Progress.ProgressChange(0);

                            var slot = context.Provider.GetService<IResourceSlotProvider>().Request();
                            // Path.GetRandomFileName returns a short random name with a random
                            // extension, which ChangeExtension replaces with .nyw, so the encoder
                            // sees a .nyw file in the slot.
                            var targetPath = Path.Combine(slot.Path, Path.ChangeExtension(Path.GetRandomFileName(),".nyw"));
                            // File.Copy without the overwrite flag throws if the target already
                            // exists.
                            File.Copy(src.SourceFileName, targetPath);

                            if (context.Progress != null)
                                context.Progress.ProgressChange(5);

                            // Cancellation is checked once, after the copy. The encoder itself
                            // gets a default CancellationToken, which cannot be cancelled.
                            if (context.Cancel.IsCancellationRequested)
                                return new SingleOutputConvertResult() {  Success = false};

                            NoiseFilterEqOptimizerType noise;
                            noise = NoiseFilterEqOptimizerType.Auto;


                            IEncodingResult encodeResult;

                            // A null handler absorbs encoder progress when no reporter is
                            // attached.
                            IProgressHandler convProg = new NullProgressHandler();
                            if (context.Progress != null)
                                convProg = new RangeProgressHandler(context.Progress, 5, 90);


                            // The encoder reads the copy in the slot, writes through a provider
                            // rooted at the same slot, and uses the config's factor with automatic
                            // noise filter selection.
                            AbstractIxbeZoEncodingConfigure convConfig = new IxbeZoEncodingConfigure(
                                targetPath, config.Factor,
                                                    false, false, noise, true, new MyOutputStreamProvider(slot.Path),
                                                    new System.Threading.CancellationToken(), new QioConfigure(true, null, null, false, null, null), null);
                            convConfig.ProgressChange += (object sender, System.ComponentModel.ProgressChangedEventArgs p) =>
                            {
                                convProg.ProgressChange(p.ProgressPercentage);
                            };
                            encodeResult = VoiceEncodeManager.Encode(convConfig);
                            if (encodeResult.Code == EncodingResultCode.Success)
                            {
                                // The output is looked for beside the copy with its extension
                                // changed, so slot/abc.nyw leads to slot/abc.v5px.
                                string v5pxFileName = Path.ChangeExtension(targetPath, ".v5px");

                                // Reads the output back as V5px and takes its sample rate, noise
                                // filter and factor from the file info.
                                V5pxFile v5pxfile = AudioManager.Read(v5pxFileName, new AudioReadConfigure() { FileType = FileType.V5px }).AudioSource as V5pxFile;
                                var srcChannel = v5pxfile.FileInfo.SamplesPerSecond;
                                var srcFilter = v5pxfile.FileInfo.NoiseFilterEq;
                                var srcFactor = v5pxfile.FileInfo.Factor;

                                if (context.Progress != null)
                                    context.Progress.ProgressChange(100);
                                return new SingleOutputConvertResult() { OutputFileName = v5pxFileName, Success = true };

                            }
                            else
                            {
                                if (context.Progress != null)
                                    context.Progress.ProgressChange(100);


                                // The message provider turns the encoding result into a single
                                // error message that names the source file.
                                IMessageProvider provider = context.Provider.GetService<IMessageProvider>();
                                return new SingleOutputConvertResult()
                                {
                                    Success = false,
                                    ErrorMsgs = { VoiceEncodeResultCodeUtil.ConvertToErrorMessage(encodeResult, provider, src.SourceFileName) }
                                };
                            }
                        }

                        protected override bool Support(Resource src, ResourceConvertConfig config)
                        {
                            return src is SingleNywResource && config is NywToV5pxConvertConfig;
                        }
                    }
                }
            }
        }
    }
}
