/*
 * Static NY3 rule helpers that keep project data consistent. They rebuild each step's per-pin
 * output-signal option list from the pin settings and the step's section. They also pick a play
 * speed for a sample rate, choose a recommended chip by ROM use, and push section removal or
 * section play speed to every step on both sentence pages. The two ModifyOutputSignalList variants
 * share one pattern: either strip the list down to None, or keep None, the pin's output type and
 * the QIO signals from OptionFactory; then sort, and reset a selected value the list no longer
 * holds. Variant two decides between two QIO groups by calling the step-level IsQIO1/IsQIO2
 * overloads, which look at what Pin2, Pin4 and Pin5 currently hold.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class GlobalRule_NY3B
    {
        /// <summary>
        /// Enabled first mirrors the pin flag. A virtual-path section then forces it to false and
        /// returns, leaving the list and the selected value untouched.
        /// </summary>
        public static void ModifyOutputSignalList_1(ChipSeries series, NY3Step step, NY3Pin pin)
        {
            step.OutputSignal[pin.PinType].Enabled = pin.OutputSignalEnabled;

            if (step.Section.Value != null && step.Section.Value.IsVirtualPath)
            {
                step.OutputSignal[pin.PinType].Enabled = false;
                return;
            }

            if (!pin.OutputSignalEnabled || step.Section.Value == null)
            {
                // ToArray copies the keys, so entries can be removed inside the loop. Only the
                // None entry survives.
                foreach (var key in step.OutputSignal[pin.PinType].List.Keys.ToArray().Where(key => key != StepOutputSignalType.None))
                {
                    step.OutputSignal[pin.PinType].List.Remove(key);
                }

                if (!step.OutputSignal[pin.PinType].List.ContainsKey(step.OutputSignal[pin.PinType].Value))
                {
                    // With a null section, `?.VoiceTime > 0` compares null and yields false, so
                    // only RuleEnable can trigger the reset. A value missing from the list is
                    // otherwise kept as it is.
                    if (step.Section.RuleEnable || step.Section.Value?.VoiceTime > 0)
                    {
                        step.OutputSignal[pin.PinType].Value = StepOutputSignalType.None;
                    }
                }
            }
            else
            {
                // The pin output type is mapped to the signal enum by its name.
                // StepOutputSignalType needs a member with exactly that name, or Enum.Parse
                // throws.
                StepOutputSignalType output = (StepOutputSignalType)Enum.Parse(typeof(StepOutputSignalType), $"{ pin.OutputOption.OutputType.Value }");
                if (!step.OutputSignal[pin.PinType].List.ContainsKey(output))
                {
                    step.OutputSignal[pin.PinType].List[output] = new Core.BaseOption<StepOutputSignalType>(output, true, series);
                }

                // Item1 says whether a QIO signal applies to this pin type on this series; Item2
                // is that signal. Section.Value cannot be null here because of the branch taken
                // above.
                var qioResult = OptionFactory.GetQIOSignal(series, pin.PinType);

                if (qioResult.Item1)
                {
                    // The QIO signal is offered only for Blank audio with pin output NORMAL or
                    // NONE. In every other case it is taken back out of the list.
                    if (step.Section.Value.AudionType == Quaneno.Core.FileType.Blank && new[] { PinOutputType.NORMAL, PinOutputType.NONE }.Any(item => item == pin.OutputOption.OutputType.Value))
                    {
                        if (!step.OutputSignal[pin.PinType].List.ContainsKey(qioResult.Item2))
                        {
                            step.OutputSignal[pin.PinType].List[qioResult.Item2] = new Core.BaseOption<StepOutputSignalType>(qioResult.Item2, true, series);
                        }
                    }
                    else
                    {
                        if (step.OutputSignal[pin.PinType].List.ContainsKey(qioResult.Item2))
                        {
                            step.OutputSignal[pin.PinType].List.Remove(qioResult.Item2);
                        }
                    }
                }

                // Afterwards the list holds at most None, the output-type signal and
                // qioResult.Item2. Item2 is kept even when Item1 was false and it was already
                // present.
                foreach (var key in step.OutputSignal[pin.PinType].List.Keys.ToArray().Where(key => key != StepOutputSignalType.None && key != output && key != qioResult.Item2))
                {
                    step.OutputSignal[pin.PinType].List.Remove(key);
                }

                step.OutputSignal[pin.PinType].List.Sort();

                // The selected value is checked only after pruning, so a QIO value removed just
                // above falls back to None when the rule is enabled or the voice time is positive.
                if (!step.OutputSignal[pin.PinType].List.ContainsKey(step.OutputSignal[pin.PinType].Value))
                {
                    if (step.Section.RuleEnable || step.Section.Value?.VoiceTime > 0)
                    {
                        step.OutputSignal[pin.PinType].Value = StepOutputSignalType.None;
                    }
                }
            }
        }

        /// <summary>
        /// This is the same flow as ModifyOutputSignalList_1, extended to a second QIO group from
        /// GetQIOSignal_2nd. The two groups cannot coexist across Pin2, Pin4 and Pin5: a group is
        /// offered to this pin only while no other of those pins holds a signal of the opposite
        /// group.
        /// </summary>
        public static void ModifyOutputSignalList_2(ChipSeries series, NY3Step step, NY3Pin pin)
        {
            step.OutputSignal[pin.PinType].Enabled = pin.OutputSignalEnabled;

            if (step.Section.Value != null && step.Section.Value.IsVirtualPath)
            {
                step.OutputSignal[pin.PinType].Enabled = false;
                return;
            }

            if (!pin.OutputSignalEnabled || step.Section.Value == null)
            {
                foreach (var key in step.OutputSignal[pin.PinType].List.Keys.ToArray().Where(key => key != StepOutputSignalType.None))
                {
                    step.OutputSignal[pin.PinType].List.Remove(key);
                }

                if (!step.OutputSignal[pin.PinType].List.ContainsKey(step.OutputSignal[pin.PinType].Value))
                {
                    if (step.Section.RuleEnable || step.Section.Value?.VoiceTime > 0)
                    {
                        step.OutputSignal[pin.PinType].Value = StepOutputSignalType.None;
                    }
                }
            }
            else
            {
                StepOutputSignalType output = (StepOutputSignalType)Enum.Parse(typeof(StepOutputSignalType), $"{ pin.OutputOption.OutputType.Value }");
                if (!step.OutputSignal[pin.PinType].List.ContainsKey(output))
                {
                    step.OutputSignal[pin.PinType].List[output] = new Core.BaseOption<StepOutputSignalType>(output, true, series);
                }

                var qioResult = OptionFactory.GetQIOSignal(series, pin.PinType);

                if (qioResult.Item1)
                {
                    // IsQIO2(step, pin) is true when a pin other than this one holds QIO4–QIO6.
                    // Example: Pin2 holds QIO4. For Pin4, whose value is None, the count is 1 and
                    // its own value is not in the group, so the result is true and group one is
                    // withheld. For Pin2 itself the result is false, so it may still switch to
                    // group one.
                    if (step.Section.Value.AudionType == Quaneno.Core.FileType.Blank
                        && IsQIO2(step, pin.PinType) == false
                        && new[] { PinOutputType.NORMAL, PinOutputType.NONE }.Any(item => item == pin.OutputOption.OutputType.Value))
                    {
                        if (!step.OutputSignal[pin.PinType].List.ContainsKey(qioResult.Item2))
                        {
                            step.OutputSignal[pin.PinType].List[qioResult.Item2] = new Core.BaseOption<StepOutputSignalType>(qioResult.Item2, true, series);
                        }
                    }
                    else
                    {
                        if (step.OutputSignal[pin.PinType].List.ContainsKey(qioResult.Item2))
                        {
                            step.OutputSignal[pin.PinType].List.Remove(qioResult.Item2);
                        }
                    }
                }

                var qio2Result = OptionFactory.GetQIOSignal_2nd(series, pin.PinType);

                if (qio2Result.Item1)
                {
                    // This mirrors the check above with the groups swapped, so a pin holding
                    // QIO1–QIO3 blocks the second group on the other pins.
                    if (step.Section.Value.AudionType == Quaneno.Core.FileType.Blank
                        && IsQIO1(step, pin.PinType) == false
                        && new[] { PinOutputType.NORMAL, PinOutputType.NONE }.Any(item => item == pin.OutputOption.OutputType.Value))
                    {
                        if (!step.OutputSignal[pin.PinType].List.ContainsKey(qio2Result.Item2))
                        {
                            step.OutputSignal[pin.PinType].List[qio2Result.Item2] = new Core.BaseOption<StepOutputSignalType>(qio2Result.Item2, true, series);
                        }
                    }
                    else
                    {
                        if (step.OutputSignal[pin.PinType].List.ContainsKey(qio2Result.Item2))
                        {
                            step.OutputSignal[pin.PinType].List.Remove(qio2Result.Item2);
                        }
                    }
                }

                // Both QIO signals are spared from pruning, alongside None and the output-type
                // signal.
                foreach (var key in step.OutputSignal[pin.PinType].List.Keys.ToArray().Where(key => key != StepOutputSignalType.None && key != output && key != qioResult.Item2 && key != qio2Result.Item2))
                {
                    step.OutputSignal[pin.PinType].List.Remove(key);
                }

                step.OutputSignal[pin.PinType].List.Sort();

                if (!step.OutputSignal[pin.PinType].List.ContainsKey(step.OutputSignal[pin.PinType].Value))
                {
                    if (step.Section.RuleEnable || step.Section.Value?.VoiceTime > 0)
                    {
                        step.OutputSignal[pin.PinType].Value = StepOutputSignalType.None;
                    }
                }
            }
        }

        /// <summary>
        /// This only ever clears the selected value and never touches the list. With no section the
        /// value becomes None. For non-Blank audio with the rule enabled or a nonzero voice time,
        /// any QIO1–QIO7 selection becomes None.
        /// </summary>
        public static void ModifyOutputSignal(NY3Step step, PinType type)
        {
            if (step.Section.Value == null)
            {
                step.OutputSignal[type].Value = StepOutputSignalType.None;
            }
            else
            {
                if (step.Section.Value.AudionType != Quaneno.Core.FileType.Blank)
                {
                    if (step.Section.RuleEnable || step.Section.Value.VoiceTime != 0)
                    {
                        if (QIOItems.Any(item => item == step.OutputSignal[type].Value))
                        {
                            step.OutputSignal[type].Value = StepOutputSignalType.None;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// NONE and PWM are selectable only for an Output-mode pin on a non-OTP chip. A PWM value
        /// already chosen on an OTP chip is switched to NORMAL.
        /// </summary>
        public static void OutputTypeListRule_OKY(ICBody body, NY3Pin pin)
        {
            if (pin.OutputOption.OutputType.List.ContainsKey(PinOutputType.NONE))
            {
                pin.OutputOption.OutputType.List[PinOutputType.NONE].Enabled = pin.IO.Value == PinIoModeType.Output && !ChipFactory.IsOTPChip(body);
            }

            if (pin.OutputOption.OutputType.List.ContainsKey(PinOutputType.PWM))
            {
                pin.OutputOption.OutputType.List[PinOutputType.PWM].Enabled = pin.IO.Value == PinIoModeType.Output && !ChipFactory.IsOTPChip(body);
            }

            if (new[] { PinOutputType.PWM, PinOutputType.PWM }.Any(type => type == pin.OutputOption.OutputType.Value) && ChipFactory.IsOTPChip(body))
            {
                pin.OutputOption.OutputType.Value = PinOutputType.NORMAL;
            }
        }

        /// <summary>
        /// Group one is QIO1–QIO3 and group two (next line) is QIO4–QIO6. QIO7 belongs to neither
        /// group and appears only in QIOItems.
        /// </summary>
        public static bool IsQIO1(StepOutputSignalType signal) => new[] { StepOutputSignalType.QIO1, StepOutputSignalType.QIO2, StepOutputSignalType.QIO3 }.Any(qio => qio == signal);
        public static bool IsQIO2(StepOutputSignalType signal) => new[] { StepOutputSignalType.QIO4, StepOutputSignalType.QIO5, StepOutputSignalType.QIO6 }.Any(qio => qio == signal);
        /// <summary>
        /// Every access builds a new array.
        /// </summary>
        public static StepOutputSignalType[] QIOItems => new StepOutputSignalType[] { StepOutputSignalType.QIO1, StepOutputSignalType.QIO2, StepOutputSignalType.QIO3, StepOutputSignalType.QIO4, StepOutputSignalType.QIO5, StepOutputSignalType.QIO6, StepOutputSignalType.QIO7 };

        /// <summary>
        /// Counts how many of Pin2, Pin4 and Pin5 hold a group-one signal. A single holder whose
        /// value matches this pin's own value is treated as this pin, and the result is false. Two
        /// or more holders give true even when this pin is one of them. The indexer for `pin`
        /// assumes the step has an entry for that pin.
        /// </summary>
        public static bool IsQIO1(NY3Step step, PinType pin)
        {
            int holderCount = 0;

            if (step.OutputSignal.ContainsKey(PinType.Pin2) && IsQIO1(step.OutputSignal[PinType.Pin2].Value))
            {
                holderCount += 1;
            }

            if (step.OutputSignal.ContainsKey(PinType.Pin4) && IsQIO1(step.OutputSignal[PinType.Pin4].Value))
            {
                holderCount += 1;
            }

            if (step.OutputSignal.ContainsKey(PinType.Pin5) && IsQIO1(step.OutputSignal[PinType.Pin5].Value))
            {
                holderCount += 1;
            }

            if (holderCount == 1 && IsQIO1(step.OutputSignal[pin].Value))
            {
                return false;
            }

            return holderCount > 0;
        }

        public static bool IsQIO2(NY3Step step, PinType pin)
        {
            int holderCount = 0;

            if (step.OutputSignal.ContainsKey(PinType.Pin2) && IsQIO2(step.OutputSignal[PinType.Pin2].Value))
            {
                holderCount += 1;
            }

            if (step.OutputSignal.ContainsKey(PinType.Pin4) && IsQIO2(step.OutputSignal[PinType.Pin4].Value))
            {
                holderCount += 1;
            }

            if (step.OutputSignal.ContainsKey(PinType.Pin5) && IsQIO2(step.OutputSignal[PinType.Pin5].Value))
            {
                holderCount += 1;
            }

            if (holderCount == 1 && IsQIO2(step.OutputSignal[pin].Value))
            {
                return false;
            }

            return holderCount > 0;
        }

        /// <summary>
        /// The list is scanned in order and the first entry whose value does not exceed the sample
        /// rate is returned. Example with values 16000, 12000, 8000: a rate of 20000 gives 16000,
        /// 10000 gives 8000, and 6000 matches nothing, so the last entry, 8000, is returned.
        /// </summary>
        public static PlaySpeed GetPlaySpeed(ChipSeries series, int sampleRate)
        {
            var playSpeeds = OptionFactory.GetList<PlaySpeed>(series, ItemType.PlaySpeed);

            if (sampleRate > (int)playSpeeds[0])
            {
                return playSpeeds[0];
            }

            foreach (var speed in playSpeeds.Where(speed => sampleRate >= (int)speed))
            {
                return speed;
            }

            return playSpeeds[playSpeeds.Length - 1];
        }

        /// <summary>
        /// Returns true when the recommendation is unchanged or has the same VoiceAlignment as
        /// before, and always stores the new chip and its ROM size on `chip`.
        /// </summary>
        public static bool ModifyRecommedIC(ListRuleOption_Chip chip, List<ICBody> chipList, GetROMSizeEventHandle getRomSizeMethod)
        {
            ICBody recommedIC = ICBody.NY3A003A;
            int size = 0;

            List<ICBody> bodies = new List<ICBody>();
            // All NY3B-generation chips are taken first. The list is reversed so that the loop
            // below appends after them in reverse chipList order.
            bodies.AddRange(chipList.Where(body => OtpManager.GetBody(EnumEx.GetDescription(body)).Generation == ChipGeneration.NY3B));
            bodies.Reverse();

            foreach (var body in chipList.Where(body => !ChipFactory.IsOTPChip(body)).Reverse())
            {
                // A non-OTP chip is added only when no non-OTP chip already in the list has the
                // same RomSizeInWord. This leaves one non-OTP chip per ROM size.
                if (bodies.All(item => ChipFactory.IsOTPChip(item) || MaskRomManager.GetBody(EnumEx.GetDescription(item)).RomSizeInWord != MaskRomManager.GetBody(EnumEx.GetDescription(body)).RomSizeInWord))
                {
                    bodies.Add(body);
                }
            }

            bodies.Reverse();

            // The XOR keeps only bodies whose OTP status differs from chip.IsOTP. Each candidate
            // overwrites the pick, so the loop stops at the first whose ROM size covers
            // RecommedIC_RomUsed. If none fits, the last candidate stays. If there are no
            // candidates, the pick is NY3A003A with size 0.
            foreach (ICBody body in bodies.Where(body => chip.IsOTP ^ ChipFactory.IsOTPChip(body)))
            {
                recommedIC = body;
                size = getRomSizeMethod(body, true);

                if (chip.RecommedIC_RomUsed <= size)
                {
                    break;
                }
            }

            var result = chip.RecommedIC == recommedIC;

            if (!result)
            {
                // Both `as` casts yield null for non-NY3MaskRom bodies. Two nulls compare equal,
                // so the result is reported as true.
                if ((MaskRomManager.GetBody(EnumEx.GetDescription(chip.RecommedIC)) as Quaneno.Core.NY3MaskRom)?.VoiceAlignment
                    == (MaskRomManager.GetBody(EnumEx.GetDescription(recommedIC)) as Quaneno.Core.NY3MaskRom)?.VoiceAlignment)
                {
                    result = true;
                }
            }

            chip.RecommedIC = recommedIC;
            chip.RecommedIC_RomSize = size;

            return result;
        }

        /// <summary>
        /// This only detaches the section from steps on both pages, setting their reference to
        /// null. The section itself stays wherever it is stored. The ROM total is recalculated
        /// after all references are cleared.
        /// </summary>
        public static void RemoveSection(QSpeechProject project, NY3Section section)
        {
            foreach (var stepTables in new[] { project.Sentences.Items, project.Sentences_Page2.Items })
            {
                foreach (var table in stepTables)
                {
                    foreach (var step in table.Value)
                    {
                        if (step.Section.Value == section)
                        {
                            step.Section.Value = null;
                        }
                    }
                }
            }

            project.CaculateTotalRomSize();
        }

        public static void SectionPlaySpeeeSection(QSpeechProject project, NY3Section section)
        {
            // When play-speed sync is enabled nothing is copied. Otherwise every step using this
            // section on either page takes the section's play speed.
            if (project.PlaySpeedSync.Value == SwitchType.Disable)
            {
                foreach (var stepTables in new[] { project.Sentences.Items, project.Sentences_Page2.Items })
                {
                    foreach (var table in stepTables)
                    {
                        foreach (var step in table.Value)
                        {
                            if (step.Section.Value == section)
                            {
                                step.PlaySpeed.Value = section.PlaySpeed.Value;
                            }
                        }
                    }
                }
            }
        }
    }
}
