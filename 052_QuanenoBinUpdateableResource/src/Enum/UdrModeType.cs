using System;

namespace Quaneno.Bin.UpdateableResource.Enum
{
    /// <summary>
    /// 更新可能資源の更新モード
    /// </summary>
    public enum UdrModeType
    {
        /// <summary>
        /// 全ての更新可能資源で更新
        /// </summary>
        All,

        /// <summary>
        /// 単一の更新可能資源で更新
        /// </summary>
        Single,
    }
}
