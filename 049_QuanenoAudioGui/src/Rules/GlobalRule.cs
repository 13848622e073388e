/*
 * Keeps each section's encoding options consistent with the chip family, the source file type and
 * sample rate, and the other options of the same section. For every option it decides whether the
 * option is enabled, then clears or defaults values that are no longer allowed. The per-section
 * rules read each other's results, so an option's Enabled flag must be computed before any rule
 * that tests it. Collection-level methods loop the per-section rules, fold all sections into one
 * project-wide state, push a project-wide choice back onto the sections, or copy one section's
 * edit onto the other selected, editable sections. ROM sizes are recomputed per section and summed
 * over the collection.
 */
namespace Quaneno.Audio.Gui.Rules
{
    using Quaneno.Tools;
    using Quaneno.Audio.Core;
    using Quaneno.Audio.Gui.Core;
    using Section = Quaneno.Audio.Gui.Core.Section;
    using Quaneno.Audio.Gui.Collection;
    using Quaneno.Audio.Gui.Factory;
    using Quaneno.Core;

    using System.Linq;
    using System.Collections.Generic;

    internal class GlobalRule
    {
        /// <summary>
        /// Each access builds a new ChannelCollection. SetQioSignal uses it to map a channel mode
        /// to a count, which it compares with the source's sync count.
        /// </summary>
        private static ChannelCollection CHANNEL_COLLECTION
        {
            get
            {
                return new ChannelCollection();
            }
        }

        /// <summary>
        /// Resets a section's options for one chip family. An editable section gets its Enabled
        /// flags recomputed from the source. When isDefaultValue is true, the values are set to
        /// their defaults; when it is false, the user's values are kept unless their option has
        /// just been disabled. A non-editable section only gets its Enabled flags set before
        /// ProjectFactory.UpdateOption runs. The order of the steps matters: PCT reads the QIO
        /// value set just before it, AD5 reads PCT, and Mark reads both QIO and Split.
        /// </summary>
        internal static void ModifyFunction(
            Section section,
            ChipFamily chipFamily,
            bool isDefaultValue = true)
        {
            // This is the default channel mode per family. Families missing from it fall back to
            // ChMode0. The table in Section_QIOSignalRule has no VALRATRA entry, so VALRATRA gets different
            // defaults there.
            Dictionary<ChipFamily, ChModeTypes> dictionary = new Dictionary<ChipFamily, ChModeTypes>
            {
                [ChipFamily.NY6] = ChModeTypes.ChMode32,
                [ChipFamily.NY5] = ChModeTypes.ChMode24,
                [ChipFamily.VALRATRA] = ChModeTypes.ChMode24,
                [ChipFamily.NY5N] = ChModeTypes.ChMode24,
                [ChipFamily.NY4] = ChModeTypes.ChMode8,
            };

            if (section.Editable)
            {
                // Splitting is offered only for wmv sources. With defaults, Split is switched on
                // exactly when it is offered.
                section.Split.Enabled = section.RawAudioSource.FileType == FileType.wmv;

                if (isDefaultValue)
                {
                    section.Split.Value = section.RawAudioSource.FileType == FileType.wmv;
                }
                else if (!section.Split.Enabled && section.Split.Value)
                {
                    section.Split.Value = false;
                }

                // The noise filter is always offered to an editable section, and it is switched on
                // when defaults are applied.
                section.NoiseFilter.Enabled = true;

                if (isDefaultValue)
                {
                    section.NoiseFilter.Value = true;
                }
                else if (!section.NoiseFilter.Enabled && section.NoiseFilter.Value)
                {
                    section.NoiseFilter.Value = false;
                }

                if (new ChipFamily[] { ChipFamily.NY4, ChipFamily.NY5, ChipFamily.VALRATRA, ChipFamily.NY5N }.Any(body => body == chipFamily))
                {
                    // For these families, QIO channel mode is offered only for ny5 sources whose
                    // sample rate ProjectFactory accepts. SetQioSignal then picks or checks the
                    // mode, falling back to ChMode0 for a family missing from the table.
                    section.QioSignal.Enabled = (section.RawAudioSource.FileType == FileType.ny5 && ProjectFactory.SupportMaxSampleRate(section, chipFamily));
                    SetQioSignal(section, dictionary.ContainsKey(chipFamily) ? dictionary[chipFamily] : ChModeTypes.ChMode0, isDefaultValue);
                }

                if (section.Options.ContainsKey(chipFamily))
                {
                    NY5Option option = section.Options[chipFamily] as NY5Option;
                    if (option != null)
                    {
                        // PCT needs 256-sample source frames and QIO left at ChMode0. For example,
                        // 256 samples with QIO at ChMode8 disables PCT.
                        option.PCT.Enabled = section.RawAudioSource.Format.SampleCount == 256
                            && section.QioSignal.Value == ChModeTypes.ChMode0;

                        if (isDefaultValue)
                        {
                            // PCT is switched on by default only for high-rate sources. A
                            // 256-sample source at 48000 Hz gets PCT on, while one at exactly
                            // 44100 Hz gets it off, because the test is strictly greater.
                            option.PCT.Value = option.PCT.Enabled
                                && section.RawAudioSource.Format.SampleCount == 256
                                && section.RawAudioSource.Format.SamplesPerSecond > 44100;
                        }
                        else if (!option.PCT.Enabled && option.PCT.Value)
                        {
                            option.PCT.Value = false;
                        }

                        // AD5 is offered only when neither QIO nor PCT is active, which keeps AD5
                        // from being combined with either. Its default is always off, and a value
                        // left on while disabled is cleared.
                        option.AD5.Enabled = (!section.QioSignal.Enabled || section.QioSignal.Value == ChModeTypes.ChMode0)
                            && (!option.PCT.Enabled || !option.PCT.Value);
                        if (isDefaultValue || (!option.AD5.Enabled && option.AD5.Value))
                        {
                            option.AD5.Value = false;
                        }                        
                    }
                }

                if (section.Options.ContainsKey(chipFamily))
                {
                    // The same option entry is tried again as an NX1Option. In that case QIO is
                    // offered only for ny5 sources whose encoding algorithm appears in
                    // EncodeFactory.NX1_SUPPORT_QIO_ALGORITHM. The default then comes from the
                    // table, for example ChMode32 for NY6.
                    NX1Option option = section.Options[chipFamily] as NX1Option;

                    if (option != null)
                    {
                        section.QioSignal.Enabled = section.RawAudioSource.FileType == FileType.ny5
                            && EncodeFactory.NX1_SUPPORT_QIO_ALGORITHM.Any(algorithm => algorithm == option.Algorithm.Value);
                        SetQioSignal(section, dictionary.ContainsKey(chipFamily) ? dictionary[chipFamily] : ChModeTypes.ChMode0, isDefaultValue);
                    }
                }

                // Mark is first disabled and its value cleared in every case, so a mark chosen
                // before this call never survives. The block below only re-enables it, leaving the
                // value off.
                section.Mark.Enabled = false;

                if (isDefaultValue || !section.Mark.Enabled && section.Mark.Value)
                {
                    section.Mark.Value = false;
                }

                // Mark can be re-enabled only when QIO is inactive or at ChMode0 and Split is not
                // on. It then also needs a non-ny5 source that carries at least one mark and a
                // sample rate ProjectFactory accepts.
                if ((!section.QioSignal.Enabled || section.QioSignal.Value == ChModeTypes.ChMode0) 
                    && (!section.Split.Enabled || !section.Split.Value))
                {
                    section.Mark.Enabled = section.RawAudioSource.FileType != FileType.ny5 
                        && section.RawAudioSource.Marks.Count > 0
                        && ProjectFactory.SupportMaxSampleRate(section, chipFamily);
                    
                    if (!section.Mark.Enabled && section.Mark.Value)
                    {
                        section.Mark.Value = false;
                    }
                }
            }
            else
            {
                // A non-editable section: Split is turned off, the noise filter is offered, and
                // QIO is offered when the rate is supported or always for NY6. Only Enabled flags
                // are changed here; values are left to ProjectFactory.UpdateOption.
                section.Split.Enabled = false;
                section.NoiseFilter.Enabled = true;
                if (new ChipFamily[] { ChipFamily.NY6, ChipFamily.NY4, ChipFamily.NY5, ChipFamily.VALRATRA, ChipFamily.NY5N }.Any(body => body == chipFamily))
                {
                    section.QioSignal.Enabled =  ProjectFactory.SupportMaxSampleRate(section, chipFamily) || (chipFamily == ChipFamily.NY6);
                }

                if (section.Options.ContainsKey(chipFamily))
                {
                    NY5Option option = section.Options[chipFamily] as NY5Option;
                    if (option != null)
                    {
                        option.PCT.Enabled = false;
                        option.AD5.Enabled = false;
                    }
                }
                ProjectFactory.UpdateOption(chipFamily, section, dictionary.ContainsKey(chipFamily) ? dictionary[chipFamily] : ChModeTypes.ChMode0);
            }
        }

