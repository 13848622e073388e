/*
 * Defines the MIDI event model as an interface hierarchy with matching internal classes, two
 * comparers that order events, and MidiDef, which holds the chunk IDs and classifies an event type
 * by its status-byte value. Channel, controller, note and instrument events share Channel, while
 * meta events carry a MetaEventType that the marker, tempo, time-signature and key-signature
 * constructors preset. The comparers cast EventType to int and pass it to MidiDef, then cast
 * events to IMidiChannelEvent or IMidiControlerEvent on that basis, so an object's class must
 * match its EventType.
 */
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.NY2
{
	public interface IMidiEvent
	{
		E_MidiEvents EventType { get; set; }
		ulong Time { get; set; }
		ulong DeltaTime { get; set; }
	}

	internal class MidiEvent : IMidiEvent
	{
		public E_MidiEvents EventType { get; set; }

		public ulong Time { get; set; }

		public ulong DeltaTime { get; set; }
	}

	public interface IMidiChannelEvent : IMidiEvent
	{
		int Channel { get; set; }
	}

	internal class MidiChannelEvent : MidiEvent, IMidiChannelEvent, IMidiEvent
	{
		public int Channel { get; set; }
	}

	public interface IMidiControlerEvent : IMidiChannelEvent, IMidiEvent
	{
		int ControlerNumber { get; set; }

		int Value { get; set; }
	}

	internal class MidiControlerEvent : MidiChannelEvent, IMidiControlerEvent, IMidiChannelEvent, IMidiEvent
	{
		public int ControlerNumber { get; set; }

		public int Value { get; set; }
	}

	public interface IMidiNoteEvent : IMidiChannelEvent, IMidiEvent
	{
		int NoteNumber { get; set; }

		int Velocity { get; set; }
	}

	internal class MidiNoteEvent : MidiChannelEvent, IMidiNoteEvent, IMidiChannelEvent, IMidiEvent
	{
		public int NoteNumber { get; set; }

		public int Velocity { get; set; }
	}

	public interface IMidiInstrumentEvent : IMidiChannelEvent, IMidiEvent
	{
		int Value { get; set; }
	}

	internal class MidiInstrumentEvent : MidiChannelEvent, IMidiInstrumentEvent, IMidiChannelEvent, IMidiEvent
	{
		public int Value { get; set; }
	}

	public interface IMidiMetaEvent : IMidiEvent
	{
		E_MidiMetaSubEvents MetaEventType { get; set; }
	}

	internal class MidiMetaEvent : MidiEvent, IMidiMetaEvent, IMidiEvent
	{
		public E_MidiMetaSubEvents MetaEventType { get; set; }
	}

	public interface IMidiTextEvent : IMidiMetaEvent, IMidiEvent
	{
		string Text { get; set; }
	}

	public interface IMidiMarkerEvent : IMidiTextEvent, IMidiMetaEvent, IMidiEvent
	{
	}

	/// <summary>
	/// Implementing IMidiMarkerEvent also brings in IMidiTextEvent, which the Text property
	/// satisfies.
	/// </summary>
	internal class MidiMarkerEvent : MidiMetaEvent, IMidiMarkerEvent, IMidiMetaEvent, IMidiEvent
	{
		public MidiMarkerEvent()
		{
			MetaEventType = E_MidiMetaSubEvents.eMME_Marcker;
		}

		public string Text { get; set; }
	}

	public interface IMidiTempoEvent : IMidiMetaEvent, IMidiEvent
	{
		int MicrosecondPerBeat { get; set; }
	}

	internal class MidiTempoEvent : MidiMetaEvent, IMidiTempoEvent, IMidiMetaEvent, IMidiEvent
	{
		public MidiTempoEvent()
		{
			MetaEventType = E_MidiMetaSubEvents.eMME_Tempo;
		}

		public int MicrosecondPerBeat { get; set; }
	}

	public interface IMidiTimeSignatureEvent : IMidiMetaEvent, IMidiEvent
	{
		int Numerator { get; set; }

		int Denominator { get; set; }

		int Metronome { get; set; }

		int c32nds { get; set; }
	}

	internal class MidiTimeSignatureEvent : MidiMetaEvent, IMidiTimeSignatureEvent, IMidiMetaEvent, IMidiEvent
	{
		public MidiTimeSignatureEvent()
		{
			MetaEventType = E_MidiMetaSubEvents.eMME_TimeSignature;
		}

		public int Numerator { get; set; }

		public int Denominator { get; set; }

		public int Metronome { get; set; }

		public int c32nds { get; set; }
	}

	public interface IMidiKeySignatureEvent : IMidiMetaEvent, IMidiEvent
	{
		int SharpFlatSymbol { get; set; }

		E_MajorMinorSymbol MajorMinorSymbol { get; set; }
	}

	internal class MidiKeySignatureEvent : MidiMetaEvent, IMidiKeySignatureEvent, IMidiMetaEvent, IMidiEvent
	{
		public MidiKeySignatureEvent()
		{
			MetaEventType = E_MidiMetaSubEvents.eMME_KeySignature;
		}

		public int SharpFlatSymbol { get; set; }

		public E_MajorMinorSymbol MajorMinorSymbol { get; set; }
	}

	internal class MidiEventComparerByTime : IComparer<IMidiEvent>
	{
		/// <summary>
		/// The earlier Time comes first. At equal time and equal type, channel events are ordered
		/// by Channel and controller events then by ControlerNumber; same-type meta, system or
		/// other events tie.
		/// </summary>
		public int Compare(IMidiEvent iMidiEvent1, IMidiEvent iMidiEvent2)
		{
			//時間の比較
			if (iMidiEvent1.Time < iMidiEvent2.Time)
				return -1;
			else if (iMidiEvent1.Time > iMidiEvent2.Time)
				return 1;
			else
			{
				//タイプの比較
				if (iMidiEvent1.EventType == iMidiEvent2.EventType)
				{
					//チャンネルイベントの場合
					if (MidiDef.IsChannelEvent((int)iMidiEvent1.EventType))
					{
						//チャンネルの比較
						if (((IMidiChannelEvent)iMidiEvent1).Channel < ((IMidiChannelEvent)iMidiEvent2).Channel)
							return -1;
						else if (((IMidiChannelEvent)iMidiEvent1).Channel > ((IMidiChannelEvent)iMidiEvent2).Channel)
							return 1;
						else
						{
							// Only controller events have a further key; other channel events on
							// the same channel tie.
							if (iMidiEvent1.EventType == E_MidiEvents.eME_Controler)
							{
								if (((IMidiControlerEvent)iMidiEvent1).ControlerNumber < ((IMidiControlerEvent)iMidiEvent2).ControlerNumber)
									return -1;
								else if (((IMidiControlerEvent)iMidiEvent1).ControlerNumber > ((IMidiControlerEvent)iMidiEvent2).ControlerNumber)
									return 1;
								else
									return 0;
							}
							return 0;
						}
					}
					//メタイベント
					else if (MidiDef.IsMetaEvent((int)iMidiEvent1.EventType))
					{
						return 0;
                    }
					//システムイベントの場合
					else if (MidiDef.IsSystemEvent((int)iMidiEvent1.EventType))
					{
						return 0;
					}
					else
					{
						return 0;
					}
				}
				else
				{
					//チャンネルイベント同士の場合
					if (MidiDef.IsChannelEvent((int)iMidiEvent1.EventType) && MidiDef.IsChannelEvent((int)iMidiEvent2.EventType))
					{
						//チャンネル同士の比較
						if (((IMidiChannelEvent)iMidiEvent1).EventType > ((IMidiChannelEvent)iMidiEvent2).EventType)
							return -1;
						else if (((IMidiChannelEvent)iMidiEvent1).EventType < ((IMidiChannelEvent)iMidiEvent2).EventType)
							return 1;
						else
						{
							return 0;
						}
					}
					//メタ同士の関係
					else if (MidiDef.IsMetaEvent((int)iMidiEvent1.EventType))
					{
						return -1;
					}
					else if (MidiDef.IsMetaEvent((int)iMidiEvent2.EventType))
					{
						return 1;
					}
				}
			}
			// Reached when the types differ, neither event is meta and they are not both channel
			// events, for example a system event against a channel event.
			return 0;
		}
	}

	/// <summary>
	/// Orders channel events by channel, then events by time; events that do not differ are
	/// reported equal.
	/// </summary>
	internal class MidiEventComparerByChannel : IComparer<IMidiEvent>
	{
		/// <summary>
		/// Channel is a key only when both events are channel events; a meta or system event is
		/// compared with anything by Time alone. Example: channel 2 at time 0 against channel 1 at
		/// time 100 returns 1, and a meta event at time 50 against that channel 2 event also
		/// returns 1, by time.
		/// </summary>
		public int Compare(IMidiEvent iMidiEvent1, IMidiEvent iMidiEvent2)
		{
			if (MidiDef.IsChannelEvent((int)iMidiEvent1.EventType) && MidiDef.IsChannelEvent((int)iMidiEvent2.EventType)
				&& ((IMidiChannelEvent)iMidiEvent1).Channel < ((IMidiChannelEvent)iMidiEvent2).Channel)
			{
				return -1;
			}
			else if (MidiDef.IsChannelEvent((int)iMidiEvent1.EventType) && MidiDef.IsChannelEvent((int)iMidiEvent2.EventType)
				&& ((IMidiChannelEvent)iMidiEvent1).Channel > ((IMidiChannelEvent)iMidiEvent2).Channel)
			{
				return 1;
			}
			else if (iMidiEvent1.Time < iMidiEvent2.Time)
			{
				return -1;
			}
			else if (iMidiEvent1.Time > iMidiEvent2.Time)
			{
				return 1;
			}
			return 0;
		}
	}

	internal class MidiDef
	{
		/// <summary>
		/// Each read builds a new array, so a caller that changes it does not affect later reads.
		/// </summary>
		public static char[] MthdChunkID
		{
			get
			{
				return new char[]
				{
					'M',
					'T',
					'h',
					'd'
				};
			}
		}

		public static char[] MtrkChunkID
		{
			get
			{
				return new char[]
				{
					'M',
					'T',
					'r',
					'k'
				};
			}
		}

		/// <summary>
		/// Four, the length of both chunk IDs.
		/// </summary>
		public static int IDSize
		{
			get
			{
				return 4;
			}
		}

		/// <summary>
		/// Zero-based channel 9 is General MIDI channel 10, the percussion channel.
		/// </summary>
		public static int PercussionTrack
		{
			get
			{
				return 9;
			}
		}

		/// <summary>
		/// Keeps the high nibble and accepts 0x80 through 0xE0, the seven channel-voice status
		/// kinds. For example 0x93 gives 0x90 and is accepted, while 0xF0 is not.
		/// </summary>
		public static bool IsChannelEvent(int nEvent)
		{
			return (nEvent & 240) == 128 || (nEvent & 240) == 144 || (nEvent & 240) == 160 || (nEvent & 240) == 176 || (nEvent & 240) == 192 || (nEvent & 240) == 208 || (nEvent & 240) == 224;
		}

		public static bool IsMetaEvent(int nEvent)
		{
			// Only a low byte of 0xFF counts as meta.
			return (nEvent & 255) == 255;
		}

		public static bool IsSystemEvent(int nEvent)
		{
			// Accepts low bytes 0xF0 through 0xFE; 0xFF is left to IsMetaEvent.
			return (nEvent & 255) < 255 && (nEvent & 255) >= 240;
		}
	}
}
