
namespace Quaneno.Md2FileConverter
{
    /// <summary>
    /// パッチ変更イベントコード
    /// </summary>
    class PatchChangeEventCode : ControlEventCode
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="time"></param>
        /// <param name="patch"></param>
        internal PatchChangeEventCode(int channel, long time, int patch) : base(channel, time)
        {
            // Patch number only; no bank entry is resolved here.
            this.Patch = patch;
        }

        /// <summary>
        /// パッチ番号
        /// </summary>
        public int Patch { get; set; }

        /// <summary>
        /// デバッグ用文言出力
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return $"{this.Offset} [Patch Change] Ch:{this.Channel}, Patch:{this.Patch}";
        }
    }
}
