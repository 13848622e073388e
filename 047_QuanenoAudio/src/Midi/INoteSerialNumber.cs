namespace Quaneno.Audio.Midi
{
    /// <summary>
    /// All three numbers are settable, so an implementer must keep them consistent with each other.
    /// </summary>
    public interface INoteSerialNumber
    {
        /// <summary>
        /// 全体シリアル番号
        /// </summary>
        int GlobalSerialNumber { get; set; }

        /// <summary>
        /// 変換シリアル番号
        /// </summary>
        int ConvertSerialNumber { get; set; }

        /// <summary>
        /// その個別トラックシリアル番号
        /// </summary>
        int TrackNumber { get; set; }
    }
}
