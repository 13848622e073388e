namespace Quaneno.QCode.Compiler.Service
{
    /// <summary>
    /// 临时寄存器供应服务
    /// </summary>
    interface ITempRegisterService
    {
        /// <summary>
        /// 请求获取一个1bit宽度的寄存器
        /// </summary>
        Operand Request1Bit(int index,int bit);

        /// <summary>
        /// 请求获取一个4bit宽度的寄存器
        /// </summary>
        Operand Request4Bit(int index);

        /// <summary>
        /// 请求获取一个8bit宽度的寄存器
        /// </summary>
        Operand Request8Bit(int index);
    }
}