        /// <summary>
        /// Chooses the QIO channel mode for a ny5 source. With defaults, it walks QioSignal.List in
        /// its stored order and takes the first mode whose channel count is at least the file's
        /// sync count; if none qualifies it takes defaultValue. For example, with 5 syncs and
        /// listed modes mapping to 4 and then 8, the second mode wins. Without defaults, the
        /// current value is kept while it is still in the list. Whenever QIO is disabled, the value
        /// written is ChMode0.
        /// </summary>
        private static void SetQioSignal(Section section, ChModeTypes defaultValue, bool isDefaultValue)
        {
            // This only acts for ny5 sources that are TelrevanFile instances. Any other source leaves
            // QioSignal untouched, even when isDefaultValue is true.
            TelrevanFile file = section.RawAudioSource as TelrevanFile;

            if (section.RawAudioSource.FileType == FileType.ny5 && file != null)
            {
                if (isDefaultValue)
                {
                    ChModeTypes index = defaultValue;
                    foreach (KeyValuePair<ChModeTypes, BaseOption<ChModeTypes>> item in section.QioSignal.List)
                    {
                        // Modes missing from CHANNEL_COLLECTION are skipped. Because the loop
                        // breaks on the first fit, the list order decides the choice, so callers
                        // sort the list first.
                        if(CHANNEL_COLLECTION.ContainsKey(item.Key) && file.Syncs.Count <= CHANNEL_COLLECTION[item.Key])
                        {
                            index = item.Key;
                            break;
                        }
                        
                    } 
                    section.QioSignal.Value = !section.QioSignal.Enabled ? ChModeTypes.ChMode0 : index;
                }
                else
                {
                    if (!section.QioSignal.List.ContainsKey(section.QioSignal.Value))
                    {
                        section.QioSignal.Value = !section.QioSignal.Enabled ? ChModeTypes.ChMode0 : defaultValue;
                    }
                }
            }
        }

        /// <summary>
        /// Clears every section's status and recomputes its ROM size. The totals are recomputed
        /// after each section, so the final values cover all sections.
        /// </summary>
        internal static void ClearStatus(
            Option_Section sections, 
            ChipFamily family)
        {
            foreach (Section item in sections.Items)
            {
                ClearSectionStatus(item, sections, family);
            }
        }

        internal static void ClearSectionStatus(
            Section section, 
            Option_Section sections, 
            ChipFamily family)
        {
            // The status text is emptied and the ROM size recomputed before the totals are summed.
            // For any tool other than the encoder, a section's size counts as zero.
            section.Status.Value = string.Empty;
            if (sections.ToolId == Quaneno.Tools.ToolId.Encoder)
            {
                section.RomSize = EncodeFactory.CalculateRomSize(family, section);
            }        
            else
            {
                section.RomSize = 0L;
            }
            CalculateRomSize(sections);
        }

