/*
 * Undo step for changing the current file's segment list. The constructor puts the old segments in
 * the base class's segment field and copies the file's current segments, so it must be created
 * after the change. Redo rebuilds a SegmentCollection from that copy, and undo relies on
 * RecoverFile.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.QSound.WSK;
using Quaneno.Audio.Wave;
using Quaneno.QSound.Command;

namespace Quaneno.QSound.UndoRedo
{
    class UndoRepeatFile : AbstractUndo
    {
        readonly int[] _newSegment;

        public UndoRepeatFile(int[] oldSegment)
        {
            segment = oldSegment;
            _newSegment = CurrentFile.Segment.ToArray();
        }

        public override void Redo()
        {
            ProjectService.CurrentItem.Segment = new SegmentCollection(_newSegment);
            ProjectService.CurrentItem.IsFileChange = true;

            FormSingleton.SplitPreviewComponent.UpdateItem();
        }

        public override void Undo()
        {
            RecoverFile();
            FormSingleton.SplitPreviewComponent.UpdateItem(ProjectService.CurrentItem);
        }
    }
}
