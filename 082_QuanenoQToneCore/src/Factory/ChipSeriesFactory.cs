using System;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Rules;
using Quaneno.Util;

namespace Quaneno.QTone.Core.Factory
{
    /// <summary>
    /// The parts of a project that depend on its chip series: rules table, bin generator, initial
    /// body and the size limits of the option tables.
    /// </summary>
    internal static class ChipSeriesFactory
    {
        private static readonly InitialICBodyCollection INITIAL_ICBODY = new InitialICBodyCollection();

        /// <summary>
        /// The rules table of the series, bound to the project; a series without one gives null.
        /// </summary>
        internal static RulesTable GetRulesTable(ChipSeries series, QToneProject project)
        {
            switch (series)
            {
                case ChipSeries.NY2A: return new RuleTable_NY2AA(project);
                case ChipSeries.NY2B: return new RuleTable_NY2BA(project);
                case ChipSeries.NY2C: return new RuleTable_NY2CA(project);
                case ChipSeries.NY2D: return new RuleTable_NY2DA(project);
                default: return null;
            }
        }

        /// <summary>
        /// Every NY2 series builds through the one generator, which picks its EV and OTP builders
        /// by the project's series.
        /// </summary>
        internal static IBinFileGenerate GetBinGenerater(ChipSeries series)
        {
            return new NY2BinFileGenerater();
        }

        /// <summary>
        /// A body is an OTP chip when the OTP list knows it.
        /// </summary>
        internal static bool IsOTPChip(ICBody body)
        {
            return OtpManager.GetBody(body.GetDescription()).Id != OtpId.UNKNOWN;
        }

        internal static ICBody GetInitializeICbody(ChipSeries series)
        {
            return INITIAL_ICBODY[series];
        }

        /// <summary>
        /// Sections of the mute list are counted against MAXMuteSectionCount, the others against
        /// MAXSectionCount; 0 when the series lists none.
        /// </summary>
        internal static int GetMaxSectionCount(ChipSeries series, ItemType type)
        {
            var max = series.GetList<int>(type == ItemType.MuteSection ? ItemType.MAXMuteSectionCount : ItemType.MAXSectionCount);
            return max == null || max.Length == 0 ? 0 : max[0];
        }

        internal static int GetMaxSentenceCount(ChipSeries series, StepTableType type)
        {
            return GetTableLimit(series, ItemType.MAXSentenceCount, type);
        }

        internal static int GetMaxStepCount(ChipSeries series, StepTableType type)
        {
            return GetTableLimit(series, ItemType.MAXStepCount, type);
        }

        /// <summary>
        /// A limit list holds one entry per step table type listed under Sentence, in that order;
        /// a list with a single entry holds for every table.
        /// </summary>
        private static int GetTableLimit(ChipSeries series, ItemType limitType, StepTableType type)
        {
            var limits = series.GetList<int>(limitType);
            if (limits == null || limits.Length == 0)
            {
                return 0;
            }
            var tables = series.GetList<StepTableType>(ItemType.Sentence);
            var index = tables == null ? -1 : Array.IndexOf(tables, type);
            return index >= 0 && index < limits.Length ? limits[index] : limits[0];
        }
    }
}
