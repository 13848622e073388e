/*
 * Loads a MIDI file through NAudio's MidiFile, keeps its path and converts type-0 files to type 1
 * while constructing. Subclasses supply an event sorter and use the protected helpers, one
 * rebuilding time signatures from all tracks, one rejecting unusable note-ons.
 */
using NAudio.Midi;
using Quaneno.Audio.Md2;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace Quaneno.Audio.Midi
{
	public abstract class AbstractQuanenoToneFile : MidiFile
	{
		#region 抽象成员
		protected abstract MidiEventSorterBase CustomMidiEventComparison { get; }
		#endregion

		#region 属性
		public string FilePath { get; protected internal set; }
		public string Name => Path.GetFileNameWithoutExtension(FilePath);
		#endregion

		#region 构造函数
		/// <summary>
		/// The file is read into memory here, so no file handle stays open; the base is given false as its
		/// second argument.
		/// </summary>
		protected AbstractQuanenoToneFile(string midiFile) : this(new MemoryStream(File.ReadAllBytes(midiFile)), midiFile) { }

		protected AbstractQuanenoToneFile(Stream stream, string fileName) : base(stream, false)
		{
			FilePath = fileName;
			// A type-0 file holds everything in one track, so switching the collection to type 1
			// and calling PrepareForExport gives later code a multi-track layout.
			if (FileFormat == 0)
			{
				Events.MidiFileType = 1;
				Events.PrepareForExport();
			}
		}
		#endregion

		#region 公共属性
		public TimeSignatureCollection TimeSignatures { get; } = new TimeSignatureCollection();
		public virtual List<TempoEvent> TempoEvents { get; } = new List<TempoEvent>();
		#endregion

		#region 保护方法
		protected void VisitTimeSignatrue()
		{
			TimeSignatures.Clear();

			foreach (var track in Events)
			{
				var metaEvents = track.OfType<MetaEvent>();
				foreach (var metaEvent in metaEvents)
				{
					if (metaEvent.CommandCode == MidiCommandCode.MetaEvent && metaEvent.MetaEventType == MetaEventType.TimeSignature)
					{
						var timeSignature = metaEvent as TimeSignatureEvent;
						TimeSignatures.Add(new TimeSignature(timeSignature));
					}
				}
			}
		}
		/// <summary>
		/// In MIDI a zero-velocity note-on acts as a note-off, so it is rejected like an unpaired
		/// or zero-length note.
		/// </summary>
		protected bool NoteInvalid(NoteOnEvent noteOnEvent) => noteOnEvent.Velocity == 0 || noteOnEvent.OffEvent == null || noteOnEvent.NoteLength == 0;
		#endregion
	}
}
