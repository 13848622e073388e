/*
 * Converts a set of MIDI files into NY7 chip event lists and collects them with the patches used
 * and any messages in an M7XFileResult. The instrument database is verified first. Then each file
 * in turn is loaded into the shared MidiEventsInfo, and its events are rebuilt into EventStates
 * from scratch. Each event state is then converted to chip form while a RawDataLength records the
 * total size. Progress runs 0, then 30, then 30 to 99 spread across the files, then 100.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.VALRATRA;
using Quaneno.MIDIConverter.Utils;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.MIDIConverter.Core
{
  internal class NY7ConvertMidiEventData : AbstractConvertMidiEventData<NY7QMidiConfig>
  {
    /// <summary>
    /// Replaced with a new list for every file, so the list handed to each MXXFile is not touched
    /// by later files.
    /// </summary>
    internal List<NY7MidiEventConvertDataBase> EventStates { get; private set; }

    internal NY7ConvertMidiEventData(IEnumerable<NY7MidiInfoProvider> midiFiles, InstrumentDatabaseFileFormat idbFile, NY7QMidiConfig config)
      : base(midiFiles, idbFile, config)
    {
    }

    /// <summary>
    /// Warnings from verification are kept and conversion continues; any verification entry that is
    /// not a warning returns the result at once with only those messages.
    /// </summary>
    public override MessageMidiConvertFullResult Convert(IProgressHandler handler)
    {
      handler.ProgressChange(0);
      M7XFileResult m7XfileResult = new M7XFileResult()
      {
        ConvertedTable = new Dictionary<NY7MidiInfoProvider, MXXFile<NY7QMidiConfig>>()
      };
      List<MidiConverterError> verifyErrors = this.Idb2Verify(this.IdbFile);
      if (verifyErrors.Count != 0)
      {
        bool hasError = false;
        foreach (MidiConverterError error in verifyErrors)
        {
          m7XfileResult.AddMessage(error);
          if (!error.IsWarning)
            hasError = true;
        }
        if (hasError)
          return (MessageMidiConvertFullResult) m7XfileResult;
      }
      handler.ProgressChange(30);
      // The 30 to 99 range is split evenly by file count. The increment below runs only for files
      // that convert without error and are not duplicates, so a failed file leaves the bar short
      // of 99 until the final 100.
      IncrementProgressHandler incrementHandler = new IncrementProgressHandler((IProgressHandler) new RangeProgressHandler(handler, 30, 99), Enumerable.Count<NY7MidiInfoProvider>(Enumerable.OfType<NY7MidiInfoProvider>((IEnumerable) this.MidiFiles)));
      foreach (NY7MidiInfoProvider midiFile in Enumerable.OfType<NY7MidiInfoProvider>((IEnumerable) this.MidiFiles))
      {
        this.MidiEventsInfo = midiFile;
        MidiConvertResultCode resultCode = this.ConvertMidiEvent();
        // Warns when a file uses more than 8 MIDI channels; it runs even for files whose
        // conversion failed.
        this.AddWarningOutOfMaxMidiChannel(midiFile, 8);
        // ContainsKey skips a provider already in the table, because adding it twice to the
        // dictionary would throw.
        if (resultCode != MidiConvertResultCode.Error && !m7XfileResult.ConvertedTable.ContainsKey(midiFile))
        {
          using (RawDataLength rawDataLength = new RawDataLength())
          {
            foreach (NY7MidiEventConvertDataBase eventState in this.EventStates)
              eventState.ConvertToChip(rawDataLength, this.IdbFile.InstrumentPatches, this.IdbFile.PercussionPatches, this.Config);
            // The event list and the byte length accumulated during ConvertToChip are stored
            // together, so the length reflects every event of this file.
            m7XfileResult.ConvertedTable.Add(midiFile, new MXXFile<NY7QMidiConfig>(Services.RegenFileName(((AbstractQuanenoToneFile) midiFile).Name), ((AbstractQuanenoToneFile) midiFile).Name, this.EventStates, rawDataLength.Length));
          }
          incrementHandler.ProgressChange(1);
        }
      }
      // Patches and errors are gathered after all files, so they cover the whole batch and not a
      // single song.
      foreach (IdbFileV2Patch patch in this.PatchTable)
        m7XfileResult.UsedPatches.Add(patch);
      foreach (MidiConverterError error in this.ErrorHandler.Errors)
        m7XfileResult.AddMessage(error);
      handler.ProgressChange(100);
      return (MessageMidiConvertFullResult) m7XfileResult;
    }

    /// <summary>
    /// Each event is executed even after an earlier failure, so every error for the file is
    /// reported in one pass. Per-file state is reset before the loop, and the initial tempo and
    /// envelope events come first.
    /// </summary>
    private MidiConvertResultCode ConvertMidiEvent()
    {
      this.EventStates = new List<NY7MidiEventConvertDataBase>();
      this.InsertInitialEvent();
      bool hasError = false;
      this.LastPercussionNumber = -1;
      this.TimeLine = new TimeLine();
      foreach (MidiEvent convertedMidiEvent in this.MidiEventsInfo.ConvertedMidiEvents)
      {
        if (MidiEventServices.MidiEventCreate<NY7ConvertMidiEventData, NY7QMidiConfig>(this, convertedMidiEvent, this.Config).Execute() == MidiConvertResultCode.Error)
          hasError = true;
      }
      // The end code is appended even when errors occurred; the return value alone marks the file
      // as failed.
      this.AppendEndCodeEvent(this.TimeLine.LastEventTime);
      return !hasError ? MidiConvertResultCode.Success : MidiConvertResultCode.Error;
    }

    protected override void InsertInitialEvent()
    {
      // Both counts are truncated to integers: an EnvelopeServiceTime of 4 with a TimeBase of
      // 0.128 gives 31.25, stored as 31.
      int envelopeBaseCount = (int) ((double) this.Config.EnvelopeServiceTime / this.Config.TimeBase);
      int tempoCount = (int) ((double) this.FirmwareTimeBase / this.Config.TimeBase);
      TempoCountEventData tempoCountEventData = new TempoCountEventData(0, tempoCount, MidiEventConvertType.SetTempoCount);
      EnvelopeBaseEventData envelopeBaseEventData = new EnvelopeBaseEventData(0, envelopeBaseCount, MidiEventConvertType.SetEnvelopeBaseCount);
      this.EventStates.Add((NY7MidiEventConvertDataBase) tempoCountEventData);
      this.EventStates.Add((NY7MidiEventConvertDataBase) envelopeBaseEventData);
    }

    protected override void AppendEndCodeEvent(long lastEventTime)
    {
      int extraEndTime = this.AdditionalEndCodeTime(60);
      // The end event time is the tempo-adjusted last event time plus the extra time from
      // AdditionalEndCodeTime(60).
      EndCodeEventData endCodeEventData = new EndCodeEventData((int) this.SeparateTempoChange(lastEventTime, this.MidiEventsInfo.LastMidiEventTime) + extraEndTime, MidiEventConvertType.EndCode);
      this.EventStates.Add((NY7MidiEventConvertDataBase) endCodeEventData);
    }

    /// <summary>
    /// Only deltas above 4095 add an event: 5000 appends a LongDeltaTime event with time 0, while
    /// 4095 or less adds nothing.
    /// </summary>
    internal void AppendLongDeltaTimeEvent(int longDeltaTime)
    {
      if (longDeltaTime <= 4095)
        return;
      LongDeltaTimeEventData longDeltaTimeEventData = new LongDeltaTimeEventData(0, longDeltaTime, MidiEventConvertType.LongDeltaTime);
      this.EventStates.Add((NY7MidiEventConvertDataBase) longDeltaTimeEventData);
    }
  }
}
