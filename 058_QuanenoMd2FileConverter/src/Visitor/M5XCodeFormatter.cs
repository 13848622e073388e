/*
 * Encodes a sequence of event-code states as 16-bit codes. M5XFormatVisitor receives each state
 * and calls formatter methods in a fixed order, and every formatter method packs fields into codes
 * and passes them to PrintCode. The base formatter sends codes to the sink its constructor chose:
 * text, an in-memory buffer that Dispose wraps in an M5xFile and writes through the output stream
 * provider, or a raw stream in little-endian order. Subclasses reuse the same visits to print a DW
 * listing with field comments or to count output bytes, and a separate visitor counts markers.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using Quaneno.Md2FileConverter.Core;
using Quaneno.Md2FileConverter.Utils;

namespace Quaneno.Md2FileConverter.Visitor
{
    /// <summary>
    /// Most codes are single, but patch and marker numbers of 63 or more take two. Every Print
    /// method goes through the virtual PrintCode, so overriding it alone changes the output of all
    /// of them.
    /// </summary>
    internal class M5XCodeFormatter : IDisposable
    {
        /// <summary>
        /// Each constructor sets exactly one of the three sinks, and PrintCode writes to whichever
        /// are non-null.
        /// </summary>
        protected readonly TextFormatWriter writer;
        /// <summary>
        /// Buffers binary codes in memory until Dispose wraps them in an M5xFile.
        /// </summary>
        protected readonly BinaryWriter writer2;
        /// <summary>
        /// Receives raw code bytes, and this formatter's Dispose disposes it, closing the stream.
        /// </summary>
        protected readonly Stream writer3;
        protected readonly ChangeNameOutputStreamProvider _outputStreamProvider;

        /// <summary>
        /// Output appears only when Dispose runs, since the codes are held in memory until then.
        /// </summary>
        public M5XCodeFormatter(ChangeNameOutputStreamProvider outputStreamProvider)
        {
            _outputStreamProvider = outputStreamProvider;
            writer = null;
            writer3 = null;
            writer2 = new BinaryWriter(new MemoryStream());
        }

        /// <summary>
        /// The formatter takes ownership of the stream and disposes it.
        /// </summary>
        public M5XCodeFormatter(Stream stream)
        {
            writer = null;
            writer3 = stream;
            writer2 = null;
        }

        protected M5XCodeFormatter(TextFormatWriter writer)
        {
            writer2 = null;
            writer3 = null;
            this.writer = writer;
        }

        /// <summary>
        /// Gives the 0 or 1 value that is shifted into each code's next-flag bit.
        /// </summary>
        protected ushort NextCode(bool nextCode)
        {
            return (ushort)(nextCode ? 1 : 0);
        }

        public virtual void PrintCode(params ushort[] codes)
        {
            foreach (var code in codes)
            {
                // The text sink gets each code as decimal digits, with no separator between codes.
                if (writer != null) writer.Write(code);
                if (writer2 != null) writer2.Write(code);
                if (writer3 != null)
                {
                    // Low byte first, so 0x3F1 goes out as F1 then 03.
                    var buffer = new byte[2];
                    buffer[0] = (byte)(code & 0xFF);
                    buffer[1] = (byte)((code >> 8) & 0xFF);
                    writer3.Write(buffer, 0, 2);
                }
            }
        }

        public virtual void PrintPitchOctaveCode(int pitch, int octave, EventState state, bool isPercussion)
        {
            // Layout: the state sits in the low bits, octave bit 2 goes to bit 3, the pitch starts
            // at bit 4, and octave bits 0 and 1 go to bits 8 and 9. The pitch is not masked, so
            // the fields stay apart only while it is below 16. Example: pitch 5 and octave 6 give
            // 0x050, 0x200 and 0x008, which is 0x258 combined with the state.
            ushort code = (ushort)((pitch << 4)
                                   | ((octave & 0x03) << 8)
                                   | ((octave & 0x04) << 1)
                                   | (int)state);
            PrintCode(code);
        }

        public virtual void PrintTickCodeAndNextContinue(int tick, bool nextContinue)
        {
            // Only the low 8 bits of the tick survive, and bit 8 carries the continue flag.
            // Example: tick 300 masks to 0x02C and becomes 0x12C with continue set.
            ushort code = (ushort)((tick & 0xFF)
                                   | (((nextContinue ? 1 : 0) << 8)));
            PrintCode(code);
        }

        public virtual void PrintChannelVelocityCode(int channel, int velocity)
        {
            // Velocity keeps 6 bits (0 to 63) and the channel keeps 2 bits at bit 8. Example:
            // channel 2 and velocity 100 give 0x224, since 100 masks to 36.
            ushort code = (ushort)((velocity & 0x3F)
                                   | ((channel & 0x03) << 8));
            PrintCode(code);
        }

        public virtual void PrintSubPathIndexCode(int index)
        {
            // The index is written as given, truncated to 16 bits.
            ushort code = (ushort)index;
            PrintCode(code);
        }

        public virtual void PrintSetTempoCode(int tempo, bool nextCode)
        {
            // Low nibble 4 marks a tempo code, bit 3 is the next flag, and the tempo keeps 6 bits
            // starting at bit 4. Example: tempo 20 with next set gives 0x14C.
            ushort code = (ushort)(4
                                   | ((tempo & 0x3F) << 4)
                                   | (NextCode(nextCode) << 3));
            PrintCode(code);
        }

        public virtual void PrintSetPatchCode(int patch, bool nextCode)
        {
            // Values of 63 and up cannot fit the 6-bit field, so 63 there acts as an escape and a
            // second code carries the full low byte, with the next flag at bit 8. Example: patch
            // 100 without next gives 0x3F1 and then 0x064.
            if (patch >= 0x3F)
            {
                ushort code1 = (ushort)(0x3F1
                                        | (NextCode(nextCode) << 3));
                ushort code2 = (ushort)((patch & 0xFF)
                                        | (NextCode(nextCode) << 8));
                PrintCode(code1, code2);
            }
            else
            {
                // Short form, where low nibble 1 marks a patch code. Example: patch 10 with next
                // set gives 0x0A9.
                ushort code = (ushort)(((patch & 0x3F) << 4)
                                       | 0x01
                                       | (NextCode(nextCode) << 3));
                PrintCode(code);
            }
        }

        public virtual void PrintInsertMarkerCode(int number, bool nextCode)
        {
            // Markers must lie from 1 to 255. Anything else throws before a code is written.
            if (number < 1 || number > 0xFF) throw new FormatException(string.Format("mark number is invalid: {0}", number));

            // Same escape scheme as PrintSetPatchCode but with low nibble 2, and number 63 already
            // takes the two-code form. Example: marker 5 without next gives 0x052.
            if (number >= 0x3F)
            {
                ushort code1 = (ushort)(0x3F2
                                        | (NextCode(nextCode) << 3));
                ushort code2 = (ushort)((number & 0xFF)
                                        | (NextCode(nextCode) << 8));
                PrintCode(code1, code2);
            }
            else
            {
                ushort code = (ushort)(((number & 0x3F) << 4)
                                       | 0x02
                                       | (NextCode(nextCode) << 3));
                PrintCode(code);
            }
        }

        public virtual void PrintEndCode()
        {
            // 0x3FF is the end code, and no next flag is attached to it.
            PrintCode(0x3FF);
        }

        public virtual void PrintStateCode(EventState state)
        {
            // Only the low 3 bits of the state are kept.
            PrintCode((ushort)((int)state & 0x07));
        }

        public virtual void PrintUseChannelCode(int useChannel)
        {
            // Channels are 1-based: 1 to 4 become 0 to 3 in bits 4 and 5, under low nibble 5.
            // Example: channel 3 gives 0x025.
            ushort code = (ushort)(5
                                   | (((useChannel - 1) & 0x03) << 4));
            PrintCode(code);
        }

        public virtual void PrintContinueCode(bool hasControl, bool isContinueEnd)
        {
            // Bit 4 flags that control codes follow, bit 5 marks the end of the continuation, and
            // the low nibble is 6. Example: both set gives 0x036.
            ushort code = (ushort)((((hasControl ? 1 : 0) | (isContinueEnd ? 2 : 0)) << 4)
                                   | 6);
            PrintCode(code);
        }

        /// <summary>
        /// Must run for buffered output to be written, and it also closes the text and raw-stream
        /// sinks.
        /// </summary>
        public virtual void Dispose()
        {
            if (writer != null) writer.Dispose();
            if (writer2 != null)
            {
                // Without a provider, the buffered codes are dropped.
                if (_outputStreamProvider != null)
                {
                    // Rewinds the buffer to read back every code written so far.
                    writer2.BaseStream.Position = 0;
                    var d = new byte[writer2.BaseStream.Length];
                    writer2.BaseStream.Read(d, 0, d.Length);
                    // The output stream is opened under the provider's Nmae value.
                    AudioManager.Write(new M5xFile(d.ToList(), null), _outputStreamProvider.Open(_outputStreamProvider.Nmae));
                }
                writer2.Dispose();
            }

            if (writer3 != null) writer3.Dispose();
        }
    }

    /// <summary>
    /// Turns every code into a DW source line followed by a comment naming its fields. Each
    /// override prints the codes through the base method and then adds tabs, the comment and a line
    /// break.
    /// </summary>
    internal class M5XCodeListingFormatter : M5XCodeFormatter
    {
        protected Md2MidiFile SourceMidiFile { get; }

        public M5XCodeListingFormatter(Md2MidiFile sourceMidiFile, Stream outStream) : base(new TextFormatWriter(outStream))
        {
            SourceMidiFile = sourceMidiFile;
        }

        /// <summary>
        /// Codes go on separate lines, but the last line is left open so the caller's comment lands
        /// after it. Example: patch 100 prints DW 0x3F1, a line break, then DW 0x064 followed by
        /// the Timbre comment.
        /// </summary>
        public override void PrintCode(params ushort[] codes)
        {
            var isFirst = true;
            foreach (var code in codes)
            {
                if (!isFirst) { PrintEndOfLine(); }
                // At least three hex digits, padded with zeros.
                writer.Write(string.Format("DW\t0x{0:X3}", code));
                isFirst = false;
            }
        }

        public void PrintComment(string comment)
        {
            writer.Write("; " + comment);
        }

        public void PrintEndOfLine()
        {
            writer.Write("\r\n");
        }

        public void PrintTab(int num)
        {
            for (var i = 0; i < num; i++)
                writer.Write("\t");
        }

        public override void PrintContinueCode(bool hasControl, bool isContinueEnd)
        {
            base.PrintContinueCode(hasControl, isContinueEnd);
            PrintTab(2);
            PrintComment(string.Format("Case: 0x{0}, Continue{1}", 0x06, isContinueEnd ? " End" : ""));
            PrintEndOfLine();
        }

        public override void PrintPitchOctaveCode(int pitch, int octave, EventState state, bool isPercussion)
        {
            base.PrintPitchOctaveCode(pitch, octave, state, isPercussion);
            PrintTab(2);
            // GetSourcePitch returns -1 when no pitch maps to this value, and then only the state
            // is shown.
            var sourcePitch = pitch.GetSourcePitch();
            if (sourcePitch < 0)
            {
                PrintComment(string.Format("Case: 0x{0:X}", (int)state));
            }
            else
            {
                // For notes the octave is shown plus 2, which reverses the 2 the visitor subtracts
                // for non-SFX notes. Percussion instead shows a single number: the source pitch
                // plus 12 per octave.
                PrintComment(isPercussion ?
                             string.Format("Case: 0x{0:X}, Drum: {1}", (int)state, sourcePitch + octave * 12) :
                             string.Format("Case: 0x{0:X}, Note On: {1}{2}", (int)state, sourcePitch.GetPitchText(), octave + 2));
            }
            PrintEndOfLine();
        }

        public override void PrintTickCodeAndNextContinue(int tick, bool nextContinue)
        {
            base.PrintTickCodeAndNextContinue(tick, nextContinue);
            PrintTab(2);
            PrintComment(string.Format("Length: {0}", tick));
            PrintEndOfLine();
        }

        public override void PrintChannelVelocityCode(int channel, int velocity)
        {
            base.PrintChannelVelocityCode(channel, velocity);
            PrintTab(2);
            PrintComment(string.Format("Ch: {0}, Vel: {1}", channel, velocity));
            PrintEndOfLine();
        }

        public override void PrintSubPathIndexCode(int index)
        {
            base.PrintSubPathIndexCode(index);
            PrintTab(2);
            PrintComment(string.Format("Index of subpatch: {0}", index));
            PrintEndOfLine();
        }

        public override void PrintSetTempoCode(int tempo, bool nextCode)
        {
            base.PrintSetTempoCode(tempo, nextCode);
            PrintTab(2);
            PrintComment(string.Format("Tempo: {0}, Next: {1}", tempo, nextCode ? 1 : 0));
            PrintEndOfLine();
        }

        public override void PrintSetPatchCode(int patch, bool nextCode)
        {
            base.PrintSetPatchCode(patch, nextCode);
            PrintTab(2);
            PrintComment(string.Format("Timbre: {0}", patch));
            PrintEndOfLine();
        }

        public override void PrintInsertMarkerCode(int number, bool nextCode)
        {
            base.PrintInsertMarkerCode(number, nextCode);
            PrintTab(2);
            PrintComment(string.Format("Marker: {0}", number));
            PrintEndOfLine();
        }

        public override void PrintStateCode(EventState state)
        {
            base.PrintStateCode(state);
            PrintTab(2);
            PrintComment(string.Format("Case: 0x{0}", (int)state));
            PrintEndOfLine();
        }

        public override void PrintUseChannelCode(int useChannel)
        {
            base.PrintUseChannelCode(useChannel);
            PrintTab(2);
            PrintComment(string.Format("Use Ch: {0}", useChannel));
            PrintEndOfLine();
        }

        public override void PrintEndCode()
        {
            base.PrintEndCode();
            PrintTab(2);
            PrintComment("End");
            PrintEndOfLine();
        }

        public void PrintSplitLine()
        {
            writer.Write(";================================================");
        }

        public void PrintOffset(long offset)
        {
            // The offset is divided by ConversionSettings.TickRate before being placed on track 1
            // as a measure, beat and tick.
            var location = Md2MidiFile.CreateLocation(SourceMidiFile, 1, (long)(offset / ConversionSettings.TickRate));
            PrintComment(string.Format("{0} Track{1}, M{2}:B{3}:T{4}", offset, location.Track, location.Measure, location.Beat, location.Tick));
        }
    }

    /// <summary>
    /// Walks the states and issues formatter calls in the order each state needs. Which sink
    /// receives them depends on the constructor chosen.
    /// </summary>
    internal class M5XFormatVisitor : IEventCodeStateVisitor
    {
        protected M5XCodeFormatter Formatter { get; set; }
        /// <summary>
        /// Read only to decide whether a note gets a sub patch index. The length counter passes
        /// null and never reads it.
        /// </summary>
        protected IPatchCollection PatchTable { get; }

        internal M5XFormatVisitor(IPatchCollection patchTable, ChangeNameOutputStreamProvider outputStreamProvider)
        {
            Formatter = new M5XCodeFormatter(outputStreamProvider);
            PatchTable = patchTable;
        }

        internal M5XFormatVisitor(IPatchCollection patchTable, Stream stream)
        {
            Formatter = new M5XCodeFormatter(stream);
            PatchTable = patchTable;
        }

        internal M5XFormatVisitor(IPatchCollection patchTable, M5XCodeFormatter formatter)
        {
            Formatter = formatter;
            PatchTable = patchTable;
        }

        private void VisitControlEventCodes(System.Collections.Generic.List<ControlEventCode> controlEventCodes)
        {
            // Every control code except the last gets its next flag set, which chains them.
            // Example: three codes get true, true, false.
            for (var j = 0; j < controlEventCodes.Count; j++)
            {
                var hasNext = !(j == controlEventCodes.Count - 1);
                OutputControlEventCode(controlEventCodes[j], hasNext);
            }
        }

        protected virtual void OutputControlEventCode(ControlEventCode eventCode, bool hasNext)
        {
            // Control codes of other types print nothing, and an end code ignores hasNext.
            if (eventCode is SetTempoEventCode)
            {
                var sc = (eventCode as SetTempoEventCode);
                var tempo = sc.Tempo;
                Formatter.PrintSetTempoCode(tempo, hasNext);
            }
            else if (eventCode is PatchChangeEventCode)
            {
                var sc = (eventCode as PatchChangeEventCode);
                var patchIndex = sc.Patch;
                Formatter.PrintSetPatchCode(patchIndex, hasNext);
            }
            else if (eventCode is InsertMarkerEventCode)
            {
                var sc = (eventCode as InsertMarkerEventCode);
                var number = sc.Number;
                Formatter.PrintInsertMarkerCode(number, hasNext);
            }
            else if (eventCode is EndEventCode)
            {
                Formatter.PrintEndCode();
            }
        }

        protected virtual void VisitInitialEventCode(InitialEventCode eventCode)
        {
            // Only use-channel codes are printed; other initial codes are skipped.
            if (eventCode is UseChannelEventCode)
            {
                var uc = (eventCode as UseChannelEventCode);
                Formatter.PrintUseChannelCode(uc.UseChannel);
            }
        }

        public virtual void VisitInitialState(InitialState state)
        {
            Formatter.PrintStateCode(EventState.Initial);
            foreach (var initialEventCode in state.InitialEventCodes)
            {
                VisitInitialEventCode(initialEventCode);
            }
        }

        public virtual void VisitNoteOnlyState(NoteOnOnlyState state)
        {
            var noteOnEventCode = state.NoteOnEventCode;
            var plitch = noteOnEventCode.Pitch.GetMappingPitch();
            // The octave is pitch / 12, reduced by 2 unless the note is SFX. Example: pitch 60
            // gives octave 5, which becomes 3 for an ordinary note.
            var octave = noteOnEventCode.Pitch / 12;
            octave = noteOnEventCode.IsSFX ? octave : octave - 2;
            // The four codes always come in this order: pitch and octave, channel and velocity,
            // sub patch index, then length.
            Formatter.PrintPitchOctaveCode(plitch, octave, EventState.NoteOnOnly, noteOnEventCode.IsSFX);
            Formatter.PrintChannelVelocityCode(noteOnEventCode.Channel, noteOnEventCode.Velocity);
            PrintSubPatchIndexCode(noteOnEventCode);
            Formatter.PrintTickCodeAndNextContinue(noteOnEventCode.Length, state.HasContinue);
        }

        /// <summary>
        /// SFX and mute notes always get index 0, and a known non-percussion patch gets the
        /// position of its used content in SubPatches. In every other case no code is written, so
        /// the state is one code shorter.
        /// </summary>
        protected virtual void PrintSubPatchIndexCode(NoteOnEventCode noteOnEventCode)
        {
            if (noteOnEventCode.IsSFX || noteOnEventCode.IsMute)
            {
                Formatter.PrintSubPathIndexCode(0);
            }
            else if (PatchTable.ContainsItem(noteOnEventCode.UsedPatch))
            {
                var patch = noteOnEventCode.UsedPatch;
                if (!patch.IsPercussion)
                {
                    var content = noteOnEventCode.UsedPatchContent;
                    if (content != null && patch.SubPatches.Contains(content))
                    {
                        var index = patch.SubPatches.IndexOf(content);
                        Formatter.PrintSubPathIndexCode(index);
                    }
                }
            }
        }

        public virtual void VisitNoteOnWithControlState(NoteOnWithControlState state)
        {
            var noteOnEventCode = state.NoteOnEventCode;
            var plitch = noteOnEventCode.Pitch.GetMappingPitch();
            var octave = noteOnEventCode.Pitch / 12;
            octave = noteOnEventCode.IsSFX ? octave : octave - 2;
            Formatter.PrintPitchOctaveCode(plitch, octave, EventState.NoteOnWithControl, noteOnEventCode.IsSFX);
            Formatter.PrintChannelVelocityCode(noteOnEventCode.Channel, noteOnEventCode.Velocity);
            PrintSubPatchIndexCode(noteOnEventCode);
            Formatter.PrintTickCodeAndNextContinue(noteOnEventCode.Length, state.HasContinue);
            // The same four codes as a plain note come first, and the control codes follow,
            // chained by their next flags.
            VisitControlEventCodes(state.ControlEventCodes);
        }

        public virtual void VisitControlOnlyState(ControlOnlyState state)
        {
            // A state with only controls opens with a bare state code instead of a note.
            Formatter.PrintStateCode(EventState.ControlOnly);
            VisitControlEventCodes(state.ControlEventCodes);
        }

        public virtual void VisitMuteOnlyState(MuteOnlyState state)
        {
            var noteOnEventCode = state.NoteOnEventCode;
            // Mute states carry pitch, octave and velocity 0, and only the state value tells them
            // apart from notes.
            Formatter.PrintPitchOctaveCode(0, 0, EventState.MuteOnly, false);
            Formatter.PrintChannelVelocityCode(noteOnEventCode.Channel, 0);
            PrintSubPatchIndexCode(noteOnEventCode);
            Formatter.PrintTickCodeAndNextContinue(noteOnEventCode.Length, state.HasContinue);
        }

        public virtual void VisitMuteWitchControlState(MuteWitchControlState state)
        {
            var noteOnEventCode = state.NoteOnEventCode;
            Formatter.PrintPitchOctaveCode(0, 0, EventState.MuteWitchControl, false);
            Formatter.PrintChannelVelocityCode(noteOnEventCode.Channel, 0);
            PrintSubPatchIndexCode(noteOnEventCode);
            Formatter.PrintTickCodeAndNextContinue(noteOnEventCode.Length, state.HasContinue);
            VisitControlEventCodes(state.ControlEventCodes);
        }

        public virtual void VisitContinueAndControlState(ContinueAndControlState state)
        {
            var continueEventCode = state.ContinueEventCode;
            // The control flag is set whenever the state has any control codes, and those codes
            // then follow the length.
            Formatter.PrintContinueCode((state.ControlEventCodes.Count > 0), state.IsContinueEnd);
            Formatter.PrintChannelVelocityCode(continueEventCode.Channel, 0);
            Formatter.PrintTickCodeAndNextContinue(continueEventCode.Length, state.HasContinue);
            VisitControlEventCodes(state.ControlEventCodes);
        }

        public virtual void Dispose()
        {
            // Disposing the formatter is what writes or closes the output.
            Formatter?.Dispose();
        }
    }

    /// <summary>
    /// Runs the normal visits through a formatter that only counts, so Length gives 2 bytes for
    /// each code the visits issue.
    /// </summary>
    internal class M5XFormatLengthCounter : M5XFormatVisitor
    {
        /// <summary>
        /// The base builds a stream formatter on a throwaway MemoryStream, which is replaced at
        /// once by the counting formatter. The null patch table is never read.
        /// </summary>
        public M5XFormatLengthCounter() : base(null, new MemoryStream())
        {
            Formatter = new M5XFormatLengthCounter.M5XCodeLengthCountFormatter(this);
            Length = 0;
        }

        public int Length { get; private set; }

        /// <summary>
        /// Counts one code for the sub patch index in every note and mute state, whatever the
        /// patch.
        /// </summary>
        protected override void PrintSubPatchIndexCode(NoteOnEventCode noteOnEventCode)
        {
            Formatter.PrintCode(0);
        }

        private class M5XCodeLengthCountFormatter : M5XCodeFormatter
        {
            private readonly M5XFormatLengthCounter _counter;

            internal M5XCodeLengthCountFormatter(M5XFormatLengthCounter counter) : base(new MemoryStream())
            {
                _counter = counter;
            }

            public override void PrintCode(params ushort[] codes)
            {
                // Adds 2 bytes per code and writes nothing. Example: a patch number of 100 adds 4.
                _counter.Length += 2 * codes.Length;
            }
        }
    }

    /// <summary>
    /// Counts insert marker codes among the control codes of every visited state. States without
    /// control codes add nothing.
    /// </summary>
    internal class M5XMarkerCounter : IEventCodeStateVisitor
    {
        public void Dispose()
        {
        }

        public void VisitInitialState(InitialState state)
        {
        }

        public void VisitNoteOnlyState(NoteOnOnlyState state)
        {
        }

        public void VisitNoteOnWithControlState(NoteOnWithControlState state)
        {
            Cal(state.ControlEventCodes);
        }

        public void VisitControlOnlyState(ControlOnlyState state)
        {
            Cal(state.ControlEventCodes);
        }

        public void VisitMuteOnlyState(MuteOnlyState state)
        {
        }

        public void VisitMuteWitchControlState(MuteWitchControlState state)
        {
            Cal(state.ControlEventCodes);
        }

        public void VisitContinueAndControlState(ContinueAndControlState state)
        {
            Cal(state.ControlEventCodes);
        }

        private void Cal(System.Collections.Generic.IEnumerable<ControlEventCode> controlEventCodes)
        {
            foreach (var controlEventCode in controlEventCodes)
            {
                if (controlEventCode is InsertMarkerEventCode)
                {
                    Count++;
                }
            }
        }

        public int Count { get; private set; }
    }

    /// <summary>
    /// Brackets each state's listing with an offset comment line before it and a separator line
    /// after it.
    /// </summary>
    internal class M5XDwFormatVisitor : M5XFormatVisitor
    {
        internal M5XDwFormatVisitor(Md2MidiFile sourceMidiFile, IPatchCollection patchTable, Stream outStream)
            : base(patchTable, new M5XCodeListingFormatter(sourceMidiFile, outStream))
        {
        }

        /// <summary>
        /// The casts rely on the constructor having installed an M5XCodeListingFormatter.
        /// </summary>
        public override void VisitInitialState(InitialState state)
        {
            ((M5XCodeListingFormatter)Formatter).PrintOffset(state.Offset);
            ((M5XCodeListingFormatter)Formatter).PrintEndOfLine();
            base.VisitInitialState(state);
            ((M5XCodeListingFormatter)Formatter).PrintSplitLine();
            ((M5XCodeListingFormatter)Formatter).PrintEndOfLine();
        }

        public override void VisitNoteOnlyState(NoteOnOnlyState state)
        {
            ((M5XCodeListingFormatter)Formatter).PrintOffset(state.Offset);
            ((M5XCodeListingFormatter)Formatter).PrintEndOfLine();
            base.VisitNoteOnlyState(state);
            ((M5XCodeListingFormatter)Formatter).PrintSplitLine();
            ((M5XCodeListingFormatter)Formatter).PrintEndOfLine();
        }

        public override void VisitNoteOnWithControlState(NoteOnWithControlState state)
        {
            ((M5XCodeListingFormatter)Formatter).PrintOffset(state.Offset);
            ((M5XCodeListingFormatter)Formatter).PrintEndOfLine();
            base.VisitNoteOnWithControlState(state);
            ((M5XCodeListingFormatter)Formatter).PrintSplitLine();
            ((M5XCodeListingFormatter)Formatter).PrintEndOfLine();
        }

        public override void VisitControlOnlyState(ControlOnlyState state)
        {
            ((M5XCodeListingFormatter)Formatter).PrintOffset(state.Offset);
            ((M5XCodeListingFormatter)Formatter).PrintEndOfLine();
            base.VisitControlOnlyState(state);
            ((M5XCodeListingFormatter)Formatter).PrintSplitLine();
            ((M5XCodeListingFormatter)Formatter).PrintEndOfLine();
        }

        public override void VisitMuteOnlyState(MuteOnlyState state)
        {
            ((M5XCodeListingFormatter)Formatter).PrintOffset(state.Offset);
            ((M5XCodeListingFormatter)Formatter).PrintEndOfLine();
            base.VisitMuteOnlyState(state);
            ((M5XCodeListingFormatter)Formatter).PrintSplitLine();
            ((M5XCodeListingFormatter)Formatter).PrintEndOfLine();
        }

        public override void VisitMuteWitchControlState(MuteWitchControlState state)
        {
            ((M5XCodeListingFormatter)Formatter).PrintOffset(state.Offset);
            ((M5XCodeListingFormatter)Formatter).PrintEndOfLine();
            base.VisitMuteWitchControlState(state);
            ((M5XCodeListingFormatter)Formatter).PrintSplitLine();
            ((M5XCodeListingFormatter)Formatter).PrintEndOfLine();
        }

        public override void VisitContinueAndControlState(ContinueAndControlState state)
        {
            ((M5XCodeListingFormatter)Formatter).PrintOffset(state.Offset);
            ((M5XCodeListingFormatter)Formatter).PrintEndOfLine();
            base.VisitContinueAndControlState(state);
            ((M5XCodeListingFormatter)Formatter).PrintSplitLine();
            ((M5XCodeListingFormatter)Formatter).PrintEndOfLine();
        }
    }

    /// <summary>
    /// Writes text to a stream, with numeric values written as decimal digits.
    /// </summary>
    internal class TextFormatWriter
    {
        protected StreamWriter StreamWriter { get; private set; }

        public TextFormatWriter(Stream output)
        {
            StreamWriter = new StreamWriter(output);
        }

        /// <summary>
        /// Flushes and closes the StreamWriter, which also closes the stream under it. Later calls
        /// to Dispose do nothing.
        /// </summary>
        public void Dispose()
        {
            if (StreamWriter != null)
            {
                StreamWriter.Flush();
                StreamWriter.Close();
                StreamWriter = null;
            }
        }

        public void Write(string value)
        {
            StreamWriter.Write(value);
        }

        public void Write(byte value)
        {
            StreamWriter.Write(value);
        }

        public void Write(short value)
        {
            StreamWriter.Write(value);
        }

        public void Write(int value)
        {
            StreamWriter.Write(value);
        }

        public void Write(long value)
        {
            StreamWriter.Write(value);
        }

        public void Write(ushort value)
        {
            StreamWriter.Write(value);
        }

        public void Write(uint value)
        {
            StreamWriter.Write(value);
        }

        public void Write(ulong value)
        {
            StreamWriter.Write(value);
        }
    }
}
