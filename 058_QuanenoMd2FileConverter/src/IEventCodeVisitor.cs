/*
 * A visitor over event codes: an implementation receives one callback per kind, covering note on,
 * continue, channel use, tempo, patch change and marker codes.
 */
namespace	Quaneno.Md2FileConverter {
	internal interface IEventCodeVisitor {
		void VisitNoteOnEventCode(NoteOnEventCode noteOnEventCode);
		void VisitContinueEventCode(ContinueEventCode continueEventCode);
		void VisitUseChannelEventCode(UseChannelEventCode useChannelEventCode);
		void VisitTempoEventCode(SetTempoEventCode setTempoEventCode);
		void VisitPatchChangeEventCode(PatchChangeEventCode patchChangeEventCode);
		void VisitInsertMarkerEventCode(InsertMarkerEventCode insertMarkerEventCode);
	}
}
