/*
 * Holds a project's chip-level settings as options bound to a RulesTable, plus one extra options
 * object for each ChipSeries value. The constructor creates every option against the given table.
 * Initialize later resets chip, IC body and OTP body from the remembered series. ChangeRuleTable
 * rebinds all options, including the per-series entries, when the table changes. LanguageChange
 * refreshes only the fixed options and leaves the entries in Options untouched.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;
using Quaneno.VoiceEncoder.Core.Factory;
using Quaneno.VoiceEncoder.Core.Rules;
using System;
using System.Linq;
using System.Resources;

namespace Quaneno.VoiceEncoder.Core
{
    public class ProjectInformation
    {
        /// <summary>
        /// The series last passed to the constructor or to ChangeRuleTable; Initialize reads it, so
        /// an Initialize call after ChangeRuleTable resets Chip to the new series.
        /// </summary>
        private ChipSeries _series;

        public ListRuleOption<ChipSeries> Chip { get; }
        public RuleOption<bool> Loop { get; }
        public RuleOption<bool> Split { get; }
        public RuleOption<bool> NoiseFilter { get; }
        public RuleOption<bool> Mark { get; }
        public RuleOption<bool> HardwarePWM { get; }
        public ObservableDictionary<ChipSeries, IOption> Options { get; }
        public ListRuleOption_ICBody ICBody { get; }
        public ListRuleOption_OtpBody OtpBody { get; }
        public ListRuleOption<ExportTypes> Export { get; }
        public BaseOption<long> TotalRomSize { get; }

        public ProjectInformation(ChipSeries series, RulesTable ruleTable)
        {
            _series = series;

            Chip = new ListRuleOption<ChipSeries>(series, true, ItemType.ICBody, ruleTable);
            Loop = new RuleOption<bool>(false, false, ItemType.Info_Loop, ruleTable);
            Split = new RuleOption<bool>(false, false, ItemType.Info_Split, ruleTable);
            NoiseFilter = new RuleOption<bool>(false, false, ItemType.Info_NoiseFilter, ruleTable);
            ICBody = new ListRuleOption_ICBody(Quaneno.Core.ChipSeries.NX1, series, false, ruleTable);
            OtpBody = new ListRuleOption_OtpBody(OptionFactory.NX1_DEFAULT_BODY, series, false, ruleTable);
            Export = new ListRuleOption<ExportTypes>(ExportTypes.WithBinFile, true, ItemType.DemoExport, ruleTable);
            // Starts at zero; VoiceEncoderProject.CaculateTotalRomSize replaces it with the
            // computed total.
            TotalRomSize = new BaseOption<long>(0, true, series);
            Mark = new RuleOption<bool>(false, false, ItemType.Info_Mark, ruleTable);
            HardwarePWM = new RuleOption<bool>(false, false, ItemType.Info_HardwarePWM, ruleTable);

            Options = new ObservableDictionary<ChipSeries, IOption>();
            // One entry per enum member, so Options can be indexed by any ChipSeries; each value
            // is whatever OptionFactory returns, and ChangeRuleTable skips the null ones.
            foreach (var item in Enum.GetValues(typeof(ChipSeries)).OfType<ChipSeries>())
            {
                Options.Add(item, OptionFactory.GetInformationOptions(item, ruleTable));
            }
        }

        internal void Initialize()
        {
            Chip.Value = _series;
            ICBody.Value = OptionFactory.GetInitializeICBody(_series);
            OtpBody.Value = OptionFactory.NX1_DEFAULT_BODY;
        }

        /// <summary>
        /// Only records the series and rebinds the options; the values of Chip, ICBody and OtpBody
        /// are not set here, while Initialize sets them from the recorded series.
        /// </summary>
        internal void ChangeRuleTable(ChipSeries series, RulesTable ruleTable)
        {
            _series = series;

            Chip.ChangeRuleTable(ruleTable);
            ICBody.ChangeRuleTable(ruleTable);
            OtpBody.ChangeRuleTable(ruleTable);
            Export.ChangeRuleTable(ruleTable);
            Loop.ChangeRuleTable(ruleTable);
            Split.ChangeRuleTable(ruleTable);
            NoiseFilter.ChangeRuleTable(ruleTable);
            Mark.ChangeRuleTable(ruleTable);
            HardwarePWM.ChangeRuleTable(ruleTable);

            foreach (var option in Options.Where(option => option.Value != null))
            {
                option.Value.ChangeRuleTable(ruleTable);
            }
        }

        internal void LanguageChange()
        {
            ICBody.LanguageChange();
            OtpBody.LanguageChange();
            Chip.LanguageChange();
            Export.LanguageChange();
            Loop.LanguageChange();
            Split.LanguageChange();
            NoiseFilter.LanguageChange();
            Mark.LanguageChange();
            HardwarePWM.LanguageChange();
        }
    }
}
