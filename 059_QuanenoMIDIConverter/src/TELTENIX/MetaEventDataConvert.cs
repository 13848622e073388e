/*
 * Turns marker meta events with recognised texts into TELTENIX conversion state. Execute tests the
 * text of a marker text event against three MarkerServices patterns in turn. A marker or envelope
 * mark adds a MarkerEventData or a ChangeEnvelopeEventData to Conversion.EventStates, and an
 * instrument mark sets Conversion.VoiceMelodyIndex. Other meta events are ignored, and the method
 * always reports success.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.TELTENIX
{
    /// <summary>
    /// メタイベントをコンバートするクラスです。
    /// </summary>
    internal class MetaEventDataConvert : TELTENIXMidiEventConvertFunctionBase
    {
        /// <summary>
        /// メタイベントを取得します。
        /// </summary>
        private readonly MetaEvent _metaEvent;

        /// <summary>
        /// <see cref="MetaEventDataConvert"/> クラスのインスタンスを初期化します。 
        /// </summary>
        /// <param name="convertMidiEventData"></param>
        /// <param name="metaEvent"></param>
        public MetaEventDataConvert(TELTENIXConvertToneEventData convertMidiEventData, MetaEvent metaEvent, TELTENIXToneConfig config)
            : base(convertMidiEventData, config)
        {
            _metaEvent = metaEvent;
        }

        /// <summary>
        /// コンバート処理を実行する。
        /// </summary>
        /// <returns></returns>
        public override MidiConvertResultCode Execute()
        {

            if (_metaEvent.MetaEventType == MetaEventType.Marker)
            {
                TextEvent textEvent = _metaEvent as TextEvent;
                if (textEvent != null)
                {
                    MarkInfo markInfo;
                    #region マーカー用のメタイベント情報に対処する。
                    // Numbers outside 0 to 15 are dropped silently; MarkerEventData writes the
                    // number into four bits.
                    if (MarkerServices.IsMatchMark(textEvent.Text, out markInfo) && markInfo.MarkNumber >= 0 && markInfo.MarkNumber <= 15)
                    {
                        // The event is queued without touching the timeline or appending a
                        // delta-time event.
                        Conversion.EventStates.Add(new MarkerEventData(MidiEventConvertType.Marker, markInfo.MarkNumber));
                    }
                    #endregion
                    #region エンベロープ切り替え用のメタイベント情報に対処する。
                    if (MarkerServices.IsMatchEnvelopMark(textEvent.Text, out markInfo) && markInfo.MarkNumber >= 0 && markInfo.MarkNumber <= 15)
                    {
                        // The envelope event also carries the track index parsed from the text,
                        // which becomes bit 7 of its byte.
                        Conversion.EventStates.Add(new ChangeEnvelopeEventData(MidiEventConvertType.ChangeEnvelope, markInfo.MarkNumber, markInfo.TrackIndex));
                    }
                    #endregion
                    #region インストルメント用のメタイベント情報に対処する。
                    if (MarkerServices.IsMatchInstrumentMark(textEvent.Text, out markInfo))
                    {
                        // No range check is made here; the index is only stored, and no event is
                        // added.
                        Conversion.VoiceMelodyIndex = markInfo.MarkNumber;
                    }
                    #endregion
                }
            }
            return MidiConvertResultCode.Success;
        }
    }
}
