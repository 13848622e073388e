namespace Quaneno.Audio.Midi
{
    /// <summary>
    /// 楽器置き換え情報オブジェクトクラス
    /// </summary>
    public class InstReplaceInfo
    {
        /// <summary>
        /// 元の音色
        /// </summary>
        internal int OriginalTimbre { get; }
        
        /// <summary>
        /// 置き換え後音色
        /// </summary>
        internal int ReplaceTimbre { get; }

        /// <summary>
        /// 置き換え情報オブジェクトクラスのコンストラクタ
        /// </summary>
        /// <param name="originalTimbre">元の音色</param>
        /// <param name="replaceTimbre">置き換え音色</param>
        public InstReplaceInfo(int originalTimbre, int replaceTimbre)
        {
            // Both timbre numbers are stored exactly as given. There is no range check, and
            // neither value can change after construction.
            OriginalTimbre = originalTimbre;
            ReplaceTimbre = replaceTimbre;
        }
    }
}
