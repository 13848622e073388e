namespace Quaneno.Audio.Encode
{
    #region IIRFilterConfig structure
    /// <summary>
    /// IIRフィルタ設定構造体
    /// </summary>
    internal struct BaseIIRFilterConfig
    {
        /// <summary>
        /// フィルタタイプ
        /// </summary>
        internal int IIRFilterType;
        /// <summary>
        /// 周波数1
        /// </summary>
        internal int Frequency1;
        /// <summary>
        /// ゲイン1
        /// </summary>
        internal double Gain1;
        /// <summary>
        /// 周波数2
        /// </summary>
        internal int Frequency2;
        /// <summary>
        /// ゲイン2
        /// </summary>
        internal double Gain2;
    }
    #endregion
}