        /// <summary>
        /// SelectedRomSize sums only the sections whose IsSelected is on, and TotalRomSize sums all
        /// sections. For example, sizes 100, 200 and 300 with the first and third selected give 400
        /// and 600. An empty collection gives 0 for both.
        /// </summary>
        internal static void CalculateRomSize(Option_Section sections)
        {
            sections.SelectedRomSize = sections.Items.Where(item => item.IsSelected.Value).Sum(item => item.RomSize);
            sections.TotalRomSize = sections.Items.Sum(item => item.RomSize);
        }

        /// <summary>
        /// Recomputes AD5 for a section that holds an NY5Option, whatever the project's family;
        /// other sections are left unchanged. AD5 is offered only when PCT is off, QIO is inactive
        /// or at ChMode0, and Mark, if offered, is not chosen. A value is kept only while AD5 stays
        /// enabled, and clear forces it off.
        /// </summary>
        internal static void Section_AD5Rule(Section section, bool clear = false)
        {
            NY5Option option = GetOption<NY5Option>(section, ChipFamily.NY5);
            if (option != null)
            {
                // x and y refer to the same AD5 option: x is used for the Enabled decision and y
                // for the value.
                RuleOption_Section<bool> x = option.AD5;
                RuleOption_Section<bool> y = option.AD5;

                if (!option.PCT.Value)
                {
                    if (!section.QioSignal.Enabled || (section.QioSignal.Value == ChModeTypes.ChMode0))
                    {
                        if (section.Mark.Enabled)
                        {
                            x.Enabled = !section.Mark.Value;
                        }
                        else
                        {
                            x.Enabled = true;
                        }
                    }
                    else
                    {
                        x.Enabled = false;
                    }
                }
                else
                {
                    x.Enabled = false;
                }

                // A value left on while AD5 is disabled is dropped here, so Value true implies
                // Enabled true afterwards.
                y.Value = y.Enabled && y.Value;
                if (y.Value && clear)
                {
                    y.Value = false;
                }
            }
        }

        public static void Section_AD5Rule(Option_Section sections, bool clear = false)
        {
            foreach (Section item in sections.Items)
            {
                Section_AD5Rule(item, clear);
            }
        }

        #region NY5 (PCT,AD5)

        /// <summary>
        /// Mirrors the AD5 rule for PCT, but also requires an editable section with 256-sample
        /// frames and AD5 off. Because AD5 in turn requires PCT off, the two options are kept from
        /// both being on.
        /// </summary>
        internal static void Section_PCTRule(Section section, bool clear = false)
        {
            NY5Option option =GetOption<NY5Option>(section, ChipFamily.NY5);
            if (option != null)
            {
                RuleOption_Section<bool> x = option.PCT;
                RuleOption_Section<bool> y = option.PCT;

                if (section.Editable && section.RawAudioSource.Format.SampleCount == 256 && !option.AD5.Value)
                {
                    if (!section.QioSignal.Enabled || (section.QioSignal.Value == ChModeTypes.ChMode0))
                    {
                        if (section.Mark.Enabled)
                        {
                            x.Enabled = !section.Mark.Value;
                        }
                        else
                        {
                            x.Enabled = true;
                        }
                    }
                    else
                    {
                        x.Enabled = false;
                    }
                }
                else
                {
                    x.Enabled = false;
                }
                y.Value = y.Enabled && y.Value;
                if (y.Value && clear)
                {
                    y.Value = false;
                }
            }
        }

        #endregion

        #region Hook

        /// <summary>
        /// Applies the single-section Mark rule to every section with the same family and clear
        /// flag.
        /// </summary>
        public static void Section_MarkRule(Option_Section sections, ChipFamily chipFamily, bool clear = false)
        {
            foreach (Section item in sections.Items)
            {
                Section_MarkRule(item, chipFamily, clear);
            } 
        }

        public static void Section_SplitRule(Option_Section sections, ChipFamily chipFamily, bool clear = false)
        {
            foreach (Section item in sections.Items)
            {
                Section_SplitRule(item, chipFamily, clear);
            }
        }

        public static void Section_PCTRule(Option_Section sections, bool clear = false)
        {
            foreach (Section item in sections.Items)
            {
                Section_PCTRule(item, clear);
            }
        }

        #endregion

        #region Section Rule

        /// <summary>
        /// Split is offered only for wmv sources, and never while Mark is chosen. For families
        /// other than NY5, it also needs Loop to be inactive or off. For NY5, it instead needs an
        /// NY5Option with PCT and AD5 both off; a section without that option gets Split disabled.
        /// </summary>
        internal static void Section_SplitRule(Section section, ChipFamily family, bool clear = false)
        {
            NY5Option option = GetOption<NY5Option>(section, ChipFamily.NY5);

            RuleOption_Section<bool> x = section.Split;
            if (family != ChipFamily.NY5)
            {
                if (!section.Loop.Enabled || !section.Loop.Value)
                {
                    if (!section.Mark.Enabled || !section.Mark.Value)
                    {
                        x.Enabled = section.RawAudioSource.FileType == FileType.wmv;
                    }
                    else
                    {
                        x.Enabled = false;
                    }
                }
                else
                {
                    x.Enabled = false;
                }
            }
            else
            {
                if (option != null && !option.PCT.Value && !option.AD5.Value)
                {
                    if (!section.Mark.Enabled || !section.Mark.Value)
                    {
                        x.Enabled = section.RawAudioSource.FileType == FileType.wmv;
                    }
                    else
                    {
                        x.Enabled = false;
                    }
                }
                else
                {
                    x.Enabled = false;
                }
            }

            // The non-short-circuit | still evaluates to true when either side is true: the value
            // is dropped when Split is disabled or when clear is requested.
            if ((!section.Split.Enabled | clear) && section.Split.Value)
            {
                section.Split.Value = false;
            }
        }

