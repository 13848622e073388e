/*
 * Converts a MIDI program change for NY6. For a melody channel, Execute moves the shared timeline
 * to the event, appends a delta-time event and records an instrument change. For every channel it
 * then calls PatchChangeConvertInternal, which checks that the program is defined in the
 * instrument or percussion definitions and adds it once to Conversion.PatchTable.
 * NoteOnEventDataConvert also calls PatchChangeConvertInternal directly to register drum patches.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;


namespace Quaneno.MIDIConverter.NY6
{
    /// <summary>
    /// プログラムチェンジイベントをコンバートするクラスです。
    /// </summary>
    internal class PatchChangeEventDataConvert : NY6MidiEventConvertFunctionBase
    {
        /// <summary>
        /// プログラムチェンジイベントを取得します。
        /// </summary>
        private readonly PatchChangeEvent _patchChangeEvent;

        /// <summary>
        /// <see cref="PatchChangeEventDataConvert"/> クラスのインスタンスを初期化します。 
        /// </summary>
        /// <param name="convertMidiEventData"></param>
        /// <param name="patchChange"></param>
        internal PatchChangeEventDataConvert(
            NY6ConvertMidiEventData convertMidiEventData,
            PatchChangeEvent patchChange,
            NY6QMidiConfig config)
            : base(convertMidiEventData, config)
        {
            _patchChangeEvent = patchChange;
        }

        /// <summary>
        /// コンバート処理を実行する。
        /// </summary>
        /// <returns>０：成功／－１：失敗しました。</returns>
        public override MidiConvertResultCode Execute()
        {
            // A null event is skipped and reports success.
            if (_patchChangeEvent != null)
            {
                // Drum-channel program changes emit no event and leave the timeline, so the next
                // event measures its delta from the previous one; the drum instrument change is
                // emitted by the note-on whenever the drum note changes.
                if (!MidiEventHelper.IsPercussionChannel(_patchChangeEvent.Channel))
                {
                    Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, _patchChangeEvent.AbsoluteTime);
                    Conversion.AppendDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);
                    Conversion.EventStates.Add(new PatchChangeEventData(_patchChangeEvent, MidiEventConvertType.ChangeInstrument));
                }
                // The patch check runs for drum channels too, so a drum program that is not
                // defined still returns Error.
                return PatchChangeConvertInternal();
            }
            return MidiConvertResultCode.Success;
        }
        /// <summary>
        /// プログラムチェンジイベントのコンバートをする。
        /// </summary>
        /// <returns></returns>
        public MidiConvertResultCode PatchChangeConvertInternal()
        {
            // The channel decides which definition list is searched, with the program number used
            // as the patch id.
            bool isPercussion = MidiEventHelper.IsPercussionChannel(_patchChangeEvent.Channel);
            // パッチ管理テーブルから音色定義を取得する。
            IdbFileV2Patch instPatch;

            IdbFileV2Patch instFilePatch = isPercussion
                ? Conversion.IdbFile.PercussionPatches.FindPatchById(_patchChangeEvent.Patch)
                : Conversion.IdbFile.InstrumentPatches.FindPatchById(_patchChangeEvent.Patch);
            // E0001 names the list that was searched and the missing program number.
            if (instFilePatch==null)
            {
                Message(
                    MidiErrorCode.E0001,
                    _patchChangeEvent,
                    new object[] { (isPercussion ? "Percussion" : "Instrument"), _patchChangeEvent.Patch });
                return MidiConvertResultCode.Error;
            }
            // Each pair of id and percussion flag enters the table once; later program changes for
            // the same patch find the existing entry.
            if(Conversion.PatchTable.TryGetPatch(instFilePatch.Id, instFilePatch.IsPercussion,out instPatch)==false)
            {
                // A drum patch is added as the definition object itself. An instrument gets a new
                // patch built from its id, name and flag, a separate object to which
                // NoteOnEventDataConvert adds the sub-patches actually played.
                instPatch=instFilePatch.IsPercussion?instFilePatch : new IdbFileV2Patch(
                    instFilePatch.Id,
                    instFilePatch.Name,
                    instFilePatch.IsPercussion
                );
                Conversion.PatchTable.Add(instPatch);
            }
            return MidiConvertResultCode.Success;
        }
    }
}
