namespace Quaneno.MIDIConverter.NY2
{
    /// <summary>
    /// MIDIコンバータ Profilerクラス 所有メソッド定義
    /// </summary>
    interface IMidiConverterProfiler
    {
        // ########## Property ##########
        /// <summary>
        /// プロファイルへのパス属性
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// 最大チャンネル数
        /// </summary>
        int MaxChannelCount { get; set; }

        // ########## Method ##########
        /// <summary>
        /// プロファイルデータの読み込み
        /// </summary>
        bool Read();
    }
}
