/*
 * Applies a newly chosen NX1 encoding algorithm (Value) to the selected sections and rebuilds the
 * view model's NX1 factor choices to match it. It first writes the algorithm into the selected
 * sections that carry NX1 options. It then walks the full NX1 factor list from OptionFactory,
 * adding or removing entries in ViewModel.NX1Factor.List so that allowed factors are present,
 * moving the selection to a recommended factor and setting labels. The list is then re-sorted into
 * factory order. Finally, the enabled state of the factor, bandwidth, loop, QIO signal and mark
 * controls is derived from the algorithm, and sub-band algorithms reset each selected section's
 * NX1 factor from its sample rate.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Core;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Core.Factory;
using ChipSeries = Quaneno.VoiceEncoder.Core.ChipSeries;
using ItemType = Quaneno.VoiceEncoder.Core.ItemType;
using Section = Quaneno.Audio.Gui.Core.Section;

using System.Collections.Generic;
using System.Linq;

namespace Quaneno.VoiceEncoder.Rules
{
    internal class Rule_AlgorithmChange : AbstractGuiRule<Quaneno.Core.VoiceEncodingAlgorithm>
    {
        #region Constructor

        public Rule_AlgorithmChange(ViewModel viewModel)
            : base(viewModel)
        {
        }

        #endregion

        #region IRule 成員

        public override void Excuse()
        {
            // Only selected sections that already hold an NX1 option are touched; the cast to
            // NX1Option throws InvalidCastException if the entry under ChipFamily.NX1 is another
            // type.
            foreach (Section item in ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.OfType<Section>().Where(section => section.IsSelected.Value && section.Options.ContainsKey(ChipFamily.NX1)))
            {
                ((NX1Option)item.Options[ChipFamily.NX1]).Algorithm.Value = this.Value;
            }

            // factors is the complete NX1 factor set in factory order; it drives the loop below
            // and is never trimmed.
            VoiceEncodingFactor[] factors = OptionFactory.GetList<VoiceEncodingFactor>(ChipSeries.NX1, ItemType.NX1Factor);

            #region 全部 Factor：

            // A separate copy so the Remove calls below shrink only the allowed set; removing a
            // factor that is not present just returns false.
            List<VoiceEncodingFactor> factorList = new List<VoiceEncodingFactor>(factors);

            #endregion

            #region 如果演算法不是 子頻帶 ADPCM&Huffman，移除 1 bit Delta NS、ADPCM 3/4-bit 加強模式、ADPCM 2-bit 加強模式：

            // For any algorithm outside NX1_SUBBAND_ALGORITHM, the seven enhance and delta-NS
            // factors are dropped from the allowed set, while sub-band algorithms keep the full
            // list.
            if (EncodeFactory.NX1_SUBBAND_ALGORITHM.All(algorithm => algorithm != this.Value))
            {
                factorList.Remove(VoiceEncodingFactor.NX1_1BitDeltaNs);
                factorList.Remove(VoiceEncodingFactor.NX1_3bit_Enhance);
                factorList.Remove(VoiceEncodingFactor.NX1_4bit_Enhance);
                factorList.Remove(VoiceEncodingFactor.NX1_2bit_Backup_Enhance);
                factorList.Remove(VoiceEncodingFactor.NX1_2bit_Backup_NS_Enhance);
                factorList.Remove(VoiceEncodingFactor.NX1_1BitDeltaNs_Enhance);
                factorList.Remove(VoiceEncodingFactor.NX1_2bit_Enhance);
            }

            #endregion

            // Fixed labels for four factors, applied below only while a sub-band algorithm is
            // chosen.
            Dictionary<VoiceEncodingFactor, string> factorTextDictionary = new Dictionary<VoiceEncodingFactor, string>()
                {
                    { VoiceEncodingFactor.NX1_1bit, "12" },
                    { VoiceEncodingFactor.NX1_2bit_Backup, "7 M" },
                    { VoiceEncodingFactor.NX1_3bit, "6" },
                    { VoiceEncodingFactor.NX1_4bit, "1" },
                };

            #region 依此次的 Factor List 改變其內容項目

            // Loops over the full list rather than factorList so that factors no longer allowed
            // are also visited and can be removed.
            foreach (VoiceEncodingFactor factor in factors)
            {
                #region factorList 內含此項目代表需要啟用這個項目：

                // A new enabled BaseOption is added only when the factor is missing, so an entry
                // already in the list keeps its existing object and text.
                if (factorList.Contains(factor) && !this.ViewModel.NX1Factor.List.ContainsKey(factor))
                {
                    this.ViewModel.NX1Factor.List[factor] =
                        new Quaneno.VoiceEncoder.Core.BaseOption<VoiceEncodingFactor>(factor, true, ChipSeries.NX1);
                }

                #endregion

                #region factorList 內不含此項目代表需要停用這個項目：

                // Removes entries the algorithm no longer allows; entries for factors outside the
                // factory list are not visited and stay as they are.
                if (factorList.Contains(factor) == false && this.ViewModel.NX1Factor.List.ContainsKey(factor))
                {
                    this.ViewModel.NX1Factor.List.Remove(factor);
                }

                #endregion

                #region 取得演算法的推薦 Factor 編號：

                VoiceEncodingFactor recommendFactor;

                // The recommendation depends only on Value, so it is the same on every pass: PCM
                // gives NX1_3bit, ADPCM gives NX1_4bit, any other algorithm gives
                // NX1_1BitDeltaNsEnhance.
                switch (Value)
                {
                    case VoiceEncodingAlgorithm.NX1_PCM:
                        recommendFactor = VoiceEncodingFactor.NX1_3bit;
                        break;

                    case VoiceEncodingAlgorithm.NX1_ADPCM:
                        recommendFactor = VoiceEncodingFactor.NX1_4bit;
                        break;

                    default:
                        recommendFactor = VoiceEncodingFactor.NX1_1BitDeltaNsEnhance;
                        break;
                }

                #endregion

                #region Factor List 存在推薦值

                // The selection moves only when the recommended factor is in the allowed set; once
                // it has been set on one pass, later passes find the value equal and skip.
                if (factorList.Contains(recommendFactor) && this.ViewModel.NX1Factor.Value != recommendFactor)
                {
                    // 當項目被啟用且數值不等於目前數值 (例如原先為 1 bit Delta 模式換勒三個 ADPCM 模式後，將無原先的 1 bit Delta NS 選項，因此需要重新挑選 2 bit NS 作為預設值)，設定值，否則不動作。
                    this.ViewModel.NX1Factor.Value = recommendFactor;
                }

                #endregion

                #region factorTextDictionary 包含此項目：取得編號的文字，如果為子頻帶 ADPCM/Huffman的話直接設定端點文字，否則 Factor 為壓縮 ADPCM 的統一文字。

                // Only the four factors in factorTextDictionary are relabelled, and only while
                // they are both allowed and present in NX1Factor.List.
                if (factorTextDictionary.ContainsKey(factor))
                {
                    // Sub-band algorithms get the fixed label, and other algorithms get the
                    // factory text from GetOptionText, which replaces a label set under an earlier
                    // sub-band choice.
                    if (EncodeFactory.NX1_SUBBAND_ALGORITHM.Any(algorithm => algorithm == Value))
                    {
                        // 切換演算法可能混搭到子頻帶與壓縮兩種，這邊是子頻帶的設定。
                        if (factorList.Contains(factor) && this.ViewModel.NX1Factor.List.ContainsKey(factor))
                        {
                            this.ViewModel.NX1Factor.List[factor].Text = factorTextDictionary[factor];
                        }
                    }
                    else
                    {
                        // 切換演算法可能混搭到子頻帶與壓縮兩種，這邊是壓縮的設定。
                        // 當項目被啟用才設定文字，否則不動作。
                        if (factorList.Contains(factor) && this.ViewModel.NX1Factor.List.ContainsKey(factor))
                        {
                            this.ViewModel.NX1Factor.List[factor].Text = Quaneno.VoiceEncoder.Factory.OptionFactory.GetOptionText<VoiceEncodingFactor>(ChipSeries.NX1, factor);
                        }
                    };
                }

                #endregion
            }

            #endregion

            #region Factor 的清單需重新排列。

            // Additions above can leave the list out of order, so it is sorted with a Comparer
            // built from the factory list's order.
            this.ViewModel.NX1Factor.List.Sort(new Quaneno.VoiceEncoder.Core.Comparer<VoiceEncodingFactor>(OptionFactory.GetList<VoiceEncodingFactor>(ChipSeries.NX1, ItemType.NX1Factor)));

            #endregion

            #region Factor 平覆等於演算法 None 或演算法 1-bit Delta NoSigma 時停用 Factor，否則啟用

            // Reads the algorithm back from ViewModel.Algorithm rather than Value; the factor
            // choice is disabled for NX1_None and NX1_1BitDeltaNsEnhance.
            this.ViewModel.NX1Factor.Enabled = this.ViewModel.Algorithm.Value != VoiceEncodingAlgorithm.NX1_None && this.ViewModel.Algorithm.Value != VoiceEncodingAlgorithm.NX1_1BitDeltaNsEnhance;

            #endregion

            #region 音質選項：判斷音質選項是否啟用

            // 啟用音質選項
            this.ViewModel.Bandwidth.Enabled = EncodeFactory.NX1_SUBBAND_ALGORITHM.Any(algorithm => algorithm == this.ViewModel.Algorithm.Value);

            #endregion

            #region 判斷音質選項

            // For sub-band algorithms, each selected section gets a factor recommended for its own
            // sample rate, overriding what it held; other algorithms leave section factors
            // untouched.
            if (EncodeFactory.NX1_SUBBAND_ALGORITHM.Any(algorithm => algorithm == this.ViewModel.Algorithm.Value))
            {
                foreach (Section item in this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.OfType<Section>().Where(item => item.IsSelected.Value))
                {
                    item.NX1Factor.Value = OptionFactory.GetNX1AlgorithmRecommendFactor(this.ViewModel.Algorithm.Value, item.SampleRate);
                }
            }

            #endregion

            #region 是否啟用迴圈

            // Loop and mark are enabled only when Value is in the matching support list.
            this.ViewModel.Loop.Enabled = EncodeFactory.NX1_SUPPORT_LOOP_ALGORITHM.Any(algorithm => algorithm == this.Value);
            // QIO signal stays enabled whenever the project chip is not NX1; the cast requires
            // Info.Chip to be a BaseOption<ChipSeries>.
            this.ViewModel.QioSignal.Enabled = ((Quaneno.VoiceEncoder.Core.BaseOption<ChipSeries>)this.ViewModel.VoiceEncoderProject.Info.Chip).Value != ChipSeries.NX1 || EncodeFactory.NX1_SUPPORT_QIO_ALGORITHM.Any(algorithm => algorithm == this.Value);
            this.ViewModel.Mark.Enabled = EncodeFactory.NX1_SUPPORT_QIO_ALGORITHM.Any(algorithm => algorithm == this.Value);

            #endregion
        }

        #endregion
    }
}
