using System.Collections.Generic;

using Quaneno.Core;

namespace Quaneno.QCode.Explorer
{
    /// <summary>
    /// 用户IO状态信息
    /// </summary>
    public interface IUserIoInfo : IUserCodeInfo
    {
        /// <summary>
        /// 管脚
        /// </summary>
        IEnumerable<IPinInfo> Pins { get; }

        /// <summary>
        /// 依照管脚名进行索引
        /// </summary>
        /// <returns>返回指定名字的管脚信息，如果没有找到则返回null</returns>
        IPinInfo this[string name] { get; }

        /// <summary>
        /// 依照Port值和管脚号进行索引
        /// </summary>
        /// <param name="feet">所在引脚，LSB表示左脚，MSB表示右脚</param>
        IPinInfo this[MicronPort port, int feet] { get; }

        /// <summary>
        /// 设置管脚用途
        /// </summary>
        /// <param name="pins">用于指定该功能的Pin脚,它的项数必须与Usage的BitLength属性指定的数量相同</param>
        /// <exception cref="System.ArgumentException">pins与bitLength不同或usage未在usageList中有描述 或 管脚已经被占用</exception>
        void SetUsage(SpecialUsage usage, IEnumerable<PinName> pins);
    }
}
