using NAudio.Midi;
namespace Quaneno.Audio.Midi
{
    /// <summary>
    /// 内部で利用するノートオン情報クラス
    /// </summary>
    /// <remarks>
    /// ノートに必要な情報を追加で持たせるクラス
    /// </remarks>
    public class NoteOnEventInfo : NoteOnEvent, INoteSerialNumber
    {
        /// <summary>
        /// 楽器番号
        /// </summary>
        public int PatchId { get; private set; }

        /// <summary>
        /// ノート情報のグローバルシリアルナンバー
        /// </summary>
        public int GlobalSerialNumber { get; set; }

        /// <summary>
        /// ノート情報の変換後シリアルナンバー
        /// </summary>
        public int ConvertSerialNumber { get; set; }

        /// <summary>
        /// ノート情報のトラックのシリアルナンバー
        /// </summary>
        public int TrackNumber { get; set; }

        /// <summary>
        /// 内部で利用するノートオン情報クラスのコンストラクタ
        /// </summary>
        /// <param name="noteOnEvent">ノートオンイベントの情報</param>
        /// <param name="patchId">楽器番号</param>
        public NoteOnEventInfo(NoteOnEvent noteOnEvent, int patchId) : base(noteOnEvent.AbsoluteTime, noteOnEvent.Channel, noteOnEvent.NoteNumber, noteOnEvent.Velocity, noteOnEvent.NoteLength)
        {
            // Only time, channel, note, velocity and length are taken from the source. The source
            // object is not kept, so later changes to it do not reach this instance.
            PatchId = patchId;
        }

        /// <summary>
        /// 楽器番号を変更
        /// </summary>
        internal void ChangePatchId(int patchId)
        {
            // The patch id can only change from inside this assembly. Here it happens when patch
            // changes are edited.
            PatchId = patchId;
        }
    }
}
