/*
 * Converts one MIDI note-on into a NoteOnEventCode on its conversion channel, followed by continue
 * codes when the note is longer than one code can hold. Execute filters out note-offs, zero-length
 * notes, channels past the output count and notes starting inside the channel's last note. It then
 * computes the length and picks the instrument. On percussion channels it runs a patch change that
 * uses the note number as the program. Otherwise NoteOnUsePatchCapture adds the sub-patch covering
 * the pitch to the channel's converted patch, checking that its sound data can be encoded.
 */
namespace Quaneno.Md2FileConverter.Conversions
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using Audio.Encode;
  using Audio.Idb2;
  using Audio.Midi;
  using NAudio.Midi;
  using Audio.Wave;
  using NAudio.Wave;
  using Collection;
  using Utils;

  /// <summary>NoteOnEvent の変換機能を提供します。</summary>
  internal class NoteOnEventConvert : MidiEventConvert
  {
    private readonly NoteOnEvent noteOnEvent;

    /// <summary>特定の変換マネージャーと MIDI イベントを指定して、クラスの新しいインスタンスを初期化します。</summary>
    /// <param name="conversion">変換に使用するマネージャーを指定します。</param>
    /// <param name="midiEvent">変換する MIDI イベントを指定します。</param>
    public NoteOnEventConvert(EventCodeStateConversion conversion, NoteOnEvent midiEvent) : base(conversion)
    {
      this.noteOnEvent = midiEvent;
    }

    /// <summary>特定の変換マネージャーと MIDI イベント、変換チャンネルを指定して、クラスの新しいインスタンスを初期化します。</summary>
    /// <param name="conversion">変換に使用するマネージャーを指定します。</param>
    /// <param name="track">MIDIトラックを指定します。</param>
    /// <param name="midiEvent">変換する MIDI イベントを指定します。</param>
    public NoteOnEventConvert(EventCodeStateConversion conversion, int track, NoteOnEvent midiEvent) : base(conversion, track)
    {
      this.noteOnEvent = midiEvent;
    }

    /// <summary>変換を実行します。</summary>
    /// <returns>変換処理の結果を返します。</returns>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
      Justification = "This method can be divided.")]
    public override Md2FileConverterResults Execute()
    {
      // 変換不要な場合
      if (MidiEventHelper.IsNoteOff(this.noteOnEvent))
        return Md2FileConverterResults.Success;

      // A non-positive NoteLength is reported with the same W0003 message used for overlapping
      // notes, and no code is made.
      if (this.noteOnEvent.NoteLength <= 0) {
        Warning(this.noteOnEvent, MessageServices.GetMaessage(MidiErrorCode.W0003, this.noteOnEvent.NoteNumber));
        return Md2FileConverterResults.Warning;
      }

      var offset = MidiEventHelper.ConvertTimeToOffset(this.noteOnEvent.AbsoluteTime);
      var channel = this.Conversion.Helper.AssignConversionChannel(this.Track, offset);
      // Notes for channels past the output count are skipped silently and still count as Success.
      if (channel >= this.Conversion.Helper.OutputChannel)
        return Md2FileConverterResults.Success;

      // 開始タイミングが前のノートの範囲内なら、ワーニングを出します
      IEventCodeState terminater = this.Conversion.Helper.LastNoteOnEventStateOf(channel);
      // A note starting within the bounds of the channel's last note-on state is dropped with a
      // warning, and the earlier note keeps its length.
      if (terminater != null && terminater.Bounds.Contains(offset)) {
        Warning(this.noteOnEvent, MessageServices.GetMaessage(MidiErrorCode.W0003, this.noteOnEvent.NoteNumber));
        return Md2FileConverterResults.Warning;
      }

      // The length is the difference of the two converted offsets, so both ends are rounded the
      // same way.
      var length = MidiEventHelper.ConvertTimeToOffset(this.noteOnEvent.AbsoluteTime + this.noteOnEvent.NoteLength) - offset;
      // A very short note whose start and end round to the same offset still gets one unit.
      if (length <= 0 && this.noteOnEvent.NoteLength > 0)
        length = 1;
      // One code holds at most 255. A length of 600 gives a realLength of 255 and sets the
      // overflow flag on the note code.
      var realLength = length > 255 ? 255 : (int)length;

      var isPercussion = MidiEventHelper.IsPercussionChannel(this.noteOnEvent.Channel);

      IdbFileV2Patch patch = null;
      // With instrument messages disabled no patch is looked up, and the note code gets a null
      // patch.
      if (this.Conversion.Helper.EnableInstrumentMessage) {
        if (isPercussion) {
          // Percussion notes select their instrument by note number, so each drum hit goes through
          // a patch change at the note's own time.
          var programChange = new PatchChangeEvent(this.noteOnEvent.AbsoluteTime, this.noteOnEvent.Channel, this.noteOnEvent.NoteNumber);
          var programChangeConverter = new PatchChangeEventConvert(this.Conversion, this.Track, programChange);
          if (programChangeConverter.Execute() == Md2FileConverterResults.Error)
            return Md2FileConverterResults.Error;

          // PatchChangeEventConvert has just stored the map for this channel, so its converted
          // patch is used.
          patch = this.Conversion.Helper.GetPatchMap(channel).ConversionPatch;
        }
        else {
          if (this.NoteOnUsePatchCapture(channel, this.noteOnEvent.NoteNumber, out patch) == Md2FileConverterResults.Error)
            return Md2FileConverterResults.Error;
        }
      }

      var eventCode = new NoteOnEventCode(channel,
        offset,
        realLength,
        this.noteOnEvent.NoteNumber,
        this.noteOnEvent.Velocity,
        patch,
        isPercussion,
        length > 255
      );
      // A note left out as overlapping the channel's last state gets no continue codes either.
      if (!this.Conversion.NoteOn(eventCode))
        return Md2FileConverterResults.Warning;

      if (length <= 255)
        return Md2FileConverterResults.Success;
      else {
        // For a length of 600, continueLength is 345, which Continue splits into codes of 255 and
        // 90.
        var continueLength = (int)length - realLength;
        // Continue codes begin 255 after the note's own start, where the note code's length ends.
        var continueStartOffset = eventCode.Offset + 0xFF;
        this.Continue(channel, continueStartOffset, continueLength);
        return Md2FileConverterResults.Success;
      }
    }

    // 現在使用している楽器が認識できるかどうかを判定し、結果、使用できる場合は楽器を返します
    // 使用できる場合は　Success ,その他 Error が返る。
    private Md2FileConverterResults NoteOnUsePatchCapture(int channel, int pitch, out IdbFileV2Patch capturedPatch)
    {
      // Set first, so every return, including the errors, leaves a defined value.
      capturedPatch = null;

      // Returns Error without reporting a message when the channel was never assigned.
      if (!this.Conversion.Helper.ContainsChannel(channel))
        return Md2FileConverterResults.Error;

      var patchMap = this.Conversion.Helper.GetPatchMap(channel);
      // A channel that already has a complete patch map uses it as it is; otherwise the else
      // branch first applies program 0.
      if (patchMap != null && !patchMap.IsEmpty) {
        var idbPatch = patchMap.IdbPatch;
        var conversionPatch = patchMap.ConversionPatch;
        capturedPatch = conversionPatch;
        var isPatchCapture = false;
        var isError = false;

        // Takes the first sub-patch whose inclusive pitch range covers the note; later sub-patches
        // covering the same pitch are not used.
        foreach (PatchContent subPatch in idbPatch.SubPatches) {
          if (subPatch.MinPitch <= pitch && pitch <= subPatch.MaxPitch) {
            // Each sub-patch is added and checked only once per converted patch, so a second note
            // in the same range skips the encoding check.
            if (!conversionPatch.SubPatches.Contains(subPatch)) {
              if (!this.VerifiyEncode(subPatch))
                isError = true;
              // The sub-patch is added even when its encoding check failed; the error is returned
              // after the loop.
              conversionPatch.SubPatches.Add(subPatch);
              // Kept ordered by MaxPitch through SubPatchComparison after every insert.
              conversionPatch.SubPatches.Sort(SubPatchComparison);
            }
            isPatchCapture = true;
            break;
          }
        }
        // When no sub-patch covers the pitch, E0004 names the pitch and the patch Id.
        if (!isPatchCapture) {
          this.Error(this.noteOnEvent, MessageServices.GetMaessage(MidiErrorCode.E0004, Services.GetPitchName(pitch), idbPatch.Id));
        }
        // A non-short-circuit OR: either a missing range or a failed encoding gives Error.
        if (!isPatchCapture | isError) {
          return Md2FileConverterResults.Error;
        }
      }
      else {
        // A melodic note on a channel with no patch yet falls back to program 0 at the note's own
        // time, then repeats the same capture steps.
        const int DefaultProgram = 0;
        var programChange = new PatchChangeEvent(this.noteOnEvent.AbsoluteTime, this.noteOnEvent.Channel, DefaultProgram);
        var programChangeConverter = new PatchChangeEventConvert(this.Conversion, this.Track, programChange);
        if (programChangeConverter.Execute() == Md2FileConverterResults.Error)
          return Md2FileConverterResults.Error;

        patchMap = this.Conversion.Helper.GetPatchMap(channel);
        if (patchMap != null && !patchMap.IsEmpty) {
          var idbPatch = patchMap.IdbPatch;
          var conversionPatch = patchMap.ConversionPatch;
          capturedPatch = conversionPatch;
          var isPatchCapture = false;
          var isError = false;

          foreach (PatchContent subPatch in idbPatch.SubPatches) {
            if (subPatch.MinPitch <= pitch && pitch <= subPatch.MaxPitch) {
              if (!conversionPatch.SubPatches.Contains(subPatch)) {
                if (!this.VerifiyEncode(subPatch))
                  isError = true;
                conversionPatch.SubPatches.Add(subPatch);
                conversionPatch.SubPatches.Sort(SubPatchComparison);
              }
              isPatchCapture = true;
              break;
            }
          }
          if (!isPatchCapture) {
            this.Error(this.noteOnEvent, MessageServices.GetMaessage(MidiErrorCode.E0004, Services.GetPitchName(pitch), idbPatch.Id));
          }
          if (!isPatchCapture | isError) {
            return Md2FileConverterResults.Error;
          }
        }
        else {
          // Reached when the fallback change left the channel without a complete map; E0005 names
          // only the pitch.
          this.Error(this.noteOnEvent, MessageServices.GetMaessage(MidiErrorCode.E0005, Services.GetPitchName(pitch)));
          return Md2FileConverterResults.Error;
        }
      }
      return Md2FileConverterResults.Success;
    }

    // subPatch が掲載されている場合の、エンコードチェックを行います。
    // 音源が正しくエンコード出来ていなければ、メッセージを出力し、エンコードしていなければ、falseを返す。
    private bool VerifiyEncode(PatchContent subPatch)
    {
      var result = true;
      // The AD and SR data blocks are checked separately and each failure is reported, so one
      // sub-patch can add two errors.
      if (subPatch.HasAdPatch) {
        // The whole block is read into memory and wrapped as a mono wave with the sub-patch's
        // sample rate and bit depth before VoiceEncodeManager is asked whether it is supported.
        var ymfConfig = new byte[subPatch.AdPatch.Length];
        subPatch.AdPatch.Read(ymfConfig, 0, subPatch.AdPatch.Length);

        var result1 = VoiceEncodeManager.IsFileSupportResult(new NY5FileConfig(
          InstrumentTable.ExportWaveFile(new WaveFormat(subPatch.SampleRate, subPatch.BitPerSample, 1), ymfConfig), false));
        if (result1.Code != EncodingResultCode.OK) {
          this.Error(this.noteOnEvent, result1.Message);
          result = false;
        }
      }
      if (subPatch.HasSrPatch) {
        var ymsConfig = new byte[subPatch.SrPatch.Length];
        subPatch.SrPatch.Read(ymsConfig, 0, subPatch.SrPatch.Length);

        var result1 = VoiceEncodeManager.IsFileSupportResult(new NY5FileConfig(
          InstrumentTable.ExportWaveFile(new WaveFormat(subPatch.SampleRate, subPatch.BitPerSample, 1), ymsConfig), true));
        if (result1.Code != EncodingResultCode.OK) {
          this.Error(this.noteOnEvent, result1.Message);
          result = false;
        }
      }
      // True only when every block present passed; a sub-patch with neither block passes.
      return result;
    }

    // 指定された長さ length をコンティニューイベントコードで埋めます。
    private void Continue(int channel, long startOffset, int length)
    {
      var continueLength = length;
      var offset = startOffset;

      // Splits the remaining length into chunks of at most 255. For 345 this gives codes of 255
      // and 90 at startOffset and startOffset+255.
      while (continueLength > 0) {
        var split = continueLength > 255 ? 255 : continueLength;
        continueLength -= split;


        // The last argument marks the final chunk, true only when nothing remains.
        var continueCode = new ContinueEventCode(channel, offset, split, continueLength == 0);

        this.Conversion.Continue(continueCode);

        offset += split;
      }
    }

    // IDB サブ楽器のピッチ比較を行います。
    private static int SubPatchComparison(SubPatchDataBase x, SubPatchDataBase y)
    {
      // Orders by MaxPitch alone, so two sub-patches with equal MaxPitch compare as equal whatever
      // their MinPitch.
      if (x.MaxPitch < y.MaxPitch)
        return -1;
      return x.MaxPitch <= y.MaxPitch ? 0 : 1;
    }
  }
}
