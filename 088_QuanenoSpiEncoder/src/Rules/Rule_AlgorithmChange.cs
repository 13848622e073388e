/*
 * Applies a newly chosen encoding algorithm to the selected voice sections that are not virtual
 * paths and have an NX1 option. It then enables or disables the related GUI controls for that
 * algorithm. After that, Factor rebuilds the FactorNX1 choice list, picks a default factor and
 * relabels some entries for subband algorithms. All of this runs between BackupSections and
 * PushAction, so it undoes as one step.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Rules;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.SpiEncoder.Rules
{
    /// <summary>
    /// The generic argument makes Value the chosen VoiceEncodingAlgorithm.
    /// </summary>
    internal class Rule_AlgorithmChange : AbstractGuiRule<VoiceEncodingAlgorithm>
    {
        public Rule_AlgorithmChange(Gui.ViewModel viewModel) : base(viewModel)
        {
        }

        /// <summary>
        /// Order matters here. The backup is taken before any section changes, the enabled flags
        /// are set before Factor runs, and the push comes last so that it captures every change.
        /// </summary>
        public override void Excuse()
        {
            // This may be null. In that case the changes are still applied, but no backup or undo
            // step is recorded.
            Command.IVoiceSection_AddCommand iVoiceSection = this.ViewModel.GetVoiceSection_AddCommand;
            if (iVoiceSection != null)
                iVoiceSection.BackupSections();

            if (this.ViewModel.VoiceSectionSelectedItems != null)
            {
                // Only Voice_Section items with IsVirtualPath false are touched. Sections that
                // lack an NX1Option are skipped without error.
                foreach (Voice_Section voiceSection in this.ViewModel.VoiceSectionSelectedItems.OfType<Voice_Section>().Where(section => !section.IsVirtualPath))
                {
                    NX1Option option = voiceSection.Options.GetOption<NX1Option>();
                    if (option != null)
                        option.Algorithm.Value = this.Value;
                }
            }

            // FactorNX1 is disabled only for Pass4 and Pass6. For example, Pass6 makes All return
            // false, so the control is disabled.
            this.ViewModel.FactorNX1.Enabled = new[] { VoiceEncodingAlgorithm.Pass4, VoiceEncodingAlgorithm.Pass6, }.All(algorithm => algorithm != this.Value);
            // Bandwidth is enabled only for algorithms in NX1_SUBBAND_ALGORITHM.
            this.ViewModel.Bandwidth.Enabled = EncodeFactory.NX1_SUBBAND_ALGORITHM.Any(algorithm => algorithm == this.Value);
            this.ViewModel.QIONumber.Enabled = EncodeFactory.NX1_SUPPORT_QIO_ALGORITHM.Any(algorithm => algorithm == this.Value);
            // Loop is disabled only when the algorithm is Pass4.
            this.ViewModel.Loop.Enabled = new[] { VoiceEncodingAlgorithm.Pass4, }.All(algorithm => algorithm != this.Value);
            // Mark follows the same QIO-support set as QIONumber, so the two controls are always
            // enabled together.
            this.ViewModel.Mark.Enabled = EncodeFactory.NX1_SUPPORT_QIO_ALGORITHM.Any(algorithm => algorithm == this.Value);

            // Factor runs after the flags are set and reads ViewModel.Algorithm.Value rather than
            // this.Value.
            this.Factor();

            // The push closes the step that BackupSections opened, and it covers both the section
            // edits and the list rebuild.
            if (iVoiceSection != null)
                iVoiceSection.PushAction(isPush: true);
        }

        /// <summary>
        /// Brings ViewModel.FactorNX1.List in line with the factors allowed for the current
        /// algorithm, adding the allowed ones, removing the others, and then sorting.
        /// </summary>
        void Factor()
        {
            // The full factor list from OptionFactory is the starting point. enableList is a copy
            // of it, trimmed below.
            VoiceEncodingFactor[] list = OptionFactory.GetList<VoiceEncodingFactor>(ItemType.FactorNX1);
            List<VoiceEncodingFactor> enableList = new List<VoiceEncodingFactor>(list);

            // For any algorithm outside NX1_SUBBAND_ALGORITHM, the seven NN factors are dropped.
            // Subband algorithms keep the whole list.
            if (EncodeFactory.NX1_SUBBAND_ALGORITHM.All(algorithm => algorithm != this.ViewModel.Algorithm.Value))
            {
                foreach (VoiceEncodingFactor factor in new[]
                {
                    VoiceEncodingFactor.NN48,
                    VoiceEncodingFactor.NN24,
                    VoiceEncodingFactor.NN16,
                    VoiceEncodingFactor.NN12,
                    VoiceEncodingFactor.NN96,
                    VoiceEncodingFactor.NN72,
                    VoiceEncodingFactor.NN60,
                })
                {
                    if (enableList.Contains(factor))
                        enableList.Remove(factor);
                }
            }

            // This holds the labels shown for these four factors under a subband algorithm, for
            // example "12" for AG16.
            Dictionary<VoiceEncodingFactor, string> 改變文字列表 = new Dictionary<VoiceEncodingFactor, string>()
            {
                [VoiceEncodingFactor.AG16] = "12",
                [VoiceEncodingFactor.D] = "7 M",
                [VoiceEncodingFactor.AG6] = "6",
                [VoiceEncodingFactor.N1] = "1",
            };

            // Each factor from the full list is either kept or added if allowed, or removed if
            // not. An entry already present keeps its existing option object.
            foreach (VoiceEncodingFactor factor1 in list)
            {
                if (enableList.Contains(factor1))
                {
                    #region 可使用 啟用
                    // A newly added factor is built as a BaseOption with its second argument set
                    // to true.
                    if (!this.ViewModel.FactorNX1.List.ContainsKey(factor1))
                        this.ViewModel.FactorNX1.List[factor1] = new BaseOption<VoiceEncodingFactor>(factor1, true);
                    #endregion
                }

                if (!enableList.Contains(factor1))
                {
                    #region 不可使用 取消
                    if (this.ViewModel.FactorNX1.List.ContainsKey(factor1))
                        this.ViewModel.FactorNX1.List.Remove(factor1);
                    #endregion
                }

                // This maps an algorithm to a default factor. Any algorithm not listed falls back
                // to Pass3's entry.
                Dictionary<VoiceEncodingAlgorithm, VoiceEncodingFactor> 替代值列表 = new Dictionary<VoiceEncodingAlgorithm, VoiceEncodingFactor>()
                {
                    [VoiceEncodingAlgorithm.Pass2] = VoiceEncodingFactor.C,
                    [VoiceEncodingAlgorithm.Pass8] = VoiceEncodingFactor.J,
                    [VoiceEncodingAlgorithm.Pass1] = VoiceEncodingFactor.E,
                    [VoiceEncodingAlgorithm.Pass10] = VoiceEncodingFactor.E,
                    [VoiceEncodingAlgorithm.Pass3] = VoiceEncodingFactor.J,
                    [VoiceEncodingAlgorithm.Pass11] = VoiceEncodingFactor.C,
                };
                // Example: with Pass8 the result is J. With Pass4, which is not a key, the Pass3
                // entry is used, which is also J.
                VoiceEncodingFactor 替代值 = 替代值列表[替代值列表.ContainsKey(this.ViewModel.Algorithm.Value) ? this.ViewModel.Algorithm.Value : VoiceEncodingAlgorithm.Pass3];

                // The default is applied only if it survived the trimming, and only when it
                // differs from the current value, to avoid a redundant set.
                if (enableList.Contains(替代值))
                {
                    if (this.ViewModel.FactorNX1.Value != 替代值)
                        this.ViewModel.FactorNX1.Value = 替代值;
                }

                // Only the four factors in 改變文字列表 are relabelled, and only if they are allowed and
                // present in the list.
                if (改變文字列表.ContainsKey(factor1))
                {
                    #region 改變文字列表
                    // Under a subband algorithm the replacement label is used. Otherwise
                    // OptionFactory.GetOptionText restores the standard label.
                    if (EncodeFactory.NX1_SUBBAND_ALGORITHM.Any(algorithm => algorithm == this.ViewModel.Algorithm.Value))
                    {
                        if (enableList.Contains(factor1) && this.ViewModel.FactorNX1.List.ContainsKey(factor1))
                            this.ViewModel.FactorNX1.List[factor1].Text = 改變文字列表[factor1];
                    }
                    else if (enableList.Contains(factor1) && this.ViewModel.FactorNX1.List.ContainsKey(factor1))
                    {
                        this.ViewModel.FactorNX1.List[factor1].Text = OptionFactory.GetOptionText(factor1);
                    }
                    #endregion
                }
            }

            // The sort uses a comparer built from the factory's full FactorNX1 list, so the kept
            // and added factors follow that list's order.
            this.ViewModel.FactorNX1.List.Sort(new Core.Comparer<VoiceEncodingFactor>(OptionFactory.GetList<VoiceEncodingFactor>(ItemType.FactorNX1)));
        }
    }
}
