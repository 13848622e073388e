/*
 * Converts a set of MIDI files into per-channel timelines of event-code states and packs each
 * timeline into an M5X file. Convert runs ConvertMidiFile on each file; that method flattens and
 * sorts the MIDI events and hands each one to a converter made by Create. The converters call back
 * into Continue, Mute, NoteOn, SetControl and SetInitial. Each call either starts a new span on
 * its channel through TryNewState, with the gap before it padded by mutes, or passes the event to
 * the channel's last state, which may replace itself through ChangeState. Helper and
 * CurrentMidiFile are reset for each file, while ErrorHandler and PatchTable collect results
 * across all files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Quaneno.Md2FileConverter;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Core;
using Quaneno.Md2FileConverter.Core;
using Quaneno.Md2FileConverter.Utils;
using Quaneno.Util;
using Quaneno.Md2FileConverter.Collection;

namespace Quaneno.Md2FileConverter.Conversions
{
    class EventCodeStateConversion
    {
        public Md2FileConverterOptions Options { get; private set; }
        /// <summary>
        /// Files are converted in the order they were passed to the constructor.
        /// </summary>
        readonly List<Md2MidiFile> midiFiles = new List<Md2MidiFile>();
        internal Md2MidiFile CurrentMidiFile { get; private set; }
        internal ErrorHandler ErrorHandler { get; }
        internal IdbFileV2Format IdbFile { get; private set; }
        /// <summary>
        /// ConvertMidiFile replaces this for each file, so it holds only the current file's channel
        /// states. It is null until the first file starts.
        /// </summary>
        internal ConversionHelper Helper { get; private set; }
        /// <summary>
        /// One table is shared by every file in a Convert call, and its contents become the
        /// result's UsedPatches.
        /// </summary>
        internal PatchTable PatchTable { get; }

        public EventCodeStateConversion(IEnumerable<Md2MidiFile> midiFiles, IdbFileV2Format idbFile, Md2FileConverterOptions options)
        {
            ErrorHandler = new ErrorHandler();
            PatchTable = new PatchTable();
            Options = options;
            IdbFile = idbFile;
            this.midiFiles.AddRange(midiFiles);
        }

        public Md2FileConvertToM5XFileResult Convert(IProgressHandler handler, CancellationToken cancellationToken = default)
        {
            try
            {
                // Reserves 0 to 99 of the caller's progress for the per-file tasks, and the outer
                // finally reports 100 last. With no handler, no progress is tracked.
                var progressProvider = handler == null ? null : new MultiTaskProgressProvider(midiFiles.Count, new RangeProgressHandler(handler, 0, 99));
                var result = new Md2FileConvertToM5XFileResult();
                var convertedFiles = new List<KeyValuePair<Md2MidiFile, M5XFile>>();

                foreach(var midiFile in midiFiles)
                {
                    var taskHandler = progressProvider?.CreateWrapperHandlerForTask();
                    try
                    {
                        // A file whose conversion reports an error is left out of the result. The
                        // errors it raised stay in ErrorHandler, so they are still returned.
                        if(ConvertMidiFile(midiFile, out EventCodeStateCollection eventStates) == Md2FileConverterResults.Error)
                        {
                            continue;
                        }

                        var m5XFile = new M5XFile(midiFile.Name, eventStates);
                        convertedFiles.Add(new KeyValuePair<Md2MidiFile, M5XFile>(midiFile, m5XFile));

                        // Cancellation is checked only after a file has been converted and stored,
                        // so a file already in progress runs to its end. The FaultException ends
                        // the whole call, and no result is returned.
                        if(cancellationToken.IsCancellationRequested)
                        {
                            var message = MessageServices.GetMaessage(MidiErrorCode.E000C);
                            throw new FaultException<string>(message, new Exception(message));
                        }
                    }
                    finally
                    {
                        // Marks the file's task as done even when the file is skipped or an
                        // exception is thrown.
                        taskHandler?.ProgressChange(100);
                    }
                }

                foreach(IdbFileV2Patch patch in this.PatchTable)
                {
                    result.UsedPatches.Add(patch);
                }

                foreach(var convertedFile in convertedFiles)
                {
                    result.AddM5XFile(convertedFile.Key, convertedFile.Value);
                }

                foreach(var error in this.ErrorHandler.Errors)
                {
                    result.Errors.Add(error);
                }

                return result;
            }
            finally
            {
                handler?.ProgressChange(100);
            }
        }

        internal void ChangeState(IConversionState state)
        {
            Helper.ChangeLastEventStateOf(state.Channel, state);
        }
        /// <summary>
        /// All five event entry points follow one pattern: first try to start a new span, and only
        /// if TryNewState refuses, hand the event to the channel's last state. That state is never
        /// null here, because TryNewState always accepts on a channel that has no states.
        /// </summary>
        internal void Continue(ContinueEventCode eventCode)
        {
            if(!TryNewState(new ContinueAndControlConversionState(eventCode)))
            {
                var lastState = (IConversionState)Helper.LastEventStateOf(eventCode.Channel);
                try
                {
                    lastState.Continue(this, eventCode);
                }
                catch(ConversionStateException ex)
                {
                    // Overlap exceptions become warnings. Any other ConversionStateException is
                    // rethrown to the caller.
                    this.CatchConversionStateException(ex);
                }
            }
        }

        internal void Mute(NoteOnEventCode eventCode)
        {
            if(!TryNewState(new MuteOnlyConversionState(eventCode)))
            {
                var lastState = (IConversionState)Helper.LastEventStateOf(eventCode.Channel);
                try
                {
                    lastState.Mute(this, eventCode);
                }
                catch(ConversionStateException ex)
                {
                    this.CatchConversionStateException(ex);
                }
            }
        }
        /// <summary>
        /// Returns false when the note overlaps the channel's last state and is left out, so the
        /// caller adds no continue codes for it.
        /// </summary>
        internal bool NoteOn(NoteOnEventCode eventCode)
        {
            if(!TryNewState(new NoteOnOnlyConversionState(eventCode)))
            {
                var lastState = (IConversionState)Helper.LastEventStateOf(eventCode.Channel);
                try
                {
                    lastState.NoteOn(this, eventCode);
                }
                catch(ConversionStateException ex)
                {
                    this.CatchConversionStateException(ex);
                    return false;
                }
            }
            return true;
        }
        internal void SetControl(ControlEventCode eventCode)
        {
            if(!TryNewState(new ControlOnlyConversionState(eventCode)))
            {
                var lastState = (IConversionState)Helper.LastEventStateOf(eventCode.Channel);
                try
                {
                    lastState.SetControl(this, eventCode);
                }
                catch(ConversionStateException ex)
                {
                    this.CatchConversionStateException(ex);
                }
            }
        }
        internal void SetInitial(InitialEventCode eventCode)
        {
            if(!TryNewState(new InitialConversionState(eventCode)))
            {
                var lastState = (IConversionState)Helper.LastEventStateOf(eventCode.Channel);
                try
                {
                    lastState.SetInitial(this, eventCode);
                }
                catch(ConversionStateException ex)
                {
                    this.CatchConversionStateException(ex);
                }
            }
        }
        /// <summary>
        /// Closes the timeline with an end code on channel 0, placed at the right edge of the last
        /// state in sorted order. An empty timeline gets no end code.
        /// </summary>
        private void AppendEndCode(ref EventCodeStateCollection eventStates)
        {
            if(eventStates.Count > 0)
            {
                var endState = new ControlOnlyConversionState(new EndEventCode(eventStates[eventStates.Count - 1].Bounds.Right) { Channel = 0 });
                eventStates.Add(endState);
            }
        }
        /// <summary>
        /// Pads channels with mutes so that every channel ends where the longest one does. For
        /// example, if channel 0 ends at 100 and channel 1 ends at 40, channel 1 gets mutes from 40
        /// with a total length of 60.
        /// </summary>
        private void AppendLastMuteEvent()
        {
            var dictionary = new Dictionary<int, IEventCodeState>();

            foreach(var ch in Helper.GetChannels())
            {
                var lastState = Helper.LastEventStateOf(ch);
                if(lastState != null)
                {
                    dictionary[ch] = lastState;
                }
            }


            IEventCodeState longTimeEventState = null;

            foreach(var ch in dictionary.Keys)
            {
                // Uses a strict comparison, so on a tie the first channel found is kept.
                if(longTimeEventState == null || (longTimeEventState.Bounds.Right < dictionary[ch].Bounds.Right))
                {
                    longTimeEventState = dictionary[ch];
                }
            }

            if(longTimeEventState != null)
            {
                foreach(var ch in dictionary.Keys)
                {
                    var l = longTimeEventState.Bounds.Right;
                    var r = dictionary[ch].Bounds.Right;

                    if(r < l)
                    {
                        // Goes through Mute(int, long, int), so a long gap is cut into pieces of
                        // at most 255.
                        Mute(dictionary[ch].Channel, r, (int)(l - r));
                    }

                }
            }
        }

        /// <summary>
        /// Handles a control event that lands inside the channel's last span. The span is cut at
        /// the control's offset, and the remainder becomes a new state that carries the control
        /// codes. Only ControlOnly states that start strictly after the existing span's offset are
        /// split. Every other case returns false and is left to the remaining checks in
        /// TryNewState.
        /// </summary>
        private bool CheckAndSplitExistedStateContainsWith(IEventCodeState existedState, IEventCodeState newState)
        {
            var channel = newState.Channel;
            var resut = false;

            //既に処理したスペースに含まれていれば、,スペースを分割する
            //その後はいずれ矛盾を解決すべき処理が続くことになる
            //具体的には以前に行った処理への続行指定など
            if(existedState.Bounds.Contains(newState.Offset))
            {
                if(newState.State == EventState.ControlOnly)
                {
                    if(newState.Offset > existedState.Offset)
                    {
                        var controlOnlyState = newState as ControlOnlyState;
                        var befLength = existedState.Length;
                        // Shortens the span so it ends at the control's offset. For a span at 10
                        // with length 20 and Bounds.Right 30, a control at 18 leaves a length of
                        // 20 - 12 = 8, and afterLength below becomes 12.
                        existedState.Length = existedState.Length - (int)Math.Abs(newState.Offset - existedState.Bounds.Right);

                        newState.Offset = existedState.Bounds.Right;
                        var afterLength = befLength - existedState.Length;

                        IEventCodeState continueState = null;
                        switch(existedState.State)
                        {
                            case EventState.NoteOnOnly:
                            case EventState.NoteOnWithControl:
                                //既存の処理が音が続くものであるときは、途切れた部分を継続処理する
                                continueState = new ContinueAndControlConversionState(new ContinueEventCode(channel, newState.Offset, afterLength, true), controlOnlyState.ControlEventCodes);
                                NewState(continueState);
                                resut = true;
                                break;
                            case EventState.MuteOnly:
                            case EventState.MuteWitchControl:
                                //継続しないのでノートオン処理からの残りをアタック付きで新規に指定
                                continueState = new MuteWitchControlConversionState(new NoteOnEventCode(channel, newState.Offset, afterLength), controlOnlyState.ControlEventCodes);
                                NewState(continueState);
                                resut = true;
                                break;
                            // A continued span is cut the same way as a sounding note, and its own
                            // continue code is rebuilt below.
                            case EventState.ContinueAndControl:
                                continueState = new ContinueAndControlConversionState(new ContinueEventCode(channel, newState.Offset, afterLength, true), controlOnlyState.ControlEventCodes);
                                NewState(continueState);
                                resut = true;
                                break;
                        }

                        // Links the cut span to the state that now holds its remainder. States
                        // that are not an EventCodeState get no link.
                        if(continueState != null)
                        {
                            if(existedState is EventCodeState)
                            {
                                ((EventCodeState)existedState).ContinueEventCodeState = continueState;
                            }
                        }

                        //続行指定のEventCodeにもこの分割の影響が及んでいるので処理する
                        if(resut)
                        {
                            // The cut continue span keeps its continue code's channel, offset and
                            // length, but the code is rebuilt with false as its flag.
                            if(existedState is ContinueAndControlConversionState)
                            {
                                var befContinueEventCode = ((ContinueAndControlConversionState)existedState).ContinueEventCode;
                                ((ContinueAndControlConversionState)existedState).ContinueEventCode = new ContinueEventCode(befContinueEventCode.Channel, befContinueEventCode.Offset, befContinueEventCode.Length, false);
                            }
                        }
                    }
                }
            }
            return resut;
        }
        /// <summary>
        /// Merges every channel's states into one collection ordered by EventStateComparison:
        /// initial states first, then by offset, then by channel.
        /// </summary>
        private void CombineEvents(out EventCodeStateCollection eventStates)
        {
            eventStates = new EventCodeStateCollection();

            foreach(var state in Helper.GetEventCodeStateses().SelectMany(states => states))
            {
                eventStates.Add(state);
            }

            eventStates.Sort(EventStateComparison);
        }

        /// <summary>
        /// Runs the whole pipeline for one file. Every event is converted even after an error, so
        /// all of the file's problems are reported in one pass.
        /// </summary>
        private Md2FileConverterResults ConvertMidiFile(Md2MidiFile midiFile, out EventCodeStateCollection eventStates)
        {
            // エラーが１つでもあればtrue
            var isError = false;

            // A fresh helper drops all channel states left from the previous file.
            Helper = new ConversionHelper(midiFile);
            foreach(var ts in midiFile.TimeSignatures)
            {
                Helper.TimeSignatures.Add(ts);
            }

            CurrentMidiFile = midiFile;
            eventStates = new EventCodeStateCollection();

            // Scales MIDI ticks to 24 units per quarter note. At 480 ticks per quarter the rate is
            // 0.05, so a 960-tick half note becomes 48 units. The value is set again for each
            // file.
            ConversionSettings.TickRate = 24.0 / midiFile.DeltaTicksPerQuarterNote;

            MidiEventPrepare(midiFile, out IList<MidiEventWrapper> midiEventWrappers);


            foreach(var midiEventWrapper in midiEventWrappers)
            {
                MidiEventConvert eventConvert = this.Create(this, midiEventWrapper.Track, midiEventWrapper.MidiEvent);

                if(eventConvert.Execute() == Md2FileConverterResults.Error)
                {
                    isError = true;
                }
            }

            // Order matters here. The padding mutes must be in the channel lists before the lists
            // are merged, and the initial state and end code are added at the two ends of the list
            // after it is sorted.
            AppendLastMuteEvent();

            CombineEvents(out eventStates);

            InsertInitialEvent(ref eventStates);

            AppendEndCode(ref eventStates);

            if(!isError)
            {
                return Md2FileConverterResults.Success;
            }
            else
            {
                return Md2FileConverterResults.Error;
            }
        }

        private void InsertInitialEvent(ref EventCodeStateCollection eventStates)
        {
            var initialEventCodes = new List<InitialEventCode>();
            // Adds one initial state that carries the channel count, and only when the file has
            // channels and at least one state.
            if(Helper.ChannelCount > 0)
            {
                if(eventStates.Count > 0)
                {
                    InitialEventCode initialEventCode = new UseChannelEventCode(0, Helper.ChannelCount);
                    initialEventCodes.Add(initialEventCode);

                    eventStates.Insert(0, new InitialConversionState(initialEventCode));
                }
            }
        }

        /// <summary>
        /// Flattens all tracks into one list of events, each tagged with the track number it will
        /// be converted under, then sorts the list by time, track and command code.
        /// </summary>
        private void MidiEventPrepare(MidiFile midiFile, out IList<MidiEventWrapper> outMidiEventWrappers)
        {
            outMidiEventWrappers = new List<MidiEventWrapper>();

            for(var trackNum = 0; trackNum < midiFile.Events.Tracks; trackNum++)
            {
                MidiEvent prev = null;
                foreach(var midiEvent in midiFile.Events.GetTrackEvents(trackNum))
                {
                    //コンバートされた場合に使用するトラック番号
                    var convertTrack = trackNum;
                    // In a format 0 file with a single track, each event's MIDI channel is used as
                    // its track number.
                    if(midiFile.FileFormat == 0 && midiFile.Tracks == 1)
                    {
                        convertTrack = midiEvent.Channel;
                    }

                    switch(midiEvent.CommandCode)
                    {
                        case MidiCommandCode.MetaEvent:
                            if(midiEvent is MetaEvent metaEvent)
                            {
                                if(metaEvent.MetaEventType == MetaEventType.Marker)
                                {
                                    // Markers whose text does not parse as an InsertMarker are
                                    // dropped, and the continue also skips the update of prev. A
                                    // marker that parses is moved to the track it names.
                                    if(!(metaEvent is TextEvent textEvent && InsertMarker.TryParse(textEvent.Text, out InsertMarker insertMarker)))
                                    {
                                        continue;
                                    }
                                    convertTrack = insertMarker.Track;
                                }
                                else if(metaEvent.MetaEventType == MetaEventType.SetTempo)
                                {
                                    //テンポ情報はトラック0に格納されるため、ファイルベースの場合は、
                                    //persuVPianoToneデータの影響を受けないチャンネルに割り当てる。
                                    if(convertTrack == 0)
                                    {
                                        convertTrack = 1;
                                    }
                                }
                            }
                            break;
                    }

                    // Drops an event that equals the one kept just before it. Because prev resets
                    // for each track, equal events in different tracks are both kept.
                    if(!midiEvent.Equals(prev))
                    {
                        outMidiEventWrappers.Add(new MidiEventWrapper(convertTrack, midiEvent));
                        prev = midiEvent;
                    }
                }
            }

            ((List<MidiEventWrapper>)outMidiEventWrappers).Sort(MidiEventComparison);
        }

        /// <summary>
        /// Splits a silent gap into mute codes of at most 255 units each. A length of 600 at offset
        /// 40 gives 255 at 40, 255 at 295 and 90 at 550. A length of zero or less adds nothing.
        /// </summary>
        private void Mute(int channel, long offset, int length)
        {
            var o = offset;
            var l = length;

            while(l > 0)
            {
                var peaceLen = l;

                if(l > 255)
                {
                    peaceLen = 255;
                }

                var mute = new NoteOnEventCode(channel, o, peaceLen);

                Mute(mute);

                l -= peaceLen;
                o += peaceLen;
            }
        }

        /// <summary>
        /// Measures the silence between the end of the channel's last span (its Offset plus Length)
        /// and the new state. For a channel's first state, the gap runs from 0. A last span at 10
        /// with length 8 and a new state at 30 gives a mute from 18 with length 12. Each mute piece
        /// then starts where the last span ends, so its own call here finds no gap.
        /// </summary>
        private void MuteOf(IEventCodeState state)
        {
            var ch = state.Channel;
            var lastState = Helper.LastEventStateOf(ch);

            int len = 0;

            //初めてのイベントならオフセット値ぶんの無音のMute命令、など
            if(lastState == null)
            {
                len = (int)state.Offset;
            }
            else
            {
                len = (int)(state.Offset - (lastState.Offset + lastState.Length));
            }

            long? l1 = lastState?.Offset;
            long? l2 = lastState?.Length;

            long l = (l1 + l2) ?? 0;

            Mute(ch, (long)l, len);
        }

        /// <summary>
        /// Mutes are added before the state itself, so the channel's list stays in time order.
        /// </summary>
        private void NewState(IEventCodeState state)
        {
            //これからセットするイベントの状況から遡って無音部分を補充する
            MuteOf(state);

            Helper.AddEventCodeState(state.Channel, state);
        }

        /// <summary>
        /// Returns false when the new state does not start after the channel's last state has
        /// ended and no split applied; the caller then hands the event to that state.
        /// </summary>
        private bool TryNewState(IEventCodeState newState)
        {
            var channel = newState.Channel;
            var lastEventState = Helper.LastEventStateOf(channel);

            if(lastEventState != null)
            {
                if(CheckAndSplitExistedStateContainsWith(lastEventState, newState))
                {
                    return true;
                }

                //最後のイベント以降ならば新規の状態を挿入できる
                if(lastEventState.Offset < newState.Offset && lastEventState.Bounds.Right <= newState.Offset)
                {
                    NewState(newState);

                    return true;
                }
            }
            else
            {
                NewState(newState);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Initial states sort ahead of every other state. The rest are ordered by offset, then by
        /// channel.
        /// </summary>
        private static int EventStateComparison(IEventCodeState x, IEventCodeState y)
        {
            // InitialConversionStateを優先的に並べる
            if(!(x is InitialConversionState) && y is InitialConversionState) return 1;
            if(x is InitialConversionState && !(y is InitialConversionState)) return -1;

            if(x.Offset < y.Offset) return -1;
            if(x.Offset > y.Offset) return 1;

            if(x.Channel < y.Channel) return -1;
            if(x.Channel > y.Channel) return 1;

            return 0;
        }

        /// <summary>
        /// Orders by absolute time, then by converted track, then by the numeric command code.
        /// List.Sort is not stable, so events that are equal on all three keys may swap places.
        /// </summary>
        private static int MidiEventComparison(MidiEventWrapper x, MidiEventWrapper y)
        {
            if(x.MidiEvent.AbsoluteTime < y.MidiEvent.AbsoluteTime) return -1;
            if(x.MidiEvent.AbsoluteTime > y.MidiEvent.AbsoluteTime) return 1;

            if(x.Track < y.Track) return -1;
            if(x.Track > y.Track) return 1;

            if(x.MidiEvent.CommandCode < y.MidiEvent.CommandCode) return -1;
            if(x.MidiEvent.CommandCode > y.MidiEvent.CommandCode) return 1;

            return 0;
        }


        /// <summary>
        /// Only overlap exceptions are recorded, as warnings tied to the output M5X file name and
        /// to the MIDI track and offset of the event involved. Any other exception is rethrown.
        /// </summary>
        private void CatchConversionStateException(Exception e)
        {

            if(e is OverlapPreviousStateException overlapE)
            {
                var eventCode = overlapE.EventCode;
                this.ErrorHandler.AddError(Path.ChangeExtension(CurrentMidiFile.Name, FileType.M5X.GetFileTypeExtension()),
                    overlapE.Message, 
                    true, 
                    Md2MidiFile.CreateLocation(this.CurrentMidiFile, Helper.GetMidiTrackByConvertChannel(eventCode.Channel), eventCode.Offset));
            }
            else
            {
                throw e;
            }

        }

        /// <summary>
        /// Picks the converter for one MIDI event. Note-on events, patch changes on non-percussion
        /// channels and meta events get real converters. Percussion patch changes and every other
        /// command code get a NullEventConvert.
        /// </summary>
        public MidiEventConvert Create(EventCodeStateConversion conversion, int track, MidiEvent midiEvent)
        {
            switch(midiEvent.CommandCode)
            {
                case MidiCommandCode.NoteOn:
                    return new NoteOnEventConvert(conversion, track, midiEvent as NoteOnEvent);
                case MidiCommandCode.PatchChange:
                    if(!MidiEventHelper.IsPercussionChannel(midiEvent.Channel))
                        return new PatchChangeEventConvert(conversion, track, midiEvent as PatchChangeEvent);
                    return new NullEventConvert(conversion);
                case MidiCommandCode.MetaEvent:
                    return new MetaEventConvert(conversion, track, midiEvent as MetaEvent);
                default:
                    return new NullEventConvert(conversion);
            }
        }
    }
}
