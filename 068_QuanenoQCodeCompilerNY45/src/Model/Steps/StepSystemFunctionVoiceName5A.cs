/*
 * Compiles a voicename step that plays a voice file from the foreground path or either background
 * path. collectInformation resolves the name against the voice file service and raises play, delay
 * and stop flags in the shared program config. validate checks the chip, resolves the name again
 * and records whether the file needs a QIO table. codegen emits an optional Load_QIO_Table
 * command, then either one play command or, for split files, a sequence of delay and play
 * commands. HasQIO is set only in validate, so codegen emits the table load only if validate ran
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionVoiceName5A : StepSystemFunction, IUsageRestrictedStep
    {
        /// <summary>
        /// HasQIO starts false and stays so unless validate finds a matching file with QIO or
        /// wavemark support.
        /// </summary>
        public StepSystemFunctionVoiceName5A()
        {
            HasQIO = false;
        }
        /// <summary>
        /// Name as written in the step, either a label or a file name; collectInformation and
        /// validate may replace it with the matched file's lowercased label.
        /// </summary>
        public String VoiceName { get; set; }
        /// <summary>
        /// True only when validate found the voice and it supports QIO or wavemark; it adds the
        /// Load_QIO_Table command in codegen.
        /// </summary>
        public Boolean HasQIO { get; private set; }
        /// <summary>
        /// Records which play paths use voice playback and, for split files, the delay and stop
        /// support they need. Errors go to the IErrorCollect taken from the provider, since this
        /// method has no error parameter.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig pconfig = provider.GetService<IProgramConfig>();
            IErrorCollect eCollect = provider.GetService<IErrorCollect>();
            IVoiceFileService voiceFileService = provider.GetService<IVoiceFileService>();
            
            // The error is reported but collection carries on, so the flags below are still set.
            if (InInterrupt)
            {
                eCollect.Add(Location, QCodeErrorId.ERROR_STEP_QCI_USE_IN_INTERRUPT, "voicename");
            }
            bool isSplit = false;
            // A name the service does not know is looked up by file name instead. The regex strips
            // everything up to the last slash or backslash, so "sounds/intro.wav" compares as
            // "intro.wav", ignoring case.
            if (!voiceFileService.Contains(VoiceName))
            {
                foreach (var item in voiceFileService.AllVoiceFile.Cast<IQCodeVoiceFile>().Select( item =>
                                                   new {
                                                        item,
                                                        v = new Regex(@".*[\\/]").Replace(item.FileName.Text, "")
                                                        }).Where(c => c.v.ToLower().Equals(VoiceName.ToLower())).Select(c =>c.item) )
                {
                    // Only the first matching file is used, since both branches end the loop. With
                    // no match, VoiceName stays unchanged and isSplit stays false.
                    var label = item.Label.ToLower();
                    VoiceName = label;
                    if ( !item.EnableSplit)
                    {
                        break;
                    }
                    isSplit = true;
                    break;
                }
            }
            else
            {
                // A name the service already contains is used as it stands, and that voice's split
                // setting decides isSplit.
                if (voiceFileService.GetVoice(VoiceName).EnableSplit)
                {
                    isSplit = true;
                }
            }
            // Each path has its own flags: BG1 pairs with hasBg1Delay and hasStopD2, BG2 with
            // hasBg2Delay and hasStopD3, and the foreground with hasFgDelay and hasStopD1. The
            // delay and stop flags are raised only for split files.
            if (IsBg1)
            {
                pconfig.hasBg1PlayV = true;
                if (isSplit)
                {
                    pconfig.hasBg1Delay = true;
                    pconfig.hasStopD2 = true;
                }
            }
            else if (IsBg2)
            {
                pconfig.hasBg2PlayV = true;
                if (isSplit)
                {
                    pconfig.hasBg2Delay = true;
                    pconfig.hasStopD3 = true;
                }
            }
            else 
            {
                // When the foreground path is a subroutine, the flags of every path it is marked
                // as used from are set independently. A subroutine with no marks sets none.
                if ( FgPath is QCodeSubroutine )
                {
                    var FgParentPath = (QCodeSubroutine)FgPath;
                    if (FgParentPath.UsedInBg1)
                    {
                        pconfig.hasBg1PlayV = true;
                        if (isSplit)
                        {
                            pconfig.hasBg1Delay = true;
                            pconfig.hasStopD2 = true;
                        }
                    }
                    if (FgParentPath.UsedInBg2)
                    {
                        pconfig.hasBg2PlayV = true;
                        if (isSplit)
                        {
                            pconfig.hasBg2Delay = true;
                            pconfig.hasStopD3 = true;
                        }
                    }
                    if (FgParentPath.UsedInFg)
                    {
                        pconfig.hasFgPlayV = true;
                        if (isSplit)
                        {
                            pconfig.hasFgDelay = true;
                            pconfig.hasStopD1 = true;
                        }
                    }
                }
                else
                {
                    // Any other foreground path counts as foreground use.
                    pconfig.hasFgPlayV = true;
                    if (isSplit)
                    {
                        pconfig.hasFgDelay = true;
                        pconfig.hasStopD1 = true;
                    }
                }
            }
        }
        /// <summary>
        /// Reports unsupported chips, resolves VoiceName and sets HasQIO; a chip error does not
        /// stop the lookup.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService optService = provider.GetService<IOptionService>();
            IVoiceFileService voiceFileService = provider.GetService<IVoiceFileService>();
                if (optService.ChipGroup != ChipGroup.G82JNS8872 &&
                    optService.ChipFamily != ChipFamily.F_841AB)
                {
                    ec.Add(this.Location, QCodeErrorId.ERROR_GENERATE_ONLY_FOR_822NS_882C);
                }


            bool found = false;
            // A label is checked first, ignoring case. Failing that, the file name without its
            // directory is compared, and only that second kind of match rewrites VoiceName to the
            // lowercased label. The first file that matches either way ends the search.
            foreach (IQCodeVoiceFile item in voiceFileService.AllVoiceFile)
            {
                if (item.Label.Equals(VoiceName, StringComparison.OrdinalIgnoreCase))
                {
                    found = true;
                    break;
                }
                else if (new Regex(@".*[\\/]").Replace(item.FileName.Text, "").ToLower().Equals(VoiceName.ToLower()))
                {
                    found = true;

                    VoiceName = item.Label.ToLower();
                    break;
                }
            }

            // The error carries the name as written, because a failed search leaves VoiceName
            // untouched.
            if (!found)
            {
                ec.Add(Location, QCodeErrorId.ERROR_HAVE_NO_SUCH_VOICE, VoiceName);
            }
            if (found)
            {
                // VoiceName now holds a label that matched ignoring case or a lowercased label,
                // and this lookup uses it as it stands.
                IQCodeVoiceFile voiceFile = voiceFileService.GetVoice(VoiceName);
                if (voiceFile.SupportQIO || voiceFile.SupportWavemark)
                {
                    HasQIO = true;
                }
            }
        }
        /// <summary>
        /// When a QIO table is needed, its load command comes before the play code in the returned
        /// collection. Example: a file with wavemark support yields Load_QIO_Table with VoiceName's
        /// QIO label, then the play code.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var optService = provider.GetService<IOptionService>();
            
            // The formatted voice label is the sole argument, so args holds exactly one
            // expression.
            INyasmExpression label = RenderFormat.FormatVoiceLabel(VoiceName).AsExpression();
            IEnumerable<INyasmExpression> args = new[] { label };
            NyasmCodeCollection nyasm = new NyasmCodeCollection();
            if (HasQIO)
            {
                nyasm.AddCode(new NyasmCommand("Load_QIO_Table",
                        RenderFormat.FormatVoiceQioLabel(VoiceName).AsExpression()
                    ));
            }
            nyasm.AddCode(codegenPlayPart(args, provider));
            return nyasm;
        }

        /// <summary>
        /// Picks the command prefix by path: BG1 when IsBg1, else BG2 when IsBg2, else FG. A file
        /// without splitting yields one _Voicename command; a split file yields one command per
        /// split part, in list order.
        /// </summary>
        private INyasmCode codegenPlayPart(IEnumerable<INyasmExpression> args, IServiceProvider provider)
        {
            var optService = provider.GetService<IOptionService>();
            IVoiceFileService voiceFileService = provider.GetService<IVoiceFileService>();
            // The split setting read here, not the isSplit flag from collectInformation, decides
            // which form is emitted.
            IQCodeVoiceFile voiceFile = voiceFileService.GetVoice(VoiceName);
            if(!voiceFile.EnableSplit)
            {
                if (IsBg1)
                {
                    return new NyasmCommand("BG1_Voicename", args.ToArray());
                }
                else if (IsBg2)
                {
                    return new NyasmCommand("BG2_Voicename", args.ToArray());
                }
                else
                {
                    return new NyasmCommand("FG_Voicename", args.ToArray());
                }
            } 
              NyasmCodeCollection nyasm = new NyasmCodeCollection();
            // Only Wav and Nyw files expand into parts; any other file type with splitting enabled
            // returns an empty collection.
            QCodeVoiceFileType fileType = voiceFile.FileType;
            List<VoiceSplitPart> splitList;
            switch (fileType)
            {
                case QCodeVoiceFileType.Wav:
                    {
                    // The cast expects a Wav-typed voice to be a QCodeWavFile.
                    splitList = ((QCodeWavFile)voiceFile).SplitList;
                    for (int i = 0; i < splitList.Count; i++)
                    {
                        var part = splitList[i];
                        // An exception in one part is written to the console and the loop moves
                        // on, so that part's command is missing from the output.
                        try
                        {
                            switch (part.Type)
                            {
                                case VoiceSplitPartType.Mute:
                                    // delayArg starts at 15 and is passed by reference, so
                                    // calcArgs can replace it using the millisecond count. The
                                    // value it ends with becomes the delay command's argument.
                                    int delayArg = 15;
                                    // Wav mute time in microseconds is divided by 1000, so
                                    // 2,500,000 us gives 2500.
                                    StepSystemFunctionDelay.calcArgs((int)((UInt64)part.MuteTimeInUs / 1000), ref delayArg);
                                    if (IsBg1)
                                    {
                                        nyasm.AddCode(new NyasmCommand("BG1_Delay", delayArg.AsExpression() ));
                                    }
                                    else if (IsBg2)
                                    {
                                        nyasm.AddCode(new NyasmCommand("BG2_DELAY", delayArg.AsExpression()));
                                    }
                                    else
                                    {
                                        nyasm.AddCode(new NyasmCommand("FG_DELAY", delayArg.AsExpression()));
                                    }
                                    break;
                                case VoiceSplitPartType.Play:
                                    // args is copied so each part gets its own argument list. On
                                    // the G82JNS8872 group or the F_841AB family, the part's
                                    // position is appended to the label's string form: label "V"
                                    // at position 2 becomes "V_2".
                                    List<INyasmExpression> nargs = new List<INyasmExpression>(args);
                                    if (optService.ChipGroup == ChipGroup.G82JNS8872 ||
                                            optService.ChipFamily == ChipFamily.F_841AB)
                                    {
                                        nargs[0] = string.Format("{0}_{1}", args.ToList()[0].ToString(), i).AsExpression();
                                    }
                                    else
                                    {
                                        nargs[1] = string.Format("{0}_{1}", args.ToList()[1].ToString(), i).AsExpression();
                                    }
                                    if (IsBg1)
                                    {
                                        nyasm.AddCode(new NyasmCommand("BG1_Voicename", nargs));
                                    }
                                    else if (IsBg2)
                                    {
                                        nyasm.AddCode(new NyasmCommand("BG2_Voicename", nargs));
                                    }
                                    else
                                    {
                                        nyasm.AddCode(new NyasmCommand("FG_Voicename", nargs));
                                    }
                                    break;
                                case VoiceSplitPartType.Repeat:
                                    // A repeat part takes its suffix from part.Repeat.Index rather
                                    // than from its own position. For example, index 0 at position
                                    // 3 plays "V_0" again.
                                    int repeatIndex = part.Repeat.Index;
                                    List<INyasmExpression> repeatArgs = new List<INyasmExpression>(args);
                                    if (optService.ChipGroup == ChipGroup.G82JNS8872 ||
                                            optService.ChipFamily == ChipFamily.F_841AB)
                                    {
                                        repeatArgs[0] = string.Format("{0}_{1}", args.ToList()[0].ToString(), repeatIndex).AsExpression();
                                    }
                                    else
                                    {
                                        repeatArgs[1] = string.Format("{0}_{1}", args.ToList()[1].ToString(), repeatIndex).AsExpression();
                                    }
                                    if (IsBg1)
                                    {
                                        nyasm.AddCode(new NyasmCommand("BG1_Voicename", repeatArgs));

                                    }
                                    else if (IsBg2)
                                    {
                                        nyasm.AddCode(new NyasmCommand("BG2_Voicename", repeatArgs));
                                    }
                                    else
                                    {
                                        nyasm.AddCode(new NyasmCommand("FG_Voicename", repeatArgs));
                                    }
                                    break;
                            }
                        }
                        catch (Exception e)
                        {

                            System.Console.WriteLine(e.Message);
                        }
                    }
                    }
                    break;
                case QCodeVoiceFileType.Nyw:
                    {
                    // Same handling as the Wav case, reading the split list from the QCodeNywFile.
                    splitList = ((QCodeNywFile) voiceFile).SplitList;
                    for (int i = 0; i < splitList.Count; i++)
                    {
                        var part = splitList[i];
                        try
                        {
                            switch (part.Type)
                            {
                                case VoiceSplitPartType.Mute:
                                    int delayArg = 15;
                                    // As in the Wav case, microseconds become milliseconds before
                                    // calcArgs, starting from 15.
                                    StepSystemFunctionDelay.calcArgs((int)((UInt64)part.MuteTimeInUs / 1000), ref delayArg);
                                    if (IsBg1)
                                    {
                                        nyasm.AddCode(new NyasmCommand("BG1_Delay", delayArg.AsExpression()));
                                    }
                                    else if (IsBg2)
                                    {
                                        nyasm.AddCode(new NyasmCommand("BG2_DELAY", delayArg.AsExpression()));
                                    }
                                    else
                                    {
                                        nyasm.AddCode(new NyasmCommand("FG_DELAY", delayArg.AsExpression()));
                                    }
                                    break;
                                case VoiceSplitPartType.Play:
                                    // The part's position in the list becomes the label suffix, as
                                    // for Wav.
                                    List<INyasmExpression> nargs = new List<INyasmExpression>(args);
                                    if (optService.ChipGroup == ChipGroup.G82JNS8872 ||
                                            optService.ChipFamily == ChipFamily.F_841AB)
                                    {
                                        nargs[0] = string.Format("{0}_{1}", args.ToList()[0].ToString(), i).AsExpression();
                                    }
                                    else
                                    {
                                        nargs[1] = string.Format("{0}_{1}", args.ToList()[1].ToString(), i).AsExpression();
                                    }
                                    if (IsBg1)
                                    {
                                        nyasm.AddCode(new NyasmCommand("BG1_Voicename", nargs));
                                    }
                                    else if (IsBg2)
                                    {
                                        nyasm.AddCode(new NyasmCommand("BG2_Voicename", nargs));
                                    }
                                    else
                                    {
                                        nyasm.AddCode(new NyasmCommand("FG_Voicename", nargs));
                                    }
                                    break;
                                case VoiceSplitPartType.Repeat:
                                    // The repeat index chooses the suffix, as for Wav.
                                    int repeatIndex = part.Repeat.Index;
                                    List<INyasmExpression> repeatArgs = new List<INyasmExpression>(args);
                                    if (optService.ChipGroup == ChipGroup.G82JNS8872 ||
                                            optService.ChipFamily == ChipFamily.F_841AB)
                                    {
                                        repeatArgs[0] = string.Format("{0}_{1}", args.ToList()[0].ToString(), repeatIndex).AsExpression();
                                    }
                                    else
                                    {
                                        repeatArgs[1] = string.Format("{0}_{1}", args.ToList()[1].ToString(), repeatIndex).AsExpression();
                                    }
                                    if (IsBg1)
                                    {
                                        nyasm.AddCode(new NyasmCommand("BG1_Voicename", repeatArgs));

                                    }
                                    else if (IsBg2)
                                    {
                                        nyasm.AddCode(new NyasmCommand("BG2_Voicename", repeatArgs));
                                    }
                                    else
                                    {
                                        nyasm.AddCode(new NyasmCommand("FG_Voicename", repeatArgs));
                                    }
                                    break;
                            }
                        }
                        catch (Exception e)
                        {
                            // The error is printed, and the remaining parts are still emitted.
                            System.Console.WriteLine(e.Message);
                        }
                    }
                    }
                    break;
            }
            return nyasm;
        }
        /// <summary>
        /// Interrupt and IQ are listed as forbidden path types; collectInformation separately
        /// reports use inside an interrupt.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new PathType[] { PathType.Interrupt, PathType.IQ };
            }
        }
    }
}
