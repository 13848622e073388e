/*
 * Converts a MIDI file into lists of 16-bit opcodes from T2XOPCode for at most two output
 * channels, and can also write an output file with the NY2D extension and a readable .lst listing.
 * Every public entry point clears the message list, opens the data into a new CMidiFile, then runs
 * Parse, EventsFilter and AllocateOutputChannel in that order. Each of these stages reads and
 * rewrites the shared m_lstDataList, and EventsFilter also builds notePair, which
 * AllocateOutputChannel checks. The output methods then walk the finished list and ask T2XOPCode
 * for the opcodes of each event. Cancellation is checked between and inside the stages and raises
 * a FaultException carrying CANCEL_ENCODING, which Convert turns into a result code while
 * TriedConvert lets it reach the caller. Because every stage works on instance fields, calls on
 * one instance must not overlap.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Midi;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace Quaneno.MIDIConverter.NY2
{
    internal class T2ABMidiConverter : IMidiConverter
    {
        #region Fields

        /// <summary>
        /// Parsed MIDI file of the current conversion. Each entry point replaces it with a new
        /// instance before opening the data, and the later stages read Format, Division,
        /// MicrosecondPerBeat and the time signature list from it, so it must stay untouched until
        /// the output methods have finished.
        /// </summary>
        public MidiFile CMidiFile;
        /// <summary>
        /// Path of the source MIDI. Convert sets it from the configuration and TriedConvert from
        /// the stream's FilePath. OutputNewT2xFile reads the file at this path again, and result
        /// file names are derived from it.
        /// </summary>
        protected string m_strMidiFilePathName;
        protected IInstrumentProfiler m_iInstProfiler;
        /// <summary>
        /// Tempo in beats per minute, taken from the first tempo meta event Parse finds. It is
        /// assigned only when such an event exists, so a file without one leaves the previous value
        /// in place (0 on a fresh instance). It is written into the file info of the outputs.
        /// </summary>
        protected ushort Tempo
        {
            get;
            set;
        }

        /// <summary>
        /// Warnings and errors of one conversion. Every public entry point clears it first,
        /// AddConvertedMessage appends to it, and every result object is handed this list. In
        /// Convert, a non-empty list changes an otherwise successful code to WarningMsgs.
        /// </summary>
        protected List<NY2ConverterMessage> messages = new List<NY2ConverterMessage>();

        /// <summary>
        /// MIDI檔轉為T2X檔的指令
        /// </summary>
        protected T2xOPCode T2XOPCode = new T2xOPCode();

        /// <summary>
        /// 流水MIDI檔資料
        /// </summary>
        protected List<IMidiConverterEvent> m_lstDataList = new List<IMidiConverterEvent>();

        /// <summary>
        /// 輸出結果Log顯示轉換資料
        /// </summary>
        protected List<IMidiConverterEvent> m_lstOutputDataList = new List<IMidiConverterEvent>();

        /// <summary>
        /// 各音符對映起止時間
        /// </summary>
        protected Dictionary<IMidiConverterNoteEvent, IMidiConverterNoteEvent> notePair = new Dictionary<IMidiConverterNoteEvent, IMidiConverterNoteEvent>();

        /// <summary>
        ///方便Tick Class 使用的Tick縮放比例(預設為1)
        /// </summary>
        protected double m_dTickCalculateRate = 1.0;

        /// <summary>
        /// 最大Channel數目
        /// </summary>
        protected int maxChannel = -1;

        /// <summary>
        /// Scratch string that holds the last text fetched from MessageFactory until it is passed
        /// to AddConvertedMessage.
        /// </summary>
        protected string message = string.Empty;

        protected string t2xName = string.Empty;

        /// <summary>
        /// Matches the older marker syntax: 'ch', channel digits 0 or 1, '=' and one keyword such
        /// as timbre, patch, square, c, sus, combine, nl, short, sl, long, a, on, off, fn, fe,
        /// ascend, descend, d, or a number. The level keywords accept an optional 'r' prefix, and
        /// letters match in either case. After a match, Parse expects '=' at index 3 and reads the
        /// channel digit at index 2.
        /// </summary>
        protected Regex ny2abMarkerRegex = new Regex(@"^([Cc][Hh][0-1]+=[Tt][Ii][Mm][Bb][Rr][Ee])|^([Cc][Hh][0-1]+=[Pp][Aa][Tt][Cc][Hh])|^([Cc][Hh][0-1]+=[Ss][Qq][Uu][Aa][Rr][Ee])|
                                                         |^([Cc][Hh][0-1]+=[Cc])|^([Cc][Hh][0-1]+=[Ss][Uu][Ss])|^([Cc][Hh][0-1]+=[Cc][Oo][Mm][Bb][Ii][Nn][Ee])|
                                                         |^([Cc][Hh][0-1]+=[Nn][Ll])|^([Cc][Hh][0-1]+=[Ss][Hh][Oo][Rr][Tt])|^([Cc][Hh][0-1]+=[Ss][Ll])|^([Cc][Hh][0-1]+=[Ll][Oo][Nn][Gg])|
                                                         |^([Cc][Hh][0-1]+=[Rr]?[Aa])|^([Cc][Hh][0-1]+=[Rr]?[Oo][Nn][1-4]?)|^([Cc][Hh][0-1]+=[Rr]?[Oo][Ff][Ff][1-2]?)|
                                                         |^([Cc][Hh][0-1]+=[Rr]?[Ff][Nn])|^([Cc][Hh][0-1]+=[Rr]?[Dd][Ee][Ss][Cc][Ee][Nn][Dd])|^([Cc][Hh][0-1]+=[Rr]?[33])|^([Cc][Hh][0-1]+=[Rr]?[66])|
                                                         |^([Cc][Hh][0-1]+=[Rr]?[Ff][Ee])|^([Cc][Hh][0-1]+=[Rr]?[100])|^([Cc][Hh][0-1]+=[Rr]?[0])|
                                                         |^([Cc][Hh][0-1]+=[Rr]?[Aa][Ss][Cc][Ee][Nn][Dd])|^([Cc][Hh][0-1]+=[Rr]?[Dd])");

        /// <summary>
        /// Matches the newer marker syntax of five dash-separated fields: T1–T2, C1, Q1–Q8 or
        /// E1–E2, then three numeric fields, then a final 0 or 1 that Parse uses as the channel.
        /// Only the first and the last field are read after the match.
        /// </summary>
        protected Regex ny2abNewMarkerRegex = new Regex(@"^([Tt][1-2]-[0-9]+-[0-9]+-[0-9]+-[0-1])|^([Cc][1]-[0-9]+-[0-9]+-[0-9]+-[0-1])|^([Qq][1-8]-[0-9]+-[0-9]+-[0-9]+-[0-1])|
                                                          |^([Ee][1-2]-[0-9]+-[0-9]+-[0-9]+-[0-1])");

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Default Constructor of Converter Class
        /// </summary>
        public T2ABMidiConverter()
        {
            m_lstDataList.Clear();
            m_lstOutputDataList.Clear();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Main Convert function
        /// </summary>
        /// <param name="configure">編碼設定(Midi檔路徑及檔名)</param>
        /// <returns></returns>
        public virtual MelodyEncodeResult Convert(MelodyEncodingConfigure configure)
        {
            // Runs the whole pipeline: open the MIDI data, Parse, EventsFilter,
            // AllocateOutputChannel, OutputT2XFile, and OutputListFile when requested. Each stage
            // returns a MessageCode. The first code that is not OK ends the run with a result that
            // has no data but does carry the file name and the collected messages.
            try
            {
                // Checked before any file access, so a request that is already cancelled ends here
                // without opening anything.
                if (configure.Token.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                messages.Clear();
                // A new MidiFile for each run, so nothing parsed in an earlier conversion leaks
                // into this one.
                CMidiFile = new MidiFile();

                //宣告開啟Midi檔
                m_strMidiFilePathName = configure.FilePath;

                EncodeFileMemoryStream stream;
                // A stream supplied by the caller is used as it is. Otherwise the whole file is
                // copied into a byte array and wrapped in a new EncodeFileMemoryStream tagged with
                // the path, and the using blocks close the file handle before parsing starts.
                if (configure.Stream != null)
                {
                    stream = configure.Stream;
                }
                else
                {
                    using (var fileStream = new FileStream(configure.FilePath, FileMode.Open, FileAccess.Read))
                    using (var fileStreamFrom = new EncodeFileMemoryStream(fileStream))
                    {
                        var fileBuffer = new byte[fileStreamFrom.Length];
                        fileStreamFrom.Read(fileBuffer, 0, fileBuffer.Length);
                        stream = new EncodeFileMemoryStream(fileBuffer, configure.FilePath);
                    }
                }

                if (configure.Token.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                // Open reports failure by returning false instead of throwing, and that case
                // becomes OPENEDMIDIFAILED.
                if (CMidiFile.Open(stream, configure.Token) == false)
                {
                    return new MelodyEncodeResult(MessageCode.OPENEDMIDIFAILED, Path.GetFileName(configure.FilePath), messages, null);
                }

                if (configure.Token.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                //宣告解析Function
                var result = Parse(CMidiFile, configure.Token);

                // Parse fails with NOTRACK when the file has no tracks, and with OVER2TRACKS when
                // notes use more than two distinct channels.
                if (result != MessageCode.OK)
                {
                    //解析Midi檔Function，回傳Resut結果
                    return new MelodyEncodeResult(result, Path.GetFileName(configure.FilePath), messages, null);
                }

                if (configure.Token.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                //Data Structure of List 過濾Function
                result = EventsFilter(configure.Token);

                // EventsFilter stops with NONOTE when Parse produced no events. It stops with
                // BeatLengthZero when a paired note-on has zero length, and in that case it also
                // leaves an error entry in messages.
                if (result != MessageCode.OK)
                {
                    return new MelodyEncodeResult(result, Path.GetFileName(configure.FilePath), messages, null);
                }

                if (configure.Token.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                //宣告編碼方法Function
                result = AllocateOutputChannel(CMidiFile, configure.Token);

                // AllocateOutputChannel stops with NOTQUANTIZE when a note length is not a whole
                // number of Division/16 ticks. It stops with NotCombineInFirstNote when a sustain
                // marker lands on an event at tick 0.
                if (result != MessageCode.OK)
                {
                    return new MelodyEncodeResult(result, Path.GetFileName(configure.FilePath), messages, null);
                }

                if (configure.Token.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                //編碼成T2x檔Function，回傳Result結果
                var convertResult = OutputT2XFile(configure.IsOutputT2xFile, configure.FilePath, configure.OutFilePath, configure.EncodeCh0NodePatch, configure.EncodeCh1NodePatch, configure.ChannelCount, configure.EncoderType, configure.Token);
                // OutputT2XFile builds its own result that holds both opcode buffers. A failed
                // result is returned unchanged, and a successful one becomes the return value
                // below, possibly with its code replaced.
                if (convertResult.Code != MessageCode.OK)
                {
                    return convertResult;
                }

                if (configure.Token.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                //宣告編碼後.lst檔Function
                if (configure.IsOutputWarningMessage)
                {
                    // The listing is written only when warning output is requested. It feeds the
                    // same finished event list through T2XOPCode again, so each listed opcode
                    // corresponds to an event of the binary output.
                    result = OutputListFile(configure.FilePath, configure.OutFilePath, configure.EncodeCh0NodePatch, configure.EncodeCh1NodePatch);

                    if (result != MessageCode.OK)
                    {
                        return new MelodyEncodeResult(result, Path.GetFileName(configure.FilePath), messages, null);
                    }
                }

                if (configure.Token.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                // Warnings such as dropped chord notes or overlapping notes do not fail the
                // conversion. They only switch the code to WarningMsgs, and the encoded buffers
                // are still returned.
                if (messages.Count != 0)
                {
                    convertResult.Code = MessageCode.WarningMsgs;
                    return convertResult;
                }

                if (configure.Token.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                return convertResult;
            }
            catch (FaultException<MessageCode> ex)
            {
                // Cancellation, and any stage that throws FaultException, ends here with the code
                // the exception carried and without encoded data.
                return new MelodyEncodeResult(ex.Code, Path.GetFileName(configure.FilePath), messages, null);
            }
            catch
            {
                // Any other exception, for example a missing file when the FileStream is opened,
                // is reported as MIDI_ENCODING_ERROR and the exception itself is discarded.
                return new MelodyEncodeResult(MessageCode.MIDI_ENCODING_ERROR, Path.GetFileName(configure.FilePath), messages, null);
            }
        }

        /// <summary>
        /// Runs the same stages as Convert on a stream that is already loaded, but finishes with
        /// TriedOutputT2xFile, which only checks that every event yields opcodes and writes
        /// nothing. There is no try block, so cancellation reaches the caller as a FaultException
        /// carrying CANCEL_ENCODING. On success m_lstDataList keeps the finished event list, and
        /// T2xConverter and VerifyFileSupportResult read it afterwards.
        /// </summary>
        public virtual MelodyEncodeResult TriedConvert(EncodeFileMemoryStream stream, PatchSettingType encodeCh0NodePatch, PatchSettingType encodeCh1NodePatch, CancellationToken token)
        {
            if (token.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            messages.Clear();
            CMidiFile = new MidiFile();

            // The path comes from the stream itself, so a later OutputNewT2xFile reads the file at
            // the stream's path.
            m_strMidiFilePathName = stream.FilePath;

            if (token.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            if (CMidiFile.Open(stream, token) == false)
            {
                return new MelodyEncodeResult(MessageCode.OPENEDMIDIFAILED, Path.GetFileName(stream.FilePath), messages, null);
            }

            if (token.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            //宣告解析Function
            var parseResult = Parse(CMidiFile, token);

            if (parseResult != MessageCode.OK)
            {
                //解析Midi檔Function，回傳Resut結果
                return new MelodyEncodeResult(parseResult, Path.GetFileName(stream.FilePath), messages, null);
            }

            if (token.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            //Data Structure of List 過濾Function
            var checkResult = EventsFilter(token);

            if (checkResult != MessageCode.OK)
            {
                return new MelodyEncodeResult(checkResult, Path.GetFileName(stream.FilePath), messages, null);
            }

            if (token.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            //宣告編碼方法Function
            checkResult = AllocateOutputChannel(CMidiFile, token);

            if (checkResult != MessageCode.OK)
            {
                return new MelodyEncodeResult(checkResult, Path.GetFileName(stream.FilePath), messages, null);
            }

            if (token.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            // No buffers are built here. The dry run returns NOTQUANTIZE when T2XOPCode gives an
            // empty opcode list for any event on channel 0 or 1.
            MessageCode res = TriedOutputT2xFile(encodeCh0NodePatch, encodeCh1NodePatch, token);
            if (res != MessageCode.OK)
            {
                return new MelodyEncodeResult(res, Path.GetFileName(stream.FilePath), messages, null);
            }

            if (token.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            // Success carries the messages but no encoded data. Unlike Convert, a non-empty
            // message list does not change the code here.
            return new MelodyEncodeResult(MessageCode.OK, Path.GetFileName(stream.FilePath), messages, null);
        }

        /// <summary>
        /// T2x轉換器
        /// </summary>
        /// <param name="configure">編碼設定(檔名路徑)</param>
        /// <returns></returns>
        public virtual MelodyEncodeResult T2xConverter(MelodyEncodingConfigure configure)
        {
            // Checks the MIDI through TriedConvert and, if it converts cleanly, returns the MIDI
            // file's own bytes instead of encoded opcodes. Messages are cleared here and again
            // inside TriedConvert.
            messages.Clear();

            EncodeFileMemoryStream stream;
            // Same loading rule as Convert: a supplied stream is used first, otherwise the file is
            // read fully into memory and the handle is closed.
            if (configure.Stream != null)
            {
                stream = configure.Stream;
            }
            else
            {
                using (var fileStream = new FileStream(configure.FilePath, FileMode.Open, FileAccess.Read))
                using (var fileStreamFrom = new EncodeFileMemoryStream(fileStream))
                {
                    var fileBuffer = new byte[fileStreamFrom.Length];
                    fileStreamFrom.Read(fileBuffer, 0, fileBuffer.Length);
                    stream = new EncodeFileMemoryStream(fileBuffer, configure.FilePath);
                }
            }

            MelodyEncodeResult encodeResult = TriedConvert(stream, configure.EncodeCh0NodePatch, configure.EncodeCh1NodePatch, configure.Token);
            // A failure code is wrapped again under the configured file name, together with the
            // messages TriedConvert collected.
            if (encodeResult.Code != MessageCode.OK)
            {
                return new MelodyEncodeResult(encodeResult.Code, Path.GetFileName(configure.FilePath), messages, null);
            }

            // Depends on m_lstDataList still holding the events TriedConvert left behind, because
            // OutputNewT2xFile first checks that the list is not empty.
            return OutputNewT2xFile(configure.IsOutputT2xFile, configure.FilePath, configure.OutFilePath);
        }

        /// <summary>
        /// Checks whether a MIDI file can be converted and, if it can, reports play time, tempo and
        /// channel count without keeping any opcodes. The file is loaded into memory and run
        /// through TriedConvert. The end tick of the last note in the filtered events gives the
        /// play time, and a second read of the file with NAudio gives the track count.
        /// </summary>
        public ToneMelodyFileSupportResult VerifyFileSupportResult(ToneMelodyFileConfig fileConfig)
        {
            messages.Clear();
            double sumDelta = 0;
            using (FileStream fileStreamFrom = new FileStream(fileConfig.FilePath, FileMode.Open, FileAccess.Read))
            using (EncodeFileMemoryStream fileStream = new EncodeFileMemoryStream(fileStreamFrom))
            {
                byte[] fileStreamBuffer = new byte[fileStream.Length];
                fileStream.Read(fileStreamBuffer, 0, fileStreamBuffer.Length);
                EncodeFileMemoryStream originalStream = new EncodeFileMemoryStream(fileStreamBuffer, fileConfig.FilePath);
                // The new CancellationTokenSource is never kept or cancelled, so the cancellation
                // checks inside TriedConvert cannot fire here.
                MelodyEncodeResult encodeFileResult = TriedConvert(originalStream, fileConfig.EncodeCh0NodePatch, fileConfig.EncodeCh1NodePatch, new CancellationTokenSource().Token);
                if (encodeFileResult.Code != MessageCode.OK)
                {
                    return new ToneMelodyFileSupportResult(encodeFileResult.Code, Path.GetFileName(fileConfig.FilePath), messages);
                }
            }

            if (m_lstDataList.Count <= 0)
            {
                return new ToneMelodyFileSupportResult(MessageCode.NONOTE, Path.GetFileName(fileConfig.FilePath), messages);
            }

            // Scans from the end for the last note event, whose Time plus DeltaTime is the end of
            // the music in ticks. If no note event remains, sumDelta stays 0 and the play time
            // comes out as 0.
            for (int i = m_lstDataList.Count - 1; i > -1; i--)
            {
                if (m_lstDataList[i].EventType == E_MidiConverterEvents.eMCE_Note)
                {
                    sumDelta = m_lstDataList[i].Time + m_lstDataList[i].DeltaTime;
                    break;
                }
            }

            try
            {
                // NAudio counts every track in the file and one is subtracted, so a file with
                // three tracks reports 2 channels. Any failure to read the file here falls into
                // the catch below and yields OPENEDMIDIFAILED.
                int maxTracks = new NAudio.Midi.MidiFile(fileConfig.FilePath, false).Tracks - 1;
                // Ticks become beats through Division, microseconds through MicrosecondPerBeat,
                // then milliseconds. For example, 1920 ticks at Division 480 are 4 beats; at
                // 500000 microseconds per beat that is 2,000,000 microseconds, or 2000 ms. The
                // uint cast drops any fraction.
                uint playTimeLengthMilseconds = (uint)((sumDelta / CMidiFile.Division) * CMidiFile.MicrosecondPerBeat / 1000);
                // A zero Tempo, as on a fresh instance whose file had no tempo event, is reported
                // as 100.
                if (Tempo == 0)
                {
                    Tempo = 100;
                }
                var t2xFileInfo = new T2xFileInfo
                {
                    PlayTime = playTimeLengthMilseconds,
                    Tempo = Tempo,
                    ChannelCount = (byte)maxTracks
                };
                // A derived class can stamp its own values here. The base version sets
                // EncodeFormat to 0.
                WriteT2xFamily(t2xFileInfo);
                return new ToneMelodyFileSupportResult(t2xFileInfo, Path.GetFileName(fileConfig.FilePath), messages);
            }
            catch
            {
                return new ToneMelodyFileSupportResult(MessageCode.OPENEDMIDIFAILED, Path.GetFileName(fileConfig.FilePath), messages);
            }
        }

        /// <summary>
        /// Dry run of OutputT2XFile with a channel count of 2. Each event is handed to T2XOPCode
        /// the same way, and each opcode list is only checked for being non-empty. Markers are
        /// skipped, note-offs with no rest produce nothing, and the first empty list ends the run
        /// with NOTQUANTIZE.
        /// </summary>
        protected virtual MessageCode TriedOutputT2xFile(PatchSettingType encodeCh0NodePatch, PatchSettingType encodeCh1NodePatch, CancellationToken cancellationToken)
        {
            if (m_lstDataList.Count <= 0)
            {
                return MessageCode.NONOTE;
            }

            foreach (IMidiConverterEvent iEvent in m_lstDataList)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                // Events on channels above 1 are passed over, just as OutputT2XFile does when it
                // is given two channels.
                if (iEvent.Channel <= 1)
                {
                    if (iEvent.EventType == E_MidiConverterEvents.eMCE_None)
                    {
                        bool bRtn = WriteDataToT2xFile(T2XOPCode.Mute(iEvent, iEvent.DeltaTime, CMidiFile.Division));

                        if (bRtn == false)
                        {
                            return MessageCode.NOTQUANTIZE;
                        }
                    }
                    else if (iEvent.EventType == E_MidiConverterEvents.eMCE_Note)
                    {
                        IMidiConverterNoteEvent iConverterEvent = iEvent as IMidiConverterNoteEvent;

                        if (iConverterEvent.NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOn)
                        {
                            bool bRtn = WriteDataToT2xFile(T2XOPCode.Note(iConverterEvent, CMidiFile.Division, encodeCh0NodePatch, encodeCh1NodePatch, CaculateLocation2(iConverterEvent.Time)));

                            if (bRtn == false)
                            {
                                return MessageCode.NOTQUANTIZE;
                            }
                        }
                        else if (iConverterEvent.NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOff)
                        {
                            // A note-off with zero DeltaTime has no rest after it and emits
                            // nothing. A positive one becomes a Mute for the rest length.
                            if (iConverterEvent.DeltaTime > 0)
                            {
                                bool bRtn = WriteDataToT2xFile(T2XOPCode.Mute(iConverterEvent, iConverterEvent.DeltaTime, CMidiFile.Division));

                                if (bRtn == false)
                                {
                                    return MessageCode.NOTQUANTIZE;
                                }
                            }
                        }
                    }
                    else if (iEvent.EventType == E_MidiConverterEvents.eMCE_End)
                    {
                        bool bRtn = WriteDataToT2xFile(T2XOPCode.End());

                        if (bRtn == false)
                        {
                            return MessageCode.NOTQUANTIZE;
                        }
                    }
                }
            }

            return MessageCode.OK;
        }

        /// <summary>
        /// Counterpart of the BinaryWriter overload, used by the dry run. It writes nothing and
        /// only reports whether the opcode list holds at least one value.
        /// </summary>
        private bool WriteDataToT2xFile(List<ushort> t2xData)
        {
            if (t2xData.Count <= 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// new NY2 open file
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        protected virtual MelodyEncodeResult OutputNewT2xFile(bool isOutputT2xFile, string filePath, string outFilePath)
        {
            // Returns the source MIDI bytes unchanged as both the plain and the encoded buffer,
            // after checking that the conversion left events behind. When file output is
            // requested, the bytes are copied to the output path with a .mid extension, and an
            // empty outFilePath falls back to filePath.
            if (m_lstDataList.Count <= 0)
            {
                return new MelodyEncodeResult(MessageCode.NONOTE, Path.GetFileName(m_strMidiFilePathName), messages, null);
            }

            // Reads from m_strMidiFilePathName, not from the in-memory stream, so the file must
            // still exist on disk even when a stream was supplied.
            var fileBuffer = File.ReadAllBytes(m_strMidiFilePathName);

            if (isOutputT2xFile)
            {
                File.WriteAllBytes(Path.ChangeExtension(string.IsNullOrEmpty(outFilePath) ? filePath : outFilePath, "mid"), fileBuffer);
            }

            return new MelodyEncodeResult(fileBuffer.ToList(), fileBuffer.ToList(), Path.GetFileName(m_strMidiFilePathName), messages, null);
        }

        /// <summary>
        /// Applied to every file info this class produces, in VerifyFileSupportResult and
        /// OutputT2XFile. Being virtual, a derived converter can override it to set a different
        /// EncodeFormat.
        /// </summary>
        protected virtual void WriteT2xFamily(T2xFileInfo fileInfo)
        {
            fileInfo.EncodeFormat = 0;
        }

        /// <summary>
        /// 解析輸入Midi檔
        /// </summary>
        /// <param name="cMidiFile">MidiFile Class 物件</param>
        /// <returns></returns>
        protected virtual MessageCode Parse(MidiFile cMidiFile, CancellationToken cancellationToken)
        {
            // Builds m_lstDataList from every track. Note-on and note-off events become converter
            // note events with compact channel numbers, the first tempo event sets Tempo, and
            // marker text in either syntax becomes marker events. All other events are ignored.
            // Returns NOTRACK for a file without tracks and OVER2TRACKS when notes use more than
            // two distinct channels.
            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            // Maps each source channel (format 0) or track-derived channel (other formats) to a
            // compact index in the order first seen. Its final Count is the number of distinct
            // note channels.
            Dictionary<int, int> noteChannel = new Dictionary<int, int>();


            if (cMidiFile.TrackCount <= 0)
            {
                return MessageCode.NOTRACK;
            }

            m_lstDataList.Clear();

            // Only the first tempo event is used; later tempo changes do not affect Tempo.
            bool isFirst = true;

            uint trackIdx;
            uint readTrackIdx;
            // trackIdx counts the tracks consumed, up to TrackCount. readTrackIdx is the index
            // passed to TrackDataList and moves ahead whenever TrackDataList returns null, so
            // empty track slots are skipped without using up an iteration.
            for (trackIdx = 0, readTrackIdx = 0; trackIdx < cMidiFile.TrackCount; trackIdx++, readTrackIdx++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                List<IMidiEvent> iList;

                while (true)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                    }

                    iList = cMidiFile.TrackDataList(readTrackIdx);
                    if (iList != null)
                    {
                        break;
                    }

                    ++readTrackIdx;
                }

                foreach (IMidiEvent iEvent in iList)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                    }

                    if (MidiDef.IsChannelEvent((int)iEvent.EventType))
                    {
                        //Channel Event
                        if (iEvent.EventType == E_MidiEvents.eME_NoteOn || iEvent.EventType == E_MidiEvents.eME_NoteOff)
                        {
                            // A note-off, or a note-on with velocity 0 as the MIDI standard
                            // allows, becomes a NoteOff converter event. Any other note-on becomes
                            // NoteOn. The pitch is the MIDI note number.
                            IMidiConverterNoteEvent iConverterEvent = iEvent.EventType == E_MidiEvents.eME_NoteOff || ((IMidiNoteEvent)iEvent).Velocity <= 0 ? new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff) : new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOn);
                            iConverterEvent.Pitch = ((IMidiNoteEvent)iEvent).NoteNumber;

                            // Format 0 keeps all notes on one track, so channels come from the
                            // MIDI channel: the first channel seen becomes 0, the second becomes
                            // 1, and Track is Channel + 1. For example, notes first on MIDI
                            // channel 9 and then on channel 2 get channels 0 and 1 and tracks 1
                            // and 2.
                            if (cMidiFile.Format == 0)
                            {

                                if (noteChannel.ContainsKey(((IMidiNoteEvent)iEvent).Channel) == false)
                                {
                                    noteChannel[((IMidiNoteEvent)iEvent).Channel] = noteChannel.Count;
                                }

                                iConverterEvent.Channel = noteChannel[((IMidiNoteEvent)iEvent).Channel];
                                iConverterEvent.Track = iConverterEvent.Channel + 1;
                            }
                            else
                            {
                                // Other formats take the channel from the track position: track
                                // index 1 gives channel 0 and Track 1, track index 2 gives channel
                                // 1 and Track 2. Here noteChannel only counts distinct channels;
                                // the stored value is not used.
                                iConverterEvent.Channel = (int)readTrackIdx - 1;

                                if (noteChannel.ContainsKey(iConverterEvent.Channel) == false)
                                {
                                    noteChannel[iConverterEvent.Channel] = noteChannel.Count;
                                }

                                iConverterEvent.Track = (int)readTrackIdx;
                            }

                            // DeltaTime starts as the raw MIDI delta and Time as the absolute
                            // tick. EventsFilter later overwrites DeltaTime on paired notes with
                            // note lengths and rest lengths.
                            iConverterEvent.DeltaTime = ((IMidiNoteEvent)iEvent).DeltaTime;
                            iConverterEvent.Time = iEvent.Time;
                            m_lstDataList.Add(iConverterEvent);
                        }
                    }
                    else if (MidiDef.IsMetaEvent((int)iEvent.EventType))
                    {
                        //Meta Event
                        if (((IMidiMetaEvent)iEvent).MetaEventType == E_MidiMetaSubEvents.eMME_Tempo)
                        {
                            if (isFirst == true)
                            {
                                this.Tempo = 0;
                                // Converts microseconds per beat to beats per minute, rounded:
                                // 500000 gives 60000000 / 500000 = 120. The zero assignment just
                                // before has no effect, because this line overwrites it.
                                this.Tempo = (ushort)Math.Round(60000000d / (iEvent as IMidiTempoEvent).MicrosecondPerBeat);
                                isFirst = false;
                            }
                        }
                        else if (((IMidiMetaEvent)iEvent).MetaEventType == E_MidiMetaSubEvents.eMME_Marcker)
                        {
                            IMidiMarkerEvent iMarkerEvent = iEvent as IMidiMarkerEvent;

                            try
                            {
                                // A marker with null text is skipped. Any exception while reading
                                // a marker, such as a channel character that is not a digit, is
                                // swallowed by the empty catch, so only that marker is lost and
                                // parsing goes on.
                                if (iMarkerEvent.Text != null)
                                {
                                    if (ny2abMarkerRegex.IsMatch(iMarkerEvent.Text))
                                    {
                                        string markerAddr;
                                        // Lower-casing makes the keyword comparisons below
                                        // case-insensitive. The keyword is everything after the
                                        // '=' at index 3, so only a single-digit channel gives a
                                        // usable marker.
                                        if (iMarkerEvent.Text.ToLower()[3] == '=')
                                        {
                                            //Ch1=Timbre
                                            markerAddr = iMarkerEvent.Text.ToLower().Substring(4, iMarkerEvent.Text.Length - 4);
                                        }
                                        else
                                        {
                                            //that's impossible because already pass the ny2abMarkerRegex
                                            continue;
                                        }

                                        if (markerAddr != string.Empty)
                                        {
                                            // Keywords starting with o, a, d or f, and the numbers
                                            // 0, 33, 66 and 100, become type O markers whose
                                            // OutputLed comes from the switch. Paired words share
                                            // a value: on1, a and ascend all give 0, while off and
                                            // 0 give 7.
                                            if (markerAddr[0].CompareTo('o') == 0 || markerAddr[0].CompareTo('a') == 0 || markerAddr[0].CompareTo('d') == 0 ||
                                               markerAddr[0].CompareTo('f') == 0 || markerAddr == "0" || markerAddr == "33" || markerAddr == "66" || markerAddr == "100")
                                            {
                                                // Channel, Track and MarkerChannel all come from the
                                                // digit at index 2 of the original text, so 'ch1=on'
                                                // gives channel 1, Track 2, OutputLed 6.
                                                var marker = new MidiConverterMarkerEvent
                                                {
                                                    Time = iEvent.Time,
                                                    Channel = System.Convert.ToInt32(iMarkerEvent.Text[2].ToString()),
                                                    Track = System.Convert.ToInt32(iMarkerEvent.Text[2].ToString()) + 1,
                                                    MarkerChannel = System.Convert.ToUInt32(iMarkerEvent.Text[2].ToString()),
                                                    MarkerType = "O"
                                                };
                                                // A keyword that passes the first-letter test but is
                                                // not listed, such as 'online', reaches default and
                                                // the marker is dropped. The continue moves on to
                                                // the next MIDI event of the track.
                                                switch (markerAddr)
                                                {
                                                    case "on1":
                                                    case "a":
                                                    case "ascend":
                                                        marker.OutputLed = 0;
                                                        break;

                                                    case "off1":
                                                    case "d":
                                                    case "descend":
                                                        marker.OutputLed = 1;
                                                        break;

                                                    case "off2":
                                                    case "33":
                                                        marker.OutputLed = 2;
                                                        break;

                                                    case "on2":
                                                    case "66":
                                                        marker.OutputLed = 3;
                                                        break;

                                                    case "on3":
                                                    case "fn":
                                                        marker.OutputLed = 4;
                                                        break;

                                                    case "on4":
                                                    case "fe":
                                                        marker.OutputLed = 5;
                                                        break;

                                                    case "on":
                                                    case "100":
                                                        marker.OutputLed = 6;
                                                        break;

                                                    case "off":
                                                    case "0":
                                                        marker.OutputLed = 7;
                                                        break;
                                                    default:
                                                        continue;
                                                }
                                                m_lstDataList.Add(marker);
                                            }
                                            else if (markerAddr == "short" || markerAddr == "long" || markerAddr == "sl" || markerAddr == "nl")
                                            {
                                                // short and sl give EnvCount 0, long and nl give
                                                // EnvCount 1. These are type E markers, which later
                                                // apply to every following event on their channel.
                                                var marker = new MidiConverterMarkerEvent
                                                {
                                                    Time = iEvent.Time,
                                                    Channel = System.Convert.ToInt32(iMarkerEvent.Text[2].ToString()),
                                                    Track = System.Convert.ToInt32(iMarkerEvent.Text[2].ToString()) + 1,
                                                    MarkerChannel = System.Convert.ToUInt32(iMarkerEvent.Text[2].ToString()),
                                                    MarkerType = "E"
                                                };
                                                switch (markerAddr)
                                                {
                                                    case "short":
                                                    case "sl":
                                                        marker.EnvCount = 0;
                                                        break;

                                                    case "long":
                                                    case "nl":
                                                        marker.EnvCount = 1;
                                                        break;
                                                    default:
                                                        continue;
                                                }
                                                m_lstDataList.Add(marker);
                                            }
                                            else if (markerAddr == "square" || markerAddr == "timbre" || markerAddr == "patch")
                                            {
                                                // square gives EnvNote 1, timbre and patch give
                                                // EnvNote 0. These are type T markers, which later
                                                // apply to every following event on their channel.
                                                var marker = new MidiConverterMarkerEvent
                                                {
                                                    Time = iEvent.Time,
                                                    Channel = System.Convert.ToInt32(iMarkerEvent.Text[2].ToString()),
                                                    Track = System.Convert.ToInt32(iMarkerEvent.Text[2].ToString()) + 1,
                                                    MarkerChannel = System.Convert.ToUInt32(iMarkerEvent.Text[2].ToString()),
                                                    MarkerType = "T"
                                                };
                                                switch (markerAddr)
                                                {
                                                    case "square":
                                                        marker.EnvNote = 1;
                                                        break;

                                                    case "timbre":
                                                    case "patch":
                                                        marker.EnvNote = 0;
                                                        break;
                                                    default:
                                                        continue;
                                                }
                                                m_lstDataList.Add(marker);
                                            }
                                            else if (markerAddr == "sus" || markerAddr == "c" || markerAddr == "combine")
                                            {
                                                // sus, c and combine all produce the same type S
                                                // marker with Sustain 1. It later affects only
                                                // events at exactly the marker's tick.
                                                var marker = new MidiConverterMarkerEvent
                                                {
                                                    Time = iEvent.Time,
                                                    Channel = System.Convert.ToInt32(iMarkerEvent.Text[2].ToString()),
                                                    Track = System.Convert.ToInt32(iMarkerEvent.Text[2].ToString()) + 1,
                                                    MarkerChannel = System.Convert.ToUInt32(iMarkerEvent.Text[2].ToString()),
                                                    MarkerType = "S"
                                                };

                                                marker.Sustain = 1;
                                                m_lstDataList.Add(marker);
                                            }
                                            else if (markerAddr != string.Empty)
                                            {
                                                // Keywords starting with r mirror the O keywords
                                                // with the same OutputLed values, but produce type R
                                                // markers. These later apply only to events that
                                                // start exactly at the marker's tick.
                                                if (markerAddr[0].CompareTo('r') == 0)
                                                {
                                                    var marker = new MidiConverterMarkerEvent
                                                    {
                                                        Time = iEvent.Time,
                                                        Channel = System.Convert.ToInt32(iMarkerEvent.Text[2].ToString()),
                                                        Track = System.Convert.ToInt32(iMarkerEvent.Text[2].ToString()) + 1,
                                                        MarkerChannel = System.Convert.ToUInt32(iMarkerEvent.Text[2].ToString()),
                                                        MarkerType = "R"
                                                    };
                                                    switch (markerAddr)
                                                    {
                                                        case "ron1":
                                                        case "ra":
                                                        case "rascend":
                                                            marker.OutputLed = 0;
                                                            break;

                                                        case "roff1":
                                                        case "rd":
                                                        case "rdescend":
                                                            marker.OutputLed = 1;
                                                            break;

                                                        case "roff2":
                                                        case "r33":
                                                            marker.OutputLed = 2;
                                                            break;

                                                        case "ron2":
                                                        case "r66":
                                                            marker.OutputLed = 3;
                                                            break;

                                                        case "ron3":
                                                        case "rfn":
                                                            marker.OutputLed = 4;
                                                            break;

                                                        case "ron4":
                                                        case "rfe":
                                                            marker.OutputLed = 5;
                                                            break;

                                                        case "ron":
                                                        case "r100":
                                                            marker.OutputLed = 6;
                                                            break;

                                                        case "roff":
                                                        case "r0":
                                                            marker.OutputLed = 7;
                                                            break;
                                                        default:
                                                            continue;
                                                    }
                                                    m_lstDataList.Add(marker);
                                                }
                                            }
                                        }
                                    }
                                    else if (ny2abNewMarkerRegex.IsMatch(iMarkerEvent.Text))
                                    {
                                        // The new syntax is split on '-', and anything other than
                                        // exactly five fields is skipped. The fifth field is
                                        // parsed as the channel, Track is channel + 1, and the
                                        // digit after the leading letter selects the setting.
                                        var marker = new MidiConverterMarkerEvent();
                                        marker.Time = iEvent.Time;
                                        string[] markerPart = iMarkerEvent.Text.Split('-');
                                        if (markerPart.Length != 5)
                                        {
                                            continue;
                                        }
                                        marker.Channel = int.Parse(markerPart[4]);
                                        marker.Track = marker.Channel + 1;

                                        int markerAddr;
                                        if (iMarkerEvent.Text.ToLower().StartsWith("t"))
                                        {
                                            //T - Timbre , t1 - Square , t2 - Timbre
                                            markerAddr = int.Parse(markerPart[0][1].ToString());

                                            if (markerAddr == 1)
                                            {
                                                marker.EnvNote = 1;
                                            }
                                            else if (markerAddr == 2)
                                            {
                                                marker.EnvNote = 0;
                                            }
                                            else
                                            {
                                                continue;
                                            }

                                            marker.MarkerChannel = (uint)marker.Channel;
                                            marker.MarkerType = "NT";
                                        }
                                        else if (iMarkerEvent.Text.ToLower().StartsWith("c"))
                                        {
                                            // C1 gives a type S sustain marker, the same type the
                                            // older sus, c and combine keywords produce. Any other
                                            // digit drops the marker.
                                            markerAddr = int.Parse(markerPart[0][1].ToString());

                                            if (markerAddr == 1)
                                            {
                                                marker.Sustain = 1;
                                            }
                                            else
                                            {
                                                continue;
                                            }

                                            marker.MarkerChannel = (uint)marker.Channel;
                                            marker.MarkerType = "S";
                                        }
                                        else if (iMarkerEvent.Text.ToLower().StartsWith("q"))
                                        {
                                            // Q digits map to OutputLed values out of order: 1→4,
                                            // 2→5, 3→6, 4→3, 5→2, 6→7, 7→0, 8→1. The marker is
                                            // type R and is matched only at its exact tick.
                                            markerAddr = int.Parse(markerPart[0][1].ToString());

                                            if (markerAddr == 1)
                                            {
                                                marker.OutputLed = 4;
                                            }
                                            else if (markerAddr == 2)
                                            {
                                                marker.OutputLed = 5;
                                            }
                                            else if (markerAddr == 3)
                                            {
                                                marker.OutputLed = 6;
                                            }
                                            else if (markerAddr == 4)
                                            {
                                                marker.OutputLed = 3;
                                            }
                                            else if (markerAddr == 5)
                                            {
                                                marker.OutputLed = 2;
                                            }
                                            else if (markerAddr == 6)
                                            {
                                                marker.OutputLed = 7;
                                            }
                                            else if (markerAddr == 7)
                                            {
                                                marker.OutputLed = 0;
                                            }
                                            else if (markerAddr == 8)
                                            {
                                                marker.OutputLed = 1;
                                            }
                                            else
                                            {
                                                continue;
                                            }

                                            marker.MarkerChannel = (uint)marker.Channel;
                                            marker.MarkerType = "R";
                                        }
                                        else if (iMarkerEvent.Text.ToLower().StartsWith("e"))
                                        {
                                            // E1 gives EnvCount 0 and E2 gives EnvCount 1. The
                                            // marker becomes type NE, applied only at its exact
                                            // tick, unlike the older E type, which applies onward.
                                            markerAddr = int.Parse(markerPart[0][1].ToString());

                                            if (markerAddr == 1)
                                            {
                                                marker.EnvCount = 0;
                                            }
                                            else if (markerAddr == 2)
                                            {
                                                marker.EnvCount = 1;
                                            }
                                            else
                                            {
                                                continue;
                                            }

                                            marker.MarkerChannel = (uint)marker.Channel;
                                            marker.MarkerType = "NE";
                                        }
                                        else
                                        {
                                            continue;
                                        }

                                        m_lstDataList.Add(marker);
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            // maxChannel becomes the highest compact channel index. When no note was found it
            // keeps its previous value, -1 on a fresh instance, and EventsFilter and
            // AllocateOutputChannel branch on it.
            if (noteChannel.Count != 0)
            {
                maxChannel = noteChannel.Count - 1;
            }

            // More than two distinct note channels cannot be encoded. For example, notes on three
            // tracks give maxChannel 2 and OVER2TRACKS.
            if (maxChannel > 1)
            {
                return MessageCode.OVER2TRACKS;
            }

            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            return MessageCode.OK;
        }

        /// <summary>
        /// Returns false and changes nothing when the two events are on different channels. On the
        /// same channel in a format 1 file, it sets iPreEvent.DeltaTime to the tick gap up to
        /// iCurrentEvent and returns true. In other formats it returns false without changes when
        /// both are notes of the same on/off kind, or when a note-off follows a note of another
        /// pitch. Every other same-channel pair gets the gap.
        /// </summary>
        protected bool CalculatePreEventDeltaTime(MidiFile cMidiFile, IMidiConverterEvent iPreEvent, IMidiConverterEvent iCurrentEvent)
        {
            //判斷兩個IEvent是否為相同的Channel => 可計算DeltaTime
            if (iCurrentEvent.Channel == iPreEvent.Channel)
            {
                if (cMidiFile.Format == 1)
                {
                    iPreEvent.DeltaTime = iCurrentEvent.Time - iPreEvent.Time;
                }
                else
                {

                    //判斷兩個IEvent是否為Note event或End event => 可計算DeltaTime
                    if (iCurrentEvent.EventType == iPreEvent.EventType)
                    {
                        if ((iCurrentEvent.EventType == E_MidiConverterEvents.eMCE_Note) || iPreEvent.EventType == E_MidiConverterEvents.eMCE_Note)
                        {
                            //判斷兩個IEvent是否為NoteOn event和NoteOff event => 可計算DeltaTime
                            if (((IMidiConverterNoteEvent)iCurrentEvent).NoteEventType == ((IMidiConverterNoteEvent)iPreEvent).NoteEventType)
                            {
                                return false;
                            }
                            //判斷NoteOn和NoteOff的pitch相同(可計算DeltaTime值)
                            if (((IMidiConverterNoteEvent)iCurrentEvent).NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOff)
                            {
                                if (((IMidiConverterNoteEvent)iCurrentEvent).Pitch == ((IMidiConverterNoteEvent)iPreEvent).Pitch)
                                {
                                    iPreEvent.DeltaTime = iCurrentEvent.Time - iPreEvent.Time;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                iPreEvent.DeltaTime = iCurrentEvent.Time - iPreEvent.Time;
                            }

                        }
                    }

                    //計算DeltaTime
                    iPreEvent.DeltaTime = iCurrentEvent.Time - iPreEvent.Time;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Data Structure of List 過濾Function
        /// </summary>
        /// <returns></returns>
        protected virtual MessageCode EventsFilter(CancellationToken cancellationToken)
        {
            // Reshapes the parsed events into one line of notes per track. Notes are paired, chord
            // and overlapping notes are dropped with warnings, rest lengths go onto note-offs,
            // zero-length events are removed, and leading rests and End events are added. The
            // passes must keep their order, because each relies on DeltaTime values the earlier
            // ones wrote. Removals from notePair are queued in deleteiEvent and applied after each
            // loop, since a dictionary cannot change while its keys are enumerated.
            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            // notePair is rebuilt from scratch on each run. AllocateOutputChannel later treats an
            // empty notePair as music without notes.
            this.notePair.Clear();

            // Reference note-on per track, used in turn by the chord, overlap and rest passes. It
            // is cleared before each pass.
            Dictionary<int, IMidiConverterNoteEvent> dicChannelEvent = new Dictionary<int, IMidiConverterNoteEvent>();
            List<IMidiConverterNoteEvent> deleteiEvent = new List<IMidiConverterNoteEvent>();

            if (m_lstDataList.Count <= 0)
            {
                return MessageCode.NONOTE;
            }

            //將音符的On及Off放入List中,若相同音高有連續On或Off,則以最後一個On或Off為準,即剛開始On出來的音就捨棄
            for (int iOutter = 0; iOutter < m_lstDataList.Count; iOutter++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                if (m_lstDataList[iOutter].EventType == E_MidiConverterEvents.eMCE_Note)
                {
                    IMidiConverterNoteEvent note = (IMidiConverterNoteEvent)m_lstDataList[iOutter];
                    // Channel is derived again from Track for every note, so the pairing test
                    // below compares channel numbers that agree with the track numbering from
                    // Parse.
                    note.Channel = note.Track - 1;
                    if (note.NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOn)
                    {
                        // Every note-on gets an entry, null until a partner is found. A note-on
                        // that never finds one stays null and keeps the raw MIDI delta from Parse.
                        notePair.Add(note, null);

                        for (int iInner = iOutter + 1; iInner < m_lstDataList.Count; iInner++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                            }

                            // Candidates are later note-offs not already paired with an earlier
                            // note-on, so two overlapping notes of the same pitch take the off
                            // events in order. The first candidate matching Track, Channel and
                            // Pitch ends the search, and the note-on's DeltaTime becomes the note
                            // length: on at 480 and off at 960 gives 480.
                            if (m_lstDataList[iInner].EventType == E_MidiConverterEvents.eMCE_Note && ((IMidiConverterNoteEvent)m_lstDataList[iInner]).NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOff && notePair.ContainsValue((IMidiConverterNoteEvent)m_lstDataList[iInner]) == false)
                            {
                                IMidiConverterNoteEvent noteoff = (IMidiConverterNoteEvent)m_lstDataList[iInner];
                                noteoff.Channel = noteoff.Track - 1;
                                if (notePair[note] == null && note.Track == noteoff.Track && note.Channel == noteoff.Channel && note.Pitch == noteoff.Pitch)
                                {
                                    m_lstDataList[iOutter].DeltaTime = noteoff.Time - note.Time;
                                    notePair[note] = noteoff;
                                    break;
                                }
                            }

                        }
                    }
                }
            }

            //清空暫存的刪除List,準備其他使用
            deleteiEvent.Clear();

            // A note-on whose DeltaTime is still zero, such as one whose note-off falls on the
            // same tick, cannot be encoded. The whole stage stops with BeatLengthZero.
            foreach (var pair in notePair.Keys)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                if (pair.DeltaTime == 0)
                {
                    // W0003 is filed as an Error at the note's track and start tick before
                    // returning, so the caller gets the location with the failure code.
                    message = MessageFactory.GetMaessage(WarningCode.W0003);
                    AddConvertedMessage(NY2MessageTypes.Error, message, pair.Track, pair.Time);
                    return MessageCode.BeatLengthZero;
                }
            }

            //刪除相同On相同Off的音符
            foreach (IMidiConverterNoteEvent iEvent in deleteiEvent)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                if (notePair.ContainsKey(iEvent))
                {
                    notePair.Remove(iEvent);
                }
            }

            //判斷每個相同的Channel的音軌開始時間相同並且Pitch不同,則拿掉Pitch低的音符
            dicChannelEvent.Clear();
            deleteiEvent.Clear();
            // Chord pass. When a note-on starts on the same tick as the stored note of its track,
            // the lower pitch is dropped together with its note-off and a W0001 warning is added.
            // With pitches 60 and 64 both at tick 0 on track 1, 60 is removed. With equal pitches
            // the stored note is dropped.
            foreach (IMidiConverterNoteEvent pairiEvent in notePair.Keys)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                if (dicChannelEvent.ContainsKey(pairiEvent.Track))
                {
                    if (dicChannelEvent[pairiEvent.Track].Time == pairiEvent.Time)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                        }

                        if (dicChannelEvent[pairiEvent.Track].Pitch > pairiEvent.Pitch)
                        {
                            message = MessageFactory.GetMaessage(WarningCode.W0001, NotePitch(pairiEvent), pairiEvent.Pitch);
                            // The warning names the removed note's pitch but is filed at the
                            // position of the note that stays, here the stored one. The else
                            // branch below does the same the other way round.
                            AddConvertedMessage(NY2MessageTypes.Warning, message, dicChannelEvent[pairiEvent.Track].Track, dicChannelEvent[pairiEvent.Track].Time);
                            deleteiEvent.Add(pairiEvent);
                            m_lstDataList.Remove(pairiEvent);
                            if (notePair[pairiEvent] != null)
                            {
                                m_lstDataList.Remove(notePair[pairiEvent]);
                            }
                        }
                        else
                        {
                            message = MessageFactory.GetMaessage(WarningCode.W0001, NotePitch(dicChannelEvent[pairiEvent.Track]), dicChannelEvent[pairiEvent.Track].Pitch);
                            AddConvertedMessage(NY2MessageTypes.Warning, message, pairiEvent.Track, pairiEvent.Time);
                            deleteiEvent.Add(dicChannelEvent[pairiEvent.Track]);
                            m_lstDataList.Remove(dicChannelEvent[pairiEvent.Track]);
                            if (notePair[dicChannelEvent[pairiEvent.Track]] != null)
                            {
                                m_lstDataList.Remove(notePair[dicChannelEvent[pairiEvent.Track]]);
                            }
                        }

                    }

                    // The stored note is replaced only when the ticks differ, so after a same-tick
                    // clash the earlier entry remains the reference for further notes on that
                    // tick.
                    if (dicChannelEvent[pairiEvent.Track].Time != pairiEvent.Time)
                    {
                        dicChannelEvent[pairiEvent.Track] = pairiEvent;
                    }
                }
                else
                {
                    dicChannelEvent[pairiEvent.Track] = pairiEvent;
                }
            }

            //刪除相同音高NoteOn密集音軌到第二個音軌即開始On出來的音就刪除
            foreach (IMidiConverterNoteEvent iEvent in deleteiEvent)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                if (notePair.ContainsKey(iEvent))
                {
                    notePair.Remove(iEvent);
                }
            }

            //判斷若後一個音NoteOn的時間比前一個音Note(NoteOn -> DeltaTime)持續得時間還短,則移除前一個音
            dicChannelEvent.Clear();
            deleteiEvent.Clear();
            // Overlap pass. If a note-on starts before the previous kept note on its track has
            // ended (Time + DeltaTime), that previous note and its note-off are removed. A note at
            // 0 lasting 480, followed by one at 240, loses the first note. The current note always
            // becomes the new reference.
            foreach (IMidiConverterNoteEvent pairiEvent in notePair.Keys)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                if (dicChannelEvent.ContainsKey(pairiEvent.Track))
                {
                    double dLength = dicChannelEvent[pairiEvent.Track].Time + dicChannelEvent[pairiEvent.Track].DeltaTime;

                    if (pairiEvent.Time < dLength)
                    {
                        // The W0002 text names the new note's pitch and the removed note's pitch,
                        // and it is filed at the removed note's track and tick.
                        message = MessageFactory.GetMaessage(WarningCode.W0002, NotePitch(pairiEvent), dicChannelEvent[pairiEvent.Track].Pitch);
                        AddConvertedMessage(NY2MessageTypes.Warning, message, dicChannelEvent[pairiEvent.Track].Track, dicChannelEvent[pairiEvent.Track].Time);
                        deleteiEvent.Add(dicChannelEvent[pairiEvent.Track]);
                        m_lstDataList.Remove(dicChannelEvent[pairiEvent.Track]);
                        if (notePair[dicChannelEvent[pairiEvent.Track]] != null)
                        {
                            m_lstDataList.Remove(notePair[dicChannelEvent[pairiEvent.Track]]);
                        }


                    }

                    dicChannelEvent[pairiEvent.Track] = pairiEvent;
                }
                else
                {
                    dicChannelEvent[pairiEvent.Track] = pairiEvent;
                }
            }

            //刪除NoteOn密集之前音符的noteOff訊息
            foreach (IMidiConverterNoteEvent iEvent in deleteiEvent)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                if (notePair.ContainsKey(iEvent))
                {
                    notePair.Remove(iEvent);
                }
            }

            //每一Channel的所有音全部判斷DeltaTime是大於0,若前一個不等於0則改變大於目前Interval
            dicChannelEvent.Clear();
            // Rest pass. For each track, the gap between the previous note's end and the next
            // note-on is stored as DeltaTime on the previous note's note-off. A note from 0 to 480
            // followed by one at 720 gives that note-off 240; back-to-back notes give 0. The last
            // note-off of each track is not changed here.
            foreach (IMidiConverterNoteEvent pairiEvent in notePair.Keys)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                if (dicChannelEvent.ContainsKey(pairiEvent.Track))
                {
                    double dLength = pairiEvent.Time - (dicChannelEvent[pairiEvent.Track].Time + dicChannelEvent[pairiEvent.Track].DeltaTime);
                    if (notePair[dicChannelEvent[pairiEvent.Track]] != null)
                    {
                        notePair[dicChannelEvent[pairiEvent.Track]].DeltaTime = dLength;
                    }
                    dicChannelEvent[pairiEvent.Track] = pairiEvent;
                }
                else
                {
                    dicChannelEvent[pairiEvent.Track] = pairiEvent;
                }
            }

            //判斷NoteOn與NoteOff或NoteOff與NoteOn之間是否存在DeltaTime==0的情況,有則刪除,並且將其音符Track為其他Track的音符刪除
            for (int i = 0; i < m_lstDataList.Count; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                // Note events with zero DeltaTime are removed. This drops the note-offs of notes
                // followed with no rest, and any unpaired note whose raw delta was 0. The index
                // steps back after each RemoveAt so the element that shifted into place is also
                // examined.
                if (m_lstDataList[i].EventType == E_MidiConverterEvents.eMCE_Note)
                {
                    if (((IMidiConverterNoteEvent)m_lstDataList[i]).DeltaTime == 0)
                    {
                        m_lstDataList.RemoveAt(i);
                        i--;
                    }
                }
                else if (m_lstDataList[i].EventType == E_MidiConverterEvents.eMCE_Marker)
                {
                    // Markers for channels above 1 or tracks above 2 cannot reach an output
                    // channel and are dropped here, before AllocateOutputChannel applies markers
                    // to notes.
                    if (((IMidiConverterMarkerEvent)m_lstDataList[i]).Channel > 1)
                    {
                        m_lstDataList.RemoveAt(i);
                        i--;
                    }
                    else
                    {
                        if (((IMidiConverterMarkerEvent)m_lstDataList[i]).Track > 2)
                        {
                            m_lstDataList.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            //判斷音符只出現Track 1的HC,則同時間會出現End點,因此也將所有的Track 1的音符,超過第一個音符的結束時間都強制類似同時出現Track 0的End,Track 2則負責D掃的結束時間
            if (maxChannel == 0)
            {
                // Single-channel music. For every remaining event other than markers and End, a
                // NoteOff copy is added on channel 1, track 2, pitch 15, with the same Time,
                // DeltaTime and Sustain. The second output channel then gets Mute entries that
                // follow channel 0's timing. The list is then re-sorted with
                // MidiConverterEventComparer.
                List<IMidiConverterEvent> lstChannelAEndEvent = new List<IMidiConverterEvent>();
                lstChannelAEndEvent.Clear();
                lstChannelAEndEvent.AddRange(from t in m_lstDataList where (t.EventType != E_MidiConverterEvents.eMCE_Marker) && (t.EventType != E_MidiConverterEvents.eMCE_End) select new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff) { Channel = 1, Track = 2, Pitch = 15, DeltaTime = t.DeltaTime, Time = t.Time, Sustain = t.Sustain, NoteEventType = E_MidiConverterNoteEvents.eMCNE_NoteOff });
                foreach (var t in lstChannelAEndEvent)
                {
                    m_lstDataList.Add(t);
                }

                m_lstDataList.Sort(new MidiConverterEventComparer());
            }

            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            //判斷音符只出現Track 1的CD,則同時間會出現End點,因此也將所有的Track 0的音符,超過第一個音符的結束時間都強制類似同時出現Track 1的End
            List<IMidiConverterEvent> lstChannelEvent = new List<IMidiConverterEvent>();
            lstChannelEvent.Clear();
            // Leading-rest pass. The first note event found on channel 0 and the first on channel
            // 1 are checked. If one starts after tick 0, a note-off at tick 0 with DeltaTime equal
            // to that start is queued, so that channel's output begins with a rest. A first note
            // at 960 gives a 960-tick rest. The scan ends once both channels are seen.
            bool isChannel0HaveFirstEvent = false;
            bool isChannel1HaveFirstEvent = false;
            foreach (IMidiConverterEvent ichannelEvent in m_lstDataList)
            {
                MidiConverterNoteEvent noteOffEvent = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff);
                if (ichannelEvent.EventType != E_MidiConverterEvents.eMCE_Marker && ichannelEvent.EventType != E_MidiConverterEvents.eMCE_End)
                {
                    if (((IMidiConverterNoteEvent)ichannelEvent).Channel == 0)
                    {
                        if (isChannel0HaveFirstEvent == false)
                        {
                            // A first event at tick 0 only marks the channel as seen. Its continue
                            // skips the both-seen check, so the break happens on a later event.
                            if (((IMidiConverterNoteEvent)ichannelEvent).Time == 0)
                            {
                                isChannel0HaveFirstEvent = true;
                                continue;
                            }
                            else
                            {
                                noteOffEvent.Channel = ((IMidiConverterNoteEvent)ichannelEvent).Channel;
                                noteOffEvent.DeltaTime = ((IMidiConverterNoteEvent)ichannelEvent).Time;
                                noteOffEvent.Time = 0;
                                noteOffEvent.Track = ((IMidiConverterNoteEvent)ichannelEvent).Track;
                                noteOffEvent.NoteEventType = E_MidiConverterNoteEvents.eMCNE_NoteOff;
                                lstChannelEvent.Add(noteOffEvent);
                                isChannel0HaveFirstEvent = true;
                            }
                        }

                    }
                    else if (((IMidiConverterNoteEvent)ichannelEvent).Channel == 1)
                    {
                        if (isChannel1HaveFirstEvent == false)
                        {
                            if (((IMidiConverterNoteEvent)ichannelEvent).Time == 0)
                            {
                                isChannel1HaveFirstEvent = true;
                                continue;
                            }
                            else
                            {
                                noteOffEvent.Channel = ((IMidiConverterNoteEvent)ichannelEvent).Channel;
                                noteOffEvent.DeltaTime = ((IMidiConverterNoteEvent)ichannelEvent).Time;
                                noteOffEvent.Time = 0;
                                noteOffEvent.Track = ((IMidiConverterNoteEvent)ichannelEvent).Track;
                                noteOffEvent.NoteEventType = E_MidiConverterNoteEvents.eMCNE_NoteOff;
                                lstChannelEvent.Add(noteOffEvent);
                                isChannel1HaveFirstEvent = true;
                            }
                        }

                    }
                }

                if (isChannel0HaveFirstEvent && isChannel1HaveFirstEvent)
                {
                    break;
                }
            }

            // The queued rests are added only after the loop, because the list cannot change while
            // foreach enumerates it. The comparer then re-sorts the list.
            foreach (var iChannelevent in lstChannelEvent)
            {
                m_lstDataList.Add(iChannelevent);
            }

            m_lstDataList.Sort(new MidiConverterEventComparer());

            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            //若為空的音樂則返回ok並且加上End點的event
            if (notePair.Count == 0)
            {
                // Without paired notes the sequence still needs an End event, so one is appended
                // at tick 0. AllocateOutputChannel returns at once in this case, leaving it as the
                // only terminator.
                m_lstDataList.Add(new MidiConverterEvent
                {
                    EventType = E_MidiConverterEvents.eMCE_End,
                    Time = 0
                });
                return MessageCode.OK;
            }

            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            return MessageCode.OK;
        }

        /// <summary>
        /// Finishes the event list for output. It trims the trailing rest of each track, pads the
        /// channel that ends first and places an End at the later end, splits note lengths into
        /// power-of-two units of Division/16 ticks, copies marker settings onto the events they
        /// govern, and moves End events to the very end.
        /// </summary>
        protected virtual MessageCode AllocateOutputChannel(MidiFile cMidiFile, CancellationToken cancellationToken)
        {
            //若為空則直接返回
            if (notePair.Count == 0)
            {
                // Nothing to allocate: EventsFilter has already appended an End for music without
                // paired notes.
                return MessageCode.OK;
            }


            // Both references start as the last list element, then move to the last note-on in
            // list order on channel 0 and on any other channel. Their Time + DeltaTime give each
            // channel's end tick.
            IMidiConverterEvent ChannelAstart = m_lstDataList[m_lstDataList.Count - 1];
            IMidiConverterEvent ChannelBstart = m_lstDataList[m_lstDataList.Count - 1];

            foreach (IMidiConverterEvent iEvent in m_lstDataList)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                if ((iEvent.EventType != E_MidiConverterEvents.eMCE_Marker) && (iEvent.EventType != E_MidiConverterEvents.eMCE_None) && iEvent.EventType == E_MidiConverterEvents.eMCE_Note)
                {
                    IMidiConverterNoteEvent noteEvent = iEvent as IMidiConverterNoteEvent;
                    if (noteEvent.NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOn)
                    {
                        if (noteEvent.Channel == 0)
                        {
                            ChannelAstart = noteEvent;
                        }
                        else
                        {
                            ChannelBstart = noteEvent;
                        }
                    }
                }
            }

            // Backward scan: for track 1 and for track 2, only the last event of that track is
            // inspected. If it is a note-off at or after that channel's last note-on, it is the
            // trailing rest and is removed. isX and isY mark each track as done, and the scan
            // stops once both are.
            bool isX = false;
            bool isY = false;
            for (int i = m_lstDataList.Count - 1; i > -1; i--)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                IMidiConverterEvent iEvent = m_lstDataList[i];

                switch (iEvent.Track)
                {
                    case 1:
                        if (isX == false)
                        {
                            if (iEvent.EventType == E_MidiConverterEvents.eMCE_Note && ((IMidiConverterNoteEvent)iEvent).NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOff && ((IMidiConverterNoteEvent)iEvent).NoteEventType != ((IMidiConverterNoteEvent)ChannelAstart).NoteEventType && iEvent.Time >= ChannelAstart.Time)
                            {
                                m_lstDataList.RemoveAt(i);
                            }

                            isX = true;
                        }

                        break;

                    case 2:
                        if (isY == false)
                        {
                            if (iEvent.EventType == E_MidiConverterEvents.eMCE_Note && ((IMidiConverterNoteEvent)iEvent).NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOff && ((IMidiConverterNoteEvent)iEvent).NoteEventType != ((IMidiConverterNoteEvent)ChannelBstart).NoteEventType && iEvent.Time >= ChannelBstart.Time)
                            {
                                m_lstDataList.RemoveAt(i);
                            }

                            isY = true;
                        }

                        break;
                }

                if (isX && isY)
                {
                    break;
                }
            }


            //若Track0結束時間大於Track1
            if (maxChannel != 0 && (ChannelAstart.Time + ChannelAstart.DeltaTime) > (ChannelBstart.Time + ChannelBstart.DeltaTime))
            {
                // Two channels, with channel 0 ending later. Channel 1 gets a filler note-off from
                // its own end for the difference, plus an End at channel 0's end. If channel 0
                // ends at 1920 and channel 1 at 1440, the filler starts at 1440 with DeltaTime 480
                // and End sits at 1920.
                MidiConverterNoteEvent extendEvent = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
                {
                    EventType = E_MidiConverterEvents.eMCE_Note,
                    NoteEventType = E_MidiConverterNoteEvents.eMCNE_NoteOff,
                    Channel = ChannelBstart.Channel,
                    Track = ChannelBstart.Track,
                    NoteNumber = 0x0F,
                    DeltaTime = (ChannelAstart.Time + ChannelAstart.DeltaTime) - (ChannelBstart.Time + ChannelBstart.DeltaTime),
                    Time = ChannelBstart.Time + ChannelBstart.DeltaTime
                };

                IMidiConverterEvent extendendEvent = new MidiConverterEvent()
                {
                    EventType = E_MidiConverterEvents.eMCE_End,
                    Time = ChannelAstart.Time + ChannelAstart.DeltaTime
                };

                // Walking back from the end, note-offs with a non-zero DeltaTime at or after the
                // filler's start are removed. At the first event earlier than the filler, both new
                // events are appended and the walk ends. If no earlier event exists, nothing is
                // appended.
                for (int i = m_lstDataList.Count - 1; i > -1; i--)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                    }

                    if (extendEvent.Time > m_lstDataList[i].Time)
                    {
                        m_lstDataList.Add(extendEvent);
                        m_lstDataList.Add(extendendEvent);
                        break;
                    }
                    else
                    {
                        if (m_lstDataList[i].EventType == E_MidiConverterEvents.eMCE_Note && ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOff && ((IMidiConverterNoteEvent)m_lstDataList[i]).DeltaTime != 0)
                        {
                            m_lstDataList.RemoveAt(i);
                        }
                    }
                }
            }
            else if (maxChannel != 0 && (ChannelAstart.Time + ChannelAstart.DeltaTime) < (ChannelBstart.Time + ChannelBstart.DeltaTime))
            {
                // Mirror case, channel 1 ending later: channel 0 gets the filler from its own end
                // for the difference. The End is placed at channel 0's end, and the End-time pass
                // near the end of this method moves it to the end of the final event.
                MidiConverterNoteEvent extendEvent = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
                {
                    EventType = E_MidiConverterEvents.eMCE_Note,
                    NoteEventType = E_MidiConverterNoteEvents.eMCNE_NoteOff,
                    Channel = ChannelAstart.Channel,
                    Track = ChannelAstart.Track,
                    NoteNumber = 0x0F,
                    DeltaTime = (ChannelBstart.Time + ChannelBstart.DeltaTime) - (ChannelAstart.Time + ChannelAstart.DeltaTime),
                    Time = ChannelAstart.Time + ChannelAstart.DeltaTime
                };

                IMidiConverterEvent extendendEvent = new MidiConverterEvent();
                extendendEvent.EventType = E_MidiConverterEvents.eMCE_End;
                extendendEvent.Time = ChannelAstart.Time + ChannelAstart.DeltaTime;

                for (int i = m_lstDataList.Count - 1; i > -1; i--)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                    }

                    if (extendEvent.Time > m_lstDataList[i].Time)
                    {
                        m_lstDataList.Add(extendEvent);
                        m_lstDataList.Add(extendendEvent);
                        break;
                    }
                    else
                    {
                        if (m_lstDataList[i].EventType == E_MidiConverterEvents.eMCE_Note && ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOff && ((IMidiConverterNoteEvent)m_lstDataList[i]).DeltaTime != 0)
                        {
                            m_lstDataList.RemoveAt(i);
                        }
                    }
                }
            }
            else
            {
                // Equal end ticks, or a single channel: no filler, only an End at channel 0's end,
                // with the same backward removal of later note-offs that carry a rest.
                IMidiConverterEvent extendendEvent = new MidiConverterEvent();
                extendendEvent.EventType = E_MidiConverterEvents.eMCE_End;
                extendendEvent.Time = ChannelAstart.Time + ChannelAstart.DeltaTime;

                for (int i = m_lstDataList.Count - 1; i > -1; i--)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                    }

                    if (extendendEvent.Time > m_lstDataList[i].Time)
                    {
                        m_lstDataList.Add(extendendEvent);
                        break;
                    }
                    else
                    {
                        if (m_lstDataList[i].EventType == E_MidiConverterEvents.eMCE_Note && ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOff && ((IMidiConverterNoteEvent)m_lstDataList[i]).DeltaTime != 0)
                        {
                            m_lstDataList.RemoveAt(i);
                        }
                    }
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }


            // Collects the pieces of split notes. They are appended only after the loop, which
            // meanwhile removes each split original by index.
            List<IMidiConverterEvent> lstNosetbitEvent = new List<IMidiConverterEvent>();

            lstNosetbitEvent.Clear();
            for (int i = 0; i < m_lstDataList.Count; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                bool isIerative = true;
                bool lastdeltatime = true;
                if (m_lstDataList[i].EventType == E_MidiConverterEvents.eMCE_Note)
                {
                    // DeltaTime must be a whole number of Division/16-tick units. With Division
                    // 480 the unit is 30 ticks, so 720 passes as 24 units and 725 fails the whole
                    // stage with NOTQUANTIZE.
                    if ((((IMidiConverterNoteEvent)m_lstDataList[i]).DeltaTime * 16) % cMidiFile.Division != 0)
                    {
                        return MessageCode.NOTQUANTIZE;
                    }
                    else
                    {
                        // A zero length counts as one unit, so it falls in the kept sizes below.
                        int tickBeat = (int)(((IMidiConverterNoteEvent)m_lstDataList[i]).DeltaTime * 16 / cMidiFile.Division);
                        if (tickBeat == 0)
                        {
                            tickBeat = 1;
                        }

                        // Lengths of 1, 2, 4, 8, 16, 32 or 64 units are kept as they are. Any
                        // other count is cut into pieces starting at the event's Time, each the
                        // largest power of two below what remains, with 64-unit pieces repeating
                        // while more than 64 remain. For 24 units at Division 480 this gives a
                        // 16-unit piece of 480 ticks, then an 8-unit piece of 240 ticks starting
                        // 480 ticks later.
                        if ((tickBeat != 64) && (tickBeat != 32) && (tickBeat != 1) && (tickBeat != 2) && (tickBeat != 4) && (tickBeat != 8) && (tickBeat != 16))
                        {
                            double time = ((IMidiConverterNoteEvent)m_lstDataList[i]).Time;
                            while (isIerative)
                            {
                                switch (tickBeat)
                                {
                                    // Case values are unit counts, and each case emits the final
                                    // piece in ticks: 1 → Division/16, 2 → Division/8, 4 →
                                    // Division/4, 8 → Division/2, 16 → Division, 32 → 2×Division,
                                    // 64 → 4×Division. Each piece copies the original's note kind,
                                    // pitch, instrument, channel and track.
                                    case 1:
                                        IMidiConverterNoteEvent noteEvent1 = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
                                        {
                                            DeltaTime = cMidiFile.Division / 16.0,
                                            Time = time,
                                            EventType = m_lstDataList[i].EventType,
                                            Instrument = ((IMidiConverterNoteEvent)m_lstDataList[i]).Instrument,
                                            NoteEventType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteEventType,
                                            NoteType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteType,
                                            Pitch = ((IMidiConverterNoteEvent)m_lstDataList[i]).Pitch,
                                            Channel = m_lstDataList[i].Channel,
                                            Track = m_lstDataList[i].Track
                                        };

                                        // lastdeltatime is false only when an earlier piece of the
                                        // same note was emitted, so every piece after the first is
                                        // flagged Sustain 1 and the first keeps its default.
                                        if (lastdeltatime == false)
                                        {
                                            noteEvent1.Sustain = 1;
                                        }

                                        lstNosetbitEvent.Add(noteEvent1);
                                        isIerative = false;
                                        lastdeltatime = true;
                                        break;

                                    case 2:
                                        IMidiConverterNoteEvent noteEvent2 = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
                                        {
                                            DeltaTime = cMidiFile.Division / 8.0,
                                            Time = time,
                                            EventType = m_lstDataList[i].EventType,
                                            Instrument = ((IMidiConverterNoteEvent)m_lstDataList[i]).Instrument,
                                            NoteEventType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteEventType,
                                            NoteType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteType,
                                            Pitch = ((IMidiConverterNoteEvent)m_lstDataList[i]).Pitch,
                                            Channel = m_lstDataList[i].Channel,
                                            Track = m_lstDataList[i].Track
                                        };

                                        if (lastdeltatime == false)
                                        {
                                            noteEvent2.Sustain = 1;
                                        }

                                        lstNosetbitEvent.Add(noteEvent2);

                                        isIerative = false;
                                        lastdeltatime = true;
                                        break;

                                    case 4:
                                        IMidiConverterNoteEvent noteEvent4 = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
                                        {
                                            DeltaTime = cMidiFile.Division / 4.0,
                                            Time = time,
                                            EventType = m_lstDataList[i].EventType,
                                            Instrument = ((IMidiConverterNoteEvent)m_lstDataList[i]).Instrument,
                                            NoteEventType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteEventType,
                                            NoteType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteType,
                                            Pitch = ((IMidiConverterNoteEvent)m_lstDataList[i]).Pitch,
                                            Channel = m_lstDataList[i].Channel,
                                            Track = m_lstDataList[i].Track
                                        };

                                        if (lastdeltatime == false)
                                        {
                                            noteEvent4.Sustain = 1;
                                        }

                                        lstNosetbitEvent.Add(noteEvent4);

                                        isIerative = false;
                                        lastdeltatime = true;
                                        break;

                                    case 8:
                                        IMidiConverterNoteEvent noteEvent8 = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
                                        {
                                            DeltaTime = cMidiFile.Division / 2.0,
                                            Time = time,
                                            EventType = m_lstDataList[i].EventType,
                                            Instrument = ((IMidiConverterNoteEvent)m_lstDataList[i]).Instrument,
                                            NoteEventType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteEventType,
                                            NoteType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteType,
                                            Pitch = ((IMidiConverterNoteEvent)m_lstDataList[i]).Pitch,
                                            Channel = m_lstDataList[i].Channel,
                                            Track = m_lstDataList[i].Track
                                        };

                                        if (lastdeltatime == false)
                                        {
                                            noteEvent8.Sustain = 1;
                                        }

                                        lstNosetbitEvent.Add(noteEvent8);

                                        isIerative = false;
                                        lastdeltatime = true;
                                        break;

                                    case 16:
                                        IMidiConverterNoteEvent noteEvent16 = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
                                        {
                                            DeltaTime = cMidiFile.Division,
                                            Time = time,
                                            EventType = m_lstDataList[i].EventType,
                                            Instrument = ((IMidiConverterNoteEvent)m_lstDataList[i]).Instrument,
                                            NoteEventType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteEventType,
                                            NoteType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteType,
                                            Pitch = ((IMidiConverterNoteEvent)m_lstDataList[i]).Pitch,
                                            Channel = m_lstDataList[i].Channel,
                                            Track = m_lstDataList[i].Track
                                        };

                                        if (lastdeltatime == false)
                                        {
                                            noteEvent16.Sustain = 1;
                                        }

                                        lstNosetbitEvent.Add(noteEvent16);

                                        isIerative = false;
                                        lastdeltatime = true;
                                        break;

                                    case 32:
                                        IMidiConverterNoteEvent noteEvent32 = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
                                        {
                                            DeltaTime = cMidiFile.Division * 2,
                                            Time = time,
                                            EventType = m_lstDataList[i].EventType,
                                            Instrument = ((IMidiConverterNoteEvent)m_lstDataList[i]).Instrument,
                                            NoteEventType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteEventType,
                                            NoteType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteType,
                                            Pitch = ((IMidiConverterNoteEvent)m_lstDataList[i]).Pitch,
                                            Channel = m_lstDataList[i].Channel,
                                            Track = m_lstDataList[i].Track
                                        };

                                        if (lastdeltatime == false)
                                        {
                                            noteEvent32.Sustain = 1;
                                        }

                                        lstNosetbitEvent.Add(noteEvent32);

                                        isIerative = false;
                                        lastdeltatime = true;
                                        break;

                                    case 64:
                                        IMidiConverterNoteEvent noteEvent64 = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
                                        {
                                            DeltaTime = cMidiFile.Division * 4,
                                            Time = time,
                                            EventType = m_lstDataList[i].EventType,
                                            Instrument = ((IMidiConverterNoteEvent)m_lstDataList[i]).Instrument,
                                            NoteEventType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteEventType,
                                            NoteType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteType,
                                            Pitch = ((IMidiConverterNoteEvent)m_lstDataList[i]).Pitch,
                                            Channel = m_lstDataList[i].Channel,
                                            Track = m_lstDataList[i].Track
                                        };

                                        if (lastdeltatime == false)
                                        {
                                            noteEvent64.Sustain = 1;
                                        }

                                        lstNosetbitEvent.Add(noteEvent64);

                                        isIerative = false;
                                        lastdeltatime = true;
                                        break;

                                    // Each branch emits one piece, subtracts its unit count and
                                    // moves time forward by its tick length, then the loop
                                    // repeats. For example 100 units give a 64-unit piece, then 36
                                    // give a 32-unit piece, then the case for 4 ends the loop. A
                                    // count of exactly 64 never reaches here.
                                    default:
                                        if (tickBeat > 64)
                                        {
                                            IMidiConverterNoteEvent noteEventDefault64 = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
                                            {
                                                DeltaTime = cMidiFile.Division * 4,
                                                Time = time,
                                                EventType = m_lstDataList[i].EventType,
                                                Instrument = ((IMidiConverterNoteEvent)m_lstDataList[i]).Instrument,
                                                NoteEventType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteEventType,
                                                NoteType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteType,
                                                Pitch = ((IMidiConverterNoteEvent)m_lstDataList[i]).Pitch,
                                                Channel = m_lstDataList[i].Channel,
                                                Track = m_lstDataList[i].Track
                                            };

                                            if (lastdeltatime == false)
                                            {
                                                noteEventDefault64.Sustain = 1;
                                            }

                                            lstNosetbitEvent.Add(noteEventDefault64);

                                            // Marks that more pieces follow, so the next piece
                                            // gets Sustain 1.
                                            lastdeltatime = false;
                                            tickBeat -= 64;
                                            time = time + (cMidiFile.Division * 4);

                                        }
                                        else if ((32 < tickBeat) && (tickBeat < 64))
                                        {
                                            IMidiConverterNoteEvent noteEventDefault32 = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
                                            {
                                                DeltaTime = cMidiFile.Division * 2,
                                                Time = time,
                                                EventType = m_lstDataList[i].EventType,
                                                Instrument = ((IMidiConverterNoteEvent)m_lstDataList[i]).Instrument,
                                                NoteEventType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteEventType,
                                                NoteType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteType,
                                                Pitch = ((IMidiConverterNoteEvent)m_lstDataList[i]).Pitch,
                                                Channel = m_lstDataList[i].Channel,
                                                Track = m_lstDataList[i].Track
                                            };

                                            if (lastdeltatime == false)
                                            {
                                                noteEventDefault32.Sustain = 1;
                                            }

                                            lstNosetbitEvent.Add(noteEventDefault32);

                                            lastdeltatime = false;
                                            tickBeat -= 32;
                                            time = time + (cMidiFile.Division * 2);
                                        }
                                        else if ((16 < tickBeat) && (tickBeat < 32))
                                        {
                                            IMidiConverterNoteEvent noteEventDefault16 = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
                                            {
                                                DeltaTime = cMidiFile.Division,
                                                Time = time,
                                                EventType = m_lstDataList[i].EventType,
                                                Instrument = ((IMidiConverterNoteEvent)m_lstDataList[i]).Instrument,
                                                NoteEventType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteEventType,
                                                NoteType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteType,
                                                Pitch = ((IMidiConverterNoteEvent)m_lstDataList[i]).Pitch,
                                                Channel = m_lstDataList[i].Channel,
                                                Track = m_lstDataList[i].Track
                                            };

                                            if (lastdeltatime == false)
                                            {
                                                noteEventDefault16.Sustain = 1;
                                            }

                                            lstNosetbitEvent.Add(noteEventDefault16);

                                            lastdeltatime = false;
                                            tickBeat -= 16;
                                            time = time + cMidiFile.Division;
                                        }
                                        else if ((8 < tickBeat) && (tickBeat < 16))
                                        {
                                            IMidiConverterNoteEvent noteEventDefault8 = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
                                            {
                                                DeltaTime = cMidiFile.Division / 2.0,
                                                Time = time,
                                                EventType = m_lstDataList[i].EventType,
                                                Instrument = ((IMidiConverterNoteEvent)m_lstDataList[i]).Instrument,
                                                NoteEventType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteEventType,
                                                NoteType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteType,
                                                Pitch = ((IMidiConverterNoteEvent)m_lstDataList[i]).Pitch,
                                                Channel = m_lstDataList[i].Channel,
                                                Track = m_lstDataList[i].Track
                                            };

                                            if (lastdeltatime == false)
                                            {
                                                noteEventDefault8.Sustain = 1;
                                            }

                                            lstNosetbitEvent.Add(noteEventDefault8);

                                            lastdeltatime = false;
                                            tickBeat -= 8;
                                            time = time + (cMidiFile.Division / 2.0);
                                        }
                                        else if ((4 < tickBeat) && (tickBeat < 8))
                                        {

                                            IMidiConverterNoteEvent noteEventDefault4 = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
                                            {
                                                DeltaTime = cMidiFile.Division / 4.0,
                                                Time = time,
                                                EventType = m_lstDataList[i].EventType,
                                                Instrument = ((IMidiConverterNoteEvent)m_lstDataList[i]).Instrument,
                                                NoteEventType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteEventType,
                                                NoteType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteType,
                                                Pitch = ((IMidiConverterNoteEvent)m_lstDataList[i]).Pitch,
                                                Channel = m_lstDataList[i].Channel,
                                                Track = m_lstDataList[i].Track
                                            };

                                            if (lastdeltatime == false)
                                            {
                                                noteEventDefault4.Sustain = 1;
                                            }

                                            lstNosetbitEvent.Add(noteEventDefault4);

                                            lastdeltatime = false;
                                            tickBeat -= 4;
                                            time = time + (cMidiFile.Division / 4.0);
                                        }
                                        else if ((2 < tickBeat) && (tickBeat < 4))
                                        {
                                            IMidiConverterNoteEvent noteEventDefault2 = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
                                            {
                                                DeltaTime = cMidiFile.Division / 8.0,
                                                Time = time,
                                                EventType = m_lstDataList[i].EventType,
                                                Instrument = ((IMidiConverterNoteEvent)m_lstDataList[i]).Instrument,
                                                NoteEventType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteEventType,
                                                NoteType = ((IMidiConverterNoteEvent)m_lstDataList[i]).NoteType,
                                                Pitch = ((IMidiConverterNoteEvent)m_lstDataList[i]).Pitch,
                                                Channel = m_lstDataList[i].Channel,
                                                Track = m_lstDataList[i].Track
                                            };

                                            if (lastdeltatime == false)
                                            {
                                                noteEventDefault2.Sustain = 1;
                                            }

                                            lstNosetbitEvent.Add(noteEventDefault2);

                                            lastdeltatime = false;
                                            tickBeat -= 2;
                                            time = time + (cMidiFile.Division / 8.0);
                                        }

                                        isIerative = true;
                                        break;
                                }
                            }

                            // The original event is removed and the index stepped back, so the
                            // element that moves into its slot is still examined.
                            m_lstDataList.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }

            //write back the wide & continuous play
            foreach (var iChannelevent in lstNosetbitEvent)
            {
                m_lstDataList.Add(iChannelevent);
            }

            m_lstDataList.Sort(new MidiConverterEventComparer());

            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            //將列表中的Maker事件依照Channel找到大於Marker事件位置後的音符注入所有Marker內容
            List<IMidiConverterEvent> lstMakerEvent = new List<IMidiConverterEvent>();
            lstMakerEvent.Clear();

            // Marker application. Each marker is applied to the events on its channel, other than
            // markers and End, at or after its tick, taken in list order. A later marker in the
            // list therefore overrides an earlier one on the events both cover.
            lstMakerEvent.AddRange(from t in m_lstDataList where t.EventType == E_MidiConverterEvents.eMCE_Marker select t as IMidiConverterMarkerEvent);

            foreach (IMidiConverterEvent item in lstMakerEvent)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                // The query runs again for each marker, so each marker sees the list as it stands.
                // Nothing is added or removed inside this loop.
                foreach (IMidiConverterEvent iEvent in from t1 in m_lstDataList where (t1.EventType != E_MidiConverterEvents.eMCE_Marker) && (t1.EventType != E_MidiConverterEvents.eMCE_End) where item.Channel == t1.Channel && t1.Time >= item.Time select t1)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                    }

                    //Led輸出資料
                    if (((IMidiConverterMarkerEvent)item).MarkerType == "O")
                    {
                        // O markers set OutputLed only on note-ons from the marker on. E and T
                        // markers set EnvCount or EnvNote on every following event of the channel,
                        // note-offs and split pieces included. NE, NT, S and R markers touch only
                        // events at exactly the marker's tick.
                        if (((IMidiConverterNoteEvent)iEvent).NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOn)
                        {
                            iEvent.OutputLed = item.OutputLed;
                        }
                    }
                    //EnvCount輸出資料
                    else if (((IMidiConverterMarkerEvent)item).MarkerType == "E")
                    {
                        iEvent.EnvCount = item.EnvCount;
                    }
                    else if (((IMidiConverterMarkerEvent)item).MarkerType == "NE")
                    {
                        if (iEvent.Time == item.Time)
                        {
                            iEvent.EnvCount = item.EnvCount;
                        }
                    }
                    //EnvNote輸出資料
                    else if (((IMidiConverterMarkerEvent)item).MarkerType == "T")
                    {
                        iEvent.EnvNote = item.EnvNote;
                    }
                    else if (((IMidiConverterMarkerEvent)item).MarkerType == "NT")
                    {
                        if (iEvent.Time == item.Time)
                        {
                            iEvent.EnvNote = item.EnvNote;
                        }
                    }
                    //Sustain輸出資料
                    else if (((IMidiConverterMarkerEvent)item).MarkerType == "S")
                    {
                        if (iEvent.Time == item.Time)
                        {
                            // A sustain marker that lands on an event at tick 0 ends the stage
                            // with NotCombineInFirstNote, even if other markers were already
                            // applied.
                            if (iEvent.Time == 0)
                            {
                                return MessageCode.NotCombineInFirstNote;
                            }

                            iEvent.Sustain = item.Sustain;
                        }
                    }
                    //OutputLed輸出資料
                    else if (((IMidiConverterMarkerEvent)item).MarkerType == "R")
                    {
                        if (iEvent.Time == item.Time)
                        {
                            iEvent.OutputLed = item.OutputLed;
                        }
                    }
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            //將End事件中的Time跟著最後一個Event的Time走
            for (int i = 0; i < m_lstDataList.Count; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                // Any End event that is not already last is moved to the last event's Time +
                // DeltaTime. If the last event sits at 1800 with DeltaTime 120, the End moves to
                // 1920. The sort afterwards puts it back in order.
                if (m_lstDataList[i].EventType == E_MidiConverterEvents.eMCE_End && i != m_lstDataList.Count - 1)
                {
                    m_lstDataList[i].Time = m_lstDataList[m_lstDataList.Count - 1].Time + m_lstDataList[m_lstDataList.Count - 1].DeltaTime;
                }
            }

            //重新排序
            m_lstDataList.Sort(new MidiConverterEventComparer());

            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            return MessageCode.OK;
        }

        /// <summary>
        /// Appends one message with its track and musical position. A time of -1 leaves measure,
        /// beat and tick at -1. Otherwise CaculateLocation2 supplies them, and it also returns -1
        /// values when no time signature applies.
        /// </summary>
        protected void AddConvertedMessage(NY2MessageTypes type, string message1, int trackIdx, double time)
        {
            NY2ConverterMessage message = new NY2ConverterMessage(type);

            Tuple<int, int, int> tick = new Tuple<int, int, int>(-1, -1, -1);
            if (time != -1)
            {
                tick = CaculateLocation2(time);
            }

            message.Track = trackIdx;
            message.Message = message1;
            message.Meas = tick.Item1;
            message.Beat = tick.Item2;
            message.Tick = tick.Item3;

            messages.Add(message);
        }

        /// <summary>
        /// 輸出編碼後.T2x檔
        /// </summary>
        /// <param name="filePath">MIDI檔路徑及檔名</param>
        /// <returns></returns>
        protected virtual MelodyEncodeResult OutputT2XFile(bool isOutputT2xFile, string filePath, string outFilePath, PatchSettingType encodeCh0NodePatch, PatchSettingType encodeCh1NodePatch, int setChannelCount, NY2Body body, CancellationToken cancellationToken)
        {
            // Encodes the finished event list. For each event on a channel below setChannelCount,
            // T2XOPCode supplies ushort opcodes that BinaryWriter appends in little-endian order.
            // Note-ons become Note opcodes with their position, positive rests become Mute, End
            // becomes End, and markers are skipped. The raw buffer then goes through
            // ConvertToOtpData for an NY2D body, is saved when requested, and is returned with
            // T2XOPCode.OutputSignalMessage.
            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            if (m_lstDataList.Count <= 0)
            {
                return new MelodyEncodeResult(MessageCode.NONOTE, Path.GetFileName(m_strMidiFilePathName), messages, null);
            }

            var t2xBinaryData = new MemoryStream();
            var t2xBinaryFormatter = new BinaryWriter(t2xBinaryData);

            foreach (IMidiConverterEvent iEvent in m_lstDataList)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                }

                // With setChannelCount 1 only channel 0 is written, with 2 channels 0 and 1 are
                // written, and a count of 0 writes nothing.
                if (iEvent.Channel <= setChannelCount - 1)
                {
                    if (iEvent.EventType == E_MidiConverterEvents.eMCE_None)
                    {
                        bool bRtn = WriteDataToT2xFile(t2xBinaryFormatter, T2XOPCode.Mute(iEvent, iEvent.DeltaTime, CMidiFile.Division));

                        if (bRtn == false)
                        {
                            return new MelodyEncodeResult(MessageCode.NOTQUANTIZE, Path.GetFileName(m_strMidiFilePathName), messages, null);
                        }
                    }
                    else if (iEvent.EventType == E_MidiConverterEvents.eMCE_Note)
                    {
                        IMidiConverterNoteEvent iConverterEvent = iEvent as IMidiConverterNoteEvent;

                        if (iConverterEvent.NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOn)
                        {
                            bool bRtn = WriteDataToT2xFile(t2xBinaryFormatter, T2XOPCode.Note(iConverterEvent, CMidiFile.Division, encodeCh0NodePatch, encodeCh1NodePatch, CaculateLocation2(iConverterEvent.Time)));

                            if (bRtn == false)
                            {
                                return new MelodyEncodeResult(MessageCode.NOTQUANTIZE, Path.GetFileName(m_strMidiFilePathName), messages, null);
                            }
                        }
                        else if (iConverterEvent.NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOff)
                        {
                            if (iConverterEvent.DeltaTime > 0)
                            {
                                bool bRtn = WriteDataToT2xFile(t2xBinaryFormatter, T2XOPCode.Mute(iConverterEvent, iConverterEvent.DeltaTime, CMidiFile.Division));

                                if (bRtn == false)
                                {
                                    return new MelodyEncodeResult(MessageCode.NOTQUANTIZE, Path.GetFileName(m_strMidiFilePathName), messages, null);
                                }
                            }
                        }
                    }
                    else if (iEvent.EventType == E_MidiConverterEvents.eMCE_End)
                    {
                        bool bRtn = WriteDataToT2xFile(t2xBinaryFormatter, T2XOPCode.End());

                        if (bRtn == false)
                        {
                            return new MelodyEncodeResult(MessageCode.NOTQUANTIZE, Path.GetFileName(m_strMidiFilePathName), messages, null);
                        }
                    }
                }
            }

            // The memory stream is read back from position 0 after writing. For a body other than
            // NY2D, ToArray makes a separate copy, so the two returned lists have the same
            // content.
            var t2xBinaryBuffer = new byte[t2xBinaryData.Length];
            t2xBinaryData.Position = 0;
            t2xBinaryData.Read(t2xBinaryBuffer, 0, t2xBinaryBuffer.Length);
            // For NY2D bodies ConvertToOtpData receives the raw opcodes, the channel count and
            // both node patches, and its result is the second buffer.
            var ny2dT2xBuffer = body == NY2Body.NY2D ?
                ConvertToOtpData.Convert(t2xBinaryBuffer, setChannelCount, encodeCh0NodePatch, encodeCh1NodePatch) : t2xBinaryBuffer.ToArray();

            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            //輸出編碼後.t2x檔
            if (isOutputT2xFile)
            {
                double dLength = 0;

                // Play time uses the end tick of the last note event, converted as in
                // VerifyFileSupportResult: 960 ticks at Division 480 and 500000 microseconds per
                // beat give 1000 ms, with the fraction dropped by the cast.
                for (int i = m_lstDataList.Count - 1; i > -1; i--)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
                    }

                    if (m_lstDataList[i].EventType == E_MidiConverterEvents.eMCE_Note)
                    {
                        dLength = m_lstDataList[i].Time + m_lstDataList[i].DeltaTime;
                        break;
                    }
                }

                uint iLength = (uint)((dLength / CMidiFile.Division) * CMidiFile.MicrosecondPerBeat / 1000);

                // The T2x file keeps both buffers. ChannelCount is setChannelCount for NY2D bodies
                // and fixed at 2 otherwise.
                var t2xFileInFolder = new T2xFile(t2xBinaryBuffer.ToList(), ny2dT2xBuffer.ToList())
                {
                    FileInfo =
                    {
                        Tempo = Tempo,
                        PlayTime = iLength,
                        ChannelCount = (byte)(body == NY2Body.NY2D ? setChannelCount : 2)
                    }
                };
                // Node patches for both channels are recorded even when only one channel was
                // encoded.
                t2xFileInFolder.FileInfo.EncodeNodePatch.Add(0, encodeCh0NodePatch);
                t2xFileInFolder.FileInfo.EncodeNodePatch.Add(1, encodeCh1NodePatch);
                WriteT2xFamily(t2xFileInFolder.FileInfo);

                // The output name swaps the extension of outFilePath, or of filePath when
                // outFilePath is empty, for the NY2D extension.
                var t2xOutputName = Path.ChangeExtension(string.IsNullOrEmpty(outFilePath) ? filePath : outFilePath, FileType.NY2D.GetFileTypeExtension());

                AudioManager.Write(t2xFileInFolder, t2xOutputName);
            }

            if (cancellationToken.IsCancellationRequested)
            {
                throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
            }

            return new MelodyEncodeResult(t2xBinaryBuffer.ToList(), ny2dT2xBuffer.ToList(), Path.GetFileName(m_strMidiFilePathName), messages, T2XOPCode.OutputSignalMessage);
        }

        /// <summary>
        /// Writes the opcodes in list order. An empty list writes nothing and returns false, which
        /// every caller reports as NOTQUANTIZE.
        /// </summary>
        protected bool WriteDataToT2xFile(BinaryWriter FileWriter, List<ushort> Data)
        {
            if (Data.Count <= 0)
            {
                return false;
            }
            else
            {
                foreach (ushort t2xData in Data)
                {
                    FileWriter.Write(t2xData);
                }
                return true;
            }
        }

        /// <summary>
        /// 輸出編碼後.lst檔
        /// </summary>
        /// <param name="filePath">MIDI檔路徑及檔名</param>
        /// <returns></returns>
        protected virtual MessageCode OutputListFile(string filePath, string outFilePath, PatchSettingType encodeCh0NodePatch, PatchSettingType encodeCh1NodePatch)
        {
            // Writes a readable .lst next to the output path, replacing any old one. Markers take
            // one line each. Note events get their Meas/Beat/Tick position, then every opcode in
            // hex, with the last one annotated with the event's fields. A separator follows each
            // event that is not a marker. Opcodes are computed the same way as in OutputT2XFile,
            // but this listing has no channel filter.
            var listPath = Path.ChangeExtension(string.IsNullOrEmpty(outFilePath) ? filePath : outFilePath, "lst");
            if (File.Exists(listPath))
            {
                System.IO.File.Delete(listPath);
            }

            StreamWriter streamWriter = new StreamWriter(listPath, false);

            foreach (IMidiConverterEvent iEvent in m_lstDataList)
            {
                if (iEvent.EventType == E_MidiConverterEvents.eMCE_Marker)
                {
                    if (((IMidiConverterMarkerEvent)iEvent).MarkerType == "O")
                    {
                        streamWriter.WriteLine("\t\tMark, Channel = {0}, Time = {1}, OutputLed = {2}", iEvent.Channel, iEvent.Time, iEvent.OutputLed);
                    }
                    else if (((IMidiConverterMarkerEvent)iEvent).MarkerType == "E" || ((IMidiConverterMarkerEvent)iEvent).MarkerType == "NE")
                    {
                        streamWriter.WriteLine("\t\tMark, Channel = {0}, Time = {1}, EnvCount = {2}", iEvent.Channel, iEvent.Time, iEvent.EnvCount);
                    }
                    else if (((IMidiConverterMarkerEvent)iEvent).MarkerType == "T" || ((IMidiConverterMarkerEvent)iEvent).MarkerType == "NT")
                    {
                        streamWriter.WriteLine("\t\tMark, Channel = {0}, Time = {1}, EnvNote = {2}", iEvent.Channel, iEvent.Time, iEvent.EnvNote);
                    }
                    else if (((IMidiConverterMarkerEvent)iEvent).MarkerType == "S")
                    {
                        streamWriter.WriteLine("\t\tMark, Channel = {0}, Time = {1}, Sustain = {2}", iEvent.Channel, iEvent.Time, iEvent.Sustain);
                    }
                    else if (((IMidiConverterMarkerEvent)iEvent).MarkerType == "R")
                    {
                        streamWriter.WriteLine("\t\tMark, Channel = {0}, Time = {1}, OutputLed = {2}", iEvent.Channel, iEvent.Time, iEvent.OutputLed);
                    }

                    // Markers end with continue, so no separator line is written after them.
                    continue;
                }

                if (iEvent.EventType == E_MidiConverterEvents.eMCE_None)
                {
                    List<ushort> tData = T2XOPCode.Mute(iEvent, iEvent.DeltaTime, CMidiFile.Division);

                    for (int i = 0; i < tData.Count; i++)
                    {
                        if (i == tData.Count - 1)
                        {
                            // Only the final opcode line of an event carries the description.
                            // NoteLength is DeltaTime divided by Division, so 240 ticks at
                            // Division 480 show as 0.5 beats.
                            streamWriter.WriteLine("0x{0:X}\t\tMute , Channel = {1}, Time = {2}, DeltaTime = {3}, NoteLength = {4} beats, Sustain = {5}, EnvNote = {6}, EnvCount = {7}, OutputLed = {8}", tData[i], iEvent.Channel, iEvent.Time, iEvent.DeltaTime, (iEvent.DeltaTime / CMidiFile.Division), iEvent.Sustain, iEvent.EnvNote, iEvent.EnvCount, iEvent.OutputLed);
                        }
                        else
                        {
                            streamWriter.WriteLine("0x{0:X}", tData[i]);
                        }
                    }
                }
                else if (iEvent.EventType == E_MidiConverterEvents.eMCE_Note)
                {
                    IMidiConverterNoteEvent iConverterEvent = iEvent as IMidiConverterNoteEvent;

                    // A position line is written for every note event, including note-offs whose
                    // zero DeltaTime means no opcode follows.
                    string location = CaculateLocation(iConverterEvent.Time);
                    streamWriter.WriteLine("\t\t{0}", location);

                    if (iConverterEvent.NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOn)
                    {
                        List<ushort> tData = T2XOPCode.Note(iConverterEvent, CMidiFile.Division, encodeCh0NodePatch, encodeCh1NodePatch, CaculateLocation2(iConverterEvent.Time));

                        for (int i = 0; i < tData.Count; i++)
                        {
                            if (i == tData.Count - 1)
                            {
                                streamWriter.WriteLine("0x{0:X}\t\tNote On , Channel = {1}, Pitch = {2}, Time = {3}, DeltaTime = {4}, NoteLength = {5} beats, Sustain = {6}, EnvNote = {7}, EnvCount = {8}, OutputLed = {9}", tData[i], iConverterEvent.Channel, NotePitch(iConverterEvent), iConverterEvent.Time, iConverterEvent.DeltaTime, (iConverterEvent.DeltaTime / CMidiFile.Division), iConverterEvent.Sustain, iEvent.EnvNote, iEvent.EnvCount, iEvent.OutputLed);
                            }
                            else
                            {
                                streamWriter.WriteLine("0x{0:X}", tData[i]);
                            }
                        }
                    }
                    else if (iConverterEvent.NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOff)
                    {
                        List<ushort> tData = T2XOPCode.Mute(iConverterEvent, iConverterEvent.DeltaTime, CMidiFile.Division);

                        // The Mute opcodes are computed for every note-off but listed only for a
                        // positive DeltaTime, the same rule the binary output uses.
                        if (iConverterEvent.DeltaTime > 0)
                        {
                            for (int i = 0; i < tData.Count; i++)
                            {
                                if (i == tData.Count - 1)
                                {
                                    streamWriter.WriteLine("0x{0:X}\t\tMute , Channel = {1}, Time = {2}, DeltaTime = {3}, NoteLength = {4} beats, Sustain = {5}, EnvNote = {6}, EnvCount = {7}, OutputLed = {8}", tData[i], iConverterEvent.Channel, iConverterEvent.Time, iConverterEvent.DeltaTime, (iConverterEvent.DeltaTime / CMidiFile.Division), iConverterEvent.Sustain, iEvent.EnvNote, iEvent.EnvCount, iEvent.OutputLed);
                                }
                                else
                                {
                                    streamWriter.WriteLine("0x{0:X}", tData[i]);
                                }
                            }
                        }
                    }
                }
                else if (iEvent.EventType == E_MidiConverterEvents.eMCE_End)
                {
                    List<ushort> tData = T2XOPCode.End();
                    // Only the first End opcode is listed.
                    streamWriter.WriteLine("0x{0:X}\t\tEnd", tData[0]);
                }


                streamWriter.WriteLine("================================================================================================================");
            }

            streamWriter.Close();

            return MessageCode.OK;
        }

        /// <summary>
        /// 計算出目前時間在第幾小節第幾拍
        /// </summary>
        /// <param name="dTime"></param>
        /// <returns></returns>
        protected string CaculateLocation(double dTime)
        {
            // Formats a tick as 'Meas m : Beat b : Tick t'. The beat length is Division /
            // (Denominator / 4) ticks, a measure holds Numerator beats, and counting starts at 1.
            // With Division 480 in 4/4, tick 2000 is 4 whole beats plus 80 ticks, giving Meas 2 :
            // Beat 1 : Tick 80. In 6/8 a beat is 240 ticks.
            double time = dTime;

            if (CMidiFile.lstTimeSignatureEvent.Count != 0)
            {
                if (CMidiFile.lstTimeSignatureEvent.Count == 1)
                {
                    int numerator = ((IMidiTimeSignatureEvent)CMidiFile.lstTimeSignatureEvent[0]).Numerator;

                    double denominatorTYep2 = CMidiFile.Division / (((IMidiTimeSignatureEvent)CMidiFile.lstTimeSignatureEvent[0]).Denominator / 4.0);

                    var TypeII_interval = (int)(time / denominatorTYep2);
                    var TypeI_tick = (int)(time % denominatorTYep2);

                    var TypeI_interval = TypeII_interval / numerator + 1;
                    var TypeI_row = TypeII_interval % numerator + 1;
                    return "Meas " + TypeI_interval.ToString() + " : Beat " + TypeI_row.ToString() + " : Tick " + TypeI_tick.ToString();
                }
                else
                {
                    // With several time signatures, the loop scans from the last one backwards and
                    // uses the first whose start tick, scaled by m_dTickCalculateRate, lies after
                    // dTime. Measures are still counted from tick 0 with that signature. If none
                    // lies after dTime, the no-time-signature text is returned.
                    for (int i = (CMidiFile.lstTimeSignatureEvent.Count - 1); i > -1; i--)
                    {
                        if (dTime < CMidiFile.lstTimeSignatureEvent[i].Time * m_dTickCalculateRate)
                        {
                            int numerator = ((IMidiTimeSignatureEvent)CMidiFile.lstTimeSignatureEvent[i]).Numerator;

                            double denominator = CMidiFile.Division / (((IMidiTimeSignatureEvent)CMidiFile.lstTimeSignatureEvent[i]).Denominator / 4.0);

                            var TypeII_interval = (int)(time / denominator);
                            var TypeI_tick = (int)(time % denominator);

                            var TypeI_interval = TypeII_interval / numerator + 1;
                            var TypeI_row = TypeII_interval % numerator + 1;
                            return "Meas " + TypeI_interval.ToString() + " : Beat " + TypeI_row.ToString() + " : Tick " + TypeI_tick.ToString();
                        }
                    }

                    return "There is no TimeSignature!";
                }

            }
            else
            {
                return "There is no TimeSignature!";
            }
        }

        /// <summary>
        /// Names a MIDI note number as a letter, sharps included, plus an octave, with 60 as C4:
        /// pitch % 12 picks the name and pitch / 12 - 1 the octave, so 61 is C#4 and 12 is C0.
        /// Pitches 0 to 11 get octave -1. The value is passed straight into message and listing
        /// format arguments.
        /// </summary>
        protected object NotePitch(IMidiConverterNoteEvent iEvent)
        {
            var strPitch = "";
            switch (iEvent.Pitch % 12)
            {
                case 0:
                    strPitch = "C";
                    break;
                case 1:
                    strPitch = "C#";
                    break;
                case 2:
                    strPitch = "D";
                    break;
                case 3:
                    strPitch = "D#";
                    break;
                case 4:
                    strPitch = "E";
                    break;
                case 5:
                    strPitch = "F";
                    break;
                case 6:
                    strPitch = "F#";
                    break;
                case 7:
                    strPitch = "G";
                    break;
                case 8:
                    strPitch = "G#";
                    break;
                case 9:
                    strPitch = "A";
                    break;
                case 10:
                    strPitch = "A#";
                    break;
                case 11:
                    strPitch = "B";
                    break;
            }

            return strPitch + (((Math.Abs(iEvent.Pitch / 12)) == 0) ? -1 : ((Math.Abs(iEvent.Pitch / 12)) - 1));
        }

        /// <summary>
        /// Numeric form of CaculateLocation that returns (measure, beat, tick), or (-1, -1, -1)
        /// without a time signature. With one signature the arithmetic is the same: tick 2000 at
        /// Division 480 in 4/4 gives (2, 1, 80). The result feeds T2XOPCode.Note and the message
        /// locations.
        /// </summary>
        protected Tuple<int, int, int> CaculateLocation2(double dTime)
        {
            double time = dTime;

            int measure = -1;
            int beat = -1;
            int tick = -1;

            if (CMidiFile.lstTimeSignatureEvent.Count != 0)
            {

                if (CMidiFile.lstTimeSignatureEvent.Count == 1)
                {
                    //Parsing Data -- Time Signature
                    int numerator = ((IMidiTimeSignatureEvent)CMidiFile.lstTimeSignatureEvent[0]).Numerator;

                    double denominatorTYep2 = CMidiFile.Division / (((IMidiTimeSignatureEvent)CMidiFile.lstTimeSignatureEvent[0]).Denominator / 4.0);

                    var TypeII_interval = (int)(time / denominatorTYep2);
                    tick = (int)(time % denominatorTYep2);

                    measure = TypeII_interval / (int)numerator + 1;
                    beat = TypeII_interval % (int)numerator + 1;
                }
                else
                {
                    for (int i = (CMidiFile.lstTimeSignatureEvent.Count - 1); i > -1; i--)
                    {
                        // The loop does not stop at a match, so the values come from the
                        // lowest-index signature whose start tick lies after dTime, without
                        // m_dTickCalculateRate scaling. If no signature starts after dTime, all
                        // three stay -1.
                        if (dTime < CMidiFile.lstTimeSignatureEvent[i].Time)
                        {
                            //Parsing Data -- Time Signature
                            int numerator = ((IMidiTimeSignatureEvent)CMidiFile.lstTimeSignatureEvent[i]).Numerator;

                            double denominator = CMidiFile.Division / (((IMidiTimeSignatureEvent)CMidiFile.lstTimeSignatureEvent[i]).Denominator / 4.0);

                            var TypeII_interval = (int)(time / denominator);
                            tick = (int)(time % denominator);

                            measure = TypeII_interval / (int)numerator + 1;
                            beat = TypeII_interval % (int)numerator + 1;
                        }
                    }
                }
            }

            return new Tuple<int, int, int>(measure, beat, tick);
        }

        #endregion Methods
    }
}
