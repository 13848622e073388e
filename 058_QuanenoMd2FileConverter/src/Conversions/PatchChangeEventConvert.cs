/*
 * Turns a MIDI program change into a PatchChangeEventCode and records which instrument each
 * conversion channel now uses. It does nothing unless instrument messages are enabled. It then
 * assigns the channel, moves the change to the end of a note it would fall inside, and looks the
 * program up in the IDB file's percussion or general patch table. The matching converted patch is
 * found in, or added to, the shared PatchTable, and its index goes into the code.
 * NoteOnEventConvert also builds and runs these converters for drum notes and for program 0
 * fallbacks.
 */
namespace Quaneno.Md2FileConverter.Conversions
{
  using Audio.Idb2;
  using Audio.Midi;
  using NAudio.Midi;
  using Collection;
  using Utils;

  /// <summary>パッチチェンジ イベントの変換機能を提供するクラスです。</summary>
  internal class PatchChangeEventConvert : MidiEventConvert
  {
    private readonly PatchChangeEvent patchChangeEvent;

    /// <summary>特定の変換マネージャーと MIDI イベントを指定して、クラスの新しいインスタンスを初期化します。</summary>
    /// <param name="conversion">変換マネージャー クラスのインスタンスを指定します。</param>
    /// <param name="midiEvent">変換する MIDI イベントを指定します。</param>
    public PatchChangeEventConvert(EventCodeStateConversion conversion, PatchChangeEvent midiEvent) : base(conversion)
    {
      this.patchChangeEvent = midiEvent;
    }

    /// <summary>特定の変換マネージャーと MIDI イベント、変換チャンネルを指定して、クラスの新しいインスタンスを初期化します。</summary>
    /// <param name="conversion">変換マネージャー クラスのインスタンスを指定します。</param>
    /// <param name="track">MIDIトラックを指定します。</param>
    /// <param name="midiEvent">変換する MIDI イベントを指定します。</param>
    public PatchChangeEventConvert(EventCodeStateConversion conversion, int track, PatchChangeEvent midiEvent) : base(conversion, track)
    {
      this.patchChangeEvent = midiEvent;
    }

    /// <summary>パッチチェンジの変換を実行します。</summary>
    /// <returns>変換処理の実行結果を返します。</returns>
    public override Md2FileConverterResults Execute()
    {
      // With instrument messages off, the event is accepted without producing a code or changing
      // any patch map.
      return this.Conversion.Helper.EnableInstrumentMessage ? this.PatchChangeConvertInternal() : Md2FileConverterResults.Success;
    }

    private Md2FileConverterResults PatchChangeConvertInternal()
    {
      // 番号を割り当てます
      var offset = MidiEventHelper.ConvertTimeToOffset(this.patchChangeEvent.AbsoluteTime);
      var channel = this.Conversion.Helper.AssignConversionChannel(this.Track, offset);
      // Channels past the output count are skipped before any lookup, so no error is reported for
      // them.
      if (channel >= this.Conversion.Helper.OutputChannel)
        return Md2FileConverterResults.Success;

      // 開始タイミングが前のノートの途中なら、そのノートの終了位置へずらします
      var terminater = this.Conversion.Helper.LastNoteOnEventStateOf(channel);
      // Only a change after the note's start is moved. With a note at offset 100 whose bounds end
      // at 200, a change at 150 goes to 200, while one at exactly 100 stays.
      if (terminater != null && terminater.Bounds.Contains(offset) && offset > terminater.Offset) {
        offset = terminater.Bounds.Right;
      }

      // 変換
      var midiPatch = this.patchChangeEvent.Patch;
      var isPercussion = MidiEventHelper.IsPercussionChannel(this.patchChangeEvent.Channel);
      int patchIndex;

      // 音源テーブルに存在しなければ、「存在しない音源です。」, Error を返す
      if (!((isPercussion ? this.Conversion.IdbFile.PercussionPatches : this.Conversion.IdbFile.GeneralPatches).FindPatchById(midiPatch) is IdbFileV2Patch patch)) {
        // A program missing from the table is an error, E0006 for percussion and E0007 otherwise,
        // and no patch map is recorded.
        this.Error(this.patchChangeEvent, MessageServices.GetMaessage(isPercussion ? MidiErrorCode.E0006 : MidiErrorCode.E0007, midiPatch));
        return Md2FileConverterResults.Error;
      }

      // Converted patches are matched by Id and percussion flag, so each instrument appears once
      // in PatchTable and its index stays the same for later changes.
      if (this.Conversion.PatchTable.TryGetPatch(patch.Id, patch.IsPercussion, out var convertPatch)) {
        patchIndex = this.Conversion.PatchTable.IndexOf(convertPatch);
      }
      else {
        // Percussion patches are reused whole, while a general patch gets a new patch built from
        // only its Id, Name and flag; NoteOnUsePatchCapture later adds the sub-patches that notes
        // actually use.
        convertPatch = patch.IsPercussion ? patch : new IdbFileV2Patch(patch.Id, patch.Name, patch.IsPercussion);
        this.Conversion.PatchTable.Add(convertPatch);
        patchIndex = this.Conversion.PatchTable.IndexOf(convertPatch);
      }
      // Keeps the source patch next to its converted copy, which NoteOnUsePatchCapture reads to
      // find sub-patches by pitch.
      this.Conversion.Helper.SetPatchMap(channel, new PatchMap(patch, convertPatch));

      // Uses the possibly shifted offset, so the code lands after the overlapped note.
      var eventCode = new PatchChangeEventCode(channel, offset, patchIndex);
      this.Conversion.SetControl(eventCode);

      return Md2FileConverterResults.Success;
    }
  }
}
