/*
 * Creates and tracks voice sections and a shared VoiceOption. Every new section is bound to this
 * option, the list, the current chip series, the rule table and the project's action-section frame
 * rate. The project's ActionSection must therefore exist before any Add or Insert. Encoding
 * choices are written into the section's per-series option objects. OptionInitialization,
 * OptionCancel and OptionVerify hand off to VoiceOption's Redo, Undo and Verify, and a false
 * Verify zeroes every section's RomSize.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Rules;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.SpiEncoder.Core
{
    using static SpiEncoder.Core.Factory.OptionFactory;

    public class Option_Voice_Section : Option_Abstract_Section<Voice_Section>
    {
        private readonly SpiEncoderProject _project;

        public Option_Voice_Section(ChipSeries series,
                                    ItemType type,
                                    SpiEncoderProject project,
                                    RulesTable ruleModel, bool enabled = true) :
            base(series, type, ruleModel, enabled)
        {
            _project = project;
        }

        public VoiceOption Option { get; } = new VoiceOption();

        internal Voice_Section Add(string path, VoiceEncodingFactor factor, PlaySpeed playSpeed)
        {
            try
            {
                // The project's ActionSection.FrameRate is passed in, so _project and its
                // ActionSection must be non-null here.
                Voice_Section section = new(this, Items, SectionTypes.Voice, ChipSeries, _project.ActionSection.FrameRate, RuleTable);

                Items.Add(section);

                // Every ChipSeries value is visited, not just the current one, so each series'
                // option object can receive factor and play speed.
                foreach (var series in (ChipSeries[])Enum.GetValues(typeof(ChipSeries)))
                {
                    SetOption(section, series, factor, playSpeed);
                }

                // The section-level Factor is set only when its list contains the key; otherwise
                // it keeps its current value.
                if (section.Factor.List.ContainsKey(factor))
                {
                    section.Factor.Value = factor;
                }
                // In this overload the path is assigned after the options; the NX1 overload below
                // assigns it before them.
                section.Path = path;

                if (!string.IsNullOrEmpty(section.Path) && !section.IsVirtualPath && System.IO.File.Exists(section.Path))
                {
                    // Only a real file that exists has its size read.
                    section.FileSize = new System.IO.FileInfo(section.Path).Length;
                }

                return section;
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        internal Voice_Section Add(string path, VoiceEncodingAlgorithm algorithm, VoiceEncodingBandwidth bandwidth, VoiceEncodingFactor factor)
        {
            try
            {
                Voice_Section section = new(this, Items, SectionTypes.Voice, ChipSeries, _project.ActionSection.FrameRate, RuleTable);

                Items.Add(section);
                // GetOption may yield null, in which case only the path and file size are applied.
                var nx1Option = section.Options.GetOption<NX1Option>();

                section.Path = path;

                if (nx1Option != null)
                {
                    // The algorithm is set unconditionally, while bandwidth and factor each need a
                    // list entry that is also Enabled. For example, a factor that is listed but
                    // disabled leaves Factor unchanged.
                    nx1Option.Algorithm.Value = algorithm;
                    if (nx1Option.SubbandBandwidth.List.ContainsKey(bandwidth) &&
                        nx1Option.SubbandBandwidth.List[bandwidth].Enabled)
                    {
                        nx1Option.SubbandBandwidth.Value = bandwidth;
                    }

                    if (nx1Option.Factor.List.ContainsKey(factor) &&
                        nx1Option.Factor.List[factor].Enabled)
                    {
                        nx1Option.Factor.Value = factor;
                    }
                }

                if (!string.IsNullOrEmpty(section.Path) && !section.IsVirtualPath && System.IO.File.Exists(section.Path))
                {
                    section.FileSize = new System.IO.FileInfo(section.Path).Length;
                }

                return section;
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        internal Voice_Section Insert(int index, string path, VoiceEncodingFactor factor, PlaySpeed playSpeed)
        {
            try
            {
                Voice_Section section = new(this, Items, SectionTypes.Voice, ChipSeries, _project.ActionSection.FrameRate, RuleTable);

                Items.Insert(index, section);

                // Inserting shifts the later sections, so all labels are refreshed before options
                // and path are applied.
                foreach (var item in Items)
                {
                    item.ModifyLabel();
                }

                foreach (var series in (ChipSeries[])Enum.GetValues(typeof(ChipSeries)))
                {
                    SetOption(section, series, factor, playSpeed);
                }

                if (section.Factor.List.ContainsKey(factor))
                {
                    section.Factor.Value = factor;
                }
                section.Path = path;

                if (!string.IsNullOrEmpty(section.Path) && !section.IsVirtualPath && System.IO.File.Exists(section.Path))
                {
                    section.FileSize = new System.IO.FileInfo(section.Path).Length;
                }

                return section;

            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        internal Voice_Section Insert(int index, string path, VoiceEncodingAlgorithm algorithm, VoiceEncodingFactor factor)
        {
            try
            {
                Voice_Section section = new(this, Items, SectionTypes.Voice, ChipSeries, _project.ActionSection.FrameRate, RuleTable);

                Items.Insert(index, section);

                foreach (var item in Items)
                {
                    item.ModifyLabel();
                }

                var nx1Option = section.Options.GetOption<NX1Option>();
                if (nx1Option != null)
                {
                    // Here algorithm and factor are assigned with no list or Enabled check, and no
                    // bandwidth is set.
                    nx1Option.Algorithm.Value = algorithm;
                    nx1Option.Factor.Value = factor;
                }

                section.Path = path;

                if (!string.IsNullOrEmpty(section.Path) && !section.IsVirtualPath && System.IO.File.Exists(section.Path))
                {
                    section.FileSize = new System.IO.FileInfo(section.Path).Length;
                }

                return section;
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        internal override string IsDuplicatedFile(string path, AbstractSection<Voice_Section> localSection)
        {
            // A null path is not screened out and is compared against section paths like any other
            // string.
            if (path != string.Empty)
            {
                // Skips the caller's own section and virtual-path sections. Returns the Label of
                // the first other section with the same path, or null.
                return Items.Where(section => section != localSection)
                    .Where(section => section.Path == path && section.IsVirtualPath == false).Select(section => section.Label).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Only NY6 and VALRATRA take these values; other series are left alone.
        /// </summary>
        private void SetOption(Voice_Section item, ChipSeries series, VoiceEncodingFactor factor, PlaySpeed playSpeed)
        {
            switch (series)
            {
                case ChipSeries.NY6:
                    var ny6 = item.Options.GetOption<NY6Option>();
                    // The null-conditional with == true skips the assignment when the section has
                    // no NY6Option or the factor is not listed.
                    if (ny6?.Factor.List.ContainsKey(factor) == true)
                        ny6.Factor.Value = factor;
                    break;
                case ChipSeries.VALRATRA:
                    var valratra = item.Options.GetOption<NY7Option>();
                    // VALRATRA is served by the NY7Option type. Play speed and factor are checked
                    // and applied independently, so one can be set without the other.
                    if (valratra?.PlaySpeed.List.ContainsKey(playSpeed) == true)
                        valratra.PlaySpeed.Value = playSpeed;
                    if (valratra?.Factor.List.ContainsKey(factor) == true)
                        valratra.Factor.Value = factor;
                    break;
            }
        }

        internal override void Initialize()
        {
            base.Initialize();
            Option.Initialize();
        }

        public void OptionInitialization()
        {
            Option.Redo();
        }

        public void OptionCancel()
        {
            Option.Undo();
        }

        public void OptionVerify()
        {
            // Whatever Verify reports, OptionInitialization runs afterwards and calls Redo.
            if (!Option.Verify)
            {
                {
                    foreach (var item in Items)
                    {
                        item.RomSize = 0;
                    }
                }
            }
            OptionInitialization();
        }
    }
}
