namespace Quaneno.Audio.Midi
{
    /// <summary>
    /// チャンネル設定情報クラス
    /// </summary>
    public class PitchWheelRangeSetting
    {
        /// <summary>
        /// チャンネル
        /// </summary>
        public int Channel { get; }

        /// <summary>
        /// イベント発生タイミング
        /// </summary>
        public long AbsoluteTime { get; }

        /// <summary>
        /// 変化量
        /// </summary>
        public int SemitoneNumber { get; }

        /// <summary>
        /// チャンネル設定情報クラスのコンストラクタ
        /// </summary>
        /// <param name="channel">チャンネル</param>
        /// <param name="absoluteTime">イベント発生タイミング</param>
        /// <param name="semitoneNumber">変化量</param>
        public PitchWheelRangeSetting(int channel, long absoluteTime, int semitoneNumber)
        {
            // All three values are set once here and never change. There is no range check or
            // conversion, so the semitone count is stored exactly as given.
            Channel = channel;
            AbsoluteTime = absoluteTime;
            SemitoneNumber = semitoneNumber;
        }
    }
}
