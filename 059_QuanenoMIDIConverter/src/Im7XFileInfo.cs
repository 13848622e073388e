/*
 * Wraps an M7XFile and, while it is constructed, walks the file's converted events to record which
 * patches the note-on events use. Patches are looked up by id and percussion flag, so each is kept
 * once. A percussion patch is stored as the same object the note references. A melodic patch is
 * stored as a new patch holding only id, name and flag, and each distinct patch content seen on
 * its notes is gathered into its SubPatches.
 */
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.VALRATRA;

namespace Quaneno.MIDIConverter
{
    public class Im7XFileInfo
    {
        private readonly M7XFile _m7XFile;

        private IPatchCollection _usedPatches = new PatchTableCollection();

        public Im7XFileInfo( M7XFile m7XFile)
        {
            _m7XFile = m7XFile;
            foreach (var eventConvert in _m7XFile.ConvertEventData)
            {
                if (eventConvert is NoteOnEventData)
                {
                    var noteOnEventData = eventConvert as NoteOnEventData;
                    CaptureNoteOnUsedPatch(noteOnEventData);
                }
            }
        }

        private void CaptureNoteOnUsedPatch(NoteOnEventData noteOnEventData)
        {
            var idbPatch = noteOnEventData.UsedPatch;
            // Notes that carry no patch are ignored.
            if (idbPatch == null)
                return;
            IdbFileV2Patch myPatch;
            if (!_usedPatches.TryGetPatch(idbPatch.Id, idbPatch.IsPercussion, out myPatch))
            {
                if (idbPatch.IsPercussion)
                {
                    myPatch = idbPatch;
                    var content = myPatch.Content;
                }
                else
                {
                    myPatch = new IdbFileV2Patch(idbPatch.Id, idbPatch.Name, idbPatch.IsPercussion);
                }
                _usedPatches.Add(myPatch);
            }

            if (!idbPatch.IsPercussion)
            {
                var patchContent = noteOnEventData.UsedPatchContent;
                // Null content and content already in the list are both skipped, so each content
                // is kept once per patch.
                if (patchContent != null && !myPatch.SubPatches.Contains(patchContent))
                    myPatch.SubPatches.Add(patchContent);
            }
        }

        public string Name
        {
            get { return _m7XFile.Name; }
        }
        public int Length
        {
            get { return _m7XFile.Length; }
        }

        /// <summary>
        /// Assigning a collection replaces the scanned result, and the events are not scanned
        /// again.
        /// </summary>
        public IPatchCollection UsedPatches { get { return _usedPatches; } set { _usedPatches = value; } }

        public M7XFile M7XFile
        {
            get { return _m7XFile; }
        }

        public override string ToString()
        {
            return string.Format("Name:{0}, Len:{1}", Name, Length);
        }
    }
}
