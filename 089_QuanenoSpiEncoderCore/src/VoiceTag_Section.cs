using System.Collections.ObjectModel;
using Quaneno.Audio.Encode;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Rules;
using Quaneno.Audio.Decode;
using Quaneno.Audio.Wave;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.Audio;
using Quaneno.Audio.Core;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// 语音标签Section
    /// </summary>
    public class VoiceTag_Section : Abstract_VirtualUserDefined_Section<VoiceTag_Section>
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="owner">Section管理器</param>
        /// <param name="chipSeries">芯片系列</param>
        /// <param name="ruleTable">规则表</param>
        /// <param name="originalIndex">对应的原始Section索引值</param>
        public VoiceTag_Section(ObservableCollection<Abstract_VirtualUserDefined_Section<VoiceTag_Section>> owner, ChipSeries chipSeries, RulesTable ruleTable, int originalIndex = 0) : base(owner, chipSeries, ruleTable, originalIndex)
        {
        }
        #endregion
        /// <summary>
        /// 用户定义Section类型
        /// </summary>
        public override UserDefinedSectionTypes SectionType => UserDefinedSectionTypes.VoiceTag;
    }
}
