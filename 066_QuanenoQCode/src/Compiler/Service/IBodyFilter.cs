using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Service
{
    /// <summary>
    /// Body过滤器
    /// </summary>
    public interface IBodyFilter
    {
        /// <summary>
        /// 是否支持指定的Body
        /// </summary>
        /// <param name="id">body code</param>
        /// <param name="ignore_hidden_flag">不检查隐藏标记</param>
        /// <returns>支持则返回true</returns>
        bool SupportsBody(MaskRomId id,bool ignore_hidden_flag);
    }
}