        /// <summary>
        /// Factor is disabled only for NY5 while PCT or AD5 is on. Because of short-circuiting, the
        /// option is read only when the family is NY5, and then the section is expected to hold an
        /// NY5Option.
        /// </summary>
        internal static void Section_FactorRule(Section section, ChipFamily family)
        {
            NY5Option option = GetOption<NY5Option>(section, ChipFamily.NY5);

            bool enabled = (family != ChipFamily.NY5 || (!option.PCT.Value && !option.AD5.Value));
            section.Factor.Enabled = enabled;
        }

        internal static void Section_NX1FactorRule(Section section, ChipFamily family)
        {
            NX1Option option = GetOption<NX1Option>(section, ChipFamily.NY6);
            // && binds tighter than ||, so NX1Factor is disabled only for NY6 sections that have
            // an NX1Option whose algorithm is NY2_NAC_U3 or NY2_NAC_1024. Every other case leaves
            // it enabled.
            bool enabled = (family != ChipFamily.NY6 || option == null || option.Algorithm.Value != VoiceEncodingAlgorithm.NY2_NAC_U3
                && option.Algorithm.Value != VoiceEncodingAlgorithm.NY2_NAC_1024);

            section.NX1Factor.Enabled = enabled;
        }

        /// <summary>
        /// Rebuilds each section's QIO mode list for the family and then re-validates the chosen
        /// mode. Section_QIOSignalRule runs first, so SetQioSignal below sees the new Enabled flag.
        /// </summary>
        internal static void Section_QIOSignalRule(Option_Section sections, ChipFamily family)
        {
            Dictionary<ChipFamily, ChModeTypes> dictionary = new Dictionary<ChipFamily, ChModeTypes>
            {
                [ChipFamily.NY6] = ChModeTypes.ChMode32,
                [ChipFamily.NY5] = ChModeTypes.ChMode24,
                [ChipFamily.NY5N] = ChModeTypes.ChMode24,
                [ChipFamily.NY4] = ChModeTypes.ChMode8,
            };

            foreach (Section section in sections.Items)
            {
                Section_QIOSignalRule(section, family);
                // NY5N uses the fixed list ChMode0 through ChMode8; every other family asks
                // OptionFactory. The list order is also the display and search order.
                ChModeTypes[] array = (family == ChipFamily.NY5N) ?
                        new ChModeTypes[]
                        {
                            ChModeTypes.ChMode0,
                            ChModeTypes.ChMode1,
                            ChModeTypes.ChMode2,
                            ChModeTypes.ChMode3,
                            ChModeTypes.ChMode4,
                            ChModeTypes.ChMode5,
                            ChModeTypes.ChMode6,
                            ChModeTypes.ChMode7,
                            ChModeTypes.ChMode8
                        } : OptionFactory.GetList<ChModeTypes>(family, ItemType.QioSignal);
                List<ChModeTypes> list = new List<ChModeTypes>(array);

                ChModeTypes value = section.QioSignal.Value;
                // Walks every enum member so that the stored list ends up holding exactly the
                // allowed modes. Existing entries are kept as they are, missing ones are added
                // enabled, and the rest are removed.
                foreach (ChModeTypes mode in System.Enum.GetValues(typeof(ChModeTypes)).OfType<ChModeTypes>())
                {
                    if (list.Contains(mode) && !section.QioSignal.List.ContainsKey(mode))
                    {
                        section.QioSignal.List[mode] = new BaseOption<ChModeTypes>(mode, true, family);
                    }

                    if (!list.Contains(mode) && section.QioSignal.List.ContainsKey(mode))
                    {
                        section.QioSignal.List.Remove(mode);
                    }
                }
                // The list is sorted into the allowed order, which SetQioSignal relies on when it
                // takes the first fitting mode.
                section.QioSignal.List.Sort(new Core.Comparer<ChModeTypes>(array));

                // The value captured before the list was rebuilt is written back if it is still
                // listed. Otherwise a new mode is chosen as on first load; families missing from
                // the table fall back to ChMode0.
                if (section.QioSignal.List.ContainsKey(value))
                {
                    section.QioSignal.Value = value;
                }
                else
                {
                    SetQioSignal(section, dictionary.ContainsKey(family) ? dictionary[family] : ChModeTypes.ChMode0, isDefaultValue: true);
                }
            }
        }

        /// <summary>
        /// Mark is offered only for non-ny5 sources that carry marks, while QIO is inactive or at
        /// ChMode0, Split is not on, and the sample rate is supported. A null source disables it.
        /// </summary>
        internal static void Section_MarkRule(Section section, ChipFamily family, bool clear = false)
        {
            bool enabled = section.RawAudioSource != null && section.RawAudioSource.FileType != FileType.ny5 && section.RawAudioSource.Marks.Count > 0
                        && (!section.QioSignal.Enabled || section.QioSignal.Value == ChModeTypes.ChMode0)
                        && (!section.Split.Enabled || !section.Split.Value) && ProjectFactory.SupportMaxSampleRate(section, family);

            // Family checks: NY5 also needs PCT and AD5 off, and NY6 needs an algorithm from the
            // QIO support list. NY4 and NY5N add nothing. Any other family, VALRATRA included,
            // never offers Mark. For NY5 and NY6, the section is expected to hold the matching
            // option.
            switch (family)
            {
                case ChipFamily.NY5:
                    NY5Option option = GetOption<NY5Option>(section, ChipFamily.NY5);
                    if (option.PCT.Value || option.AD5.Value)
                    {
                        enabled = false;
                    }
                    break;
                case ChipFamily.NY6:
                    NX1Option n = GetOption<NX1Option>(section, ChipFamily.NY6);
                    if (EncodeFactory.NX1_SUPPORT_QIO_ALGORITHM.All(algorithm => algorithm != n.Algorithm.Value))
                    {
                        enabled = false;
                    }
                    break;
                case ChipFamily.NY4:
                case ChipFamily.NY5N:
                    break;
                default:
                    enabled = false;
                    break;
            }
            section.Mark.Enabled = enabled;


            if ((!section.Mark.Enabled | clear) && section.Mark.Value)
            {
                section.Mark.Value = false;
            }
        }

