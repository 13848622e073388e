using Quaneno.Core;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// 转换配置
    /// </summary>
    internal class ConvertConfig
    {
        /// <summary>
        /// 是否对大块程序进行重新排布,以优化ROM使用率
        /// </summary>
        internal bool OptimizationCodeSize { get; set; }
        
        /// <summary>
        /// 是否始终1:1转换
        /// </summary>
        internal bool OneToOneConvert { get; set; }

        /// <summary>
        /// 是否忽略最后的跳转指令
        /// </summary>
        internal bool DeleteLastJump { get; set; }

        /// <summary>
        /// 目标Body最大Rom字数
        /// </summary>
        internal uint IcMaxRomSize { get; set; }

        /// <summary>
        /// 目标Body最大Ram字数
        /// </summary>
        internal byte IcMaxRegister { get; set; }

        /// <summary>
        /// 如果临时写入,字符串来自该目录
        /// </summary>
        internal string TempFilePath { get; set; }

        /// <summary>
        /// 目标IC芯片型号
        /// </summary>
        internal MaskRomId TargetIcBody { get; set; }

        /// <summary>
        /// 支持间接寻址
        /// </summary>
        internal bool UnlimitedRegisterOfTargetBody { get; set; }

        /// <summary>
        /// 支持间接寻址
        /// </summary>
        internal bool UnlimitedRegisterOfSourceBody { get; set; }
    }
}
