/*
 * Defines a step that plays a named voice, optionally on a channel, and carries it through three
 * passes that share its properties. collectInformation resolves the voice (by label or by bare
 * file name) and sets program-config flags for play, delay, stop and channel use, according to the
 * path the step sits in and whether the voice is split. validate checks the channel against the
 * chip options, confirms the voice exists, may rewrite VoiceName to the lowercase label, and sets
 * HasQIO. codegen relies on that work: it emits an optional QIO table load, then one play command
 * for an unsplit voice, or a delay or play command per split block.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    /// <summary>
    /// Implements IUsageRestrictedStep; the path types in ForbiddenPaths are the ones this step is
    /// declared unusable in.
    /// </summary>
    internal class StepSystemFunctionVoiceName : StepSystemFunction, IUsageRestrictedStep
    {
        public StepSystemFunctionVoiceName() { }
        /// <summary>
        /// Optional. When null, collectInformation sets no channel flag and validate skips the
        /// channel checks. Otherwise its NumberValue is the first argument of every play command.
        /// </summary>
        public Operand Channel { get; set; }
        /// <summary>
        /// Can be rewritten to the matching file's lowercase label by collectInformation or
        /// validate, so later passes see a label even when the source gave a file name.
        /// </summary>
        public string VoiceName { get; set; }

        /// <summary>
        /// Set to true only in validate, when the resolved voice supports QIO or wavemark, and
        /// never reset here. codegen then puts Load_QIO_Table ahead of the play code.
        /// </summary>
        public bool HasQIO { get; private set; }

        /// <summary>
        /// Forbids the Initial and PowerSave paths; a new array is built on each read.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new PathType[]
                {
                    PathType.Initial, PathType.PowerSave
                };
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            var voicing = provider.GetService<IVoiceFileService>();

            // Stays false when no voice matches the name, so only the plain play flags are set in
            // that case.
            bool isSplit = false;

            // When the service does not report the name as known, the name is retried as a file
            // name instead.
            if (!voicing.Contains(VoiceName))
            {
                // The greedy regex removes everything up to the last slash or backslash, so
                // "voices\sub/Hello.WAV" becomes "Hello.WAV". That text is compared with VoiceName
                // case-insensitively through ToLower.
                foreach (var item in voicing.AllVoiceFile
                    .Cast<IQCodeVoiceFile>()
                    .Select(item => new
                    {
                        item,
                        name = new Regex(@".*[\\/]").Replace(item.FileName.Text, "")
                    })
                    .Where(c => c.name.ToLower().Equals(VoiceName.ToLower()))
                    .Select(c => c.item))
                {
                    // Later lookups by label, such as GetVoice in codegenPlayPart, depend on this
                    // rewrite.
                    VoiceName = item.Label.ToLower(); //update
                    // Both branches break, so only the first matching file decides the label and
                    // the split setting.
                    if (item.EnableSplit)
                    {
                        isSplit = true;
                        break;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            else if (voicing.GetVoice(VoiceName).EnableSplit)
            {
                isSplit = true;
            }

            // A split voice on BG1 also needs the BG1 delay and StopD2, and one on BG2 needs the
            // BG2 delay and StopD3. Subroutine and foreground uses need StopD1 instead.
            if (IsBg1)
            {
                config.hasBg1PlayV = true;
                if (isSplit)
                {
                    config.hasBg1Delay = true;
                    config.hasStopD2 = true;
                }
            }
            else if (IsBg2)
            {
                config.hasBg2PlayV = true;
                if (isSplit)
                {
                    config.hasBg2Delay = true;
                    config.hasStopD3 = true;
                }
            }
            else if (FgPath is QCodeSubroutine)
            {
                var sub = (QCodeSubroutine)FgPath;
                if (sub.UsedInBg1)
                {
                    config.hasBg1PlayV = true;
                    if (isSplit)
                    {
                        config.hasBg1Delay = true;
                        config.hasStopD1 = true;
                    }
                }
                if (sub.UsedInBg2)
                {
                    config.hasBg2PlayV = true;
                    if (isSplit)
                    {
                        config.hasBg2Delay = true;
                        config.hasStopD1 = true;
                    }
                }
                if (sub.UsedInFg)
                {
                    config.hasFgPlayV = true;
                    if (isSplit)
                    {
                        config.hasFgDelay = true;
                        config.hasStopD1 = true;
                    }
                }
            }
            else
            {
                config.hasFgPlayV = true;
                if (isSplit)
                {
                    config.hasFgDelay = true;
                    config.hasStopD1 = true;
                }
            }


            // Only channel numbers 0 to 3 mark a channel as used; any other value sets nothing
            // here and is left to validate's channel rule.
            if (Channel != null)
            {
                switch (Channel.NumberValue)
                {
                    case 0: config.Ch0Used = true; break;
                    case 1: config.Ch1Used = true; break;
                    case 2: config.Ch2Used = true; break;
                    case 3: config.Ch3Used = true; break;
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();
            var voicing = provider.GetService<IVoiceFileService>();


            // On the NY8500 chip family or the Alita chip group, giving any channel at all reports
            // e0239. Otherwise the channel must be 0 to 3, and the rule's hint text is shown when
            // it is not.
            if (Channel != null)
            {
                if (options.ChipFamily == Quaneno.Core.ChipFamily.NY8500 ||
                        options.ChipGroup == ChipGroup.Alita)
                {
                    ec.Add(Location, QCodeErrorId.e0239);
                }
                else {
                    ParameterRules.Apply(
                   ParameterRules.IsChannel(new int[] { 0, 1, 2, 3 }, "Ch0 ~ Ch3 or 0 ~ 3"), Channel)
                   .PopulateTo(ec);
                }
            }


            // Files are checked in order, and within each file the label is checked before the
            // file name. A label match keeps VoiceName as written. A match on the file name (with
            // the directory stripped by Path.GetFileName) rewrites VoiceName to that file's
            // lowercase label. The first hit ends the search.
            bool found = false;
            foreach (var item in voicing.AllVoiceFile)
            {
                if (item.Label.Equals(VoiceName, StringComparison.OrdinalIgnoreCase))
                {
                    found = true;
                    break;
                }
                else if (System.IO.Path.GetFileName(item.FileName.Text).ToLower().Equals(VoiceName.ToLower()))
                {
                    found = true;
                    VoiceName = item.Label.ToLower(); //update
                    break;
                }
            }

            if (!found)
            {
                // An unknown voice is reported with the name as the source gave it, and HasQIO
                // stays unchanged.
                ec.Add(this.Location, QCodeErrorId.e0553, VoiceName);
            }

            if (found)
            {
                // The lookup uses the label match, or the label written into VoiceName by the
                // file-name branch above.
                var voiceFile = voicing.GetVoice(VoiceName);
                if (voiceFile.SupportQIO
                    || voiceFile.SupportWavemark)
                {
                    HasQIO = true;
                }
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var config = provider.GetService<IOptionService>();

            // Builds the base argument pair, the channel number and the formatted voice label. The
            // split path below copies this pair and replaces only the label.
            var pArgs = new[] { Channel.NumberValue.AsExpression(), RenderFormat.FormatVoiceLabel(VoiceName).AsExpression() };

            NyasmCodeCollection final = new NyasmCodeCollection();
            // The QIO table load is added first so that it comes before every play command for
            // this voice.
            if (HasQIO)
            {
                final.AddCode(
                    new NyasmCommand("Load_QIO_Table", RenderFormat.FormatVoiceQioLabel(VoiceName).AsExpression()));
            }
            final.AddCode(codegenPlayPart(pArgs, provider));
            return final;
        }

        /// <summary>
        /// codegen play part
        /// </summary>
        /// <returns></returns>
        private INyasmCode codegenPlayPart(IEnumerable<INyasmExpression> args, IServiceProvider provider)
        {

            var voicing = provider.GetService<IVoiceFileService>();

            var voiceFile = voicing.GetVoice(VoiceName);
            // An unsplit voice needs a single play command. The path checks cover only BG1 and
            // BG2, so every other path, subroutines included, gets the FG command.
            if (!voiceFile.EnableSplit)
            {
                if (IsBg1)
                {
                    return new NyasmCommand("BG1_Voicename@CH", args);
                }
                else if (IsBg2)
                {
                    return new NyasmCommand("BG2_Voicename@CH", args);
                }
                else
                {
                    return new NyasmCommand("FG_Voicename@CH", args);
                }
            }


            // A split voice emits one command per block of its split list, in list order.
            NyasmCodeCollection collection = new NyasmCodeCollection();
            var ftype = voiceFile.FileType;
            // File types other than Wav and Nyw match no case and return an empty collection.
            switch (ftype)
            {
                case QCodeVoiceFileType.Wav:
                    {
                        // Wav files hold their split list on QCodeWavFile.
                        var list = (voiceFile as QCodeWavFile).SplitList;
                        for (int i = 0; i < list.Count; i++)
                        {
                            var block = list[i];
                            try
                            {
                                switch (block.Type)
                                {
                                    case VoiceSplitPartType.Mute:
                                        // The delay starts at 15 and calcArgs, called with the
                                        // mute time divided by 1000, may change it through ref.
                                        // The value left afterwards is what the delay command
                                        // takes. For example, 2500 µs is passed as 2.
                                        int delay = 15;
                                        StepSystemFunctionDelay.calcArgs(block.MuteTimeInUs / 1000, ref delay);
                                        // Picks the delay command for the path; FG covers every
                                        // path that is neither BG1 nor BG2.
                                        if (IsBg1)
                                        {
                                            collection.AddCode
                                                (new NyasmCommand("BG1_Delay", delay.AsExpression()));
                                        }
                                        else if (IsBg2)
                                        {
                                            collection.AddCode
                                                (new NyasmCommand("BG2_DELAY", delay.AsExpression()));
                                        }
                                        else
                                        {
                                            collection.AddCode
                                                (new NyasmCommand("FG_DELAY", delay.AsExpression()));
                                        }
                                        break;
                                    case VoiceSplitPartType.Data:
                                        // Copies the base arguments and appends the block's
                                        // position to the label. Label text "V" at block 3 becomes
                                        // "V_3". The position counts mute and loop blocks too, so
                                        // data labels can skip numbers.
                                        List<INyasmExpression> nargs = new List<INyasmExpression>(args);
                                        nargs[1] = string.Format("{0}_{1}", args.ToList()[1].ToString(), i).AsExpression();
                                        if (IsBg1)
                                        {
                                            collection.AddCode
                                                (new NyasmCommand("BG1_Voicename@CH", nargs));
                                        }
                                        else if (IsBg2)
                                        {
                                            collection.AddCode
                                                (new NyasmCommand("BG2_Voicename@CH", nargs));
                                        }
                                        else
                                        {
                                            collection.AddCode
                                                (new NyasmCommand("FG_Voicename@CH", nargs));
                                        }
                                        break;
                                    case VoiceSplitPartType.Loop:
                                        // A loop block plays an earlier block again. It uses that
                                        // block's index from Repeat instead of its own position,
                                        // so it repeats that block's existing label.
                                        int dataIdx = block.Repeat.Index;

                                        List<INyasmExpression> nargs1 = new List<INyasmExpression>(args);
                                        nargs1[1] = string.Format("{0}_{1}", args.ToList()[1].ToString(), dataIdx).AsExpression();
                                        if (IsBg1)
                                        {
                                            collection.AddCode
                                                (new NyasmCommand("BG1_Voicename@CH", nargs1));
                                        }
                                        else if (IsBg2)
                                        {
                                            collection.AddCode
                                                (new NyasmCommand("BG2_Voicename@CH", nargs1));
                                        }
                                        else
                                        {
                                            collection.AddCode
                                                (new NyasmCommand("FG_Voicename@CH", nargs1));
                                        }
                                        break;
                                }
                            }
                            catch (Exception ee)
                            {
                                // An exception inside one block only prints its message; that
                                // block adds no code and the loop moves on to the next one.
                                Console.WriteLine(ee.Message);
                            }
                        }
                    }
                    break;
                case QCodeVoiceFileType.Nyw:
                    {
                        // Nyw files are handled the same way as Wav files, reading the split list
                        // from QCodeNywFile.
                        var list = ((QCodeNywFile)voiceFile).SplitList;
                        for (int i = 0; i < list.Count; i++)
                        {
                            var block = list[i];
                            try
                            {
                                switch (block.Type)
                                {
                                    case VoiceSplitPartType.Mute:
                                        int delay = 15;
                                        // For Nyw files, as for wav files, the mute time is
                                        // divided by 1000 before being passed to calcArgs. The
                                        // division is a whole-number one, so remainders are
                                        // dropped.
                                        StepSystemFunctionDelay.calcArgs(block.MuteTimeInUs / 1000, ref delay);
                                        if (IsBg1)
                                        {
                                            collection.AddCode
                                                (new NyasmCommand("BG1_Delay", delay.AsExpression()));
                                        }
                                        else if (IsBg2)
                                        {
                                            collection.AddCode
                                                (new NyasmCommand("BG2_DELAY", delay.AsExpression()));
                                        }
                                        else
                                        {
                                            collection.AddCode
                                                (new NyasmCommand("FG_DELAY", delay.AsExpression()));
                                        }
                                        break;
                                    // Same data-block labelling as for Wav files: the label is
                                    // suffixed with the block's position in the list.
                                    case VoiceSplitPartType.Data:
                                        List<INyasmExpression> nargs = new List<INyasmExpression>(args);
                                        nargs[1] = string.Format("{0}_{1}", args.ToList()[1].ToString(), i).AsExpression();
                                        if (IsBg1)
                                        {
                                            collection.AddCode
                                                (new NyasmCommand("BG1_Voicename@CH", nargs));
                                        }
                                        else if (IsBg2)
                                        {
                                            collection.AddCode
                                                (new NyasmCommand("BG2_Voicename@CH", nargs));
                                        }
                                        else
                                        {
                                            collection.AddCode
                                                (new NyasmCommand("FG_Voicename@CH", nargs));
                                        }
                                        break;
                                    // Same loop handling as for Wav files: the label of the
                                    // repeated block is reused.
                                    case VoiceSplitPartType.Loop:
                                        int dataIdx = block.Repeat.Index;

                                        List<INyasmExpression> nargs1 = new List<INyasmExpression>(args);
                                        nargs1[1] = string.Format("{0}_{1}", args.ToList()[1].ToString(), dataIdx).AsExpression();
                                        if (IsBg1)
                                        {
                                            collection.AddCode
                                                (new NyasmCommand("BG1_Voicename@CH", nargs1));
                                        }
                                        else if (IsBg2)
                                        {
                                            collection.AddCode
                                                (new NyasmCommand("BG2_Voicename@CH", nargs1));
                                        }
                                        else
                                        {
                                            collection.AddCode
                                                (new NyasmCommand("FG_Voicename@CH", nargs1));
                                        }
                                        break;
                                }
                            }
                            catch (Exception ee)
                            {
                                // As in the Wav branch, a failing block is skipped after printing
                                // its message.
                                Console.WriteLine(ee.Message);
                            }
                        }
                    }
                    break;
            }
            // For a split voice, this holds the block commands in list order; blocks that threw
            // add nothing.
            return collection;
        }
    }
}
