/*
 * Wraps an M6XFile and, when constructed, walks its converted event data once to build the
 * collection of patches that note-on events used, exposing it with the file's name and length.
 * Percussion patches are stored as the event's own patch object. Each melodic patch is stored as a
 * new copy holding only id, name and flag, and that copy gathers the distinct PatchContent entries
 * its notes used.
 */
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.NY6;

namespace Quaneno.MIDIConverter
{
	public class Im6XFileInfo
	{
		private readonly M6XFile _m6XFile;
		private IPatchCollection _usedPatches = new PatchTableCollection();

		public Im6XFileInfo(M6XFile m6XFile)
		{
			_m6XFile = m6XFile;

			foreach (NY6MidiEventConvertDataBase eventData in _m6XFile.ConvertEventData)
			{
				if (eventData is NoteOnEventData)
				{
					NoteOnEventData noteOnEventData = eventData as NoteOnEventData;
					CaptureNoteOnUsedPatch(noteOnEventData);
				}
			}
		}

		private void CaptureNoteOnUsedPatch(NoteOnEventData noteOnEventData)
		{
			IdbFileV2Patch preUsedPatch = noteOnEventData.UsedPatch;
			if (preUsedPatch == null)
			{
				return;
			}

			IdbFileV2Patch containExistPatch;
			// Lookup is by id plus percussion flag, so a percussion and a melodic patch with the
			// same id stay separate, and a repeated patch reuses the entry already stored.
			if (!_usedPatches.TryGetPatch(preUsedPatch.Id, preUsedPatch.IsPercussion, out containExistPatch))
			{
				if (preUsedPatch.IsPercussion)
				{
					containExistPatch = preUsedPatch;
					byte[] content = containExistPatch.Content;
				}
				else
				{
					containExistPatch = new IdbFileV2Patch(preUsedPatch.Id, preUsedPatch.Name,
					                                       preUsedPatch.IsPercussion);
				}

				_usedPatches.Add(containExistPatch);
			}

			if (!preUsedPatch.IsPercussion)
			{
				PatchContent usedPatchContent = noteOnEventData.UsedPatchContent;
				if (usedPatchContent != null)
				{
					// Each sub-patch is added once per melodic patch, however many notes used it.
					if (!containExistPatch.SubPatches.Contains(usedPatchContent))
					{
						containExistPatch.SubPatches.Add(usedPatchContent);
					}
				}

			}
		}

		public string Name
		{
			get
			{
				return _m6XFile.Name;
			}
		}

		public int Length
		{
			get
			{
				return _m6XFile.Length;
			}
		}

		public IPatchCollection UsedPatches
		{
			get { return _usedPatches; }
			// Assigning replaces the collection built in the constructor.
			set { _usedPatches = value; }
		}

		public M6XFile M6XFile
		{
			get { return _m6XFile; }
		}

		public override string ToString()
		{
			return string.Format("Name:{0}, Len:{1}", Name, Length);
		}
	}
}
