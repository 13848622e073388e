namespace Quaneno.QFile
{
    /// <summary>
    /// グループ情報クラスです。
    /// </summary>
    public class GroupInfo
    {
        /// <summary>
        /// グループのバックグラウンドの値を取得または設定します。
        /// </summary>
        /// <value>グループのバックグラウンドの値を返します。</value>
        public int Background { get; set; }

        /// <summary>
        /// グループのタッチの値を取得または設定します。
        /// </summary>
        /// <value>グループのタッチの値を返します。</value>
        public int TouchValue { get; set; }

        /// <summary>
        /// グループの拡大設定です。
        /// </summary>
        /// <value>グループの拡大設定です。</value>
        public bool IsEnlargeMode { get; set; }
    }
}
