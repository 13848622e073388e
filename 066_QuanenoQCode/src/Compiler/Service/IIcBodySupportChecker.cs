using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Service
{
    /// <summary>
    /// 检查body是否已经支持
    /// </summary>
    interface IIcBodySupportChecker
    {
        /// <summary>
        /// 获取指定code的支持状态
        /// 算法:先查找插件、没有的话再查Nyasm支持了没
        /// </summary>
        IcSupportType GetSupportStatus(MaskRomId body);
    }
}
