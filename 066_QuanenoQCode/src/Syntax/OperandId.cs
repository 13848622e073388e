namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// 操作数类型
    /// </summary>
    public enum OperandId
    {
        /// <summary>
        /// 未知
        /// </summary>
        UNKNWON,

        /// <summary>
        /// 数字
        /// </summary>
        NUMBER,

        /// <summary>
        /// 通道
        /// </summary>
        CHANNEL,

        /// <summary>
        /// 标识符
        /// </summary>
        IDENTIFIER,

        /// <summary>
        /// 位标识符
        /// </summary>
        IDENTIFIER_BIT,

        /// <summary>
        /// 元组
        /// </summary>
        IDENTIFIER_TUPLE,

        /// <summary>
        /// 别名
        /// </summary>
        ALIAS,

        /// <summary>
        /// 位别名
        /// </summary>
        ALIAS_BIT,

        /// <summary>
        /// 文件名
        /// </summary>
        FILENAME,

        /// <summary>
        /// 频率
        /// </summary>
        FREQ,

        /// <summary>
        /// 循环
        /// </summary>
        LOOP,

        /// <summary>
        /// 增量值
        /// </summary>
        INC,

        /// <summary>
        /// 时间值
        /// </summary>
        TIME,

        /// <summary>
        /// 函数型变量
        /// </summary>
        FUNCTION,

        /// <summary>
        /// 端口掩码
        /// </summary>
        PORT_MASK,

        /// <summary>
        /// Bit使能,用于增强方案设备
        /// 该值为0和1
        /// </summary>
        BIT_ENABLE
    }
}
