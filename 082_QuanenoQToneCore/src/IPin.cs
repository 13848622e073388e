using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Collection;
using System;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// Read-only view of one pin's settings; the "_2nd" members mirror the first set for the second
    /// mode, so both pairs need to be kept in step.
    /// </summary>
    public interface IPin
    {
        /// <summary>
        /// 接脚用途
        /// </summary>
        PinType PinType { get; }
        /// <summary>
        /// 输入输出方向
        /// </summary>
        ListRuleOption_Pin<PinIoModeType> IO { get; }
        /// <summary>
        /// 附值范围
        /// </summary>
        RuleOption_PinSentenceRange<int> Range { get; }
        /// <summary>
        /// 附值范围
        /// </summary>
        RuleOption_PinSentenceRange<int> Range_2nd { get; }
        /// <summary>
        /// 矩阵值
        /// </summary>
        RuleOption_MatrixSentenceRange MatrixRange { get; }
        /// <summary>
        /// 矩阵值
        /// </summary>
        RuleOption_MatrixSentenceRange MatrixRange_2nd { get; }
    }

}
