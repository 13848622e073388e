/*
 * Configuration collection that starts from the FM8PE53B collection and then sets only its
 * OpenDrain option.
 */
using Quaneno.BelnoRen.Core.Feeling;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// FM8PB53B コンフィグコレクションのコンフィグを設定したクラス。
    /// </summary>
    internal class FM8PB53B_ConfigCollection : FM8PE53B_ConfigCollection
    {
        internal FM8PB53B_ConfigCollection()
        {
            // Runs after the base constructor; the dictionary maps byte 0x00 to Enabled_IOB3 and
            // 0x01 to Disabled_IOB3, and Enabled_IOB3 is also given as the default.
            this[ConfigTypes.OpenDrain] = new Option<OpenDrainTypes>(0x0001, 0x09, 0x01, OpenDrainTypes.Enabled_IOB3, new System.Collections.Generic.Dictionary<byte, OpenDrainTypes>()
                {
                    {0x00, OpenDrainTypes.Enabled_IOB3},
                    {0x01, OpenDrainTypes.Disabled_IOB3}
                });
        }
    }
}
