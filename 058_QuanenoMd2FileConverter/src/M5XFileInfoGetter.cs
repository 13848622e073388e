/*
 * Visitor that walks an M5X file's states and accumulates usage figures: distinct channels, the
 * marker count and the highest marker number, the patches and sub-patch contents used by note-on
 * codes, the AD, SR and combined flags of newly recorded contents, and whether any
 * continue-and-control state appeared. Each Visit method feeds only the helpers that apply to its
 * state type, and mute states only record their channel. Figures only grow, so visiting the same
 * states twice raises UsedMarkCount again. Name and Length are fixed placeholders here.
 */
using System;
using System.Collections.Generic;
using Quaneno.Audio.Idb2;

namespace Quaneno.Md2FileConverter
{
    class M5XFileInfoGetter : IEventCodeStateVisitor, IDisposable, IM5XFileInfo, IMd2FileConvertedInfoProvider
    {
        /// <summary>
        /// Channels in first-seen order; the Contains check before adding keeps each channel once.
        /// </summary>
        readonly List<int> channels = new List<int>();
        
        public void Dispose()
        {
        }

        public void VisitInitialState(InitialState state)
        {
            this.CalculateChannel(state);
        }

        public void VisitNoteOnlyState(NoteOnOnlyState state)
        {
            this.CalculateChannel(state);
            this.CaptureNoteOnUsedPatch(state.NoteOnEventCode);
        }

        public void VisitNoteOnWithControlState(NoteOnWithControlState state)
        {
            this.CalculateChannel(state);
            this.CalculateMarkerInfo(state.ControlEventCodes);
            this.CaptureNoteOnUsedPatch(state.NoteOnEventCode);
        }

        public void VisitControlOnlyState(ControlOnlyState state)
        {
            this.CalculateChannel(state);
            this.CalculateMarkerInfo(state.ControlEventCodes);
        }

        public void VisitMuteOnlyState(MuteOnlyState state)
        {
            this.CalculateChannel(state);
        }

        public void VisitMuteWitchControlState(MuteWitchControlState state)
        {
            this.CalculateChannel(state);
            this.CalculateMarkerInfo(state.ControlEventCodes);
        }

        public void VisitContinueAndControlState(ContinueAndControlState state)
        {
            this.CalculateChannel(state);
            this.CalculateMarkerInfo(state.ControlEventCodes);
            this.CalculateTenuto(state);
        }

        /// <summary>
        /// Only InsertMarkerEventCode entries count and other control codes are ignored; e.g.
        /// markers numbered 3, 7 and 3 give UsedMarkCount 3 and UsedMaxMarkerNumber 7.
        /// </summary>
        private void CalculateMarkerInfo(IEnumerable<ControlEventCode> controlEventCodes)
        {
            foreach (ControlEventCode eventCode in controlEventCodes)
            {
                if (eventCode is InsertMarkerEventCode)
                {
                    InsertMarkerEventCode markerEvent = eventCode as InsertMarkerEventCode;
                    this.UsedMarkCount++;
                    this.UsedMaxMarkerNumber = Math.Max(this.UsedMaxMarkerNumber, markerEvent.Number);
                }
            }
        }

        public int UsedChannelCount
        {
            get { return this.channels.Count; }
        }


        public int UsedPatchCount
        {
            get { return this.UsedPatches.Count; }
        }

        public int UsedMarkCount
        {
            get;
            private set;
        }

        /// <summary>
        /// Starts at -1, so it stays -1 when no marker is seen, and any marker numbered 0 or above
        /// replaces it.
        /// </summary>
        public int UsedMaxMarkerNumber
        {
            get;
            private set;
        } = -1;

        public bool UsedAdsr
        {
            get;
            private set;
        }
        public bool UsedAd
        {
            get;
            private set;
        }
        public bool UsedSr
        {
            get;
            private set;
        }

        public bool UsedTenuto
        {
            get;
            private set;
        }

        public string Name
        {
            get { return string.Empty; }
        }

        public int Length
        {
            get { return 0; }
        }

        private void CalculateChannel(IEventCodeState state)
        {
            if (!this.channels.Contains(state.Channel))
            {
                this.channels.Add(state.Channel);
            }
        }

        public bool EnableTempoMessage => throw new Exception("The method or operation is not implemented.");

        public bool EnableInstrumentMessage => throw new Exception("The method or operation is not implemented.");

        public bool EnableAdSmooth => throw new Exception("The method or operation is not implemented.");

        // 使用しているパッチ
        public IPatchCollection UsedPatches { get; } = new PatchTable();

        /// <summary>
        /// Records the note's patch once per id and percussion flag. A percussion patch is stored
        /// as it is, and its single Content is inspected only when the patch is first recorded. A
        /// standard patch is stored as a new IdbFileV2Patch with the same id, name and flag, and
        /// the content matched by the note's pitch is added to its SubPatches if not already there;
        /// only a newly added content is inspected. Inspected contents can set UsedAd, UsedSr and,
        /// when both apply, UsedAdsr; these flags are never cleared.
        /// </summary>
        private void CaptureNoteOnUsedPatch(NoteOnEventCode noteOnEventCode)
        {
            IdbFileV2Patch eventCodePatch = noteOnEventCode.UsedPatch;
            // Notes without a patch, such as mutes built by the short constructor, record nothing.
            if (eventCodePatch == null)
            {
                return;
            }
            
            IdbFileV2Patch usedPatch;
            PatchContent targetPatchContent = null;
            if (!this.UsedPatches.TryGetPatch(eventCodePatch.Id, eventCodePatch.IsPercussion, out usedPatch))
            {
                usedPatch = eventCodePatch.IsPercussion ? eventCodePatch : new IdbFileV2Patch(eventCodePatch.Id,
                    eventCodePatch.Name, eventCodePatch.IsPercussion);
                if (eventCodePatch.IsPercussion)
                {
                    targetPatchContent = usedPatch.Content;
                }
                this.UsedPatches.Add(usedPatch);
            }
            
            // スタンダードタイプの場合以下で、使われたパッチ音色を記録する。
            if (!eventCodePatch.IsPercussion)
            {
                PatchContent patchContent = noteOnEventCode.UsedPatchContent;
                // A pitch that falls in no sub-patch range yields null content, so the patch stays
                // recorded but no flags change.
                if (patchContent != null && !usedPatch.SubPatches.Contains(patchContent))
                {
                    usedPatch.SubPatches.Add(patchContent);
                    targetPatchContent = patchContent;
                }
            }
            if (targetPatchContent != null)
            {
                this.UsedAdsr |= targetPatchContent.HasAdPatch && targetPatchContent.HasSrPatch;
                this.UsedSr |= targetPatchContent.HasSrPatch;
                this.UsedAd |= targetPatchContent.HasAdPatch;
            }
        }

        /// <summary>
        /// Only VisitContinueAndControlState calls this, so the type test holds there; once the
        /// flag is set, the early return skips the check.
        /// </summary>
        private void CalculateTenuto(IEventCodeState state)
        {
            if (this.UsedTenuto)
            {
                return;
            }

            if (state is ContinueAndControlState)
            {
                this.UsedTenuto = true;
            }
        }
    }
}
