namespace Quaneno.Audio.Encode.NY6
{
    /// <summary>
    /// 信号分析，用来分割语句时候使用
    /// </summary>
    internal class SignalAnalysisResult
    {
        internal SignalAnalysisResult(int frameCount, double playTime)
        {
            // Zero frames marks the audio as too short to split. All the arrays are then empty.
            this.OK = frameCount != 0;
            this.ZCR = new int[frameCount];
            this.PreviousFrameVolume = new int[frameCount];
            this.EndPHis = new int[frameCount];
            this.MeanZCR = new int[frameCount];
            this.PlayTime = playTime;
        }
        /// <summary>
        /// 为真时刻分割
        /// </summary>
        internal bool OK { get; set; }
        /// <summary>
        /// 过零率
        /// </summary>
        internal int[] ZCR { get; }
        /// <summary>
        /// 帧平均大小
        /// </summary>
        internal int[] PreviousFrameVolume { get; }
        /// <summary>
        /// 帧末采样点的幅值
        /// </summary>
        internal int[] EndPHis { get; }
        /// <summary>
        /// 10个平均帧过零率
        /// </summary>
        internal int[] MeanZCR { get; }
        /// <summary>
        /// 播放时长
        /// </summary>
        internal double PlayTime { get; }
    }
}
