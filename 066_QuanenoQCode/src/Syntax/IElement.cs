namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// 解析树元素
    /// </summary>
    public interface IElement
    {
        /// <summary>
        /// 位置
        /// </summary>
        Location Location { get; }

        /// <summary>
        /// 指示目前的项目是否为保留字
        /// </summary>
        bool IsReserved { get;}

        /// <summary>
        /// 接受访问
        /// </summary>
        void Accept(IVisitor visitor);
    }
}
