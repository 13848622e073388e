/*
 * Three converters, for NYW, V7X and WAV sources, follow one pattern. Each checks the source and
 * config types, requests a fresh resource slot, copies the source into it under a random name,
 * reports progress and returns a result that owns the slot. NYW and WAV go through
 * VoiceEncodeManager with an NY7EncodingConfigure, whose progress events feed a sub-range of the
 * caller's progress. V7X is only read back to get its metadata. An encoder or read failure comes
 * back as a result with Success false. Wrong source or config types, and for WAV an unsupported
 * factor, throw ArgumentException.
 */
using Quaneno.Audio.Encode;
using Quaneno.Audio.Nyw;
using Quaneno.Audio.Split;
using Quaneno.Bin.Html;
using Quaneno.Core;
using Quaneno.MIDIConverter.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Infos;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Resources.Converters;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using Quaneno.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Resources
{
    internal class NywConverter : AbstractResourceConverter
    {
        protected override IResourceConvertResult Convert(Quaneno.Resources.Resource s, ResourceConvertConfig c, ConvertContext context)
        {
            // These checks repeat Support, but a mismatch throws here instead of returning false.
            if (!(s is SingleNywResource))
                throw new ArgumentException("not nyw file");
            if (!(c is NywConvertConfig))
                throw new ArgumentException("not nyw config");
            var src = s as SingleNywResource;
            var config = c as NywConvertConfig;

            // Each call takes its own slot and copies under a random name, so the encoder works on
            // the copy and never on the source file.
            var slot = context.Provider.GetService<IResourceSlotProvider>().Request();
            var targetName = Path.Combine(slot.Path, Path.ChangeExtension(Path.GetRandomFileName(), ".nyw"));
            File.Copy(src.SourceFileName, targetName);

            context.Progress?.ProgressChange(3);

            // A NullProgressHandler stands in when no progress sink is given, so the encoder
            // callback needs no null check. Otherwise, encoder percentages go to a handler built
            // for the range 4 to 80.
            IProgressHandler convProg = new NullProgressHandler();
            if (context.Progress != null)
            {
                convProg = new RangeProgressHandler(context.Progress, 4, 80);
            }
            var nywEncodeConfigure = new NY7EncodingConfigure(targetName, config.Factor, 1, config.NoiseFilter, config.EnableSplit, config.NoiseFilter, config.Optimizer);
            nywEncodeConfigure.ProgressChange += (sender, o) =>
            {
                convProg.ProgressChange(o.ProgressPercentage);
            };
            var encodeResult = VoiceEncodeManager.Encode(nywEncodeConfigure);
            // Only an Ok code yields a successful result. The encoder's Info is taken as the NYW
            // file that supplies the sample rate and the split sections.
            if (encodeResult.Code == EncodingResultCode.Ok)
            {
                var nywFile = ((EncodingResult)encodeResult).Info as Quaneno.Audio.Core.NywFile;
                if (config.EnableSplit)
                {
                    // Integer division spreads the band above 80 over the sections. With 4
                    // sections, incStep is 4 and progress goes 84, 88, 92, 96 before the final
                    // 100. With more than 19 sections it stays at 80.
                    var incStep = 19 / nywFile.SplitSection.Count();
                    var progressInc = 80;
                    var convertedParts = new List<VoiceSplitPart>();
                    foreach (var iv in nywFile.SplitSection.Select((o, index) => new { Section = o, Index = index }))
                    {
                        if (iv.Section.Type == SectionType.Voice)
                        {
                            // A voice section without ReplacePath has its own encoded .v7x next to
                            // its FilePath, and that file is moved into the slot. ChangeExtension
                            // adds a dot, so for x.nyw and index 2 the new name ends in x._2.v7x.
                            if (string.IsNullOrEmpty(iv.Section.ReplacePath))
                            {
                                var sourceFileName = Path.ChangeExtension(iv.Section.FilePath, ".v7x");
                                var targetFileName = Path.Combine(slot.Path, Path.ChangeExtension(targetName, $"_{iv.Index}.v7x"));
                                File.Move(sourceFileName, targetFileName);
                                // The part index is the count of parts already built, not the
                                // section index used in the file name.
                                convertedParts.Add(new VoiceSplitPart(targetFileName, convertedParts.Count())
                                {
                                    VoicePath = targetFileName,
                                    VoiceSrcPath = iv.Section.FilePath,
                                });
                            }
                            else
                            {
                                // A section with ReplacePath gets a part built with the extra true
                                // argument and no VoicePath. The Repeat pass below matches on its
                                // VoiceSrcPath.
                                convertedParts.Add(new VoiceSplitPart(iv.Section.FilePath, convertedParts.Count(), true)
                                {
                                    VoiceSrcPath = iv.Section.FilePath,
                                });
                            }
                        }
                        else if (iv.Section.Type == SectionType.Mute)
                        {
                            // Mute sections become parts that hold the section's mute value cast
                            // to int.
                            convertedParts.Add(new VoiceSplitPart((int)iv.Section.Mute, convertedParts.Count()));
                        }
                        context.Progress?.ProgressChange(progressInc + incStep);
                        progressInc += incStep;
                    }
                    // In the second pass, each Repeat part is linked to the first Voice part with
                    // the same VoiceSrcPath, compared case-sensitively. If no such part exists,
                    // First throws InvalidOperationException.
                    foreach (var part in convertedParts)
                    {
                        if (part.Type == VoiceSplitPartType.Repeat)
                        {
                            var bgVoiceResource = convertedParts
                                .First(o => o.Type == VoiceSplitPartType.Voice && string.Compare(o.VoiceSrcPath, part.VoiceSrcPath) == 0);
                            part.Repeat = bgVoiceResource;
                        }
                    }

                    context.Progress?.ProgressChange(100);
                    // Interpolation is set from NoiseFilter, and RomSizeInWord comes from the
                    // encoder's word count.
                    var ret = new NywConvertResult(slot)
                    {
                        Factor = config.Factor,
                        Interpolation = config.NoiseFilter,
                        EnableSplit = config.EnableSplit,
                        SampleRate = nywFile.Format.SamplesPerSecond,
                        RomSizeInWord = ((EncodingResult)encodeResult).SizeInWord,
                        Success = true,
                    };
                    foreach (var part in convertedParts)
                    {
                        ret.AddEntry(part);
                    }
                    return ret;
                }
                else
                {
                    context.Progress?.ProgressChange(100);
                    // The unsplit output is expected next to the copied file with the .v7x
                    // extension, and that path becomes the result's InternalFileName.
                    return new NywConvertResult(slot)
                    {
                        InternalFileName = Path.ChangeExtension(targetName, ".v7x"),
                        Factor = config.Factor,
                        Interpolation = config.NoiseFilter,
                        EnableSplit = config.EnableSplit,
                        SampleRate = nywFile.Format.SamplesPerSecond,
                        RomSizeInWord = ((EncodingResult)encodeResult).SizeInWord,
                        Success = true,
                    };
                }
            }

            context.Progress?.ProgressChange(100);
            // The error text is built from the encode result, the message provider and the source
            // path, so it names the user's file rather than the slot copy.
            return new NywConvertResult(slot)
            {
                Success = false,
            }.AddMessage(VoiceEncodeResultCodeUtil.ConvertToErrorMessage(encodeResult, context.Provider.GetService<IMessageProvider>(), src.SourceFileName));
        }

        /// <summary>
        /// Accepts only a SingleNywResource paired with an NywConvertConfig.
        /// </summary>
        protected override bool Support(Quaneno.Resources.Resource src, ResourceConvertConfig config)
        {
            return src is SingleNywResource && config is NywConvertConfig;
        }
    }

    internal class V7xConverter : AbstractResourceConverter
    {
        /// <summary>
        /// No encoding happens here: the copy is read back as a V7X file to fill in the sample
        /// rate, factor and size.
        /// </summary>
        protected override IResourceConvertResult Convert(Quaneno.Resources.Resource s, ResourceConvertConfig c, ConvertContext context)
        {
            if (!(s is SingleV7xResource))
                throw new ArgumentException("not v7x source");
            if (!(c is V7xConvertConfig))
                throw new ArgumentException("not v7x config");
            var src = s as SingleV7xResource;

            var slot = context.Provider.GetService<IResourceSlotProvider>().Request();
            var targetName = Path.Combine(slot.Path, Path.ChangeExtension(Path.GetRandomFileName(), ".v7x"));
            File.Copy(src.SourceFileName, targetName);

            context.Progress?.ProgressChange(5);

            // Any exception during the read, or a read that does not return a V7xFile, ends in a
            // failed result with no message. The slot stays attached so Dispose can still remove
            // it.
            try
            {
                var file = Quaneno.Audio.AudioManager.Read(targetName, new Quaneno.Audio.Core.AudioReadConfigure
                {
                    FileType = Quaneno.Core.FileType.V7x,
                }).AudioSource as Quaneno.Audio.Core.V7xFile;

                context.Progress?.ProgressChange(90);

                var sampleRate = file.FileInfo.SamplesPerSecond;
                var factor = file.FileInfo.Factor;

                context.Progress?.ProgressChange(100);

                // RomSizeInByte is halved into words: 4096 bytes gives 2048.
                return new V7xConvertResult(slot)
                {
                    SampleRate = sampleRate,
                    Factor = factor,
                    TargetFileName = targetName,
                    RomSizeInWord = (int)(file.RomSizeInByte / 2),
                    Success = true,
                };
            }
            catch (Exception)
            {
                context.Progress?.ProgressChange(100);

                return new V7xConvertResult(slot)
                {
                    Success = false,
                };
            }
        }

        protected override bool Support(Quaneno.Resources.Resource src, ResourceConvertConfig config)
        {
            return src is SingleV7xResource && config is V7xConvertConfig;
        }
    }

    internal class WavConverter : AbstractResourceConverter
    {
        protected override IResourceConvertResult Convert(Quaneno.Resources.Resource s, ResourceConvertConfig c, ConvertContext context)
        {
            if (!(s is SingleWavResource))
                throw new ArgumentException("not wav source");
            if (!(c is Wav2V7xConvertConfig))
                throw new ArgumentException("not wav config");
            var src = s as SingleWavResource;
            var config = c as Wav2V7xConvertConfig;

            // Only Auto, ADPCM_HQU and ADPCM_Pro pass; any other factor throws before a slot is
            // requested or anything is copied.
            if (config.Factor != VoiceEncodingFactor.Auto &&
                config.Factor != VoiceEncodingFactor.ADPCM_HQU &&
                config.Factor != VoiceEncodingFactor.ADPCM_Pro)
                throw new ArgumentException("not supported factor");

            var slot = context.Provider.GetService<IResourceSlotProvider>().Request();
            var targetName = Path.Combine(slot.Path, Path.ChangeExtension(Path.GetRandomFileName(), ".wav"));
            File.Copy(src.SourceFileName, targetName);

            context.Progress?.ProgressChange(5);
            IProgressHandler convProg = new NullProgressHandler();
            if (context.Progress != null)
            {
                // Encoder progress is mapped to 5 to 99, leaving 100 for the final report.
                convProg = new RangeProgressHandler(context.Progress, 5, 99);
            }

            // Splitting is always off here, so the result names a single target file.
            var encodeConfigure = new NY7EncodingConfigure(targetName, 
                config.Factor, 1, config.NoiseFilter, false, config.NoiseFilter, config.Optimizer);
            encodeConfigure.ProgressChange += (sender, o) =>
            {
                convProg.ProgressChange(o.ProgressPercentage);
            };

            var result = VoiceEncodeManager.Encode(encodeConfigure) as EncodingResult;
            if (result.Code == EncodingResultCode.Ok)
            {
                // The encoded .v7x is read back so ConvertedFactor holds the factor stored in the
                // file, which matters when Auto was requested.
                var v7xFilePath = Path.ChangeExtension(targetName, ".v7x");

                var v7xFile = Quaneno.Audio.AudioManager.Read(v7xFilePath, new Quaneno.Audio.Core.AudioReadConfigure
                {
                    FileType = Quaneno.Core.FileType.V7x,
                }).AudioSource as Quaneno.Audio.Core.V7xFile;

                var convertedFactor = v7xFile.FileInfo.Factor;
                context.Progress?.ProgressChange(100);
                return new Wav2V7xConvertResult(slot)
                {
                    SampleRate = result.Info.Format.SamplesPerSecond,
                    Success = true,
                    ConvertedFactor = convertedFactor,
                    TargetFileName = v7xFilePath,
                    RomSizeInWord = result.SizeInWord,
                };
            }

            context.Progress?.ProgressChange(100);
            var msgProv = context.Provider.GetService<IMessageProvider>();
            // The failure result carries one message built from the encode result and the source
            // path.
            return new Wav2V7xConvertResult(slot)
            {
                Success = false,
            }.AddMessage(VoiceEncodeResultCodeUtil.ConvertToErrorMessage(result, msgProv, src.SourceFileName));
        }

        /// <summary>
        /// Pairs a WAV source only with a Wav2V7xConvertConfig; the factor check happens later, in
        /// Convert.
        /// </summary>
        protected override bool Support(Quaneno.Resources.Resource src, ResourceConvertConfig config)
        {
            return src is SingleWavResource && config is Wav2V7xConvertConfig;
        }
    }
}
