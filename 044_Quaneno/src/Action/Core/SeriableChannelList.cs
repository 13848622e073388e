using System;
using System.Collections.Generic;

namespace Quaneno.Action.Core
{
    /// <summary>
    /// Wraps a private list so only these operations are exposed. Duplicates and null entries are
    /// accepted.
    /// </summary>
    [Serializable]
    public class SeriableChannelList
    {
        private readonly List<IChannel> channels = new  List<IChannel>();

        /// <summary>
        /// Channel 數量
        /// </summary>
        public int Count { get { return channels.Count; } }

        /// <summary>
        /// 取得 index 位置的 Channel
        /// </summary>
        /// <param name="index">Channel 位置</param>
        /// <returns>Channel</returns>
        public IChannel this[int index] { get { return channels[index]; } }

        /// <summary>
        /// 新增一個 Channel
        /// </summary>
        /// <param name="Channel">IChannel</param>
        public void Add(IChannel Channel)
        {
            channels.Add(Channel);
        }

        public void AddRange(List<IChannel> Channels)
        {
            // List.AddRange throws on a null argument. The channels themselves are added by
            // reference.
            this.channels.AddRange(Channels);
        }

        /// <summary>
        /// 全部移除
        /// </summary>
        public void Clear()
        {
            channels.Clear();
        }

        /// <summary>
        /// 是否包含該 Channel 物件
        /// </summary>
        /// <param name="Channel">Channel 物件</param>
        /// <returns></returns>
        public bool Contains(IChannel Channel)
        {
            // Contains and Remove use IChannel's default equality, which is by reference unless
            // Equals is overridden. Remove drops only the first match.
            return channels.Contains(Channel);
        }

        /// <summary>
        /// 刪除 Channel 物件
        /// </summary>
        /// <param name="Channel"></param>
        /// <returns></returns>
        public bool Remove(IChannel Channel)
        {
            return channels.Remove(Channel);
        }

        /// <summary>
        /// 刪除 index 位置的 Channel 物件
        /// </summary>
        /// <param name="Index">位置</param>
        public void RemoveAt(int Index)
        {
            channels.RemoveAt(Index);
        }
    }
}
