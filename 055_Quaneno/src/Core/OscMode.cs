using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// オシレータ設定を表す列挙型です。
    /// </summary>
    public enum OscMode
    {
        /// <summary>
        /// 内部＋外部オシレータ設定を表します。
        /// </summary>
        [Description("INT+EXT")]
        INT_EXT = 0,
        /// <summary>
        /// 内部オシレータ設定を表します。
        /// </summary>
        [Description("INT")]
        INT = 1,
        /// <summary>
        /// IRCオシレータ設定を表します。
        /// </summary>
        [Description("IRC")]
        IRC = 2,
        /// <summary>
        /// 外部オシレータ Crystal Mode High 設定を表現します。
        /// </summary>
        [Description("E_HXT")]
        E_HXT = 3,
        /// <summary>
        /// 外部オシレータ Crystal Mode Low 設定を表現します。
        /// </summary>
        [Description("E_LXT")]
        E_LXT = 4,
        /// <summary>
        /// 外部オシレータ Crystal Mode Normal 設定を表現します。
        /// </summary>
        [Description("E_XT")]
        E_XT = 5,
        /// <summary>
        /// オシレータ設定が不明であることを示します。
        /// </summary>
        UNKNOWN = -1,
    }
}
