/*
 * Converts a MIDI file into a T2C opcode byte stream for two melody channels, and can also write a
 * T2x container file and a readable .lst listing. Convert and TriedConvert run the same ordered
 * pipeline over state held in inherited fields. Parse fills m_lstDataList with note and marker
 * events, then EventsFilter runs, then AllocateOutputChannel reshapes that list. The output step
 * then turns each remaining event into opcodes through T2COPCode. Each stage returns a
 * MessageCode, and the run stops at the first code that is not OK. Cancellation is checked between
 * stages and raised as a FaultException carrying CANCEL_ENCODING.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.MIDIConverter.NY2
{
	/// <summary>
	/// Overrides the parse, channel allocation and output stages of T2ABMidiConverter with T2C
	/// rules. Notes may use at most two channels. Marker text in two spellings sets LED, envelope,
	/// timbre and sustain values on notes. Every note length must be a whole multiple of
	/// Division/32 ticks, and is then broken into power-of-two pieces.
	/// </summary>
	internal class T2CMidiConverter : T2ABMidiConverter
	{
		/// <summary>
		/// Prefix test for legacy key=value marker text in any letter case. Keys chN take timbre,
		/// patch, square, c, sus, combine, nl, short, sl or long. Keys tN take on/off forms, a, d,
		/// 8, 16, fn or fe, each optionally prefixed with r, or bN. Only the start of the text is
		/// anchored, so Parse checks the exact value again after lower-casing and splitting on '='.
		/// </summary>
		protected Regex ny2cMarkerRegex = new(@"^([Cc][Hh][0-1]+=[Tt][Ii][Mm][Bb][Rr][Ee])|^([Cc][Hh][0-1]+=[Pp][Aa][Tt][Cc][Hh])|^([Cc][Hh][0-1]+=[Ss][Qq][Uu][Aa][Rr][Ee])|
                                                         |^([Cc][Hh][0-1]+=[Cc])|^([Cc][Hh][0-1]+=[Ss][Uu][Ss])|^([Cc][Hh][0-1]+=[Cc][Oo][Mm][Bb][Ii][Nn][Ee])|
                                                         |^([Cc][Hh][0-1]+=[Nn][Ll])|^([Cc][Hh][0-1]+=[Ss][Hh][Oo][Rr][Tt])|^([Cc][Hh][0-1]+=[Ss][Ll])|^([Cc][Hh][0-1]+=[Ll][Oo][Nn][Gg])|
                                                         |^([Tt][1-5]+=[Rr]?[Oo][Nn][1-5]?)|^([Tt][1-5]+=[Rr]?[Oo][Ff][Ff][1]?)|
                                                         |^([Tt][1-5]+=[Rr]?[Aa])|^([Tt][1-5]+=[Rr]?[Dd])|^([Tt][1-5]+=[Rr]?[8])|^([Tt][1-5]+=[Rr]?[16])|^([Tt][1-5]+=[Rr]?[Ff][Nn])|
                                                         |^([Tt][1-5]+=[Rr]?[Ff][Ee])|^([Tt][1-5]+=[Bb][1-4])");

		/// <summary>
		/// Prefix test for dash-separated markers with five fields. T1/T2, C1 and E1/E2 are
		/// followed by three numbers and a final 0 or 1. Qn=On (Q1–Q8, O1–O5) and Bn=On (B1–B4) are
		/// followed by three numbers and a final 0. Parse reads only the first field and, for T, C
		/// and E, the last one; the three middle numbers are matched but never used.
		/// </summary>
		protected Regex ny2cNewMarkerRegex = new(@"^([Tt][1-2]-[0-9]+-[0-9]+-[0-9]+-[0-1])|^([Cc][1]-[0-9]+-[0-9]+-[0-9]+-[0-1])|^([Qq][1-8]=[Oo][1-5]-[0-9]+-[0-9]+-[0-9]+-[0])|
                                                          |^([Ee][1-2]-[0-9]+-[0-9]+-[0-9]+-[0-1])|^([Bb][1-4]=[Oo][1-5]-[0-9]+-[0-9]+-[0-9]+-[0])");

		/// <summary>
		/// Produces the opcode byte lists for notes, mutes and end events; its OutputSignalMessage
		/// is passed on in the final encode result.
		/// </summary>
		private readonly T2cOpCode T2COPCode = new();

		/// <summary>
		/// Starts with empty event and output lists inherited from the base converter; Parse clears
		/// the event list again at the start of every run.
		/// </summary>
		public T2CMidiConverter()
		{
			m_lstDataList.Clear();
			m_lstOutputDataList.Clear();
		}

		/// <summary>
		/// Full conversion that loads the MIDI data and runs Parse, EventsFilter and
		/// AllocateOutputChannel. It then encodes to bytes, writes the T2x file if asked, and
		/// writes the .lst listing when IsOutputWarningMessage is set. Every exception is caught
		/// and turned into a result holding the file name and the messages gathered so far. A
		/// FaultException keeps its own code; anything else becomes MIDI_ENCODING_ERROR.
		/// </summary>
		public override MelodyEncodeResult Convert(MelodyEncodingConfigure configure)
		{
			try
			{
				messages.Clear();
				CMidiFile = new MidiFile();
				m_strMidiFilePathName = configure.FilePath;
				// A caller-supplied stream is used as is. Otherwise the file is read into a byte
				// buffer and wrapped in a new EncodeFileMemoryStream that carries the path. The
				// FileStream and the temporary wrapper are disposed when the else block ends,
				// while the new stream stays in use.
				EncodeFileMemoryStream encodeFileMemoryStream;
				if (configure.Stream != null)
					encodeFileMemoryStream = configure.Stream;
				else
				{
					using FileStream input = new(configure.FilePath, FileMode.Open, FileAccess.Read);
					using EncodeFileMemoryStream fileMemoryStream = new(input);
					byte[] buffer = new byte[fileMemoryStream.Length];
					fileMemoryStream.Read(buffer, 0, buffer.Length);
					encodeFileMemoryStream = new EncodeFileMemoryStream(buffer, configure.FilePath);
				}

				// Cancellation is checked before and after each stage. The throw lands in the
				// FaultException handler below, so Convert returns CANCEL_ENCODING as a result
				// code instead of letting the exception escape.
				if (configure.Token.IsCancellationRequested)
					throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
				// Open returning false stops here with OPENEDMIDIFAILED, before any event list is
				// built.
				if (CMidiFile.Open(encodeFileMemoryStream, configure.Token) == false)
					return new MelodyEncodeResult(MessageCode.OPENEDMIDIFAILED, Path.GetFileName(configure.FilePath), messages);
				if (configure.Token.IsCancellationRequested)
					throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
				// Parse rebuilds m_lstDataList from CMidiFile; a code such as NOTRACK or
				// OVER2TRACKS ends the conversion with that code.
				MessageCode msgCode = Parse(CMidiFile, configure.Token);
				if (msgCode != MessageCode.OK)
					return new MelodyEncodeResult(msgCode, Path.GetFileName(configure.FilePath), messages);
				if (configure.Token.IsCancellationRequested)
					throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
				// EventsFilter belongs to the base converter and works on the list Parse has just
				// built, before AllocateOutputChannel reshapes it.
				msgCode = EventsFilter(configure.Token);
				if (msgCode != MessageCode.OK)
					return new MelodyEncodeResult(msgCode, Path.GetFileName(configure.FilePath), messages);
				if (configure.Token.IsCancellationRequested)
					throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
				// AllocateOutputChannel changes the list in place; its NOTQUANTIZE or
				// NotCombineInFirstNote code stops the run before any bytes are produced.
				msgCode = AllocateOutputChannel(CMidiFile, configure.Token);
				if (msgCode != MessageCode.OK)
					return new MelodyEncodeResult(msgCode, Path.GetFileName(configure.FilePath), messages);
				if (configure.Token.IsCancellationRequested)
					throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
				// The encoder type is passed as OutputT2XFile's body argument, where it decides
				// whether the requested channel count or a fixed 2 goes into the T2x header.
				MelodyEncodeResult melodyEncodeResult = OutputT2XFile(configure.IsOutputT2xFile,
					configure.FilePath, configure.OutFilePath,
					configure.EncodeCh0NodePatch, configure.EncodeCh1NodePatch,
					configure.ChannelCount, configure.EncoderType, configure.Token);
				// A failed encode is returned unchanged, since it already holds the code, file
				// name and messages.
				if (melodyEncodeResult.Code != MessageCode.OK)
					return melodyEncodeResult;
				if (configure.Token.IsCancellationRequested)
					throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
				// The listing is written only after encoding succeeded. It asks T2COPCode for each
				// event's opcodes again rather than reusing the bytes in melodyEncodeResult.
				if (configure.IsOutputWarningMessage)
				{
					msgCode = OutputListFile(configure.FilePath, configure.OutFilePath, configure.EncodeCh0NodePatch, configure.EncodeCh1NodePatch);
					if (msgCode != MessageCode.OK)
						return new MelodyEncodeResult(msgCode, Path.GetFileName(configure.FilePath), messages);
				}

				if (configure.Token.IsCancellationRequested)
					throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
				// The encode result is returned as the final answer, with its encoded bytes and
				// the opcode builder's signal message.
				return melodyEncodeResult;
			}
			catch (FaultException<MessageCode> ex)
			{
				// Cancellation and stage errors raised as FaultException report their own code,
				// together with whatever messages were collected before the throw.
				return new MelodyEncodeResult(ex.Code, Path.GetFileName(configure.FilePath), messages);
			}
			catch
			{
				// Any other exception, such as a FormatException while parsing marker digits,
				// becomes the generic MIDI_ENCODING_ERROR.
				return new MelodyEncodeResult(MessageCode.MIDI_ENCODING_ERROR, Path.GetFileName(configure.FilePath), messages);
			}
		}

		/// <summary>
		/// Dry run of the same pipeline on a stream that is already loaded. The event list is built
		/// and every opcode is generated and checked, but no bytes are kept and no file is written.
		/// Unlike Convert, this method has no try/catch. A cancellation therefore reaches the
		/// caller as FaultException&lt;MessageCode&gt;, and other exceptions propagate unchanged.
		/// </summary>
		public override MelodyEncodeResult TriedConvert(EncodeFileMemoryStream stream, PatchSettingType encodeCh0NodePatch, PatchSettingType encodeCh1NodePatch, CancellationToken token)
		{
			if (token.IsCancellationRequested)
				throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
			// Clears the messages and replaces CMidiFile as Convert does, and takes the path used
			// in results from the stream.
			messages.Clear();
			CMidiFile = new MidiFile();
			m_strMidiFilePathName = stream.FilePath;
			if (token.IsCancellationRequested)
				throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
			// The given stream is opened directly; no copy is made into a new buffer as Convert
			// does for file paths.
			if (CMidiFile.Open(stream, token) == false)
				return new MelodyEncodeResult(MessageCode.OPENEDMIDIFAILED, Path.GetFileName(stream.FilePath), messages);
			if (token.IsCancellationRequested)
				throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
			MessageCode msgCode = Parse(CMidiFile, token);
			if (msgCode != MessageCode.OK)
				return new MelodyEncodeResult(msgCode, Path.GetFileName(stream.FilePath), messages);
			if (token.IsCancellationRequested)
				throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
			msgCode = EventsFilter(token);
			if (msgCode != MessageCode.OK)
				return new MelodyEncodeResult(msgCode, Path.GetFileName(stream.FilePath), messages);
			if (token.IsCancellationRequested)
				throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
			msgCode = AllocateOutputChannel(CMidiFile, token);
			if (msgCode != MessageCode.OK)
				return new MelodyEncodeResult(msgCode, Path.GetFileName(stream.FilePath), messages);
			if (token.IsCancellationRequested)
				throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
			// TriedOutputT2xFile runs the same opcode checks as OutputT2XFile without writing. A
			// NOTQUANTIZE here therefore matches the code a real conversion would return.
			msgCode = TriedOutputT2xFile(encodeCh0NodePatch, encodeCh1NodePatch, token);
			if (msgCode != MessageCode.OK)
				return new MelodyEncodeResult(msgCode, Path.GetFileName(stream.FilePath), messages);
			if (token.IsCancellationRequested)
				throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
			// msgCode is OK at this point, so the result reports success but holds no encoded
			// bytes.
			return new MelodyEncodeResult(msgCode, Path.GetFileName(stream.FilePath), messages);
		}

		/// <summary>
		/// Walks every track and turns note on/off events and recognised marker text into converter
		/// events in m_lstDataList. It also records the first tempo as beats per minute and counts
		/// the distinct note channels. It returns NOTRACK for a file with no tracks and OVER2TRACKS
		/// when notes use more than two channels. Marker text that does not match, or has an
		/// unknown number, produces no event.
		/// </summary>
		protected override MessageCode Parse(MidiFile cMidiFile, CancellationToken cancellationToken)
		{
			if (cancellationToken.IsCancellationRequested)
				throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
			// Maps the key used for each note's channel to the order in which it was first seen.
			// The key is the MIDI channel in format 0 and the derived per-track channel otherwise.
			// Only Count is read after the loop, to limit the song to two note channels.
			Dictionary<int, int> channelIndices = new();
			if (cMidiFile.TrackCount <= 0)
				return MessageCode.NOTRACK;
			// Clearing here makes each parse start from an empty list, because Convert and
			// TriedConvert reuse the same inherited field.
			m_lstDataList.Clear();
			// Only the first tempo event met in track order sets Tempo; later tempo changes are
			// ignored.
			bool isFirstTempo = true;
			uint tracksRead = 0;
			uint trackIndex = 0;
			// tracksRead counts tracks processed; trackIndex is the track index passed to TrackDataList.
			// Indices that return null are skipped, so trackIndex can run ahead of tracksRead.
			while (tracksRead < cMidiFile.TrackCount)
			{
				if (cancellationToken.IsCancellationRequested)
					throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
				List<IMidiEvent> trackEvents;
				// Skips track indices for which TrackDataList returns null. This loop ends only
				// when a non-null list comes back, so it depends on TrackDataList returning one
				// for each of the TrackCount tracks.
				while (true)
				{
					if (cancellationToken.IsCancellationRequested)
						throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
					trackEvents = cMidiFile.TrackDataList(trackIndex);
					if (trackEvents != null)
						break;
					trackIndex++;
				}

				foreach (IMidiEvent eventInTrack in trackEvents)
				{
					if (cancellationToken.IsCancellationRequested)
						throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
					// Of the channel events, only note on and note off become converter events;
					// every other channel message is passed over.
					if (MidiDef.IsChannelEvent((int)eventInTrack.EventType))
					{
						if (eventInTrack.EventType == E_MidiEvents.eME_NoteOn || eventInTrack.EventType == E_MidiEvents.eME_NoteOff)
						{
							IMidiNoteEvent midiNoteEvent = (IMidiNoteEvent)eventInTrack;
							// A note-on with velocity 0 or less is taken as a note-off, as the
							// MIDI standard allows for note-on messages.
							IMidiConverterEvent midiConverterEvent = eventInTrack.EventType == E_MidiEvents.eME_NoteOff || midiNoteEvent.Velocity <= 0
								? new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
								: new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOn);
							((IMidiConverterNoteEvent)midiConverterEvent).Pitch = midiNoteEvent.NoteNumber;
							// Format 0 keeps all notes in one track, so channels are renumbered in
							// order of first appearance. Example: a file whose notes use MIDI
							// channels 3 and 9 gets channels 0 and 1, on tracks 1 and 2.
							if (cMidiFile.Format == 0)
							{
								if (!channelIndices.ContainsKey(midiNoteEvent.Channel))
									channelIndices[midiNoteEvent.Channel] = channelIndices.Count;
								midiConverterEvent.Channel = channelIndices[midiNoteEvent.Channel];
								midiConverterEvent.Track = midiConverterEvent.Channel + 1;
							}
							else
							{
								// In other formats the track index decides the channel: track 1
								// becomes channel 0 and track 2 becomes channel 1. A note in track
								// 0 would get channel -1 and still count as a distinct channel.
								// trackIndex is used rather than tracksRead, so skipped null
								// indices shift the numbering.
								midiConverterEvent.Channel = (int)trackIndex - 1;
								if (!channelIndices.ContainsKey(midiConverterEvent.Channel))
									channelIndices[midiConverterEvent.Channel] = channelIndices.Count;
								midiConverterEvent.Track = (int)trackIndex;
							}

							// DeltaTime and Time are copied from the MIDI event. Later steps read
							// a note's DeltaTime as its length and Time plus DeltaTime as its end.
							midiConverterEvent.DeltaTime = midiNoteEvent.DeltaTime;
							midiConverterEvent.Time = eventInTrack.Time;
							m_lstDataList.Add(midiConverterEvent);
						}
					}
					else if (MidiDef.IsMetaEvent((int)eventInTrack.EventType))
					{
						// Among meta events only tempo and marker events are used; every other
						// meta event is ignored.
						if (((IMidiMetaEvent)eventInTrack).MetaEventType == E_MidiMetaSubEvents.eMME_Tempo)
						{
							if (isFirstTempo)
							{
								// Tempo is stored in beats per minute: 60,000,000 microseconds per
								// minute divided by microseconds per beat, then rounded. Example:
								// 500,000 µs per beat gives 120.
								Tempo = (ushort)Math.Round(6E+07 / ((IMidiTempoEvent)eventInTrack).MicrosecondPerBeat);
								isFirstTempo = false;
							}
						}
						else if (((IMidiMetaEvent)eventInTrack).MetaEventType == E_MidiMetaSubEvents.eMME_Marcker)
						{
							IMidiMarkerEvent midiMarkerEvent = (IMidiMarkerEvent)eventInTrack;
							// New-format markers are tried first; only text that fails that test
							// is checked against the legacy key=value pattern.
							if (midiMarkerEvent.Text != null)
								if (ny2cNewMarkerRegex.IsMatch(midiMarkerEvent.Text))
								{
									// The marker event gets its time now. The fields that depend
									// on the marker kind are filled in below, and the event is
									// added only if one of the five kinds matches.
									IMidiConverterEvent midiConverterEvent = new MidiConverterMarkerEvent
									{
										Time = eventInTrack.Time
									};
									// Example: "T1-0-0-0-1" splits into five parts. The first part
									// "T1" holds the kind letter and number, and the last part "1"
									// holds the channel. Text with any other number of parts
									// produces no event.
									string[] markerParts = midiMarkerEvent.Text.Split('-');
									if (markerParts.Length == 5)
									{
										int markerNumber;
										// T1 sets EnvNote 1 and T2 sets EnvNote 0. As MarkerType
										// NT, the value is later copied only onto events at
										// exactly this marker's time. Any other number reaches
										// continue, which skips straight to the next MIDI event
										// without adding the marker.
										if (midiMarkerEvent.Text.ToLower().StartsWith("t"))
										{
											markerNumber = int.Parse(markerParts[0][1].ToString());
											if (markerNumber == 1)
												midiConverterEvent.EnvNote = 1;
											else
											{
												if (markerNumber != 2)
													continue;
												midiConverterEvent.EnvNote = 0;
											}

											// The last dash field is parsed as the channel.
											// T1-0-0-0-1 therefore targets channel 1 on track 2;
											// the regex allows only 0 or 1 in that field.
											midiConverterEvent.Channel = int.Parse(markerParts[4]);
											midiConverterEvent.Track = midiConverterEvent.Channel + 1;
											((IMidiConverterMarkerEvent)midiConverterEvent).MarkerChannel = (uint)midiConverterEvent.Channel;
											((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType = "NT";
											((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText = midiMarkerEvent.Text;
										}
										else if (midiMarkerEvent.Text.ToLower().StartsWith("c"))
										{
											// Only C1 is accepted. It becomes MarkerType S, a
											// sustain that is applied only to a note starting at
											// exactly this time on the given channel.
											markerNumber = int.Parse(markerParts[0][1].ToString());
											if (markerNumber != 1)
												continue;
											midiConverterEvent.Sustain = 1;
											midiConverterEvent.Channel = int.Parse(markerParts[4]);
											midiConverterEvent.Track = midiConverterEvent.Channel + 1;
											((IMidiConverterMarkerEvent)midiConverterEvent).MarkerChannel = (uint)midiConverterEvent.Channel;
											((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType = "S";
											((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText = midiMarkerEvent.Text;
										}
										else if (midiMarkerEvent.Text.ToLower().StartsWith("q"))
										{
											// Example: in "Q3=O2-0-0-0-0" the first field "Q3=O2"
											// splits on '=' into "Q3" and "O2". The 3 selects
											// OutputLed 2, and O2 selects LED index 1. Q numbers
											// map to output values 1→4, 2→5, 3→2, 4→3, 5→6, 6→7,
											// 7→0 and 8→1. The marker is placed on channel 0 with
											// MarkerType R.
											string[] ledMarkerParts = markerParts[0].Split('=');
											markerNumber = int.Parse(ledMarkerParts[0][1].ToString());
											int ledNumber = int.Parse(ledMarkerParts[1][1].ToString());
											if (markerNumber == 1)
												midiConverterEvent.OutputLed = 4;
											else if (markerNumber == 2)
												midiConverterEvent.OutputLed = 5;
											else if (markerNumber == 3)
												midiConverterEvent.OutputLed = 2;
											else if (markerNumber == 4)
												midiConverterEvent.OutputLed = 3;
											else if (markerNumber == 5)
												midiConverterEvent.OutputLed = 6;
											else if (markerNumber == 6)
												midiConverterEvent.OutputLed = 7;
											else if (markerNumber == 7)
												midiConverterEvent.OutputLed = 0;
											else if (markerNumber == 8)
												midiConverterEvent.OutputLed = 1;
											midiConverterEvent.Channel = 0;
											midiConverterEvent.Track = 1;
											// LedNum and MarkerLedNum both hold the zero-based LED
											// index, so O1 gives 0 and O5 gives 4.
											midiConverterEvent.LedNum = ledNumber - 1;
											((IMidiConverterMarkerEvent)midiConverterEvent).MarkerLedNum = ledNumber - 1;
											((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText = midiMarkerEvent.Text;
											((IMidiConverterMarkerEvent)midiConverterEvent).MarkerChannel = (uint)midiConverterEvent.Channel;
											((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType = "R";
										}
										else if (midiMarkerEvent.Text.ToLower().StartsWith("e"))
										{
											// E1 gives EnvCount 0 and E2 gives EnvCount 1. As
											// MarkerType NE, the value reaches only events at
											// exactly this time on the channel named in the last
											// field.
											markerNumber = int.Parse(markerParts[0][1].ToString());
											if (markerNumber == 1)
												midiConverterEvent.EnvCount = 0;
											else
											{
												if (markerNumber != 2)
													continue;
												midiConverterEvent.EnvCount = 1;
											}

											midiConverterEvent.Channel = int.Parse(markerParts[4]);
											midiConverterEvent.Track = midiConverterEvent.Channel + 1;
											((IMidiConverterMarkerEvent)midiConverterEvent).MarkerChannel = (uint)midiConverterEvent.Channel;
											((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType = "NE";
											((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText = midiMarkerEvent.Text;
										}
										else if (midiMarkerEvent.Text.ToLower().StartsWith("b"))
										{
											// Brightness runs opposite to the number: B1→3, B2→2,
											// B3→1, B4→0. The On part picks the LED index (O1→0 …
											// O5→4), which is stored in LedNum and MarkerLedNum.
											// The marker sits on channel 0 with MarkerType NB.
											string[] brightnessMarkerParts = markerParts[0].Split('=');
											markerNumber = int.Parse(brightnessMarkerParts[0][1].ToString());
											int brightnessLedNumber = int.Parse(brightnessMarkerParts[1][1].ToString());
											if (markerNumber == 1)
												midiConverterEvent.LedLight = 3;
											else if (markerNumber == 2)
												midiConverterEvent.LedLight = 2;
											else if (markerNumber == 3)
												midiConverterEvent.LedLight = 1;
											else
											{
												if (markerNumber != 4)
													continue;
												midiConverterEvent.LedLight = 0;
											}

											midiConverterEvent.Channel = 0;
											midiConverterEvent.Track = 1;
											midiConverterEvent.LedNum = brightnessLedNumber - 1;
											((IMidiConverterMarkerEvent)midiConverterEvent).MarkerChannel = (uint)midiConverterEvent.Channel;
											((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType = "NB";
											((IMidiConverterMarkerEvent)midiConverterEvent).MarkerLedNum = brightnessLedNumber - 1;
											// For this kind, OutputLed holds the LED index rather
											// than an output value. The NB handling in
											// AllocateOutputChannel reads only LedNum and
											// LedLight, and the listing prints only the brightness
											// for it.
											midiConverterEvent.OutputLed = brightnessLedNumber - 1;
											((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText = midiMarkerEvent.Text;
										}
										else
											continue;

										// Reached only for the five recognised kinds; each case
										// that was not recognised has already continued to the
										// next MIDI event.
										m_lstDataList.Add(midiConverterEvent);
									}
								}
								else
								{
									// Legacy text is lower-cased before splitting, so keys and
									// values are compared in lower case. MarkerText keeps the
									// original spelling for the listing.
									if (!ny2cMarkerRegex.IsMatch(midiMarkerEvent.Text))
										continue;
									string markerValue = midiMarkerEvent.Text.ToLower();
									string markerText = midiMarkerEvent.Text;
									string[] keyAndValue = markerValue.Split('=');
									// Text without an '=' splits into a single part and produces
									// no event.
									if (keyAndValue.Length > 1)
									{
										string markerKey = keyAndValue[0].Trim();
										markerValue = keyAndValue[1].Trim();
										// Only keys starting with t (LED keys such as t3) or ch
										// (channel keys such as ch1) are handled further.
										if (markerKey[0] == 't' || markerKey.Substring(0, 2) == "ch")
										{
											// Values that drive an output LED: a, d, 8, 16, fn,
											// fe, on, off, and anything else starting with 'o',
											// such as on3 or off1. Only two-character tN keys
											// reach the switch. A chN key arriving here is skipped
											// without an event.
											if (markerValue != string.Empty)
												if (markerValue == "a" || markerValue == "d" || markerValue == "8" || markerValue == "16" || markerValue == "fn" ||
												    markerValue == "fe" || markerValue == "on" || markerValue == "off" || markerValue[0].CompareTo('o') == 0)
												{
													// tN keys are exactly two characters; a longer key
													// such as t12 or ch0 is dropped here.
													if (markerKey.Length > 2)
														continue;
													IMidiConverterEvent midiConverterEvent = new MidiConverterMarkerEvent
													{
														Time = eventInTrack.Time,
														Channel = 0,
														LedNum = System.Convert.ToInt16(markerKey[1].ToString()) - 1,
														MarkerType = "O",
														MarkerLedNum = System.Convert.ToInt16(markerKey[1].ToString()) - 1,
														MarkerText = markerText
													};
													// These LED markers are placed on channel 0, track
													// 1, because AllocateOutputChannel fills LED slots
													// only on channel-0 events.
													midiConverterEvent.Track = midiConverterEvent.Channel + 1;
													((IMidiConverterMarkerEvent)midiConverterEvent).MarkerChannel = (uint)midiConverterEvent.Channel;
													// Rejects LED indices outside 0–4, so every accepted
													// marker maps to one of the OutputLed1–OutputLed5
													// slots.
													if (((IMidiConverterMarkerEvent)midiConverterEvent).MarkerLedNum > 4 || ((IMidiConverterMarkerEvent)midiConverterEvent).MarkerLedNum == -1)
														continue;
													// The long and short spellings share output values:
													// on1/a→0, off1/d→1, on2/8→2, on3/16→3, on4/fn→4,
													// on5/fe→5, on→6, off→7. Other 'o' values, such as
													// on6, reach default and are skipped.
													switch (markerValue)
													{
														case "on1":
															midiConverterEvent.OutputLed = 0;
															break;
														case "a":
															midiConverterEvent.OutputLed = 0;
															break;
														case "off1":
															midiConverterEvent.OutputLed = 1;
															break;
														case "d":
															midiConverterEvent.OutputLed = 1;
															break;
														case "on2":
															midiConverterEvent.OutputLed = 2;
															break;
														case "8":
															midiConverterEvent.OutputLed = 2;
															break;
														case "on3":
															midiConverterEvent.OutputLed = 3;
															break;
														case "16":
															midiConverterEvent.OutputLed = 3;
															break;
														case "on4":
															midiConverterEvent.OutputLed = 4;
															break;
														case "fn":
															midiConverterEvent.OutputLed = 4;
															break;
														case "on5":
															midiConverterEvent.OutputLed = 5;
															break;
														case "fe":
															midiConverterEvent.OutputLed = 5;
															break;
														case "on":
															midiConverterEvent.OutputLed = 6;
															break;
														case "off":
															midiConverterEvent.OutputLed = 7;
															break;
														default:
															continue;
													}

													m_lstDataList.Add(midiConverterEvent);
													// continue moves on to the next MIDI event, so the
													// remaining legacy checks never run for a marker
													// already handled.
													continue;
												}

											// Envelope markers: short and sl give EnvCount 0,
											// while long and nl give EnvCount 1. MarkerType E
											// applies the value to every event on that channel
											// from the marker's time on. The channel is the digit
											// at markerKey[2], so keys longer than chN are
											// skipped.
											if (markerValue == "short" || markerValue == "long" || markerValue == "sl" || markerValue == "nl")
											{
												// Channel markers are "chN" with one digit: markerKey[2]
												// is the channel, and anything longer is skipped.
												if (markerKey.Length > 3)
													continue;
												// markerKey[2] is the channel digit, and Channel,
												// Track and MarkerChannel all derive from it.
												// Example: ch1=long gives channel 1, track 2.
												IMidiConverterEvent midiConverterEvent = new MidiConverterMarkerEvent
												{
													Time = eventInTrack.Time,
													Channel = System.Convert.ToInt16(markerKey[2].ToString()),
													Track = System.Convert.ToInt16(markerKey[2].ToString()) + 1,
													MarkerChannel = (uint)System.Convert.ToInt16(markerKey[2].ToString())
												};
												((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType = "E";
												((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText = markerText;
												switch (markerValue)
												{
													case "short":
														midiConverterEvent.EnvCount = 0;
														break;
													case "sl":
														midiConverterEvent.EnvCount = 0;
														break;
													case "long":
														midiConverterEvent.EnvCount = 1;
														break;
													case "nl":
														midiConverterEvent.EnvCount = 1;
														break;
													default:
														continue;
												}

												m_lstDataList.Add(midiConverterEvent);
											}
											else if (markerValue == "square" || markerValue == "timbre" || markerValue == "patch")
											{
												if (markerKey.Length > 3)
													continue;
												IMidiConverterEvent midiConverterEvent = new MidiConverterMarkerEvent
												{
													Time = eventInTrack.Time,
													Channel = System.Convert.ToInt16(markerKey[2].ToString()),
													Track = System.Convert.ToInt16(markerKey[2].ToString()) + 1,
													MarkerChannel = (uint)System.Convert.ToInt16(markerKey[2].ToString())
												};
												((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType = "T";
												((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText = markerText;
												switch (markerValue)
												{
													case "square":
														midiConverterEvent.EnvNote = 1;
														break;
													case "timbre":
														midiConverterEvent.EnvNote = 0;
														break;
													case "patch":
														midiConverterEvent.EnvNote = 0;
														break;
													default:
														continue;
												}

												m_lstDataList.Add(midiConverterEvent);
											}
											else if (markerValue == "sus" || markerValue == "c" || markerValue == "combine")
											{
												IMidiConverterEvent midiConverterEvent = new MidiConverterMarkerEvent
												{
													Time = eventInTrack.Time,
													Channel = System.Convert.ToInt16(markerKey[2].ToString()),
													Track = System.Convert.ToInt16(markerKey[2].ToString()) + 1
												};
												((IMidiConverterMarkerEvent)midiConverterEvent).MarkerChannel = (uint)System.Convert.ToInt16(markerKey[2].ToString());
												((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType = "S";
												// Sustain 1 is copied in AllocateOutputChannel onto
												// the note that starts at this marker's time.
												midiConverterEvent.Sustain = 1;
												((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText = markerText;
												m_lstDataList.Add(midiConverterEvent);
											}
											else
											{
												// r-prefixed values on tN keys. ron1–ron5, ron,
												// roff1 and roff become MarkerType R, using the same
												// output numbering as the plain o forms. rb1–rb4
												// become MarkerType NB with LedLight 0–3, the
												// opposite order to the new B1–B4 form. Both kinds
												// act only at exactly the marker's time; other r
												// values, such as ra, are skipped.
												if (markerValue != string.Empty)
													if (markerValue[0].CompareTo('r') == 0)
													{
														IMidiConverterEvent midiConverterEvent = new MidiConverterMarkerEvent();
														if (markerKey.Length > 2)
															continue;
														midiConverterEvent.Time = eventInTrack.Time;
														midiConverterEvent.Channel = 0;
														midiConverterEvent.Track = midiConverterEvent.Channel + 1;
														// The LED index comes from the digit after t, so
														// t3=ron2 sets LED index 2 to output value 2.
														midiConverterEvent.LedNum = System.Convert.ToInt16(markerKey[1].ToString()) - 1;
														((IMidiConverterMarkerEvent)midiConverterEvent).MarkerChannel = (uint)midiConverterEvent.Channel;
														((IMidiConverterMarkerEvent)midiConverterEvent).MarkerLedNum = System.Convert.ToInt16(markerKey[1].ToString()) - 1;
														((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText = markerText;
														// Same 0–4 LED index check as the plain tN output
														// markers.
														if (((IMidiConverterMarkerEvent)midiConverterEvent).MarkerLedNum > 4 || ((IMidiConverterMarkerEvent)midiConverterEvent).MarkerLedNum == -1)
															continue;
														switch (markerValue)
														{
															case "ron1":
																((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType = "R";
																midiConverterEvent.OutputLed = 0;
																break;
															case "roff1":
																((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType = "R";
																midiConverterEvent.OutputLed = 1;
																break;
															case "ron2":
																((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType = "R";
																midiConverterEvent.OutputLed = 2;
																break;
															case "ron3":
																((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType = "R";
																midiConverterEvent.OutputLed = 3;
																break;
															case "ron4":
																((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType = "R";
																midiConverterEvent.OutputLed = 4;
																break;
															case "ron5":
																((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType = "R";
																midiConverterEvent.OutputLed = 5;
																break;
															case "ron":
																((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType = "R";
																midiConverterEvent.OutputLed = 6;
																break;
															case "roff":
																((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType = "R";
																midiConverterEvent.OutputLed = 7;
																break;
															case "rb1":
																((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType = "NB";
																midiConverterEvent.LedLight = 0;
																break;
															case "rb2":
																((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType = "NB";
																midiConverterEvent.LedLight = 1;
																break;
															case "rb3":
																((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType = "NB";
																midiConverterEvent.LedLight = 2;
																break;
															case "rb4":
																((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType = "NB";
																midiConverterEvent.LedLight = 3;
																break;
															default:
																continue;
														}

														m_lstDataList.Add(midiConverterEvent);
														continue;
													}

												// bN values on tN keys become MarkerType B, with
												// LedLight b1→0 up to b4→3. The value is applied to
												// every channel-0 event from the marker's time on.
												if (markerValue != string.Empty)
													if (markerValue[0].CompareTo('b') == 0)
													{
														IMidiConverterEvent midiConverterEvent = new MidiConverterMarkerEvent();
														// Keys longer than two characters, such as chN,
														// produce no event for b values.
														if (markerKey.Length <= 2)
														{
															midiConverterEvent.Time = eventInTrack.Time;
															midiConverterEvent.Channel = 0;
															midiConverterEvent.Track = midiConverterEvent.Channel + 1;
															midiConverterEvent.LedNum = System.Convert.ToInt16(markerKey[1].ToString()) - 1;
															((IMidiConverterMarkerEvent)midiConverterEvent).MarkerChannel = (uint)midiConverterEvent.Channel;
															((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType = "B";
															((IMidiConverterMarkerEvent)midiConverterEvent).MarkerLedNum = System.Convert.ToInt16(markerKey[1].ToString()) - 1;
															((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText = markerText;
															if (((IMidiConverterMarkerEvent)midiConverterEvent).MarkerLedNum > 4 || ((IMidiConverterMarkerEvent)midiConverterEvent).MarkerLedNum == -1)
																continue;
															switch (markerValue)
															{
																case "b1":
																	midiConverterEvent.LedLight = 0;
																	break;
																case "b2":
																	midiConverterEvent.LedLight = 1;
																	break;
																case "b3":
																	midiConverterEvent.LedLight = 2;
																	break;
																case "b4":
																	midiConverterEvent.LedLight = 3;
																	break;
																default:
																	continue;
															}

															m_lstDataList.Add(midiConverterEvent);
														}
													}
											}
										}
									}
								}
						}
					}
				}

				tracksRead++;
				trackIndex++;
			}

			if (cancellationToken.IsCancellationRequested)
				throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
			// When no note was seen, maxChannel keeps whatever value it already held. Two channels
			// give maxChannel 1, while a third distinct channel gives 2 and ends the parse with
			// OVER2TRACKS.
			if (channelIndices.Count != 0)
				maxChannel = channelIndices.Count - 1;
			if (maxChannel > 1)
				return MessageCode.OVER2TRACKS;
			if (cancellationToken.IsCancellationRequested)
				throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
			return MessageCode.OK;
		}

		/// <summary>
		/// Prepares the parsed list for encoding in five passes. It drops a trailing note-off on
		/// each of the two tracks and pads the channel that ends first with a rest. It then copies
		/// marker settings onto notes, splits note lengths into power-of-two pieces, and appends
		/// one end event. All length arithmetic uses CMidiFile.Division.
		/// </summary>
		protected override MessageCode AllocateOutputChannel(MidiFile cMidiFile, CancellationToken cancellationToken)
		{
			if (cancellationToken.IsCancellationRequested)
				throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
			// When notePair is empty the method returns OK without touching the list, so no rest,
			// split or end event is added.
			if (notePair.Count == 0)
				return MessageCode.OK;
			if (cancellationToken.IsCancellationRequested)
				throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
			IMidiConverterEvent channel0LastNoteOn = m_lstDataList[m_lstDataList.Count - 1];
			IMidiConverterEvent channel1LastNoteOn = m_lstDataList[m_lstDataList.Count - 1];
			bool channel0Found = false;
			bool channel1Found = false;
			// Scans backwards for the last note-on of each channel. channel0LastNoteOn and channel1LastNoteOn start as the
			// last list entry, so a channel with no note-on compares against that entry.
			for (int index = m_lstDataList.Count - 1; index > -1; index--)
			{
				if (cancellationToken.IsCancellationRequested)
					throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
				IMidiConverterEvent midiConverterEvent = m_lstDataList[index];
				if (midiConverterEvent.EventType == E_MidiConverterEvents.eMCE_Note)
				{
					IMidiConverterNoteEvent midiConverterNoteEvent = (IMidiConverterNoteEvent)midiConverterEvent;
					// Only note-ons count; the first one met from the end on each channel is that
					// channel's last note-on.
					if (midiConverterNoteEvent.NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOn)
					{
						if (midiConverterNoteEvent.Channel == 0 && !channel0Found)
						{
							channel0LastNoteOn = midiConverterNoteEvent;
							channel0Found = true;
							continue;
						}

						if (midiConverterNoteEvent.Channel == 1 && !channel1Found)
						{
							channel1LastNoteOn = midiConverterNoteEvent;
							channel1Found = true;
							continue;
						}

						if (channel0Found && channel1Found)
							break;
					}
				}
			}

			// Looks only at the final event of track 1 and of track 2. If that event is a note-off
			// at or after its channel's last note-on, it is removed, so no trailing mute is
			// encoded for it. Events on other tracks are passed over, and the loop stops once both
			// tracks have been seen.
			bool track1Checked = false;
			bool track2Checked = false;
			for (int index = m_lstDataList.Count - 1; index > -1; index--)
			{
				if (cancellationToken.IsCancellationRequested)
					throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
				IMidiConverterEvent lastEvent = m_lstDataList[index];
				// Track rather than Channel decides which slot is checked. Every event built in
				// Parse has Track equal to Channel plus one, so track 1 is channel 0 and track 2
				// is channel 1.
				switch (lastEvent.Track)
				{
					case 1:
						if (!track1Checked && lastEvent.EventType == E_MidiConverterEvents.eMCE_Note &&
						    ((IMidiConverterNoteEvent)lastEvent).NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOff && lastEvent.Time >= channel0LastNoteOn.Time)
							m_lstDataList.RemoveAt(index);
						// The flag is set by the first track-1 event met from the end even when
						// that event is kept, so only the very last event of the track is ever
						// considered.
						track1Checked = true;
						break;
					case 2:
						if (!track2Checked && lastEvent.EventType == E_MidiConverterEvents.eMCE_Note &&
						    ((IMidiConverterNoteEvent)lastEvent).NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOff &&
						    lastEvent.Time >= channel1LastNoteOn.Time)
							m_lstDataList.RemoveAt(index);
						track2Checked = true;
						break;
				}

				if (track1Checked && track2Checked)
					break;
			}

			// If the two channels end at different times, a rest on the shorter channel fills the
			// gap. Example: channel 0's last note-on at 1920 with DeltaTime 480 ends at 2400, and
			// channel 1's at 1440 with 480 ends at 1920. Channel 1 therefore gets a rest at Time
			// 1920 lasting 480.
			if (channel0LastNoteOn.Time + channel0LastNoteOn.DeltaTime > channel1LastNoteOn.Time + channel1LastNoteOn.DeltaTime)
			{
				// The rest is a note-off with NoteNumber 15 on the shorter channel's track.
				// Because its DeltaTime is positive, the output step encodes it as a mute.
				IMidiConverterEvent channel1Rest = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
				{
					EventType = E_MidiConverterEvents.eMCE_Note,
					NoteEventType = E_MidiConverterNoteEvents.eMCNE_NoteOff,
					Channel = channel1LastNoteOn.Channel,
					Track = channel1LastNoteOn.Track,
					NoteNumber = 15,
					DeltaTime = channel0LastNoteOn.Time + channel0LastNoteOn.DeltaTime - (channel1LastNoteOn.Time + channel1LastNoteOn.DeltaTime),
					Time = channel1LastNoteOn.Time + channel1LastNoteOn.DeltaTime
				};
				// The backward scan only checks that some entry starts before the rest. When one
				// does, the rest is appended at the end of the list, and the later sort reorders
				// it. If no entry starts earlier, no rest is added.
				for (int index = m_lstDataList.Count - 1; index > -1; index--)
				{
					if (cancellationToken.IsCancellationRequested)
						throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
					if (!(channel1Rest.Time <= m_lstDataList[index].Time))
					{
						m_lstDataList.Add(channel1Rest);
						break;
					}
				}
			}
			else if (channel0LastNoteOn.Time + channel0LastNoteOn.DeltaTime < channel1LastNoteOn.Time + channel1LastNoteOn.DeltaTime)
			{
				// Mirror case: channel 1 ends later, so channel 0 gets the rest.
				IMidiConverterEvent channel0Rest = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
				{
					EventType = E_MidiConverterEvents.eMCE_Note,
					NoteEventType = E_MidiConverterNoteEvents.eMCNE_NoteOff,
					Channel = channel0LastNoteOn.Channel,
					Track = channel0LastNoteOn.Track,
					NoteNumber = 15,
					DeltaTime = channel1LastNoteOn.Time + channel1LastNoteOn.DeltaTime - (channel0LastNoteOn.Time + channel0LastNoteOn.DeltaTime),
					Time = channel0LastNoteOn.Time + channel0LastNoteOn.DeltaTime
				};
				for (int index = m_lstDataList.Count - 1; index > -1; index--)
				{
					if (cancellationToken.IsCancellationRequested)
						throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
					if (!(channel0Rest.Time <= m_lstDataList[index].Time))
					{
						m_lstDataList.Add(channel0Rest);
						break;
					}
				}
			}

			if (cancellationToken.IsCancellationRequested)
				throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
			// Marker events are copied out first, and the inner loop then writes into the entries
			// of m_lstDataList. No entry is added or removed in this pass, so iterating the live
			// list stays valid.
			List<IMidiConverterEvent> markerEvents = new();
			markerEvents.Clear();
			markerEvents.AddRange(m_lstDataList.Where(t => t.EventType == E_MidiConverterEvents.eMCE_Marker).Cast<IMidiConverterMarkerEvent>());
			foreach (IMidiConverterEvent markerEvent in markerEvents)
			{
				if (cancellationToken.IsCancellationRequested)
					throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
				foreach (IMidiConverterEvent eventItem in m_lstDataList)
				{
					if (cancellationToken.IsCancellationRequested)
						throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
					// A marker affects events on its own channel at or after its time, never other
					// markers or None entries. Markers are applied in list order, so a marker
					// handled later overwrites values an earlier one set on the events both cover.
					if (eventItem.EventType != E_MidiConverterEvents.eMCE_Marker && eventItem.EventType != E_MidiConverterEvents.eMCE_None &&
					    markerEvent.Channel == eventItem.Channel && eventItem.Time >= markerEvent.Time)
					{
						// O markers set one of the five LED output slots on channel-0 note-ons
						// only. LedNum 0 writes OutputLed1, and LedNum 4 writes OutputLed5.
						if (((IMidiConverterMarkerEvent)markerEvent).MarkerType == "O")
						{
							if (((IMidiConverterNoteEvent)eventItem).NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOn && eventItem.Channel == 0)
							{
								switch (markerEvent.LedNum)
								{
									case 0:
										eventItem.OutputLed1 = markerEvent.OutputLed;
										break;
									case 1:
										eventItem.OutputLed2 = markerEvent.OutputLed;
										break;
									case 2:
										eventItem.OutputLed3 = markerEvent.OutputLed;
										break;
									case 3:
										eventItem.OutputLed4 = markerEvent.OutputLed;
										break;
									case 4:
										eventItem.OutputLed5 = markerEvent.OutputLed;
										break;
								}

								// The note's LedNum records the LED index of the last marker
								// applied to it.
								eventItem.LedNum = markerEvent.LedNum;
							}
						}
						else if (((IMidiConverterMarkerEvent)markerEvent).MarkerType == "E")
						{
							eventItem.EnvCount = markerEvent.EnvCount;
						}
						else if (((IMidiConverterMarkerEvent)markerEvent).MarkerType == "NE" && eventItem.Time == markerEvent.Time)
						{
							eventItem.EnvCount = markerEvent.EnvCount;
						}
						else if (((IMidiConverterMarkerEvent)markerEvent).MarkerType == "T")
						{
							eventItem.EnvNote = markerEvent.EnvNote;
						}
						else if (((IMidiConverterMarkerEvent)markerEvent).MarkerType == "NT" && eventItem.Time == markerEvent.Time)
						{
							eventItem.EnvNote = markerEvent.EnvNote;
						}
						else if (((IMidiConverterMarkerEvent)markerEvent).MarkerType == "B")
						{
							if (eventItem.Channel == 0)
							{
								switch (markerEvent.LedNum)
								{
									case 0:
										eventItem.LedLight1 = markerEvent.LedLight;
										break;
									case 1:
										eventItem.LedLight2 = markerEvent.LedLight;
										break;
									case 2:
										eventItem.LedLight3 = markerEvent.LedLight;
										break;
									case 3:
										eventItem.LedLight4 = markerEvent.LedLight;
										break;
									case 4:
										eventItem.LedLight5 = markerEvent.LedLight;
										break;
								}

								eventItem.LedNum = markerEvent.LedNum;
							}
						}
						else if (((IMidiConverterMarkerEvent)markerEvent).MarkerType == "NB" && eventItem.Time == markerEvent.Time)
						{
							if (eventItem.Channel == 0)
							{
								switch (markerEvent.LedNum)
								{
									case 0:
										eventItem.LedLight1 = markerEvent.LedLight;
										break;
									case 1:
										eventItem.LedLight2 = markerEvent.LedLight;
										break;
									case 2:
										eventItem.LedLight3 = markerEvent.LedLight;
										break;
									case 3:
										eventItem.LedLight4 = markerEvent.LedLight;
										break;
									case 4:
										eventItem.LedLight5 = markerEvent.LedLight;
										break;
								}

								eventItem.LedNum = markerEvent.LedNum;
							}
						}
						else if (((IMidiConverterMarkerEvent)markerEvent).MarkerType == "S" && eventItem.Time == markerEvent.Time)
						{
							if (eventItem.Time == 0.0)
								return MessageCode.NotCombineInFirstNote;
							eventItem.Sustain = markerEvent.Sustain;
						}
						else if (((IMidiConverterMarkerEvent)markerEvent).MarkerType == "R" && eventItem.Time == markerEvent.Time &&
						         eventItem.Channel == 0)
						{
							switch (markerEvent.LedNum)
							{
								case 0:
									eventItem.OutputLed1 = markerEvent.OutputLed;
									break;
								case 1:
									eventItem.OutputLed2 = markerEvent.OutputLed;
									break;
								case 2:
									eventItem.OutputLed3 = markerEvent.OutputLed;
									break;
								case 3:
									eventItem.OutputLed4 = markerEvent.OutputLed;
									break;
								case 4:
									eventItem.OutputLed5 = markerEvent.OutputLed;
									break;
							}

							eventItem.LedNum = markerEvent.LedNum;
						}
					}
				}
			}

			if (cancellationToken.IsCancellationRequested)
				throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
			// Collects the power-of-two pieces of split notes. They are added to the list only
			// after the loop, so the index walk below never meets them.
			List<IMidiConverterEvent> pieces = new();
			pieces.Clear();
			for (int index = 0; index < m_lstDataList.Count; index++)
			{
				if (cancellationToken.IsCancellationRequested)
					throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
				// splitPending and isFirstPiece are reset for every entry, so each split note
				// starts again with its first piece.
				bool splitPending = true;
				bool isFirstPiece = true;
				if (m_lstDataList[index].EventType == E_MidiConverterEvents.eMCE_Note)
				{
					// Every note length must be a whole number of Division/32 ticks. With Division
					// 480 the unit is 15 ticks. A DeltaTime of 470 leaves 160 from 15040 % 480 and
					// fails with NOTQUANTIZE, while 720 passes as 48 units.
					if (m_lstDataList[index].DeltaTime * 32.0 % cMidiFile.Division != 0.0)
						return MessageCode.NOTQUANTIZE;
					IMidiConverterNoteEvent noteEvent = (IMidiConverterNoteEvent)m_lstDataList[index];
					// lengthUnits is the length in Division/32 units: with Division 480, a
					// DeltaTime of 480 gives 32 and a DeltaTime of 60 gives 4.
					int lengthUnits = (int)(((IMidiConverterNoteEvent)m_lstDataList[index]).DeltaTime * 32.0 / cMidiFile.Division);
					// A zero length counts as one unit, which is an allowed length. The event is
					// therefore kept unchanged with DeltaTime 0.
					if (lengthUnits == 0)
						lengthUnits = 1;
					// Lengths of 1, 2, 4, 8, 16, 32, 64 or 128 units stay as they are. Any other
					// length is replaced by consecutive pieces and the original entry is removed.
					if (lengthUnits != 32 && lengthUnits != 16 && lengthUnits != 8 && lengthUnits != 4 && lengthUnits != 2 && lengthUnits != 1 && lengthUnits != 64 && lengthUnits != 128)
					{
						MidiConverterNoteEvent midiConverterNoteEvent;
						// time is where the next piece starts; it begins at the note's Time and
						// moves forward by the length of each emitted piece.
						double time = ((IMidiConverterNoteEvent)m_lstDataList[index]).Time;
						// splitPending keeps splitting until an exact power of two is left. isFirstPiece is
						// false after the first piece, so every later piece gets Sustain 1.
						while (splitPending)
							switch (lengthUnits)
							{
								// Each exact power-of-two case emits the final piece, units ×
								// Division/32 ticks long at the running time, and ends the loop.
								// The case bodies differ only in that length, from Division/32 for
								// 1 unit to Division*4 for 128.
								case 1:
									// The piece copies every field of the source note, including
									// its note type, pitch, channel, track, envelope, sustain and
									// LED slots. Only DeltaTime and Time differ.
									midiConverterNoteEvent = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
									{
										DeltaTime = cMidiFile.Division / 32.0,
										Time = time,
										EventType = m_lstDataList[index].EventType,
										Instrument = noteEvent.Instrument,
										NoteEventType = noteEvent.NoteEventType,
										NoteType = noteEvent.NoteType,
										Pitch = noteEvent.Pitch,
										Channel = m_lstDataList[index].Channel,
										Track = m_lstDataList[index].Track,
										EnvCount = m_lstDataList[index].EnvCount,
										EnvNote = m_lstDataList[index].EnvNote,
										LedLight = m_lstDataList[index].LedLight,
										LedLight1 = m_lstDataList[index].LedLight1,
										LedLight2 = m_lstDataList[index].LedLight2,
										LedLight3 = m_lstDataList[index].LedLight3,
										LedLight4 = m_lstDataList[index].LedLight4,
										LedLight5 = m_lstDataList[index].LedLight5,
										LedNum = m_lstDataList[index].LedNum,
										OutputLed = m_lstDataList[index].OutputLed,
										OutputLed1 = m_lstDataList[index].OutputLed1,
										OutputLed2 = m_lstDataList[index].OutputLed2,
										OutputLed3 = m_lstDataList[index].OutputLed3,
										OutputLed4 = m_lstDataList[index].OutputLed4,
										OutputLed5 = m_lstDataList[index].OutputLed5,
										Sustain = m_lstDataList[index].Sustain
									};
									// Pieces after the first get Sustain 1, which marks them as
									// continuations. The first piece keeps the source note's own
									// Sustain.
									if (!isFirstPiece)
										midiConverterNoteEvent.Sustain = 1;
									pieces.Add(midiConverterNoteEvent);
									splitPending = false;
									isFirstPiece = true;
									continue;
								case 2:
									midiConverterNoteEvent = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
									{
										DeltaTime = cMidiFile.Division / 16.0,
										Time = time,
										EventType = m_lstDataList[index].EventType,
										Instrument = noteEvent.Instrument,
										NoteEventType = noteEvent.NoteEventType,
										NoteType = noteEvent.NoteType,
										Pitch = noteEvent.Pitch,
										Channel = m_lstDataList[index].Channel,
										Track = m_lstDataList[index].Track,
										EnvCount = m_lstDataList[index].EnvCount,
										EnvNote = m_lstDataList[index].EnvNote,
										LedLight = m_lstDataList[index].LedLight,
										LedLight1 = m_lstDataList[index].LedLight1,
										LedLight2 = m_lstDataList[index].LedLight2,
										LedLight3 = m_lstDataList[index].LedLight3,
										LedLight4 = m_lstDataList[index].LedLight4,
										LedLight5 = m_lstDataList[index].LedLight5,
										LedNum = m_lstDataList[index].LedNum,
										OutputLed = m_lstDataList[index].OutputLed,
										OutputLed1 = m_lstDataList[index].OutputLed1,
										OutputLed2 = m_lstDataList[index].OutputLed2,
										OutputLed3 = m_lstDataList[index].OutputLed3,
										OutputLed4 = m_lstDataList[index].OutputLed4,
										OutputLed5 = m_lstDataList[index].OutputLed5,
										Sustain = m_lstDataList[index].Sustain
									};
									if (!isFirstPiece)
										midiConverterNoteEvent.Sustain = 1;
									pieces.Add(midiConverterNoteEvent);
									splitPending = false;
									isFirstPiece = true;
									continue;
								case 4:
									midiConverterNoteEvent = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
									{
										DeltaTime = cMidiFile.Division / 8.0,
										Time = time,
										EventType = m_lstDataList[index].EventType,
										Instrument = noteEvent.Instrument,
										NoteEventType = noteEvent.NoteEventType,
										NoteType = noteEvent.NoteType,
										Pitch = noteEvent.Pitch,
										Channel = m_lstDataList[index].Channel,
										Track = m_lstDataList[index].Track,
										EnvCount = m_lstDataList[index].EnvCount,
										EnvNote = m_lstDataList[index].EnvNote,
										LedLight = m_lstDataList[index].LedLight,
										LedLight1 = m_lstDataList[index].LedLight1,
										LedLight2 = m_lstDataList[index].LedLight2,
										LedLight3 = m_lstDataList[index].LedLight3,
										LedLight4 = m_lstDataList[index].LedLight4,
										LedLight5 = m_lstDataList[index].LedLight5,
										LedNum = m_lstDataList[index].LedNum,
										OutputLed = m_lstDataList[index].OutputLed,
										OutputLed1 = m_lstDataList[index].OutputLed1,
										OutputLed2 = m_lstDataList[index].OutputLed2,
										OutputLed3 = m_lstDataList[index].OutputLed3,
										OutputLed4 = m_lstDataList[index].OutputLed4,
										OutputLed5 = m_lstDataList[index].OutputLed5,
										Sustain = m_lstDataList[index].Sustain
									};
									if (!isFirstPiece)
										midiConverterNoteEvent.Sustain = 1;
									pieces.Add(midiConverterNoteEvent);
									splitPending = false;
									isFirstPiece = true;
									continue;
								case 8:
									midiConverterNoteEvent = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
									{
										DeltaTime = cMidiFile.Division / 4.0,
										Time = time,
										EventType = m_lstDataList[index].EventType,
										Instrument = noteEvent.Instrument,
										NoteEventType = noteEvent.NoteEventType,
										NoteType = noteEvent.NoteType,
										Pitch = noteEvent.Pitch,
										Channel = m_lstDataList[index].Channel,
										Track = m_lstDataList[index].Track,
										EnvCount = m_lstDataList[index].EnvCount,
										EnvNote = m_lstDataList[index].EnvNote,
										LedLight = m_lstDataList[index].LedLight,
										LedLight1 = m_lstDataList[index].LedLight1,
										LedLight2 = m_lstDataList[index].LedLight2,
										LedLight3 = m_lstDataList[index].LedLight3,
										LedLight4 = m_lstDataList[index].LedLight4,
										LedLight5 = m_lstDataList[index].LedLight5,
										LedNum = m_lstDataList[index].LedNum,
										OutputLed = m_lstDataList[index].OutputLed,
										OutputLed1 = m_lstDataList[index].OutputLed1,
										OutputLed2 = m_lstDataList[index].OutputLed2,
										OutputLed3 = m_lstDataList[index].OutputLed3,
										OutputLed4 = m_lstDataList[index].OutputLed4,
										OutputLed5 = m_lstDataList[index].OutputLed5,
										Sustain = m_lstDataList[index].Sustain
									};
									if (!isFirstPiece)
										midiConverterNoteEvent.Sustain = 1;
									pieces.Add(midiConverterNoteEvent);
									splitPending = false;
									isFirstPiece = true;
									continue;
								case 16:
									midiConverterNoteEvent = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
									{
										DeltaTime = cMidiFile.Division / 2.0,
										Time = time,
										EventType = m_lstDataList[index].EventType,
										Instrument = noteEvent.Instrument,
										NoteEventType = noteEvent.NoteEventType,
										NoteType = noteEvent.NoteType,
										Pitch = noteEvent.Pitch,
										Channel = m_lstDataList[index].Channel,
										Track = m_lstDataList[index].Track,
										EnvCount = m_lstDataList[index].EnvCount,
										EnvNote = m_lstDataList[index].EnvNote,
										LedLight = m_lstDataList[index].LedLight,
										LedLight1 = m_lstDataList[index].LedLight1,
										LedLight2 = m_lstDataList[index].LedLight2,
										LedLight3 = m_lstDataList[index].LedLight3,
										LedLight4 = m_lstDataList[index].LedLight4,
										LedLight5 = m_lstDataList[index].LedLight5,
										LedNum = m_lstDataList[index].LedNum,
										OutputLed = m_lstDataList[index].OutputLed,
										OutputLed1 = m_lstDataList[index].OutputLed1,
										OutputLed2 = m_lstDataList[index].OutputLed2,
										OutputLed3 = m_lstDataList[index].OutputLed3,
										OutputLed4 = m_lstDataList[index].OutputLed4,
										OutputLed5 = m_lstDataList[index].OutputLed5,
										Sustain = m_lstDataList[index].Sustain
									};
									if (!isFirstPiece)
										midiConverterNoteEvent.Sustain = 1;
									pieces.Add(midiConverterNoteEvent);
									splitPending = false;
									isFirstPiece = true;
									continue;
								case 32:
									midiConverterNoteEvent = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
									{
										DeltaTime = cMidiFile.Division,
										Time = time,
										EventType = m_lstDataList[index].EventType,
										Instrument = noteEvent.Instrument,
										NoteEventType = noteEvent.NoteEventType,
										NoteType = noteEvent.NoteType,
										Pitch = noteEvent.Pitch,
										Channel = m_lstDataList[index].Channel,
										Track = m_lstDataList[index].Track,
										EnvCount = m_lstDataList[index].EnvCount,
										EnvNote = m_lstDataList[index].EnvNote,
										LedLight = m_lstDataList[index].LedLight,
										LedLight1 = m_lstDataList[index].LedLight1,
										LedLight2 = m_lstDataList[index].LedLight2,
										LedLight3 = m_lstDataList[index].LedLight3,
										LedLight4 = m_lstDataList[index].LedLight4,
										LedLight5 = m_lstDataList[index].LedLight5,
										LedNum = m_lstDataList[index].LedNum,
										OutputLed = m_lstDataList[index].OutputLed,
										OutputLed1 = m_lstDataList[index].OutputLed1,
										OutputLed2 = m_lstDataList[index].OutputLed2,
										OutputLed3 = m_lstDataList[index].OutputLed3,
										OutputLed4 = m_lstDataList[index].OutputLed4,
										OutputLed5 = m_lstDataList[index].OutputLed5,
										Sustain = m_lstDataList[index].Sustain
									};
									if (!isFirstPiece)
										midiConverterNoteEvent.Sustain = 1;
									pieces.Add(midiConverterNoteEvent);
									splitPending = false;
									isFirstPiece = true;
									continue;
								// 64 and 128 units are Division*2 and Division*4 ticks, the two
								// longest single pieces.
								case 64:
									midiConverterNoteEvent = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
									{
										DeltaTime = cMidiFile.Division * 2u,
										Time = time,
										EventType = m_lstDataList[index].EventType,
										Instrument = noteEvent.Instrument,
										NoteEventType = noteEvent.NoteEventType,
										NoteType = noteEvent.NoteType,
										Pitch = noteEvent.Pitch,
										Channel = m_lstDataList[index].Channel,
										Track = m_lstDataList[index].Track,
										EnvCount = m_lstDataList[index].EnvCount,
										EnvNote = m_lstDataList[index].EnvNote,
										LedLight = m_lstDataList[index].LedLight,
										LedLight1 = m_lstDataList[index].LedLight1,
										LedLight2 = m_lstDataList[index].LedLight2,
										LedLight3 = m_lstDataList[index].LedLight3,
										LedLight4 = m_lstDataList[index].LedLight4,
										LedLight5 = m_lstDataList[index].LedLight5,
										LedNum = m_lstDataList[index].LedNum,
										OutputLed = m_lstDataList[index].OutputLed,
										OutputLed1 = m_lstDataList[index].OutputLed1,
										OutputLed2 = m_lstDataList[index].OutputLed2,
										OutputLed3 = m_lstDataList[index].OutputLed3,
										OutputLed4 = m_lstDataList[index].OutputLed4,
										OutputLed5 = m_lstDataList[index].OutputLed5,
										Sustain = m_lstDataList[index].Sustain
									};
									if (!isFirstPiece)
										midiConverterNoteEvent.Sustain = 1;
									pieces.Add(midiConverterNoteEvent);
									splitPending = false;
									isFirstPiece = true;
									continue;
								case 128:
									midiConverterNoteEvent = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
									{
										DeltaTime = cMidiFile.Division * 4u,
										Time = time,
										EventType = m_lstDataList[index].EventType,
										Instrument = noteEvent.Instrument,
										NoteEventType = noteEvent.NoteEventType,
										NoteType = noteEvent.NoteType,
										Pitch = noteEvent.Pitch,
										Channel = m_lstDataList[index].Channel,
										Track = m_lstDataList[index].Track,
										EnvCount = m_lstDataList[index].EnvCount,
										EnvNote = m_lstDataList[index].EnvNote,
										LedLight = m_lstDataList[index].LedLight,
										LedLight1 = m_lstDataList[index].LedLight1,
										LedLight2 = m_lstDataList[index].LedLight2,
										LedLight3 = m_lstDataList[index].LedLight3,
										LedLight4 = m_lstDataList[index].LedLight4,
										LedLight5 = m_lstDataList[index].LedLight5,
										LedNum = m_lstDataList[index].LedNum,
										OutputLed = m_lstDataList[index].OutputLed,
										OutputLed1 = m_lstDataList[index].OutputLed1,
										OutputLed2 = m_lstDataList[index].OutputLed2,
										OutputLed3 = m_lstDataList[index].OutputLed3,
										OutputLed4 = m_lstDataList[index].OutputLed4,
										OutputLed5 = m_lstDataList[index].OutputLed5,
										Sustain = m_lstDataList[index].Sustain
									};
									if (!isFirstPiece)
										midiConverterNoteEvent.Sustain = 1;
									pieces.Add(midiConverterNoteEvent);
									splitPending = false;
									isFirstPiece = true;
									continue;
								// Not a power of two: the largest power of two below the length is
								// emitted, subtracted and added to time, and the loop runs again.
								// Example with Division 480: 48 units (DeltaTime 720) give a
								// 32-unit piece of 480 ticks at Time t, leaving 16. Case 16 then
								// emits 240 ticks at t+480 with Sustain 1.
								default:
									// Above 128 units, each pass emits a 128-unit piece of
									// Division*4 ticks. Example: 300 units become 128, 128, then
									// 44, which the lower branches split into 32, 8 and a final 4.
									if (lengthUnits > 128)
									{
										midiConverterNoteEvent = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
										{
											DeltaTime = cMidiFile.Division * 4u,
											Time = time,
											EventType = m_lstDataList[index].EventType,
											Instrument = noteEvent.Instrument,
											NoteEventType = noteEvent.NoteEventType,
											NoteType = noteEvent.NoteType,
											Pitch = noteEvent.Pitch,
											Channel = m_lstDataList[index].Channel,
											Track = m_lstDataList[index].Track,
											EnvCount = m_lstDataList[index].EnvCount,
											EnvNote = m_lstDataList[index].EnvNote,
											LedLight = m_lstDataList[index].LedLight,
											LedLight1 = m_lstDataList[index].LedLight1,
											LedLight2 = m_lstDataList[index].LedLight2,
											LedLight3 = m_lstDataList[index].LedLight3,
											LedLight4 = m_lstDataList[index].LedLight4,
											LedLight5 = m_lstDataList[index].LedLight5,
											LedNum = m_lstDataList[index].LedNum,
											OutputLed = m_lstDataList[index].OutputLed,
											OutputLed1 = m_lstDataList[index].OutputLed1,
											OutputLed2 = m_lstDataList[index].OutputLed2,
											OutputLed3 = m_lstDataList[index].OutputLed3,
											OutputLed4 = m_lstDataList[index].OutputLed4,
											OutputLed5 = m_lstDataList[index].OutputLed5,
											Sustain = m_lstDataList[index].Sustain
										};
										if (!isFirstPiece)
											midiConverterNoteEvent.Sustain = 1;
										pieces.Add(midiConverterNoteEvent);
										isFirstPiece = false;
										lengthUnits -= 128;
										// time moves forward by the emitted length, so the next
										// piece starts where this one ends.
										time += cMidiFile.Division * 4u;
									}
									else if (64 < lengthUnits && lengthUnits < 128)
									{
										// Within each range the piece is the power of two just
										// below the length: 65–127 emit 64, 33–63 emit 32, and so
										// on down the branches.
										midiConverterNoteEvent = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
										{
											DeltaTime = cMidiFile.Division * 2u,
											Time = time,
											EventType = m_lstDataList[index].EventType,
											Instrument = noteEvent.Instrument,
											NoteEventType = noteEvent.NoteEventType,
											NoteType = noteEvent.NoteType,
											Pitch = noteEvent.Pitch,
											Channel = m_lstDataList[index].Channel,
											Track = m_lstDataList[index].Track,
											EnvCount = m_lstDataList[index].EnvCount,
											EnvNote = m_lstDataList[index].EnvNote,
											LedLight = m_lstDataList[index].LedLight,
											LedLight1 = m_lstDataList[index].LedLight1,
											LedLight2 = m_lstDataList[index].LedLight2,
											LedLight3 = m_lstDataList[index].LedLight3,
											LedLight4 = m_lstDataList[index].LedLight4,
											LedLight5 = m_lstDataList[index].LedLight5,
											LedNum = m_lstDataList[index].LedNum,
											OutputLed = m_lstDataList[index].OutputLed,
											OutputLed1 = m_lstDataList[index].OutputLed1,
											OutputLed2 = m_lstDataList[index].OutputLed2,
											OutputLed3 = m_lstDataList[index].OutputLed3,
											OutputLed4 = m_lstDataList[index].OutputLed4,
											OutputLed5 = m_lstDataList[index].OutputLed5,
											Sustain = m_lstDataList[index].Sustain
										};
										if (!isFirstPiece)
											midiConverterNoteEvent.Sustain = 1;
										pieces.Add(midiConverterNoteEvent);
										isFirstPiece = false;
										lengthUnits -= 64;
										time += cMidiFile.Division * 2u;
									}
									else if (32 < lengthUnits && lengthUnits < 64)
									{
										midiConverterNoteEvent = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
										{
											DeltaTime = cMidiFile.Division,
											Time = time,
											EventType = m_lstDataList[index].EventType,
											Instrument = noteEvent.Instrument,
											NoteEventType = noteEvent.NoteEventType,
											NoteType = noteEvent.NoteType,
											Pitch = noteEvent.Pitch,
											Channel = m_lstDataList[index].Channel,
											Track = m_lstDataList[index].Track,
											EnvCount = m_lstDataList[index].EnvCount,
											EnvNote = m_lstDataList[index].EnvNote,
											LedLight = m_lstDataList[index].LedLight,
											LedLight1 = m_lstDataList[index].LedLight1,
											LedLight2 = m_lstDataList[index].LedLight2,
											LedLight3 = m_lstDataList[index].LedLight3,
											LedLight4 = m_lstDataList[index].LedLight4,
											LedLight5 = m_lstDataList[index].LedLight5,
											LedNum = m_lstDataList[index].LedNum,
											OutputLed = m_lstDataList[index].OutputLed,
											OutputLed1 = m_lstDataList[index].OutputLed1,
											OutputLed2 = m_lstDataList[index].OutputLed2,
											OutputLed3 = m_lstDataList[index].OutputLed3,
											OutputLed4 = m_lstDataList[index].OutputLed4,
											OutputLed5 = m_lstDataList[index].OutputLed5,
											Sustain = m_lstDataList[index].Sustain
										};
										if (!isFirstPiece)
											midiConverterNoteEvent.Sustain = 1;
										pieces.Add(midiConverterNoteEvent);
										isFirstPiece = false;
										lengthUnits -= 32;
										time += cMidiFile.Division;
									}
									else if (16 < lengthUnits && lengthUnits < 32)
									{
										midiConverterNoteEvent = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
										{
											DeltaTime = cMidiFile.Division / 2.0,
											Time = time,
											EventType = m_lstDataList[index].EventType,
											Instrument = noteEvent.Instrument,
											NoteEventType = noteEvent.NoteEventType,
											NoteType = noteEvent.NoteType,
											Pitch = noteEvent.Pitch,
											Channel = m_lstDataList[index].Channel,
											Track = m_lstDataList[index].Track,
											EnvCount = m_lstDataList[index].EnvCount,
											EnvNote = m_lstDataList[index].EnvNote,
											LedLight = m_lstDataList[index].LedLight,
											LedLight1 = m_lstDataList[index].LedLight1,
											LedLight2 = m_lstDataList[index].LedLight2,
											LedLight3 = m_lstDataList[index].LedLight3,
											LedLight4 = m_lstDataList[index].LedLight4,
											LedLight5 = m_lstDataList[index].LedLight5,
											LedNum = m_lstDataList[index].LedNum,
											OutputLed = m_lstDataList[index].OutputLed,
											OutputLed1 = m_lstDataList[index].OutputLed1,
											OutputLed2 = m_lstDataList[index].OutputLed2,
											OutputLed3 = m_lstDataList[index].OutputLed3,
											OutputLed4 = m_lstDataList[index].OutputLed4,
											OutputLed5 = m_lstDataList[index].OutputLed5,
											Sustain = m_lstDataList[index].Sustain
										};
										if (!isFirstPiece)
											midiConverterNoteEvent.Sustain = 1;
										pieces.Add(midiConverterNoteEvent);
										isFirstPiece = false;
										lengthUnits -= 16;
										time += cMidiFile.Division / 2.0;
									}
									else if (8 < lengthUnits && lengthUnits < 16)
									{
										midiConverterNoteEvent = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
										{
											DeltaTime = cMidiFile.Division / 4.0,
											Time = time,
											EventType = m_lstDataList[index].EventType,
											Instrument = noteEvent.Instrument,
											NoteEventType = noteEvent.NoteEventType,
											NoteType = noteEvent.NoteType,
											Pitch = noteEvent.Pitch,
											Channel = m_lstDataList[index].Channel,
											Track = m_lstDataList[index].Track,
											EnvCount = m_lstDataList[index].EnvCount,
											EnvNote = m_lstDataList[index].EnvNote,
											LedLight = m_lstDataList[index].LedLight,
											LedLight1 = m_lstDataList[index].LedLight1,
											LedLight2 = m_lstDataList[index].LedLight2,
											LedLight3 = m_lstDataList[index].LedLight3,
											LedLight4 = m_lstDataList[index].LedLight4,
											LedLight5 = m_lstDataList[index].LedLight5,
											LedNum = m_lstDataList[index].LedNum,
											OutputLed = m_lstDataList[index].OutputLed,
											OutputLed1 = m_lstDataList[index].OutputLed1,
											OutputLed2 = m_lstDataList[index].OutputLed2,
											OutputLed3 = m_lstDataList[index].OutputLed3,
											OutputLed4 = m_lstDataList[index].OutputLed4,
											OutputLed5 = m_lstDataList[index].OutputLed5,
											Sustain = m_lstDataList[index].Sustain
										};
										if (!isFirstPiece)
											midiConverterNoteEvent.Sustain = 1;
										pieces.Add(midiConverterNoteEvent);
										isFirstPiece = false;
										lengthUnits -= 8;
										time += cMidiFile.Division / 4.0;
									}
									else if (4 < lengthUnits && lengthUnits < 8)
									{
										midiConverterNoteEvent = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
										{
											DeltaTime = cMidiFile.Division / 8.0,
											Time = time,
											EventType = m_lstDataList[index].EventType,
											Instrument = noteEvent.Instrument,
											NoteEventType = noteEvent.NoteEventType,
											NoteType = noteEvent.NoteType,
											Pitch = noteEvent.Pitch,
											Channel = m_lstDataList[index].Channel,
											Track = m_lstDataList[index].Track,
											EnvCount = m_lstDataList[index].EnvCount,
											EnvNote = m_lstDataList[index].EnvNote,
											LedLight = m_lstDataList[index].LedLight,
											LedLight1 = m_lstDataList[index].LedLight1,
											LedLight2 = m_lstDataList[index].LedLight2,
											LedLight3 = m_lstDataList[index].LedLight3,
											LedLight4 = m_lstDataList[index].LedLight4,
											LedLight5 = m_lstDataList[index].LedLight5,
											LedNum = m_lstDataList[index].LedNum,
											OutputLed = m_lstDataList[index].OutputLed,
											OutputLed1 = m_lstDataList[index].OutputLed1,
											OutputLed2 = m_lstDataList[index].OutputLed2,
											OutputLed3 = m_lstDataList[index].OutputLed3,
											OutputLed4 = m_lstDataList[index].OutputLed4,
											OutputLed5 = m_lstDataList[index].OutputLed5,
											Sustain = m_lstDataList[index].Sustain
										};
										if (!isFirstPiece)
											midiConverterNoteEvent.Sustain = 1;
										pieces.Add(midiConverterNoteEvent);
										isFirstPiece = false;
										lengthUnits -= 4;
										time += cMidiFile.Division / 8.0;
									}
									else if (2 < lengthUnits && lengthUnits < 4)
									{
										// 3 units, the smallest length that is not a power of two,
										// splits into 2 units and then a final 1.
										midiConverterNoteEvent = new MidiConverterNoteEvent(E_MidiConverterNoteEvents.eMCNE_NoteOff)
										{
											DeltaTime = cMidiFile.Division / 16.0,
											Time = time,
											EventType = m_lstDataList[index].EventType,
											Instrument = noteEvent.Instrument,
											NoteEventType = noteEvent.NoteEventType,
											NoteType = noteEvent.NoteType,
											Pitch = noteEvent.Pitch,
											Channel = m_lstDataList[index].Channel,
											Track = m_lstDataList[index].Track,
											EnvCount = m_lstDataList[index].EnvCount,
											EnvNote = m_lstDataList[index].EnvNote,
											LedLight = m_lstDataList[index].LedLight,
											LedLight1 = m_lstDataList[index].LedLight1,
											LedLight2 = m_lstDataList[index].LedLight2,
											LedLight3 = m_lstDataList[index].LedLight3,
											LedLight4 = m_lstDataList[index].LedLight4,
											LedLight5 = m_lstDataList[index].LedLight5,
											LedNum = m_lstDataList[index].LedNum,
											OutputLed = m_lstDataList[index].OutputLed,
											OutputLed1 = m_lstDataList[index].OutputLed1,
											OutputLed2 = m_lstDataList[index].OutputLed2,
											OutputLed3 = m_lstDataList[index].OutputLed3,
											OutputLed4 = m_lstDataList[index].OutputLed4,
											OutputLed5 = m_lstDataList[index].OutputLed5,
											Sustain = m_lstDataList[index].Sustain
										};
										if (!isFirstPiece)
											midiConverterNoteEvent.Sustain = 1;
										pieces.Add(midiConverterNoteEvent);
										isFirstPiece = false;
										lengthUnits -= 2;
										time += cMidiFile.Division / 16.0;
									}

									// break leaves only the switch. splitPending stays true, so
									// the while loop runs the switch again on the reduced length.
									splitPending = true;
									break;
							}

						// The original note is removed and index is decremented, so the next loop
						// step revisits the entry that has just moved into this position.
						m_lstDataList.RemoveAt(index);
						index--;
					}
				}
			}

			// The pieces are appended at the end. The whole list is then sorted with
			// MidiConverterEventComparer before the end-event scan reads it.
			foreach (IMidiConverterEvent item in pieces) m_lstDataList.Add(item);
			m_lstDataList.Sort(new MidiConverterEventComparer());
			if (cancellationToken.IsCancellationRequested)
				throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
			// Finds the last note that produces output: a note-on, or a note-off with a non-zero
			// length. One end event is appended on the other channel: a final note on channel 0
			// gives an end on channel 1 (track 2), and the reverse. A final note on any other
			// channel adds no end event.
			for (int index = m_lstDataList.Count - 1; index > -1; index--)
			{
				if (cancellationToken.IsCancellationRequested)
					throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
				IMidiConverterEvent trailingEvent = m_lstDataList[index];
				if (trailingEvent.EventType == E_MidiConverterEvents.eMCE_Note)
				{
					IMidiConverterNoteEvent trailingNoteEvent = (IMidiConverterNoteEvent)trailingEvent;
					if (trailingNoteEvent.NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOn)
					{
						if (trailingNoteEvent.Channel == 0)
						{
							// The end event starts where the list's last entry finishes, its Time
							// plus DeltaTime. It lasts Division/16 ticks, two Division/32 units;
							// with Division 480 that is 30 ticks.
							m_lstDataList.Add(new MidiConverterEvent
							{
								EventType = E_MidiConverterEvents.eMCE_End,
								Channel = 1,
								EndNote = 1,
								Time = m_lstDataList[m_lstDataList.Count - 1].Time + m_lstDataList[m_lstDataList.Count - 1].DeltaTime,
								DeltaTime = cMidiFile.Division / 16.0,
								Track = 2
							});
							break;
						}

						// Only channels 0 and 1 get an end event; the break stops the scan either
						// way at the first note-on found from the end.
						if (trailingNoteEvent.Channel != 1)
							break;
						m_lstDataList.Add(new MidiConverterEvent
						{
							EventType = E_MidiConverterEvents.eMCE_End,
							Channel = 0,
							EndNote = 1,
							Time = m_lstDataList[m_lstDataList.Count - 1].Time + m_lstDataList[m_lstDataList.Count - 1].DeltaTime,
							DeltaTime = cMidiFile.Division / 16.0,
							Track = 1
						});
						break;
					}

					// A note-off with zero length writes no mute, so it is passed over and the
					// scan moves on to an earlier entry.
					if (trailingNoteEvent.NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOff && trailingNoteEvent.DeltaTime != 0.0)
					{
						if (trailingNoteEvent.Channel == 0)
						{
							m_lstDataList.Add(new MidiConverterEvent
							{
								EventType = E_MidiConverterEvents.eMCE_End,
								Channel = 1,
								EndNote = 1,
								Time = m_lstDataList[m_lstDataList.Count - 1].Time + m_lstDataList[m_lstDataList.Count - 1].DeltaTime,
								DeltaTime = cMidiFile.Division / 16.0,
								Track = 2
							});
							break;
						}

						if (trailingNoteEvent.Channel != 1)
							break;
						m_lstDataList.Add(new MidiConverterEvent
						{
							EventType = E_MidiConverterEvents.eMCE_End,
							Channel = 0,
							EndNote = 1,
							Time = m_lstDataList[m_lstDataList.Count - 1].Time + m_lstDataList[m_lstDataList.Count - 1].DeltaTime,
							DeltaTime = cMidiFile.Division / 16.0,
							Track = 1
						});
						break;
					}
				}
			}

			if (cancellationToken.IsCancellationRequested)
				throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
			return MessageCode.OK;
		}

		/// <summary>
		/// Encodes the prepared list into bytes in list order. Note-ons go through T2COPCode.Note
		/// with both channel patches and CaculateLocation2's value. None entries and
		/// positive-length note-offs go through Mute, and end events through End; markers add no
		/// bytes. An empty opcode list from any call aborts with NOTQUANTIZE. On success the bytes
		/// can be saved as a T2x file, and they are returned with T2COPCode's signal message.
		/// </summary>
		protected override MelodyEncodeResult OutputT2XFile(bool isOutputT2xFile, string filePath, string outFilePath,
			PatchSettingType encodeCh0NodePatch, PatchSettingType encodeCh1NodePatch, int setChannelCount, NY2Body body, CancellationToken cancellationToken)
		{
			if (cancellationToken.IsCancellationRequested)
				throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
			// An empty list yields NONOTE before any stream is created.
			if (m_lstDataList.Count <= 0)
				return new MelodyEncodeResult(MessageCode.NONOTE, Path.GetFileName(m_strMidiFilePathName), messages);
			MemoryStream output = new();
			BinaryWriter FileWriter = new(output);
			foreach (IMidiConverterEvent midiConverterEvent in m_lstDataList)
			{
				if (cancellationToken.IsCancellationRequested)
					throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
				// None entries are written as mutes lasting their own DeltaTime.
				if (midiConverterEvent.EventType == E_MidiConverterEvents.eMCE_None)
				{
					if (!WriteDataToT2cFile(FileWriter, T2COPCode.Mute(midiConverterEvent, midiConverterEvent.DeltaTime, CMidiFile.Division)))
						return new MelodyEncodeResult(MessageCode.NOTQUANTIZE, Path.GetFileName(m_strMidiFilePathName), messages);
				}
				else if (midiConverterEvent.EventType == E_MidiConverterEvents.eMCE_Note)
				{
					IMidiConverterNoteEvent midiConverterNoteEvent = (IMidiConverterNoteEvent)midiConverterEvent;
					// Note-ons are encoded with both channel patches and with the value
					// CaculateLocation2 returns for the note's Time.
					if (midiConverterNoteEvent.NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOn)
					{
						if (!WriteDataToT2cFile(FileWriter,
							    T2COPCode.Note(midiConverterNoteEvent, CMidiFile.Division,
								    encodeCh0NodePatch, encodeCh1NodePatch, CaculateLocation2(midiConverterNoteEvent.Time))))
							return new MelodyEncodeResult(MessageCode.NOTQUANTIZE, Path.GetFileName(m_strMidiFilePathName), messages);
					}
					else if (midiConverterNoteEvent.NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOff && midiConverterNoteEvent.DeltaTime > 0.0 &&
					         !WriteDataToT2cFile(FileWriter, T2COPCode.Mute(midiConverterNoteEvent, midiConverterNoteEvent.DeltaTime, CMidiFile.Division)))
					{
						// Zero-length note-offs write nothing. Only a note-off with a positive
						// DeltaTime becomes a mute, and an empty mute opcode list ends the encode.
						return new MelodyEncodeResult(MessageCode.NOTQUANTIZE, Path.GetFileName(m_strMidiFilePathName), messages);
					}
				}
				else if (midiConverterEvent.EventType == E_MidiConverterEvents.eMCE_End &&
				         !WriteDataToT2cFile(FileWriter, T2COPCode.End(midiConverterEvent)))
				{
					// Marker entries match none of these branches and contribute no bytes.
					return new MelodyEncodeResult(MessageCode.NOTQUANTIZE, Path.GetFileName(m_strMidiFilePathName), messages);
				}
			}

			// Writing left the stream position at the end, so it is reset to 0 before the bytes
			// are read back.
			byte[] encodedBytes = new byte[output.Length];
			output.Position = 0L;
			output.Read(encodedBytes, 0, encodedBytes.Length);
			// Without isOutputT2xFile, only the in-memory bytes are returned and nothing is
			// written to disk.
			if (isOutputT2xFile)
			{
				// The T2x file goes next to outFilePath when one is given, and next to the source
				// MIDI file otherwise. Its extension is the one FileType.NY2F defines.
				string path = Path.ChangeExtension(string.IsNullOrEmpty(outFilePath) ? filePath : outFilePath, FileType.NY2F.GetFileTypeExtension());
				// End time comes from the last note entry from the back, so the appended end event
				// does not count toward play time.
				double endTime = 0.0;
				for (int i = m_lstDataList.Count - 1; i > -1; i--)
				{
					if (cancellationToken.IsCancellationRequested)
						throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
					if (m_lstDataList[i].EventType == E_MidiConverterEvents.eMCE_Note)
					{
						endTime = m_lstDataList[i].Time + m_lstDataList[i].DeltaTime;
						break;
					}
				}

				// ticks / Division gives beats, times MicrosecondPerBeat gives microseconds, and /
				// 1000 gives milliseconds. Example: an end at 9600 ticks with Division 480 is 20
				// beats. At 500,000 µs per beat that is 10,000,000 µs, or 10,000 ms.
				uint playTimeInMillisecond = (uint)(endTime / CMidiFile.Division * CMidiFile.MicrosecondPerBeat / 1000.0);
				// Both byte lists handed to T2xFile are the same encoded bytes. The channel count
				// comes from setChannelCount only for an NY2D body; every other body is written as
				// two channels.
				T2xFile source = new T2xFile(encodedBytes.ToList(), encodedBytes.ToList())
				{
					FileInfo =
					{
						Tempo = Tempo,
						PlayTime = playTimeInMillisecond,
						ChannelCount = (byte)(body == NY2Body.NY2D ? setChannelCount : 2)
					}
				};
				// Patches are stored under channel keys 0 and 1. WriteT2xFamily then sets the
				// encode format before AudioManager writes the file.
				source.FileInfo.EncodeNodePatch.Add(0, encodeCh0NodePatch);
				source.FileInfo.EncodeNodePatch.Add(1, encodeCh1NodePatch);
				WriteT2xFamily(source.FileInfo);
				AudioManager.Write(source, path);
			}

			if (cancellationToken.IsCancellationRequested)
				throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
			// The result carries the encoded bytes twice, like the two lists given to T2xFile, and
			// is returned whether or not a file was written.
			return new MelodyEncodeResult(encodedBytes.ToList(), encodedBytes.ToList(), Path.GetFileName(m_strMidiFilePathName), messages, T2COPCode.OutputSignalMessage);
		}

		/// <summary>
		/// Same walk as OutputT2XFile, but without a writer. It asks T2COPCode for each opcode list
		/// and only checks that the list is non-empty. It reports NONOTE or NOTQUANTIZE under the
		/// same conditions a real encode would, without producing bytes.
		/// </summary>
		protected override MessageCode TriedOutputT2xFile(PatchSettingType encodeCh0NodePatch, PatchSettingType encodeCh1NodePatch, CancellationToken cancellationToken)
		{
			if (cancellationToken.IsCancellationRequested)
				throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
			if (m_lstDataList.Count <= 0)
				return MessageCode.NONOTE;
			foreach (IMidiConverterEvent midiConverterEvent in m_lstDataList)
			{
				if (cancellationToken.IsCancellationRequested)
					throw new FaultException<MessageCode>(MessageCode.CANCEL_ENCODING);
				if (midiConverterEvent.EventType == E_MidiConverterEvents.eMCE_None)
				{
					if (!WriteDataToT2cFile(T2COPCode.Mute(midiConverterEvent, midiConverterEvent.DeltaTime, CMidiFile.Division)))
						return MessageCode.NOTQUANTIZE;
				}
				else if (midiConverterEvent.EventType == E_MidiConverterEvents.eMCE_Note)
				{
					IMidiConverterNoteEvent midiConverterNoteEvent = (IMidiConverterNoteEvent)midiConverterEvent;
					if (midiConverterNoteEvent.NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOn)
					{
						if (!WriteDataToT2cFile(T2COPCode.Note(midiConverterNoteEvent, CMidiFile.Division,
							    encodeCh0NodePatch, encodeCh1NodePatch, CaculateLocation2(midiConverterNoteEvent.Time))))
							return MessageCode.NOTQUANTIZE;
					}
					else if (midiConverterNoteEvent.NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOff && midiConverterNoteEvent.DeltaTime > 0.0 &&
					         !WriteDataToT2cFile(T2COPCode.Mute(midiConverterNoteEvent, midiConverterNoteEvent.DeltaTime, CMidiFile.Division)))
					{
						return MessageCode.NOTQUANTIZE;
					}
				}
				else if (midiConverterEvent.EventType == E_MidiConverterEvents.eMCE_End && !WriteDataToT2cFile(T2COPCode.End(midiConverterEvent)))
				{
					return MessageCode.NOTQUANTIZE;
				}
			}

			return MessageCode.OK;
		}

		/// <summary>
		/// Sets encode format 1 in the T2x header of files written by this converter.
		/// </summary>
		protected override void WriteT2xFamily(T2xFileInfo fileInfo)
		{
			fileInfo.EncodeFormat = 1;
		}

		/// <summary>
		/// Returns false for an empty opcode list, which every caller reports as NOTQUANTIZE;
		/// otherwise writes the bytes one by one in order.
		/// </summary>
		protected bool WriteDataToT2cFile(BinaryWriter FileWriter, List<byte> Data)
		{
			if (Data.Count <= 0)
				return false;
			foreach (byte value in Data)
				FileWriter.Write(value);
			return true;
		}

		/// <summary>
		/// Writer-less form used by the dry run: it performs only the non-empty check and writes
		/// nothing.
		/// </summary>
		protected bool WriteDataToT2cFile(List<byte> Data)
		{
			if (Data.Count <= 0)
				return false;
			return true;
		}

		/// <summary>
		/// Writes a readable .lst file next to the output file, or next to the source file when no
		/// output path is given, overwriting any existing one. Each entry is listed with its opcode
		/// bytes in hex and a description, followed by a row of '=' characters. Opcodes are
		/// requested from T2COPCode with the same calls OutputT2XFile makes.
		/// </summary>
		protected override MessageCode OutputListFile(string filePath, string outFilePath, PatchSettingType encodeCh0NodePatch, PatchSettingType encodeCh1NodePatch)
		{
			StreamWriter streamWriter = new(Path.ChangeExtension(string.IsNullOrEmpty(outFilePath) ? filePath : outFilePath, "lst"), false);
			foreach (IMidiConverterEvent midiConverterEvent in m_lstDataList)
			{
				// Marker lines show the marker's original text and the value it sets; O and R
				// lines also show the LED index. Brightness codes print as percentages: LedLight
				// 0→25%, 1→50%, 2→75%, 3→100%.
				if (midiConverterEvent.EventType == E_MidiConverterEvents.eMCE_Marker)
				{
					if (((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType == "O")
						streamWriter.WriteLine("\t\tMark, Channel = {0}, Time = {1}, MarkName : {2}, OutputLed{3} = {4}",
							midiConverterEvent.Channel, midiConverterEvent.Time, ((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText,
							((IMidiConverterMarkerEvent)midiConverterEvent).LedNum, midiConverterEvent.OutputLed);
					else if (((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType == "E" ||
					         ((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType == "NE")
						streamWriter.WriteLine("\t\tMark, Channel = {0}, Time = {1}, MarkName : {2}, EnvCount = {3}",
							midiConverterEvent.Channel, midiConverterEvent.Time, ((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText,
							midiConverterEvent.EnvCount);
					else if (((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType == "T" ||
					         ((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType == "NT")
						streamWriter.WriteLine("\t\tMark, Channel = {0}, Time = {1}, MarkName : {2}, EnvNote = {3}",
							midiConverterEvent.Channel, midiConverterEvent.Time, ((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText,
							midiConverterEvent.EnvNote);
					else if (((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType == "S")
						streamWriter.WriteLine("\t\tMark, Channel = {0}, Time = {1}, MarkName : {2}, Sustain = {3}",
							midiConverterEvent.Channel, midiConverterEvent.Time, ((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText,
							midiConverterEvent.Sustain);
					else if (((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType == "R")
					{
						if (midiConverterEvent.LedLight == 0)
							streamWriter.WriteLine("\t\tMark, Channel = {0}, Time = {1}, MarkName : {2}, OutputLed{3} = {4}, Brightness = 25%",
								midiConverterEvent.Channel, midiConverterEvent.Time, ((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText,
								((IMidiConverterMarkerEvent)midiConverterEvent).LedNum, midiConverterEvent.OutputLed);
						else if (midiConverterEvent.LedLight == 1)
							streamWriter.WriteLine("\t\tMark, Channel = {0}, Time = {1}, MarkName : {2}, OutputLed{3} = {4}, Brightness = 50%",
								midiConverterEvent.Channel, midiConverterEvent.Time, ((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText,
								((IMidiConverterMarkerEvent)midiConverterEvent).LedNum, midiConverterEvent.OutputLed);
						else if (midiConverterEvent.LedLight == 2)
							streamWriter.WriteLine("\t\tMark, Channel = {0}, Time = {1}, MarkName : {2}, OutputLed{3} = {4}, Brightness = 75%",
								midiConverterEvent.Channel, midiConverterEvent.Time, ((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText,
								((IMidiConverterMarkerEvent)midiConverterEvent).LedNum, midiConverterEvent.OutputLed);
						else if (midiConverterEvent.LedLight == 3)
							streamWriter.WriteLine("\t\tMark, Channel = {0}, Time = {1}, MarkName : {2}, OutputLed{3} = {4}, Brightness = 100%",
								midiConverterEvent.Channel, midiConverterEvent.Time, ((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText,
								((IMidiConverterMarkerEvent)midiConverterEvent).LedNum, midiConverterEvent.OutputLed);
					}
					else if (((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType == "B" ||
					         ((IMidiConverterMarkerEvent)midiConverterEvent).MarkerType == "NB")
					{
						// B and NB lines show only the brightness, not the LED index.
						if (midiConverterEvent.LedLight == 0)
							streamWriter.WriteLine("\t\tMark, Channel = {0}, Time = {1}, MarkName : {2}, Brightness = 25%", midiConverterEvent.Channel,
								midiConverterEvent.Time, ((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText);
						else if (midiConverterEvent.LedLight == 1)
							streamWriter.WriteLine("\t\tMark, Channel = {0}, Time = {1}, MarkName : {2}, Brightness = 50%", midiConverterEvent.Channel,
								midiConverterEvent.Time, ((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText);
						else if (midiConverterEvent.LedLight == 2)
							streamWriter.WriteLine("\t\tMark, Channel = {0}, Time = {1}, MarkName : {2}, Brightness = 75%", midiConverterEvent.Channel,
								midiConverterEvent.Time, ((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText);
						else if (midiConverterEvent.LedLight == 3)
							streamWriter.WriteLine("\t\tMark, Channel = {0}, Time = {1}, MarkName : {2}, Brightness = 100%", midiConverterEvent.Channel,
								midiConverterEvent.Time, ((IMidiConverterMarkerEvent)midiConverterEvent).MarkerText);
					}
				}
				else if (midiConverterEvent.EventType == E_MidiConverterEvents.eMCE_None)
				{
					// Mute opcodes for None entries are requested again here, with the same
					// arguments OutputT2XFile used.
					List<byte> restBytes = T2COPCode.Mute(midiConverterEvent, midiConverterEvent.DeltaTime, CMidiFile.Division);
					// Each opcode byte is printed with {0:X}, in upper-case hex with no zero
					// padding or separator. The last byte is followed on the same line by the
					// event's description.
					for (int i = 0; i < restBytes.Count; i++)
						if (i == restBytes.Count - 1)
							streamWriter.WriteLine(
								"{0:X}\t\tMute , Channel = {1}, Time = {2}, DeltaTime = {3}, NoteLength = {4} beats, Sustain = {5}, EnvCount = {6}, EndNote = {7}",
								restBytes[i], midiConverterEvent.Channel, midiConverterEvent.Time, midiConverterEvent.DeltaTime,
								midiConverterEvent.DeltaTime / CMidiFile.Division, midiConverterEvent.Sustain, midiConverterEvent.EnvCount,
								midiConverterEvent.EndNote);
						else
							streamWriter.Write("{0:X}", restBytes[i]);
				}
				else if (midiConverterEvent.EventType == E_MidiConverterEvents.eMCE_Note)
				{
					IMidiConverterNoteEvent midiConverterNoteEvent = (IMidiConverterNoteEvent)midiConverterEvent;
					// Every note, on or off, is preceded by a line holding CaculateLocation's text
					// for its Time.
					string location = CaculateLocation(midiConverterNoteEvent.Time);
					streamWriter.WriteLine("\t\t{0}", location);
					if (midiConverterNoteEvent.NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOn)
					{
						List<byte> noteBytes = T2COPCode.Note(midiConverterNoteEvent, CMidiFile.Division,
							encodeCh0NodePatch, encodeCh1NodePatch, CaculateLocation2(midiConverterNoteEvent.Time));
						for (int j = 0; j < noteBytes.Count; j++)
							if (j == noteBytes.Count - 1)
							{
								// Channel-0 note-ons get one tab and five extra lines showing each
								// LED's output and brightness slot. Channel-1 note-ons get two
								// tabs and no LED lines, since AllocateOutputChannel fills LED
								// slots only on channel 0.
								if (midiConverterEvent.Channel == 0)
								{
									streamWriter.WriteLine(
										"{0:X}\tNote On , Channel = {1}, Pitch = {2}, Time = {3}, DeltaTime = {4}, NoteLength = {5} beats, Sustain = {6}, EnvCount = {7}, EndNote={8}",
										noteBytes[j], midiConverterNoteEvent.Channel, NotePitch(midiConverterNoteEvent), midiConverterNoteEvent.Time,
										midiConverterNoteEvent.DeltaTime, midiConverterNoteEvent.DeltaTime / CMidiFile.Division,
										midiConverterNoteEvent.Sustain, midiConverterEvent.EnvCount, midiConverterEvent.EndNote);
									streamWriter.WriteLine("\t\t\tFLED0 : OutputLed = {0}, Brightness = {1}", midiConverterNoteEvent.OutputLed1, midiConverterNoteEvent.LedLight1);
									streamWriter.WriteLine("\t\t\tFLED1 : OutputLed = {0}, Brightness = {1}", midiConverterNoteEvent.OutputLed2, midiConverterNoteEvent.LedLight2);
									streamWriter.WriteLine("\t\t\tFLED2 : OutputLed = {0}, Brightness = {1}", midiConverterNoteEvent.OutputLed3, midiConverterNoteEvent.LedLight3);
									streamWriter.WriteLine("\t\t\tFLED3 : OutputLed = {0}, Brightness = {1}", midiConverterNoteEvent.OutputLed4, midiConverterNoteEvent.LedLight4);
									streamWriter.WriteLine("\t\t\tFLED4 : OutputLed = {0}, Brightness = {1}", midiConverterNoteEvent.OutputLed5, midiConverterNoteEvent.LedLight5);
								}
								else if (midiConverterEvent.Channel == 1)
								{
									streamWriter.WriteLine(
										"{0:X}\t\tNote On , Channel = {1}, Pitch = {2}, Time = {3}, DeltaTime = {4}, NoteLength = {5} beats, Sustain = {6}, EnvCount = {7}, EndNote={8}",
										noteBytes[j], midiConverterNoteEvent.Channel, NotePitch(midiConverterNoteEvent), midiConverterNoteEvent.Time,
										midiConverterNoteEvent.DeltaTime, midiConverterNoteEvent.DeltaTime / CMidiFile.Division,
										midiConverterNoteEvent.Sustain, midiConverterEvent.EnvCount, midiConverterEvent.EndNote);
								}
							}
							else
							{
								streamWriter.Write("{0:X}", noteBytes[j]);
							}
					}
					else if (midiConverterNoteEvent.NoteEventType == E_MidiConverterNoteEvents.eMCNE_NoteOff)
					{
						// Zero-length note-offs produce no bytes in OutputT2XFile, so their
						// opcodes are not printed here either. Their separator line is still
						// written.
						List<byte> noteOffBytes = T2COPCode.Mute(midiConverterNoteEvent, midiConverterNoteEvent.DeltaTime, CMidiFile.Division);
						if (midiConverterNoteEvent.DeltaTime > 0.0)
							for (int k = 0; k < noteOffBytes.Count; k++)
								if (k == noteOffBytes.Count - 1)
									streamWriter.WriteLine(
										"{0:X}\t\tMute , Channel = {1}, Time = {2}, DeltaTime = {3}, NoteLength = {4} beats, Sustain = {5}, EnvCount = {6}, EndNote = {7}",
										noteOffBytes[k], midiConverterNoteEvent.Channel, midiConverterNoteEvent.Time, midiConverterNoteEvent.DeltaTime,
										midiConverterNoteEvent.DeltaTime / CMidiFile.Division, midiConverterNoteEvent.Sustain,
										midiConverterEvent.EnvCount, midiConverterEvent.EndNote);
								else
									streamWriter.Write("{0:X}", noteOffBytes[k]);
					}
				}
				else if (midiConverterEvent.EventType == E_MidiConverterEvents.eMCE_End)
				{
					IMidiConverterEvent endEvent = midiConverterEvent;
					// End opcodes come from T2COPCode.End and are printed like the others, with a
					// different indent for each channel.
					List<byte> endBytes = T2COPCode.End(endEvent);
					for (int l = 0; l < endBytes.Count; l++)
						if (l == endBytes.Count - 1)
						{
							if (midiConverterEvent.Channel == 0)
								streamWriter.WriteLine(
									"{0:X}\ttEnd, Channel = {1}, Time = {2}, DeltaTime = {3}, NoteLength = {4} beats, Sustain = {5}, EnvCount = {6}, EndNote={7}",
									endBytes[l], endEvent.Channel, endEvent.Time, endEvent.DeltaTime,
									endEvent.DeltaTime / CMidiFile.Division, endEvent.Sustain, midiConverterEvent.EnvCount,
									midiConverterEvent.EndNote);
							else if (midiConverterEvent.Channel == 1)
								streamWriter.WriteLine(
									"{0:X}\t\tEnd, Channel = {1}, Time = {2}, DeltaTime = {3}, NoteLength = {4} beats, Sustain = {5}, EnvCount = {6}, EndNote={7}",
									endBytes[l], endEvent.Channel, endEvent.Time, endEvent.DeltaTime,
									endEvent.DeltaTime / CMidiFile.Division, endEvent.Sustain, midiConverterEvent.EnvCount,
									midiConverterEvent.EndNote);
						}
						else
						{
							streamWriter.Write("{0:X}", endBytes[l]);
						}
				}

				// The separator follows every entry, including markers and zero-length note-offs
				// that printed nothing else.
				streamWriter.WriteLine("================================================================================================================");
			}

			// Close flushes the buffered text and releases the listing file.
			streamWriter.Close();
			return MessageCode.OK;
		}
	}
}
