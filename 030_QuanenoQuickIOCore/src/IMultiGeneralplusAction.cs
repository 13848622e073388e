/*
 * A multi Generalplus action: the shared base members plus a multi type code, cloneable.
 */
using Quaneno.Util;

namespace Quaneno.Quick_IO.Core
{
    interface IMultiGeneralplusAction : ICloneable<IMultiGeneralplusAction>, IBaseGeneralplusAction
    {
        /// <summary>
        /// 動作類型
        /// </summary>
        MultiGeneralplusActionType Type { get; }
    }
}
