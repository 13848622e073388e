/*
 * Static rules that keep a QTone project's chip choice and per-step options consistent with each
 * other and with the sections the steps reference. The recommended-IC rule builds a candidate chip
 * list, takes the first one whose ROM fits, and reports whether the voice alignment changed. The
 * step rules enable or disable options depending on the referenced section's type. The
 * output-signal rules work in two passes: one rebuilds a pin's list of allowed signals, the other
 * resets the selected signal when that list or the section no longer permits it. Section removal
 * and play-speed sync walk the steps of both sentence pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Core;
using Quaneno.Util;
using Quaneno.QTone.Core.Factory;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// 主设定规则
    /// </summary>
    public class GlobalRule
    {
        /// <summary>
        /// Picks the recommended IC and its ROM size, writes both onto chip, and returns true when
        /// the new IC's voice alignment equals the old one's, or when the IC did not change.
        /// </summary>
        internal static bool ModifyRecommedIC(ListRuleOption_Chip chip, List<ICBody> chipList, GetROMSizeEventHandle getRomSizeMethod)
        {
            // Stays the result, with ROM size 0, when no candidate passes the filter below.
            ICBody recommedIC = ICBody.NY2D001A;
            int recommedIC_RomSize = 0;

            List<ICBody> l = new List<ICBody>();
            // Start with the chips known to OtpManager (Id other than UNKNOWN), reversed so the later
            // loop's additions land at the end before the second reverse.
            l.AddRange(chipList.Where(body => OtpManager.GetBody(body.GetDescription()).Id != OtpId.UNKNOWN));
            l.Reverse();
            // Each chip that ChipSeriesFactory does not flag as OTP is added only when no list
            // item shares its mask-ROM size, so each size is kept once; because the walk is
            // reversed, for sizes 4096, 8192, 4096 the third entry is kept and the first is
            // dropped.
            foreach (ICBody body in chipList.Where(body => !ChipSeriesFactory.IsOTPChip(body)).Reverse())
            {
                // Items flagged as OTP are ignored in the size comparison, so they never block an
                // addition.
                if (l.All(item => (ChipSeriesFactory.IsOTPChip(item)) || MaskRomManager.GetBody(item.GetDescription()).RomSizeInWord != MaskRomManager.GetBody(body.GetDescription()).RomSizeInWord))
                {
                    l.Add(body);
                }
            }
            // After this second reverse, the deduplicated non-OTP chips come first in their
            // chipList order, followed by the OtpManager-known chips in their original order.
            l.Reverse();
            // The filter keeps only candidates whose ChipSeriesFactory OTP flag differs from
            // chip.IsOTP.
            foreach (ICBody candidate in l.Where(body => chip.IsOTP ^ ChipSeriesFactory.IsOTPChip(body)))
            {
                recommedIC = candidate;
                recommedIC_RomSize = getRomSizeMethod(candidate);
                // The first candidate whose ROM holds RecommedIC_RomUsed wins; with sizes 2048 and
                // 4096 and 3000 words used, 4096 is chosen. If none fits, the last candidate is
                // kept.
                if (chip.RecommedIC_RomUsed <= recommedIC_RomSize)
                {
                    break;
                }
            }

            bool alignmentUnchanged;
            if (chip.RecommedIC != recommedIC)
            {
                int? voiceAlignment = (MaskRomManager.GetBody(chip.RecommedIC.GetDescription()) as Quaneno.Core.NY2MaskRom).VoiceAlignment;
                int? newVoiceAlignment = (MaskRomManager.GetBody(recommedIC.GetDescription()) as Quaneno.Core.NY2MaskRom).VoiceAlignment;
                // Two null alignments count as equal, while a null next to a value counts as a
                // change, even a value of 0.
                alignmentUnchanged = (voiceAlignment.GetValueOrDefault() == newVoiceAlignment.GetValueOrDefault()) && voiceAlignment.HasValue == newVoiceAlignment.HasValue;
            }
            else
            {
                alignmentUnchanged = true;
            }
            chip.RecommedIC = recommedIC;
            chip.RecommedIC_RomSize = recommedIC_RomSize;
            return alignmentUnchanged;
        }

        /// <summary>
        /// 判定芯片各系列的PlayTempo值
        /// </summary>
        /// <param name="series">芯片系列</param>
        /// <param name="playTempo">收听速度</param>
        /// <returns></returns>

        internal static PlayTempo GetPlayTempo(ChipSeries series, int playTempo)
        {
            // Returns the option whose integer value is nearest to playTempo; the list must be
            // non-empty because list[0] is the starting result.
            PlayTempo[] list = OptionFactory.GetList<PlayTempo>(series, ItemType.PlayTempo);
            int smallestDifference = 2147483647;
            PlayTempo result = list[0];
            foreach (PlayTempo option in list)
            {
                // The strict less-than keeps the earlier option on a tie: for options 100 and 120
                // with a tempo of 110, both differ by 10, so 100 is returned.
                if (Math.Abs((int)option - playTempo) < smallestDifference)
                {
                    smallestDifference = Math.Abs((int)option - playTempo);
                    result = option;
                }
            }

            return result;
        }

        /// <summary>
        /// 把所有Step中包含某Section的Section设置成Null
        /// </summary>
        /// <param name="project">项目</param>
        /// <param name="section">被删除的音源</param>
        internal static void RemoveSection(QToneProject project, NY2Section section)
        {

            // Steps on both sentence pages are scanned, so no reference to the removed section
            // remains on either page.
            foreach (NY2Step step in from e in
                                          (from stepTable in project.Sentences.Items
                                           from step in stepTable.Value
                                           select new { stepTable, step }).Concat(from stepTable in project.Sentences_Page2.Items from step in stepTable.Value select new { stepTable, step })
                                      where e.step.Section.Value == section
                                      select e.step)
            {
                step.Section.Value = null;
            }
            // Recomputed after the references are cleared, so the project total no longer counts
            // the removed section.
            project.CaculateTotalRomSize();
        }

        internal static void OPTION_Step_PlaySpeed_Rule(NY2Step step)
        {
            // Play speed is editable only for steps that reference a voice section; a null section
            // disables it.
            step.PlaySpeed.Enabled = step.Section.Value != null && step.Section.Value.SectionType == SectionType.Voice;
        }

        internal static void OPTION_Step_PlayTempo_Rule(NY2Step step)
        {
            // Tempo is editable for any non-voice section; for mute and MIDI sections the step's
            // tempo is then overwritten with the section's own tempo.
            step.PlayTempo.Enabled = step.Section.Value != null && step.Section.Value.SectionType != SectionType.Voice;
            ((Action<object>)ObjectUtils.Switch(
                new Func<object, System.Action>[]
                    {
                        ObjectUtils.Case<NY2MuteSection>(
                        (NY2MuteSection section) =>
                            {
                                step.PlayTempo.Value = section.PlayTempo.Value;
                            }),
                        ObjectUtils.Case<NY2MidiSection>(
                        (NY2MidiSection section) =>
                            {
                                step.PlayTempo.Value = section.PlayTempo.Value;
                            })
                    }
            ))(step.Section.Value);
        }

        /// <summary>
        /// 设置包络线长度有禁止修改性
        /// </summary>
        /// <param name="step"></param>
        internal static void OPTION_Step_EnvelopeLengt_Rule(NY2Step step)
        {
            // Uses the same condition as play tempo: a section must exist and must not be a voice
            // section.
            step.EnvelopeLength.Enabled = step.Section.Value != null && step.Section.Value.SectionType != SectionType.Voice;
        }
        /// <summary>
        /// 同步修改输出信号有效列表
        /// </summary>
        /// <param name="series"></param>
        /// <param name="step"></param>
        /// <param name="pin"></param>
        internal static void ModifyOutputSignalList(ChipSeries series,NY2Step step,NY2Pin pin,bool isInternalFeedback)
        {
            step.OutputSignal[pin.PinType].Enabled = pin.OutputSignalEnabled2;
            // A disabled pin, or a step without a section, is left with only the None entry.
            if (pin.OutputSignalEnabled2 == false || step.Section.Value == null)
            {
                // The keys are copied to an array first so that removing entries does not change
                // the collection being enumerated.
                foreach (var key in step.OutputSignal[pin.PinType].List.Keys.ToArray().Where
                    (key => key != StepOutputSignalType.None)
                    )
                {
                    step.OutputSignal[pin.PinType].List.Remove(key);
                }
                return;
            }

            // The signal that corresponds to the pin's configured output type is always present
            // once the pin is enabled and a section exists.
            StepOutputSignalType outputSignalOption = OptionFactory.GetOutputSignal(series, pin.OutputOption.OutputType.Value);
            if (!step.OutputSignal[pin.PinType].List.ContainsKey(outputSignalOption))
            {
                step.OutputSignal[pin.PinType].List[outputSignalOption] = new BaseOption<StepOutputSignalType>(outputSignalOption, true, series);
            }

            StepOutputSignalType extraOutputSignalOption=StepOutputSignalType.None;

            // With internal feedback, no extra signal is allowed, so only None and the main signal
            // survive the pruning below.
            if (step.Section.Value!=null && !isInternalFeedback)
            {
                switch (step.Section.Value.SectionType)
                {
                    case SectionType.Voice:
                        var voiceSection = step.Section.Value as NY2VoiceSection;
                        if (voiceSection!=null && voiceSection.AudioType == FileType.Original)
                        {
                            // QIO is offered only on PIN11 and PIN12, and only for voice sections
                            // whose audio type is Original.
                            if (pin.PinType == PinType.PIN11 || pin.PinType==PinType.PIN12)
                            {
                                extraOutputSignalOption = StepOutputSignalType.QIO;
                            }
                            else
                            {
                                extraOutputSignalOption = StepOutputSignalType.None;
                            }
                        }
                        else
                        {
                            extraOutputSignalOption = StepOutputSignalType.None;
                        }
                        break;
                    case SectionType.Midi:
                        extraOutputSignalOption = StepOutputSignalType.QLED;
                        break;
                    default:
                        extraOutputSignalOption = StepOutputSignalType.None;
                        break;
                }
            }


            // The extra signal is added only when it is not None and not already listed, so
            // existing entries keep their option objects.
            if (extraOutputSignalOption != StepOutputSignalType.None && !step.OutputSignal[pin.PinType].List.ContainsKey(extraOutputSignalOption))
            {
                step.OutputSignal[pin.PinType].List[extraOutputSignalOption] = new BaseOption<StepOutputSignalType>(extraOutputSignalOption, true, series);
            }

            // Drops every entry except None, the main signal and the extra signal, so signals left
            // over from a previous section type disappear.
            foreach (var key in step.OutputSignal[pin.PinType].List.Keys.ToArray().Where
                (key => key != StepOutputSignalType.None &&
                        key != outputSignalOption &&
                        key != extraOutputSignalOption)
                )
            {
                step.OutputSignal[pin.PinType].List.Remove(key);
            }


            // Sorted so the list order does not depend on the order in which entries were added.
            step.OutputSignal[pin.PinType].List.Sort();
        }

        /// <summary>
        /// 過濾掉不適用的輸出信號，例如Mute只能有No Signal。並外設定預選值為No Signal
        /// </summary>
        /// <param name="step"></param>
        /// <param name="type"></param>
        internal static void ModifyOutputSignal(NY2Step step, PinType type)
        {
            // Resets the selected signal rather than the allowed list; it checks the value against
            // the List that ModifyOutputSignalList rebuilds.
            if (step.Section.Value == null)
            {
                step.OutputSignal[type].Value = StepOutputSignalType.None;
                return;
            }
            switch (step.Section.Value.SectionType)
            {
                case SectionType.Mute:
                    step.OutputSignal[type].Value = StepOutputSignalType.None;
                    break;
                case SectionType.Voice:
                    NY2VoiceSection voiceSection =step.Section.Value as NY2VoiceSection;
                    // For voice steps, QLED is always reset, QIO is reset when the audio type is
                    // not Original, and any value missing from the allowed list is reset to None.
                    if (step.OutputSignal[type].Value == StepOutputSignalType.QLED 
                        ||
                        (voiceSection!=null && voiceSection.AudioType!=FileType.Original && step.OutputSignal[type].Value == StepOutputSignalType.QIO)
                        ||
                        !step.OutputSignal[type].List.ContainsKey(step.OutputSignal[type].Value)
                        )
                    {
                        step.OutputSignal[type].Value = StepOutputSignalType.None;
                    }
                    break;
                case SectionType.Midi:
                    // For MIDI steps, QIO is reset, as is any value the allowed list no longer
                    // contains; QLED may stay.
                    if (step.OutputSignal[type].Value == StepOutputSignalType.QIO || !step.OutputSignal[type].List.ContainsKey(step.OutputSignal[type].Value))
                    {
                        step.OutputSignal[type].Value = StepOutputSignalType.None;
                    }
                    break;
                default:
                    step.OutputSignal[type].Value = StepOutputSignalType.None;
                    break;
            }
        }
        /// <summary>
        /// Same nearest-match rule as GetPlayTempo, applied to sample rates: if two options had
        /// integer values of 8000 and 16000, a rate of 11025 would give 8000, since 3025 is less
        /// than 4975.
        /// </summary>
        public static PlaySpeed GetPlaySpeed(ChipSeries series, int sampleRate)
        {
            PlaySpeed[] speedList = OptionFactory.GetList<PlaySpeed>(series, ItemType.PlaySpeed);
            int smallestDifference = int.MaxValue;
            PlaySpeed result = speedList[0];
            foreach (PlaySpeed option in speedList)
            {
                if (Math.Abs((int)option - sampleRate) < smallestDifference)
                {
                    smallestDifference = Math.Abs((int)option - sampleRate);
                    result = option;
                }
            }

            return result;
        }

        /// <summary>
        /// Does nothing unless play-speed sync is on and section is a voice section; steps that
        /// reference other sections keep their speed.
        /// </summary>
        public static void SectionPlaySpeeeSection(QToneProject project, NY2Section section)
        {
            //如果Step設定裡的生成速度不是固定值
            if (project.PlaySpeedSync.Value == SwitchType.On)
            {
                NY2VoiceSection voiceSection = section as NY2VoiceSection;
                if (voiceSection!=null)
                {
                    //所有 Step 都設定為Section的生成速度
                    foreach (var stepTable in new Dictionary<StepTableType, NY2StepTable>[] { project.Sentences.Items, project.Sentences_Page2.Items })
                    {
                        foreach (KeyValuePair<StepTableType, NY2StepTable> KeyValue in stepTable)
                        {
                            foreach (NY2Step step in KeyValue.Value)
                            {
                                // Matching is by reference, so only steps pointing to this exact
                                // section object are updated, on both pages.
                                if (step.Section.Value == voiceSection)
                                {
                                    step.PlaySpeed.Value = voiceSection.PlaySpeed.Value;
                                }
                            }
                        }
                    }

                }
            }
        }
    }
}
