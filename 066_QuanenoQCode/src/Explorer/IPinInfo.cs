using System.Collections.Generic;

using Quaneno.Core;

namespace Quaneno.QCode.Explorer
{
    /// <summary>
    /// 管脚信息:记录指定管脚的QCode相关设置选项信息
    /// </summary>
    public interface IPinInfo
    {
        /// <summary>
        /// 管脚可用的Usage
        /// </summary>
        IEnumerable<SpecialUsage> AvailableUsages { get; }


        /// <summary>
        /// Special use currently assigned to this pin; it must be one of AvailableUsages.
        /// </summary>
        SpecialUsage Usage { get; }
        
        /// <summary>
        /// 获取Option
        /// </summary>
        QCodePinOption this[PinOptionId id] { get; }

        /// <summary>
        /// 设置QCode属性
        /// </summary>
        void SetOption(QCodePinOption option);

        /// <summary>
        /// 指定选项的可选值
        /// </summary>
        IEnumerable<QCodePinOption> AvailableValues(PinOptionId id);
    }
}
