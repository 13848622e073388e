/*
 * A single Generalplus action: the shared base members plus a type code and an index, cloneable.
 */
using Quaneno.Util;

namespace Quaneno.Quick_IO.Core
{
    interface IGeneralplusAction : ICloneable<IGeneralplusAction>, IBaseGeneralplusAction
    {
        /// <summary>
        /// 動作類型
        /// </summary>
        GeneralplusActionType Type { get; }

        /// <summary>
        /// 動作索引
        /// </summary>
        int Index { get; }
    }
}