        /// <summary>
        /// QIO starts out allowed for non-editable sections and for ny5 sources, unless Mark is
        /// offered and chosen. For an editable section with no source, the ?. comparison yields
        /// false, so QIO is disabled.
        /// </summary>
        internal static void Section_QIOSignalRule(Section section, ChipFamily family)
        {
            bool enabled = (!section.Editable || section.RawAudioSource?.FileType == FileType.ny5) ? (section.Mark.Enabled ? !section.Mark.Value : true) : false;

            // The rate limits are inclusive: NY4 and NY5 allow up to 44100 Hz, and NY5N allows up
            // to 62500 Hz. For example, a 48000 Hz section keeps QIO on NY5N but loses it on NY4.
            // NY6 instead depends on the algorithm, and every other family gets QIO disabled.
            switch (family)
            {
                case ChipFamily.NY4:
                    enabled = enabled && (section.SampleRate <= 44100);
                    break;
                case ChipFamily.NY5:
                    enabled = enabled && (section.SampleRate <= 44100);
                    NY5Option y = GetOption<NY5Option>(section, ChipFamily.NY5);
                    if (y.PCT.Value || y.AD5.Value)
                    {
                        enabled = false;
                    }
                    break;
                case ChipFamily.NY6:
                    NX1Option x = GetOption<NX1Option>(section, ChipFamily.NY6);
                    if (EncodeFactory.NX1_SUPPORT_QIO_ALGORITHM.All(algorithm => algorithm != x.Algorithm.Value))
                    {
                        enabled = false;
                    }
                    break;
                case ChipFamily.NY5N:
                    enabled = enabled && (section.SampleRate <= 62500);
                    break;
                default:
                    enabled = false;
                    break;
            }
            section.QioSignal.Enabled = enabled;
        }
        #endregion

        #region Information Rule

        /// <summary>
        /// Folds all sections into the project-level toggles, one option at a time. Each step only
        /// reads section state, so the order of the calls does not change the result.
        /// </summary>
        internal static void Info_Rule(Option_Section sections, ChipFamily family, ProjectInformation information)
        {
            Info_AD5Rule(sections, family, information);
            Info_PCTRule(sections, family, information);
            Info_SplitRule(sections, information);
            Info_LoopRule(sections, information);
            Info_NoiseFilterRule(sections, information);
            Info_MarkRule(sections, information);
        }

        /// <summary>
        /// The project-wide AD5 is enabled when any NY5 section has AD5 enabled, and it is on only
        /// when all of those sections have it on. For any family other than NY5, it ends disabled
        /// and off.
        /// </summary>
        internal static void Info_AD5Rule(Option_Section sections, ChipFamily family, ProjectInformation information)
        {
            bool enabled = false;
            bool value = true;

            if (family == ChipFamily.NY5)
            {
                foreach (Section section in sections.Items)
                {
                    NY5Option option = GetOption<NY5Option>(section, ChipFamily.NY5);

                    if (option != null)
                    {
                        if (option.AD5?.Enabled == true)
                        {
                            enabled = true;
                            if (!option.AD5.Value)
                            {
                                value = false;
                            }
                        }
                    }
                }
            }

            // Value is written while the project option is disabled, and Enabled is restored last.
            // Value is never left true while Enabled is false.
            information.AD5.Enabled = false;
            information.AD5.Value = enabled && value;
            information.AD5.Enabled = enabled;
        }

        internal static void Info_PCTRule(Option_Section sections, ChipFamily family, ProjectInformation information)
        {
            bool enabled = false;
            bool value = true;

            if (family == ChipFamily.NY5)
            {
                foreach (Section section in sections.Items)
                {
                    NY5Option option = GetOption<NY5Option>(section, ChipFamily.NY5);

                    if (option != null)
                    {
                        if (option.PCT?.Enabled == true)
                        {
                            enabled = true;
                            if (!option.PCT.Value)
                            {
                                value = false;
                            }
                        }
                    }
                }
            }

            information.PCT.Enabled = false;
            information.PCT.Value = enabled && value;
            information.PCT.Enabled = enabled;
        }

        /// <summary>
        /// Same folding for Split over the sections where it is enabled. For example, two enabled
        /// sections with values on and off give Enabled true and Value false. With no enabled
        /// sections, both end false.
        /// </summary>
        internal static void Info_SplitRule(Option_Section sections, ProjectInformation information)
        {
            bool enabled = false;
            bool value = true;
            foreach (Section section in sections.Items.Where(section => section.Split.Enabled))
            {
                enabled = true;
                if (!section.Split.Value)
                {
                    value = false;
                }

            }

            information.Split.Enabled = false;
            information.Split.Value = enabled && value;
            information.Split.Enabled = enabled;
        }

        /// <summary>
        /// Same folding as the other Info rules, applied to Mark.
        /// </summary>
        internal static void Info_MarkRule(Option_Section sections, ProjectInformation information)
        {
            bool enabled = false;
            bool value = true;
            foreach (Section section in sections.Items.Where(section => section.Mark.Enabled))
            {
                enabled = true;
                if (!section.Mark.Value)
                {
                    value = false;
                }

            }

            information.Mark.Enabled = false;
            information.Mark.Value = enabled && value;
            information.Mark.Enabled = enabled;
        }

        /// <summary>
        /// Same folding as the other Info rules, applied to Loop.
        /// </summary>
        internal static void Info_LoopRule(Option_Section sections, ProjectInformation information)
        {
            bool enabled = false;
            bool value = true;
            foreach (Section section in sections.Items.Where(section => section.Loop.Enabled))
            {
                enabled = true;
                if (!section.Loop.Value)
                {
                    value = false;
                }

            }

            information.Loop.Enabled = false;
            information.Loop.Value = enabled && value;
            information.Loop.Enabled = enabled;
        }

