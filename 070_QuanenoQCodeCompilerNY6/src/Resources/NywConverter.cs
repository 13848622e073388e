/*
 * Encodes a single NYW resource for NY6 into V6X data inside a freshly requested resource slot.
 * The source is copied into the slot and encoded with settings from NywConvertConfig. The result
 * is either one V6X file or, with splitting on, an ordered list of voice, mute and reused parts.
 * Progress runs from 0 to 5 for the copy, through the encoder's range, then from 90 to 100 over
 * the split sections. Encoder failures become a failed NywConvertResult with a message that still
 * owns the slot.
 */
namespace Quaneno.QCode.Compiler.NY6.Resources
{
    using Quaneno.Audio;
    using Quaneno.Audio.Core;
    using Quaneno.Audio.Encode;
    using Quaneno.Audio.Nyw;
    using Quaneno.Audio.Split;
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.Resources;
    using Quaneno.QCode.Compiler.Service;
    using Quaneno.QCode.Compiler.Util;
    using Quaneno.Resources;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    class NywConverter : AbstractResourceConverter
    {
        protected override bool Support(Resource src, ResourceConvertConfig config)
        {
            return src is SingleNywResource && config is NywConvertConfig;
        }

        /// <summary>
        /// Re-checks the types that Support tests, so a direct call with another resource or config
        /// throws ArgumentException instead of failing a cast.
        /// </summary>
        protected override IResourceConvertResult Convert(Resource s, ResourceConvertConfig c, ConvertContext context)
        {
            if (!(s is SingleNywResource))
            {
                throw new ArgumentException("not nyw file");
            }
            if (!(c is NywConvertConfig))
            {
                throw new ArgumentException("not nyw config");
            }

            var nywResource = s as SingleNywResource;
            var config = c as NywConvertConfig;
            context.Progress?.ProgressChange(0);
            var slot = context.Provider.GetService<IResourceSlotProvider>().Request();
            // The encoder works on this copy, so its outputs land in the slot and the user's file
            // is left untouched.
            string srcFilename = Path.Combine(slot.Path, Path.ChangeExtension(Path.GetRandomFileName(), ".nyw"));
            File.Copy(nywResource.SourceFileName, srcFilename);
            context.Progress?.ProgressChange(5);
            // Cancellation is checked only here; the returned result still owns the slot, so
            // disposing it removes the copy.
            if (context.Cancel.IsCancellationRequested)
            {
                return new NywConvertResult(slot) { Success = false };
            }

            NoiseFilterEqOptimizerType optType = NoiseFilterEqOptimizerType.PerducedPass;
            // Optimizer values -3 to 3 each pick a pass type; any other value keeps PerducedPass,
            // the same as 0.
            switch (config.Optimizer)
            {
                case -3:
                    optType = NoiseFilterEqOptimizerType.SpecialPass3; break;
                case -2:
                    optType = NoiseFilterEqOptimizerType.SpecialPass2; break;
                case -1:
                    optType = NoiseFilterEqOptimizerType.SpecialPass; break;
                case 0:
                    optType = NoiseFilterEqOptimizerType.PerducedPass; break;
                case 1:
                    optType = NoiseFilterEqOptimizerType.TMax1Pass; break;
                case 2:
                    optType = NoiseFilterEqOptimizerType.Max1Pass; break;
                case 3:
                    optType = NoiseFilterEqOptimizerType.Pass; break;
            }

            IProgressHandler convProg = new NullProgressHandler();
            if (context.Progress != null)
            {
                // Encoder progress goes to a handler built with the bounds 5 and 90, which lie
                // between the copy step and the split loop.
                convProg = new RangeProgressHandler(context.Progress, 5, 90);
            }
            // The output folder is the slot, and the split-off branch reads back the .v6x beside
            // the copied source.
            var encCfg = new NY6EncodingConfigure(
                srcFilename,
                config.Factor, config.EnableSplit, config.NoiseFilter, optType, true, new QioConfigure(false), null,
                new VoiceEncodeFolderOutputStreamProvider(slot.Path));
            encCfg.ProgressChange += (sender, p) => convProg.ProgressChange(p.ProgressPercentage);

            var result = VoiceEncodeManager.Encode(encCfg);
            if (result.Code == 0)
            {
                var nyw = ((EncodingResult)result).Info as NywFile;

                if (config.EnableSplit)
                {
                    int sectionCount = nyw.SplitSection.Count();
                    // Spreads the last 10 percent over the sections: with 4 sections the step is
                    // 2, so progress reads 92, 94, 96 and 98 before the final 100. Integer
                    // division drops any remainder.
                    int step = 10 / sectionCount;
                    int pg = 90;
                    var parts = new List<VoiceSplitPart>();
                    // Set when any newly encoded section plays in QioS16Full mode; the whole split
                    // result then takes that factor instead of Normal.
                    bool forceType13 = false;
                    foreach (var sec in nyw.SplitSection.Select((SplitSection o, int index) => new { Section = o, Index = index }))
                    {
                        if (sec.Section.Type == SectionType.Voice)
                        {
                            if (string.IsNullOrEmpty(sec.Section.ReplacePath))
                            {
                                // Moves the section's .v6x to a name built from the copy and the
                                // section index. For a copy x.nyw and index 3, ChangeExtension
                                // yields x._3.v6x. Because that path is already rooted in the
                                // slot, Combine returns it unchanged.
                                string srcPath = Path.ChangeExtension(sec.Section.FilePath, ".v6x");
                                string destPath = Path.Combine(slot.Path, Path.ChangeExtension(srcFilename, string.Format("_{0}.v6x", sec.Index)));
                                File.Move(srcPath, destPath);
                                parts.Add(new VoiceSplitPart(destPath, parts.Count, false) { VoicePath = destPath, VoiceSrcPath = sec.Section.FilePath });
                                if ((AudioManager.Read(destPath, new AudioReadConfigure() { FileType = FileType.V6X }).AudioSource
                                    as V6xFile).FileInfo.PlayMode == VoiceEncodingFactor.QioS16Full)
                                {
                                    forceType13 = true;
                                }
                            }
                            else
                            { // replace path
                                // A section with a ReplacePath keeps its own file path and is
                                // added with the flag set, and no .v6x is moved for it.
                                parts.Add(new VoiceSplitPart(sec.Section.FilePath, parts.Count, true) { VoiceSrcPath = sec.Section.FilePath });
                            }
                        }
                        else if (sec.Section.Type == SectionType.Mute)
                        {
                            parts.Add(new VoiceSplitPart((int)sec.Section.Mute, parts.Count));
                        }
                        context.Progress?.ProgressChange(pg + step);
                        pg += step;
                    }

                    // check repeat
                    foreach (var part in parts)
                    {
                        if (part.Type == VoiceSplitPartType.Repeat)
                        {
                            // Links each Repeat part to the first Voice part whose VoiceSrcPath
                            // compares equal.
                            var voicePart = parts.First(o => o.Type == VoiceSplitPartType.Voice && string.Compare(o.VoiceSrcPath, part.VoiceSrcPath) == 0);
                            part.Repeat = voicePart;
                        }
                    }

                    var res = new NywConvertResult(slot)
                    {
                        Factor = forceType13 ? VoiceEncodingFactor.QioS16Full : VoiceEncodingFactor.Normal,
                        Interpolation = config.NoiseFilter,
                        EnableSplit = true,
                        SampleRate = nyw.Format.SamplesPerSecond,
                        RomSizeInWord = ((EncodingResult)result).SizeInWord,
                        Success = true
                    };

                    foreach (var part in parts)
                    {
                        res.AddEntry(part);
                    }
                    context.Progress?.ProgressChange(100);
                    return res;
                }
                else
                { // split off
                    // Without splitting, there is a single .v6x beside the copied source. Its play
                    // mode becomes the result's factor, while the sample rate still comes from the
                    // NYW format.
                    var v6xpath = Path.ChangeExtension(srcFilename, ".v6x");
                    var v6x = AudioManager.Read(v6xpath, new AudioReadConfigure() { FileType = FileType.V6X }).AudioSource as V6xFile;
                    int sameplRate = v6x.FileInfo.SamplesPerSecond;
                    bool noiseFilter = v6x.FileInfo.NoiseFilterEq;
                    VoiceEncodingFactor factor = v6x.FileInfo.PlayMode;

                    context.Progress?.ProgressChange(100);
                    return new NywConvertResult(slot)
                    {
                        InternalFileName = v6xpath,
                        Factor = factor,
                        Interpolation = config.NoiseFilter,
                        EnableSplit = false,
                        SampleRate = nyw.Format.SamplesPerSecond,
                        RomSizeInWord = ((EncodingResult)result).SizeInWord,
                        Success = true
                    };
                }
            }
            else
            {
                context.Progress?.ProgressChange(100);
                // The message is built from the encoder's result code and names the user's
                // original file, not the slot copy.
                var msgProvider = context.Provider.GetService<IMessageProvider>();
                return new NywConvertResult(slot) { Success = false }.AddMessage
                    (VoiceEncodeResultCodeUtil.ConvertToErrorMessage(result, msgProvider, nywResource.SourceFileName));
            }
        }
    }
}
