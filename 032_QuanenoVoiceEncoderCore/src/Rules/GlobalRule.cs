/*
 * Keeps a project's option lists in step with what the selected series, chip series, body and mask
 * ROM allow, and derives summary flags from the voice sections. Most Modify methods follow one
 * pattern. They fetch the allowed keys from OptionFactory, add missing entries, drop entries no
 * longer allowed, sort by the factory order through a nested comparer, keep the current value or
 * pick a fallback, and enable the control only when more than one entry remains. Some outputs feed
 * later calls: a voice output value chosen by ModifyVoiceOutput gates PP gain, PWM current, PWM
 * and speaker enabling. The Info rules turn per-section flags into one project-level value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.VoiceEncoder.Core.Factory;
using Quaneno.Bin;

namespace Quaneno.VoiceEncoder.Core.Rules
{
    internal class GlobalRule
    {
        /// <summary>
        /// Orders chip series entries by their position in the series' demo chip series list.
        /// </summary>
        private class ICBodyComparer : AbstractComparer<Quaneno.Core.ChipSeries>
        {
            internal ICBodyComparer(ChipSeries series) : base(series)
            {
            }

            protected override Quaneno.Core.ChipSeries[] GetItems
            {
                get { return OptionFactory.GetList<Quaneno.Core.ChipSeries>(Series, ItemType.DemoChipSeries); }
            }
        }

        /// <summary>
        /// Orders body entries by their position in the series' demo body list.
        /// </summary>
        private class OtpBodyComparer : AbstractComparer<MaskRomId>
        {
            internal OtpBodyComparer(ChipSeries series) : base(series)
            {
            }

            protected override MaskRomId[] GetItems
            {
                get { return OptionFactory.GetList<MaskRomId>(Series, ItemType.DemoBody); }
            }
        }

        /// <summary>
        /// Orders voice outputs by the list for the given series and chip series pair, the same
        /// list ModifyVoiceOutput starts from.
        /// </summary>
        private class VoiceOutputComparer : AbstractComparer<VoiceOutputTypes>
        {
            private readonly Quaneno.Core.ChipSeries _chipSeries;

            internal VoiceOutputComparer(ChipSeries series, Quaneno.Core.ChipSeries chipSeries) : base(series)
            {
                _chipSeries = chipSeries;
            }

            protected override VoiceOutputTypes[] GetItems
            {
                get { return OptionFactory.GetList<VoiceOutputTypes>(Series, _chipSeries, ItemType.DemoVoiceOutput); }
            }
        }

        /// <summary>
        /// Orders PP gain entries. The chip series is optional so that both ModifyPpGain overloads
        /// can share it.
        /// </summary>
        private class PpGainComparer : AbstractComparer<PercentageTypes>
        {
            private readonly Quaneno.Core.ChipSeries _chipSeries;

            internal PpGainComparer(ChipSeries series, Quaneno.Core.ChipSeries chipSeries = default(Quaneno.Core.ChipSeries)) : base(series)
            {
                _chipSeries = chipSeries;
            }

            protected override PercentageTypes[] GetItems
            {
                get
                {
                    // A default chip series selects the series-only list, matching the overload
                    // that was called. The comparer's order then agrees with the list used to pick
                    // the fallback value.
                    return _chipSeries != default(Quaneno.Core.ChipSeries)
                        ? OptionFactory.GetList<PercentageTypes>(Series, _chipSeries, ItemType.DemoPpGain)
                        : OptionFactory.GetList<PercentageTypes>(Series, ItemType.DemoPpGain);
                }
            }
        }

        /// <summary>
        /// Orders PWM current entries, with the same optional chip series fallback as the PP gain
        /// comparer.
        /// </summary>
        private class PwmCurrentComparer : AbstractComparer<PWMTypes>
        {
            private readonly Quaneno.Core.ChipSeries _chipSeries;

            internal PwmCurrentComparer(ChipSeries series, Quaneno.Core.ChipSeries chipSeries = default(Quaneno.Core.ChipSeries)) : base(series)
            {
                _chipSeries = chipSeries;
            }

            protected override PWMTypes[] GetItems
            {
                get
                {
                    return _chipSeries != default(Quaneno.Core.ChipSeries)
                        ? OptionFactory.GetList<PWMTypes>(Series, _chipSeries, ItemType.DemoPWM)
                        : OptionFactory.GetList<PWMTypes>(Series, ItemType.DemoPWM);
                }
            }
        }

        /// <summary>
        /// Orders clock entries by the list for the series and chip series that
        /// ModifyHighClockFrequency derives from the body.
        /// </summary>
        private class HighClockFrequencyComparer : AbstractComparer<OscillatorClockType>
        {
            private readonly Quaneno.Core.ChipSeries _chipSeries;

            internal HighClockFrequencyComparer(ChipSeries series, Quaneno.Core.ChipSeries chipSeries) : base(series)
            {
                _chipSeries = chipSeries;
            }

            protected override OscillatorClockType[] GetItems
            {
                get { return OptionFactory.GetList<OscillatorClockType>(Series, _chipSeries, ItemType.DemoHighClockFrequency); }
            }
        }

        /// <summary>
        /// Orders interpolation entries by the chip series' demo interpolation list.
        /// </summary>
        private class InterpolationComparer : AbstractComparer<InterpolationType>
        {
            private readonly Quaneno.Core.ChipSeries _chipSeries;

            internal InterpolationComparer(ChipSeries series, Quaneno.Core.ChipSeries chipSeries) : base(series)
            {
                _chipSeries = chipSeries;
            }

            protected override InterpolationType[] GetItems
            {
                get { return OptionFactory.GetList<InterpolationType>(Series, _chipSeries, ItemType.DemoInterpolation); }
            }
        }

        /// <summary>
        /// Base for all the nested comparers: an item's rank is its index in GetItems, so sorting
        /// reproduces the factory's order.
        /// </summary>
        protected abstract class AbstractComparer<T> : IComparer<T>
        {
            protected abstract T[] GetItems { get; }

            protected ChipSeries Series { get; }

            protected AbstractComparer(ChipSeries series)
            {
                Series = series;
            }

            /// <summary>
            /// GetItems is fetched again on every comparison, so each call rebuilds the reference
            /// list. An item missing from it gets index -1 and sorts before every listed item. For
            /// example, with items [A, B, C], Compare(C, A) sees 2 &gt; 0 and returns 1, and
            /// Compare(X, A) for an unlisted X returns -1.
            /// </summary>
            public int Compare(T x, T y)
            {
                var list = new List<T>(GetItems);

                if (list.IndexOf(x) > list.IndexOf(y))
                {
                    return 1;
                }

                if (list.IndexOf(x) < list.IndexOf(y))
                {
                    return -1;
                }

                return 0;
            }
        }


        /// <summary>
        /// Brings the command collection in line with the section types the series offers. Each
        /// offered type gets a command if it has none, and each command whose section type is not
        /// offered is removed.
        /// </summary>
        internal static void ModifyCommandList(ChipSeries series, Option_Commands commands)
        {
            var list = new List<SectionType>(OptionFactory.GetList<SectionType>(series, ItemType.Command));

            foreach (var item in list)
            {
                // Checked per item, so a type that already has a command is not added twice.
                var hasCommand = commands.Any(command => command.SectionType == item);

                if (list.Contains(item) && !hasCommand)
                {
                    // New commands are created with the flag true and the collection passed as
                    // their owner.
                    commands.Add(new Option_Command(commands, item, true, series));
                }

                if (!list.Contains(item) && hasCommand)
                {
                    commands.Remove(commands.FirstOrDefault(command => command.SectionType == item));
                }
            }

            // The query is copied into a list first, so no removal happens while the commands are
            // still being enumerated. When several commands share an unoffered type, its key
            // appears once per command, and each pass removes the first remaining match.
            foreach (var item in (from command in commands
                            let hasCommand = list.Any(item => command.SectionType == item)
                            where !hasCommand
                            select command.SectionType).ToList())
            {
                commands.Remove(commands.FirstOrDefault(command => command.SectionType == item));
            }
        }

        /// <summary>
        /// Syncs the chip series choices for demos. The value is then always reset to the factory's
        /// initial body for the series, so any earlier choice is discarded.
        /// </summary>
        internal static void ModifyDemoICBodyList(ChipSeries series, ListRuleOption_ICBody icBody)
        {
            var list = new List<Quaneno.Core.ChipSeries>(OptionFactory.GetList<Quaneno.Core.ChipSeries>(series, ItemType.DemoChipSeries));

            foreach (var item in list)
            {
                var hasBody = icBody.List.Any(body => body.Key == item);

                if (list.Contains(item) && !hasBody)
                {
                    icBody.List.Add(item, new BaseOption<Quaneno.Core.ChipSeries>(item, true, series));
                }

                if (!list.Contains(item) && hasBody)
                {
                    icBody.List.Remove(item);
                }
            }

            // Drops keys the series no longer offers, copying them out first so the dictionary is
            // not changed during enumeration.
            foreach (var item in icBody.List.Where(value => !list.Contains(value.Key)).Select(value => value.Key).ToList())
            {
                icBody.List.Remove(item);
            }

            icBody.Value = OptionFactory.GetInitializeICBody(series);
            // A single choice leaves nothing to pick, so the control is enabled only with two or
            // more entries.
            icBody.Enabled = icBody.List.Count > 1;
            icBody.List.Sort(new ICBodyComparer(series));
        }

        /// <summary>
        /// Syncs the demo body choices. The value is not kept: it becomes the NX1 default body when
        /// any entry exists, and (MaskRomId)(-1) when the list is empty.
        /// </summary>
        internal static void ModifyDemoOtpBodyList(ChipSeries series, ListRuleOption_OtpBody icBody)
        {
            var list = new List<MaskRomId>(OptionFactory.GetList<MaskRomId>(series, ItemType.DemoBody));

            foreach (var item in list)
            {
                var hasBody = icBody.List.Any(body => body.Key == item);

                if (list.Contains(item) && !hasBody)
                {
                    icBody.List.Add(item, new BaseOption<MaskRomId>(item, true, series));
                }

                if (!list.Contains(item) && hasBody)
                {
                    icBody.List.Remove(item);
                }
            }

            foreach (var item in icBody.List.Where(value => !list.Contains(value.Key)).Select(value => value.Key).ToList())
            {
                icBody.List.Remove(item);
            }

            icBody.Value = icBody.List.Count == 0 ? (MaskRomId)(-1) : OptionFactory.NX1_DEFAULT_BODY;
            icBody.Enabled = icBody.List.Count > 1;
            icBody.List.Sort(new OtpBodyComparer(series));
        }

        /// <summary>
        /// Syncs interpolation choices for a chip series, then nudges the value toward the body's
        /// preferred setting.
        /// </summary>
        internal static void ModifyInterpolation(MaskRomId body, ChipSeries series, Quaneno.Core.ChipSeries chipSeries, ListRuleOption_ChipSeries<InterpolationType> interpolation)
        {
            var list = new List<InterpolationType>(OptionFactory.GetList<InterpolationType>(series, chipSeries, ItemType.DemoInterpolation));

            foreach (var item in list)
            {
                var hasBody = interpolation.List.Any(value => value.Key == item);

                if (list.Contains(item) && !hasBody)
                {
                    interpolation.List.Add(item, new BaseOption<InterpolationType>(item, true, series));
                }

                if (!list.Contains(item) && hasBody)
                {
                    interpolation.List.Remove(item);
                }
            }

            foreach (var item in interpolation.List.Where(value => !list.Contains(value.Key)).Select(value => value.Key).ToList())
            {
                interpolation.List.Remove(item);
            }

            interpolation.List.Sort(new InterpolationComparer(series, chipSeries));

            // With the NX1 default body the preferred interpolation is Four; every other body
            // prefers Sixteen. The preferred value replaces the current one only when the chip's
            // list offers it. Otherwise the current value is kept as it is.
            var defValue = (body == OptionFactory.NX1_DEFAULT_BODY) ? InterpolationType.Four : InterpolationType.Sixteen;

            // The check is against the factory list, which after the sync holds the same keys as
            // interpolation.List.
            if (interpolation.List.Count != 0 && list.Contains(defValue) && interpolation.Value != defValue)
            {
                interpolation.Value = defValue;
            }

            interpolation.Enabled = interpolation.List.Count > 1;
        }

        /// <summary>
        /// Applies the mix control sync to every step of every sentence. Each step carries its own
        /// mix control option.
        /// </summary>
        internal static void ModifyMixCtrlList(ChipSeries series, Quaneno.Core.ChipSeries chipSeries, SentenceCollection sentences)
        {
            foreach (var step in sentences.SelectMany(sentence => sentence))
            {
                ModifyMixCtrlList(series, chipSeries, step.MixCtrl);
            }
        }

        /// <summary>
        /// Syncs one step's mix control entries and keeps its value when it is still allowed.
        /// </summary>
        private static void ModifyMixCtrlList(ChipSeries series, Quaneno.Core.ChipSeries chipSeries, ListRuleOption_MixCtrl mixCtrl)
        {
            var list = new List<PercentageTypes>(OptionFactory.GetList<PercentageTypes>(series, chipSeries, ItemType.StepMixCtrl));

            // Captured before the sync, so the test below sees the value as it was before any
            // entries changed.
            var oldValue = mixCtrl.Value;

            foreach (var item in list)
            {
                var hasValue = mixCtrl.List.Any(value => value.Key == item);

                if (list.Contains(item) && !hasValue)
                {
                    mixCtrl.List.Add(item, new BaseOption<PercentageTypes>(item, true, series));
                }

                if (!list.Contains(item) && hasValue)
                {
                    mixCtrl.List.Remove(item);
                }
            }

            foreach (var item in mixCtrl.List.Where(value => !list.Contains(value.Key)).Select(value => value.Key).ToList())
            {
                mixCtrl.List.Remove(item);
            }

            // When the old value is no longer allowed, the value becomes the last key in the
            // list's enumeration order. The Percentage100 start is always overwritten, because the
            // list is non-empty here. With an empty list the old value is written back unchanged.
            if (mixCtrl.List.Count != 0 && !list.Contains(oldValue))
            {
                var maxValue = PercentageTypes.Percentage100;

                foreach (var mixCtrlValue in mixCtrl.List)
                {
                    maxValue = mixCtrlValue.Key;
                }

                mixCtrl.Value = maxValue;
            }
            else
            {
                mixCtrl.Value = oldValue;
            }
        }

        /// <summary>
        /// Drops every command step whose section type has no matching command. Voice steps are
        /// always kept, as they are not commands.
        /// </summary>
        internal static void ModifySentences(SentenceCollection sentences, Option_Commands commands)
        {
            // For each step across all sentences, records whether any command shares its section
            // type.
            var hasCommandList = from sentence in sentences
                                 from step in sentence
                                 let hasCommand = commands.Any(command => command.SectionType == step.Section.Value.SectionType)
                                 select new { step, hasCommand };

            // The steps are materialised before removal, so removing them does not disturb the
            // query that found them.
            var deleteList = (from item in hasCommandList
                              where item.hasCommand == false && item.step.Section.Value.SectionType != SectionType.Voice
                              select item.step).ToList();

            foreach (var step in deleteList)
            {
                sentences.RemoveStep(step);
            }
        }

        /// <summary>
        /// Syncs voice output choices, first narrowing the factory list by what the mask ROM
        /// hardware supports. With no mask ROM the factory list is used as is.
        /// </summary>
        internal static void ModifyVoiceOutput(ChipSeries series, IMaskRom maskRom, Quaneno.Core.ChipSeries chipSeries, ListRuleOption_ChipSeries<VoiceOutputTypes> voiceOutput)
        {
            var list = new List<VoiceOutputTypes>(OptionFactory.GetList<VoiceOutputTypes>(series, chipSeries, ItemType.DemoVoiceOutput));

            var oldValue = voiceOutput.Value;

            if (maskRom != null)
            {
                // Maps each hardware function to the output types that need it. PWM_DAC appears
                // under both, so lacking either DAC or PWM removes it.
                var value = new Dictionary<HardwareFunction, VoiceOutputTypes[]>
                {
                    {HardwareFunction.DAC, new[] {VoiceOutputTypes.DAC, VoiceOutputTypes.PWM_DAC}},
                    {HardwareFunction.PWM, new[] {VoiceOutputTypes.PWM, VoiceOutputTypes.PWM_DAC}}
                };

                // Supported functions are skipped. For unsupported ones their output types are
                // taken out of the list. For example, a mask ROM with PWM but no DAC turns [DAC,
                // PWM, PWM_DAC, Push_Pull] into [PWM, Push_Pull].
                foreach (var key in value.Keys)
                {
                    if (maskRom.Supports(key))
                    {
                        continue;
                    }

                    // Filtering on list.Contains means only types actually present get removed.
                    foreach (var outputType in value[key].Where(type => list.Contains(type)))
                    {
                        list.Remove(outputType);
                    }
                }
            }

            foreach (var item in list)
            {
                var hasValue = voiceOutput.List.Any(value => value.Key == item);

                if (list.Contains(item) && !hasValue)
                {
                    voiceOutput.List.Add(item, new BaseOption<VoiceOutputTypes>(item, true, series));
                }

                if (!list.Contains(item) && hasValue)
                {
                    voiceOutput.List.Remove(item);
                }
            }

            foreach (var item in voiceOutput.List.Where(value => !list.Contains(value.Key)).Select(value => value.Key).ToList())
            {
                voiceOutput.List.Remove(item);
            }

            // Sorting is by the unfiltered factory order, so filtered-out types play no part in
            // the order of the entries that remain.
            voiceOutput.List.Sort(new VoiceOutputComparer(series, chipSeries));

            // The old value is kept while still allowed. Otherwise GetDefaultVoiceOutput chooses
            // from the filtered list, which is non-empty whenever voiceOutput.List is.
            voiceOutput.Value = voiceOutput.List.Count != 0 && !list.Contains(oldValue) ? GetDefaultVoiceOutput(list) : oldValue;
            voiceOutput.Enabled = voiceOutput.List.Count > 1;
        }

        /// <summary>
        /// Picks PWM_DAC, then Push_Pull, then PWM, taking the first that is present, and otherwise
        /// the first list item. The caller must pass a non-empty list. For [DAC, PWM], DAC is not
        /// preferred and PWM is, so PWM is returned.
        /// </summary>
        private static VoiceOutputTypes GetDefaultVoiceOutput(IList<VoiceOutputTypes> list)
        {
            foreach (var item in new[] { VoiceOutputTypes.PWM_DAC, VoiceOutputTypes.Push_Pull, VoiceOutputTypes.PWM })
            {
                if (list.Contains(item))
                {
                    return item;
                }
            }

            return list[0];
        }

        /// <summary>
        /// Syncs PP gain for a chip series. The control is only enabled when there is a choice and
        /// the voice output option's current value is Push_Pull, so ModifyVoiceOutput should run
        /// first.
        /// </summary>
        internal static void ModifyPpGain(ChipSeries series, Quaneno.Core.ChipSeries chipSeries, ListRuleOption_ChipSeries<PercentageTypes> ppGain, ListRuleOption_ChipSeries<VoiceOutputTypes> voiceOutput)
        {
            var list = new List<PercentageTypes>(OptionFactory.GetList<PercentageTypes>(series, chipSeries, ItemType.DemoPpGain));

            var oldValue = ppGain.Value;

            foreach (var item in list)
            {
                var hasValue = ppGain.List.Any(value => value.Key == item);

                if (list.Contains(item) && !hasValue)
                {
                    ppGain.List.Add(item, new BaseOption<PercentageTypes>(item, true, series));
                }

                if (!list.Contains(item) && hasValue)
                {
                    ppGain.List.Remove(item);
                }
            }

            foreach (var item in ppGain.List.Where(value => !list.Contains(value.Key)).Select(value => value.Key).ToList())
            {
                ppGain.List.Remove(item);
            }

            ppGain.List.Sort(new PpGainComparer(series, chipSeries));

            // The fallback list[0] is the factory's first entry, which is also first after
            // sorting, because the comparer ranks by that same list.
            ppGain.Value = ppGain.List.Count != 0 && !list.Contains(oldValue) ? list[0] : oldValue;
            ppGain.Enabled = ppGain.List.Count > 1 && voiceOutput.Value == VoiceOutputTypes.Push_Pull;
        }

        /// <summary>
        /// Series-only form of the PP gain sync. It takes the voice output as a plain value rather
        /// than the option.
        /// </summary>
        internal static void ModifyPpGain(ChipSeries series, VoiceOutputTypes voiceOutput, ListRuleOption<PercentageTypes> ppGain)
        {
            var list = new List<PercentageTypes>(OptionFactory.GetList<PercentageTypes>(series, ItemType.DemoPpGain));

            var oldValue = ppGain.Value;

            foreach (var item in list)
            {
                var hasValue = ppGain.List.Any(value => value.Key == item);

                if (list.Contains(item) && !hasValue)
                {
                    ppGain.List.Add(item, new BaseOption<PercentageTypes>(item, true, series));
                }

                if (!list.Contains(item) && hasValue)
                {
                    ppGain.List.Remove(item);
                }
            }

            foreach (var item in ppGain.List.Where(value => !list.Contains(value.Key)).Select(value => value.Key).ToList())
            {
                ppGain.List.Remove(item);
            }

            ppGain.List.Sort(new PpGainComparer(series));

            ppGain.Value = ppGain.List.Count != 0 && !list.Contains(oldValue) ? list[0] : oldValue;
            // Enabling depends only on the voice output passed in, so callers must pass the value
            // already chosen for the project.
            ppGain.Enabled = ppGain.List.Count > 1 && voiceOutput == VoiceOutputTypes.Push_Pull;
        }

        /// <summary>
        /// Syncs PWM current choices for the series. They are usable only when the voice output is
        /// exactly PWM.
        /// </summary>
        internal static void ModifyPwmCurrent(ChipSeries series, VoiceOutputTypes voiceOutput, ListRuleOption<PWMTypes> pwmCurrent)
        {
            var list = new List<PWMTypes>(OptionFactory.GetList<PWMTypes>(series, ItemType.DemoPWM));

            var oldValue = pwmCurrent.Value;

            foreach (var item in list)
            {
                var hasValue = pwmCurrent.List.Any(value => value.Key == item);

                if (list.Contains(item) && !hasValue)
                {
                    pwmCurrent.List.Add(item, new BaseOption<PWMTypes>(item, true, series));
                }

                if (!list.Contains(item) && hasValue)
                {
                    pwmCurrent.List.Remove(item);
                }
            }

            foreach (var item in pwmCurrent.List.Where(value => !list.Contains(value.Key)).Select(value => value.Key).ToList())
            {
                pwmCurrent.List.Remove(item);
            }

            pwmCurrent.List.Sort(new PwmCurrentComparer(series));

            // A stale value falls back to the factory's first PWM entry. An empty list leaves the
            // old value in place.
            pwmCurrent.Value = pwmCurrent.List.Count != 0 && !list.Contains(oldValue) ? list[0] : oldValue;
            pwmCurrent.Enabled = pwmCurrent.List.Count > 1 && voiceOutput == VoiceOutputTypes.PWM;
        }

        /// <summary>
        /// Resets the status and ROM size of every section, for example before they are recomputed.
        /// </summary>
        internal static void ClearStatus(ObservableCollection<IGuiVoiceSection> sections)
        {
            foreach (var section in sections)
            {
                ClearSectionStatus(section);
            }
        }

        internal static void ClearSectionStatus(IGuiVoiceSection section)
        {
            // The status holds the display text for Unknown, fetched from OptionFactory rather
            // than the enum itself.
            section.Status.Value = OptionFactory.GetOptionText<StatusType>(StatusType.Unknown);
            section.RomSize = 0;
        }

        /// <summary>
        /// Recomputes all project-level summary flags from the sections. The AD5 and PCT rules
        /// write into the per-series option entry, and the others write into the project
        /// information.
        /// </summary>
        internal static void Info_Rule(ObservableCollection<IGuiVoiceSection> sections, ChipSeries chipSeries, ObservableDictionary<ChipSeries, IOption> options, ProjectInformation information)
        {
            Info_AD5Rule(sections, chipSeries, options);
            Info_PCTRule(sections, chipSeries, options);
            Info_SplitRule(sections, information);
            Info_LoopRule(sections, information);
            Info_NoiseFilterRule(sections, information);
            Info_MarkRule(sections, information);
        }

        /// <summary>
        /// Sets the NY5 AD5 summary. It is true only when at least one section has AD5 enabled and
        /// every enabled section's AD5 is true.
        /// </summary>
        internal static void Info_AD5Rule(ObservableCollection<IGuiVoiceSection> sections, ChipSeries chipSeries, ObservableDictionary<ChipSeries, IOption> options)
        {
            // Without an options entry for the series, or with an entry that is not NY5
            // information, nothing is changed.
            if (!options.ContainsKey(chipSeries))
            {
                return;
            }

            var information = options[chipSeries] as NY5InformationOption;

            if (information == null)
            {
                return;
            }

            var enabled = false;
            var result = true;

            // For any series other than NY5 the loop is skipped, so the summary ends up false and
            // disabled.
            if (chipSeries == ChipSeries.NY5)
            {
                foreach (var section in sections.Where(section => section.AD5.Enabled))
                {
                    enabled = true;

                    if (section.AD5.Value == false)
                    {
                        result = false;
                    }
                }
            }

            // The value is written while the option is disabled, and the enabled state is set
            // last. Sections whose AD5 is disabled do not count toward the result.
            information.AD5.Enabled = false;
            information.AD5.Value = (enabled && result);
            information.AD5.Enabled = enabled;
        }

        /// <summary>
        /// Same rule as the AD5 summary, applied to each section's PCT flag and the NY5 PCT option.
        /// </summary>
        internal static void Info_PCTRule(ObservableCollection<IGuiVoiceSection> sections, ChipSeries chipSeries, ObservableDictionary<ChipSeries, IOption> options)
        {
            if (!options.ContainsKey(chipSeries))
            {
                return;
            }

            var information = options[chipSeries] as NY5InformationOption;

            if (information == null)
            {
                return;
            }

            var enabled = false;
            var result = true;

            if (chipSeries == ChipSeries.NY5)
            {
                foreach (var section in sections.Where(section => section.PCT.Enabled))
                {
                    enabled = true;

                    if (section.PCT.Value == false)
                    {
                        result = false;
                    }
                }
            }

            information.PCT.Enabled = false;
            information.PCT.Value = (enabled && result);
            information.PCT.Enabled = enabled;
        }

        /// <summary>
        /// Split summary: enabled if any section has Split enabled, and true only if all such
        /// sections have Split true. With two enabled sections valued true and false, the result is
        /// Value false and Enabled true. With none enabled, both are false.
        /// </summary>
        internal static void Info_SplitRule(ObservableCollection<IGuiVoiceSection> sections, ProjectInformation information)
        {
            var enabled = false;
            var result = true;

            foreach (var section in sections.Where(section => section.Split.Enabled))
            {
                enabled = true;

                if (section.Split.Value == false)
                {
                    result = false;
                }
            }

            // Value is assigned while disabled, and Enabled is restored afterwards to reflect
            // whether any section took part.
            information.Split.Enabled = false;
            information.Split.Value = (enabled && result);
            information.Split.Enabled = enabled;
        }

        /// <summary>
        /// Loop summary, built with the same any-enabled and all-true rule as Split.
        /// </summary>
        internal static void Info_LoopRule(ObservableCollection<IGuiVoiceSection> sections, ProjectInformation information)
        {
            var enabled = false;
            var result = true;

            foreach (var section in sections.Where(section => section.Loop.Enabled))
            {
                enabled = true;

                if (section.Loop.Value == false)
                {
                    result = false;
                }
            }

            information.Loop.Enabled = false;
            information.Loop.Value = (enabled && result);
            information.Loop.Enabled = enabled;
        }

        /// <summary>
        /// Mark summary, built with the same any-enabled and all-true rule as Split.
        /// </summary>
        internal static void Info_MarkRule(ObservableCollection<IGuiVoiceSection> sections, ProjectInformation information)
        {
            var enabled = false;
            var result = true;

            foreach (var section in sections.Where(section => section.Mark.Enabled))
            {
                enabled = true;

                if (section.Mark.Value == false)
                {
                    result = false;
                }
            }

            information.Mark.Enabled = false;
            information.Mark.Value = (enabled && result);
            information.Mark.Enabled = enabled;
        }

        /// <summary>
        /// Noise filter summary, built with the same any-enabled and all-true rule as Split.
        /// </summary>
        internal static void Info_NoiseFilterRule(ObservableCollection<IGuiVoiceSection> sections, ProjectInformation information)
        {
            var enabled = false;
            var result = true;

            foreach (var section in sections.Where(section => section.NoiseFilter.Enabled))
            {
                enabled = true;

                if (section.NoiseFilter.Value == false)
                {
                    result = false;
                }
            }

            information.NoiseFilter.Enabled = false;
            information.NoiseFilter.Value = (enabled && result);
            information.NoiseFilter.Enabled = enabled;
        }

        /// <summary>
        /// Only the enabled state changes. PWM settings apply to both pure PWM output and the
        /// combined PWM_DAC output, and the list and value are left untouched.
        /// </summary>
        public static void ModifyPwm(ListRuleOption<PWMTypes> pwm, VoiceOutputTypes voiceOutput)
        {
            pwm.Enabled = ((voiceOutput == VoiceOutputTypes.PWM) || (voiceOutput == VoiceOutputTypes.PWM_DAC));
        }

        /// <summary>
        /// Stores the voltage name as text under the current user's registry key. V33 writes
        /// nothing, so any value already stored stays in place.
        /// </summary>
        public static void ModifyRegistryVoltage(VoltageType value)
        {
            if (value != VoltageType.V33)
            {
                Windows.Registry.SetValue(Windows.RegistryLocation.CurrentUser, @"Software\Quaneno\Voice_Encoder\NX_Programmer", "Voltage", value.ToString());
            }
        }

        /// <summary>
        /// Syncs the high clock choices for the chip series that owns the body, then steers the
        /// value toward the body's default clock.
        /// </summary>
        public static void ModifyHighClockFrequency(ChipSeries series, MaskRomId body, ListRuleOption_ChipSeries<OscillatorClockType> highClockFrequency)
        {
            // The chip series comes from the body, not from the caller, so the list and the
            // comparer both follow the chosen body.
            var chipSeries = MaskRomManager.GetBody(body).Series;
            var list = new List<OscillatorClockType>(OptionFactory.GetList<OscillatorClockType>(series, chipSeries, ItemType.DemoHighClockFrequency));

            var oldValue = highClockFrequency.Value;

            // For a body whose default clock is M40, M48 is removed from the choices before the
            // sync.
            if (OptionFactory.DEFAULT_HIGH_CLOCK_FREQUENCY.ContainsKey(body) && (OptionFactory.DEFAULT_HIGH_CLOCK_FREQUENCY[body] == OscillatorClockType.M40) && list.Contains(OscillatorClockType.M48))
            {
                list.Remove(OscillatorClockType.M48);
            }

            foreach (var item in list)
            {
                var hasValue = highClockFrequency.List.Any(value => value.Key == item);

                if (list.Contains(item) && !hasValue)
                {
                    highClockFrequency.List.Add(item, new BaseOption<OscillatorClockType>(item, true, series));
                }

                if (!list.Contains(item) && hasValue)
                {
                    highClockFrequency.List.Remove(item);
                }
            }

            foreach (var item in highClockFrequency.List.Where(value => !list.Contains(value.Key)).Select(value => value.Key).ToList())
            {
                highClockFrequency.List.Remove(item);
            }

            highClockFrequency.List.Sort(new HighClockFrequencyComparer(series, chipSeries));

            // Keeps a still-allowed old value, or falls back to the factory's first entry.
            var tempValue = highClockFrequency.List.Count != 0 && !list.Contains(oldValue) ? list[0] : oldValue;

            // A body with a listed default overrides the result whenever that default is
            // available. For example, with default M40 and list [M48, M40], M48 is removed first,
            // so the value ends as M40 even if M48 was selected before.
            if (OptionFactory.DEFAULT_HIGH_CLOCK_FREQUENCY.ContainsKey(body) && (tempValue != OptionFactory.DEFAULT_HIGH_CLOCK_FREQUENCY[body]) && list.Contains(OptionFactory.DEFAULT_HIGH_CLOCK_FREQUENCY[body]))
            {
                tempValue = OptionFactory.DEFAULT_HIGH_CLOCK_FREQUENCY[body];
            }

            highClockFrequency.Value = tempValue;
            highClockFrequency.Enabled = highClockFrequency.List.Count > 1;
        }

        /// <summary>
        /// Adjusts speaker choices for the body without adding or removing entries. The 4 ohm entry
        /// is disabled for the NX1A20150 body, and it is then left out of the keys the value may
        /// keep.
        /// </summary>
        public static void ModifySpeaker(MaskRomId body, VoiceOutputTypes voiceOutput, ListRuleOption<SpeakerType> speaker)
        {
            var oldValue = speaker.Value;
            // A snapshot of the current keys, used to decide whether the old value is still
            // allowed.
            var value = speaker.List.Keys.ToList();

            if (speaker.List.ContainsKey(SpeakerType.Ohm4))
            {
                speaker.List[SpeakerType.Ohm4].Enabled = (MaskRomId.NX1A20150 != body);

                if (!speaker.List[SpeakerType.Ohm4].Enabled)
                {
                    value.Remove(SpeakerType.Ohm4);
                }
            }

            // A disabled 4 ohm selection falls back to the first remaining key. The count still
            // includes the disabled entry.
            speaker.Value = speaker.List.Count != 0 && !value.Contains(oldValue) ? value[0] : oldValue;
            // Speaker selection is offered only with more than one entry, a body other than the
            // NX1 default, and exactly PWM output.
            speaker.Enabled = speaker.List.Count > 1 && body != OptionFactory.NX1_DEFAULT_BODY && voiceOutput == VoiceOutputTypes.PWM;
        }
    }
}