        /// <summary>
        /// Same folding as the other Info rules, applied to the noise filter.
        /// </summary>
        internal static void Info_NoiseFilterRule(Option_Section sections, ProjectInformation information)
        {
            bool enabled = false;
            bool value = true;
            foreach (Section section in sections.Items.Where(section => section.NoiseFilter.Enabled))
            {
                enabled = true;
                if (!section.NoiseFilter.Value)
                {
                    value = false;
                }

            }

            information.NoiseFilter.Enabled = false;
            information.NoiseFilter.Value = enabled && value;
            information.NoiseFilter.Enabled = enabled;
        }

        #endregion

        #region NY5 AD5/PCT
        /// <summary>
        /// Pushes a project-level AD5 "on" choice onto every section where AD5 is enabled; disabled
        /// sections are left alone. When the enabled argument is false, the method does nothing.
        /// </summary>
        internal static void Section_AD5_EnabledRule(Option_Section sections, bool enabled)
        {
            if (enabled)
            {
                foreach (Section item in sections.Items)
                {
                    NY5Option option = GetOption<NY5Option>(item, ChipFamily.NY5);

                    if (option != null)
                    {
                        if (option.AD5?.Enabled == true)
                        {
                            if (option.AD5?.Value == false)
                            {
                                option.AD5.Value = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart that switches AD5 off in every section where it is enabled, again only when
        /// the enabled argument is true.
        /// </summary>
        internal static void Section_AD5_DisabledRule(Option_Section sections, bool enabled)
        {
            if (enabled)
            {
                foreach (Section item in sections.Items)
                {
                    NY5Option option = GetOption<NY5Option>(item, ChipFamily.NY5);

                    if (option != null)
                    {
                        if (option.AD5?.Enabled == true)
                        {
                            if (option.AD5?.Value == true)
                            {
                                option.AD5.Value = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pushes a project-level PCT "on" choice onto the sections where PCT is enabled. No AD5
        /// rule is rerun here, so callers refresh dependent options afterwards.
        /// </summary>
        internal static void Section_PCT_EnabledRule(Option_Section sections, bool enabled)
        {
            if (enabled)
            {
                foreach (Section item in sections.Items)
                {
                    NY5Option option = GetOption<NY5Option>(item, ChipFamily.NY5);

                    if (option != null)
                    {
                        if (option.PCT?.Enabled == true)
                        {
                            if (option.PCT?.Value == false)
                            {
                                option.PCT.Value = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches PCT off in every section where it is enabled, only when the enabled argument is
        /// true.
        /// </summary>
        internal static void Section_PCT_DisabledRule(Option_Section sections, bool enabled)
        {
            if (enabled)
            {
                foreach (Section item in sections.Items)
                {
                    NY5Option option = GetOption<NY5Option>(item, ChipFamily.NY5);

                    if (option != null)
                    {
                        if (option.PCT?.Enabled == true)
                        {
                            if (option.PCT?.Value == true)
                            {
                                option.PCT.Value = false;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Sections

        /// <summary>
        /// Turns Split on in every section that offers it. The flag acts as a gate: false leaves
        /// all sections unchanged.
        /// </summary>
        internal static void Section_Split_EnabledRule(Option_Section sections, bool enabled)
        {
            if (enabled)
            {
                foreach (Section section in sections.Items.Where(section => section.Split.Enabled).Where(section => !section.Split.Value))
                {
                    section.Split.Value = true;
                }
            }
        }

        /// <summary>
        /// Turns Split off in every section that offers it, when the gate flag is true.
        /// </summary>
        internal static void Section_Split_DisabledRule(Option_Section sections, bool enabled)
        {
            if (enabled)
            {
                foreach (Section section in sections.Items.Where(section => section.Split.Enabled).Where(section => section.Split.Value))
                {
                    section.Split.Value = false;
                }
            }
        }

        /// <summary>
        /// Mark, Loop and noise filter follow the same gated pattern: only sections where the
        /// option is enabled are written.
        /// </summary>
        internal static void Section_Mark_EnabledRule(Option_Section sections, bool enabled)
        {
            if (enabled)
            {
                foreach (Section section in sections.Items.Where(section => section.Mark.Enabled).Where(section => !section.Mark.Value))
                {
                    section.Mark.Value = true;
                }
            }
        }

        internal static void Section_Mark_DisabledRule(Option_Section sections, bool enabled)
        {
            if (enabled)
            {
                foreach (Section section in sections.Items.Where(section => section.Mark.Enabled).Where(section => section.Mark.Value))
                {
                    section.Mark.Value = false;
                }
            }
        }

        internal static void Section_Loop_EnabledRule(Option_Section sections, bool enabled)
        {
            if (enabled)
            {
                foreach (Section section in sections.Items.Where(section => section.Loop.Enabled).Where(section => !section.Loop.Value))
                {
                    section.Loop.Value = true;
                }
            }
        }

        internal static void Section_Loop_DisabledRule(Option_Section sections, bool enabled)
        {
            if (enabled)
            {
                foreach (Section section in sections.Items.Where(section => section.Loop.Enabled).Where(section => section.Loop.Value))
                {
                    section.Loop.Value = false;
                }
            }
        }

        internal static void Section_NoiseFilter_EnabledRule(Option_Section sections, bool enabled)
        {
            if (enabled)
            {
                foreach (Section section in sections.Items.Where(section => section.NoiseFilter.Enabled).Where(section => !section.NoiseFilter.Value))
                {
                    section.NoiseFilter.Value = true;
                }
            }
        }

        internal static void Section_NoiseFilter_DisabledRule(Option_Section sections, bool enabled)
        {
            if (enabled)
            {
                foreach (Section section in sections.Items.Where(section => section.NoiseFilter.Enabled).Where(section => section.NoiseFilter.Value))
                {
                    section.NoiseFilter.Value = false;
                }
            }
        }

        #endregion

        /// <summary>
        /// Runs the family's own factor rule before the shared one. NY2 sections use NY2Rule and
        /// every other family uses NY4Rule; Section_FactorRule then applies the NY5 PCT/AD5
        /// restriction.
        /// </summary>
        internal static void Section_FactorRule(Option_Section sections, ChipFamily family)
        {
            foreach (Section section in sections.Items)
            {
                if (family == ChipFamily.NY2)
                {
                    NY2Rule.FactorRule(section, family);
                }
                else
                {
                    NY4Rule.FactorRule(section, family);
                }

                Section_FactorRule(section, family);
            }
        }

        /// <summary>
        /// Rebuilds each section's optimizer list for the family, refreshing the texts and sorting
        /// the entries into OptionFactory's order. For NY6 with Loop on, ShapeLoop is the only
        /// enabled entry and the default; otherwise every entry is enabled and the default is
        /// Undefined.
        /// </summary>
        internal static void Section_OptimizerRule(Option_Section sections, ChipFamily family)
        {
            foreach (Section section in sections.Items)
            {
                var array = OptionFactory.GetList<NoiseFilterEqOptimizerType>(family, ItemType.Optimizer);
                List<NoiseFilterEqOptimizerType> listOption = new List<NoiseFilterEqOptimizerType>(array);

                var value = section.Optimizer.Value;
                var defaultValue = family == ChipFamily.NY6 && section.Loop.Enabled && section.Loop.Value ? NoiseFilterEqOptimizerType.ShapeLoop : NoiseFilterEqOptimizerType.Undefined;

                foreach (NoiseFilterEqOptimizerType optimizer in System.Enum.GetValues(typeof(NoiseFilterEqOptimizerType)).OfType<NoiseFilterEqOptimizerType>())
                {
                    if (listOption.Contains(optimizer) && !section.Optimizer.List.ContainsKey(optimizer))
                    {
                        section.Optimizer.List[optimizer] = new BaseOption<NoiseFilterEqOptimizerType>(optimizer, true, family);
                    }

                    if (!listOption.Contains(optimizer) && section.Optimizer.List.ContainsKey(optimizer))
                    {
                        section.Optimizer.List.Remove(optimizer);
                    }

                    if (listOption.Contains(optimizer) && section.Optimizer.List.ContainsKey(optimizer))
                    {
                        section.Optimizer.List[optimizer].Text = OptionFactory.GetOptionText<NoiseFilterEqOptimizerType>(family, optimizer);
                    }
                }

                foreach (KeyValuePair<NoiseFilterEqOptimizerType, BaseOption<NoiseFilterEqOptimizerType>> item in section.Optimizer.List)
                {
                    // For example, an NY6 section with Loop on and a different optimizer chosen
                    // gets that entry disabled, so the final assignment switches it to ShapeLoop.
                    item.Value.Enabled = family != ChipFamily.NY6 || !section.Loop.Enabled || !section.Loop.Value || item.Key == defaultValue;
                }
                section.Optimizer.List.Sort(new Core.Comparer<NoiseFilterEqOptimizerType>(array));

                // The previous value survives only if it is still listed and enabled; otherwise
                // the family default is used.
                section.Optimizer.Value = section.Optimizer.List.ContainsKey(value) && section.Optimizer.List[value].Enabled ? value : defaultValue;
            }
        }


        /// <summary>
        /// Collection-wide versions pass false to keep user values; the single-section versions
        /// default to true and reset values.
        /// </summary>
        internal static void Section_NX1FactorRule(Option_Section sections)
        {
            foreach (Section item in sections.Items)
            {
                NX1Rule.FactorRule(item, false);
            }
        }

        internal static void Section_NX1FactorRule(Section section,bool isDefaultValue = true)
        {
            NX1Rule.FactorRule(section, isDefaultValue);
        }

        internal static void Section_NX1BitRateRule(Option_Section sections)
        {
            foreach (Section item in sections.Items)
            {
                NX1Rule.BitRateRule(section: item);
            }
        }

        internal static void Section_NX1BandwidthRule(Option_Section sections)
        {
            foreach (Section item in sections.Items)
            {
                NX1Rule.BandwidthRule(section: item);
            }
        }

        internal static void Section_NX1SubbandBandwidthRule(Option_Section sections)
        {
            foreach (Section item in sections.Items)
            {
                NX1Rule.SubbandBandwidthRule(item, false);
            }
        }

        internal static void Section_NX1SubbandBandwidthRule(Section section, bool isDefaultValue = true)
        {
            NX1Rule.SubbandBandwidthRule(section,isDefaultValue);
        }

        internal static void Section_NX1SubbandBitRateRule(Option_Section sections)
        {
            foreach (Section item in sections.Items)
            {
                NX1Rule.SubbandBitRateRule(section: item);
            }
        }

        /// <summary>
        /// The optimizer is offered exactly while the noise filter is on.
        /// </summary>
        internal static void OptimizerRule(Section section)
        {
            section.Optimizer.Enabled = section.NoiseFilter.Value;
        }

        /// <summary>
        /// Returns the section's option for the family cast to T, or null when the family has no
        /// entry or the entry is of another type.
        /// </summary>
        internal static T GetOption<T>(Section section, ChipFamily family) where T : class, IOption
        {
            if (section.Options.ContainsKey(family))
            {
                return section.Options[family] as T;
            }
            return null;
        }

        public static void Section_LoopRule(Option_Section sections, ChipFamily family, bool clear = false)
        {
            foreach (Section item in sections.Items)
            {
                Section_LoopRule(item, family, clear);
            }
        }

        /// <summary>
        /// Loop needs Split to be not offered or off, and an NY6 NX1Option whose algorithm is in
        /// the loop support list. A section without that option always has Loop disabled. Its value
        /// is dropped when Loop is disabled or clear is set.
        /// </summary>
        public static void Section_LoopRule(Section section, ChipFamily family, bool clear = false)
        {
            NX1Option option = GetOption<NX1Option>(section, ChipFamily.NY6);
            section.Loop.Enabled = (!section.Split.Enabled || section.Split.Value == false)
                && option != null && EncodeFactory.NX1_SUPPORT_LOOP_ALGORITHM.Any(algorithm => algorithm == option.Algorithm.Value);

            if ((!section.Loop.Enabled | clear) && section.Loop.Value)
            {
                section.Loop.Value = false;
            }
        }

        /// <summary>
        /// Copies the noise filter value from the section just edited onto the other selected,
        /// editable sections that offer the option. The edited section itself is excluded.
        /// </summary>
        internal static void Sections_NoiseFilterRule(Section section, Option_Section sections, bool value)
        {
            foreach (Section item in sections.Items
                .Where(item => item.IsSelected.Value && item.Editable && item.NoiseFilter.Enabled && item != section))
            {
                item.NoiseFilter.Value = value;
            }
        }

        internal static void Sections_NY6FactorRule(Section section, Option_Section sections, VoiceEncodingFactor value)
        {
            foreach (Section item in sections.Items
                .Where(item => item.IsSelected.Value && item.Editable && item.NY6Factor.Enabled && item != section))
            {
                item.NY6Factor.Value = value;
            }
        }

        internal static void Sections_OptimizerRule(Section section, Option_Section sections, NoiseFilterEqOptimizerType value)
        {
            foreach (Section item in sections.Items
                .Where(item => item.IsSelected.Value && item.Editable && item.Optimizer.Enabled && item != section))
            {
                item.Optimizer.Value = value;
            }
        }

        internal static void Sections_SplitRule(Section section, Option_Section sections, bool value)
        {
            foreach (Section item in sections.Items
                .Where(item => item.IsSelected.Value && item.Editable && item.Split.Enabled && item != section))
            {
                item.Split.Value = value;
            }
        }

        internal static void Sections_LoopRule(Section section, Option_Section sections, bool value)
        {
            foreach (Section item in sections.Items
                .Where(item => item.IsSelected.Value && item.Editable && item.Loop.Enabled && item != section))
            {
                item.Loop.Value = value;
            }
        }

        /// <summary>
        /// The copy also requires the target's factor list to contain the value with that entry
        /// enabled, so no section receives a factor it cannot use.
        /// </summary>
        internal static void Sections_NX1FactorRule(Section section, Option_Section sections, VoiceEncodingFactor value)
        {
            foreach (Section item in sections.Items
                .Where(item => item.IsSelected.Value && item.Editable 
                    && item.NX1Factor.Enabled && item.NX1Factor.List.Contains(value)
                    && item.NX1Factor.List[value].Enabled
                    && item != section))
            {
                item.NX1Factor.Value = value;
            }
        }

        /// <summary>
        /// Algorithm, bandwidth and bit-rate copies read each target's NY6 entry, so every
        /// selected, editable section is expected to hold an NX1Option there.
        /// </summary>
        internal static void Sections_AlgorithmRule(Section section, Option_Section sections, VoiceEncodingAlgorithm value)
        {
            foreach (NX1Option option in sections.Items
                .Where(item => item.IsSelected.Value && item.Editable && item != section)
                .Select(item => item.Options[ChipFamily.NY6] as NX1Option)
                .Where(item => item.Algorithm.Enabled))
            {
                option.Algorithm.Value = value;
            }
        }

        /// <summary>
        /// The value is written into SubbandBandwidth, and only where that list has it enabled.
        /// </summary>
        internal static void Sections_BandwidthRule(Section section, Option_Section sections, VoiceEncodingBandwidth value)
        {
            foreach (NX1Option option in sections.Items
                .Where(item => item.IsSelected.Value && item.Editable && item != section)
                .Select(item => item.Options[ChipFamily.NY6] as NX1Option)
                .Where(item => item.SubbandBandwidth.Enabled && item.SubbandBandwidth.List.Contains(value) && item.SubbandBandwidth.List[value].Enabled))
            {
                option.SubbandBandwidth.Value = value;
            }
        }

        internal static void Sections_BitRateRule(Section section, Option_Section sections, BitRateTypes value)
        {
            foreach (NX1Option option in sections.Items
                .Where(item => item.IsSelected.Value && item.Editable && item != section)
                .Select(item => item.Options[ChipFamily.NY6] as NX1Option)
                .Where(item =>item.SubbandBitRate.Enabled && item.SubbandBitRate.List.Contains(value) && item.SubbandBitRate.List[value].Enabled))
            {
                option.SubbandBitRate.Value = value;
            }
        }

        internal static void Sections_MarkRule(Section section, Option_Section sections, bool value)
        {
            foreach (Section item in sections.Items
                .Where(item => item.IsSelected.Value && item.Editable && item.Mark.Enabled && item != section))
            {
                item.Mark.Value = value;
            }
        }

        internal static void Sections_QioSignalRule(Section section, Option_Section sections, ChModeTypes value)
        {
            foreach (Section item in sections.Items
                .Where(item => item.IsSelected.Value && item.Editable && item.QioSignal.Enabled && item != section))
            {
                item.QioSignal.Value = value;
            }
        }

        internal static void Sections_FactorRule(Section section, Option_Section sections, VoiceEncodingFactor value)
        {
            foreach (Section item in sections.Items
                .Where(item => item.IsSelected.Value && item.Editable && item.Factor.Enabled && item != section))
            {
                item.Factor.Value = value;
            }
        }

        /// <summary>
        /// Frame size copies go through each target's NY4 entry, which is expected to be an
        /// NY4Option, and only where FrameSize is enabled.
        /// </summary>
        internal static void Sections_FrameSizeRule(Section section, Option_Section sections, NY4VoiceFrameSize value)
        {
            foreach (NY4Option option in sections.Items
                .Where(item => item.IsSelected.Value && item.Editable && item != section)
                .Select(item => item.Options[ChipFamily.NY4] as NY4Option)
                .Where(item => item.FrameSize.Enabled))
            {
                option.FrameSize.Value = value;
            }
        }

        internal static void Sections_NY7FactorRule(Section section, Option_Section sections, VoiceEncodingFactor value)
        {
            foreach (Section item in sections.Items
                .Where(item => item.IsSelected.Value && item.Editable && item.NY7Factor.Enabled && item != section))
            {
                item.NY7Factor.Value = value;
            }
        }
    }
}
