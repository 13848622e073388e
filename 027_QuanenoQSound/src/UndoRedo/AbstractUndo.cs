/*
 * Base for every undo step on the current file. The constructor snapshots the current project
 * item, the wave view's selection start, end and length, the file's sections, its segments as an
 * array, and its changed flag. Subclasses call RecoverFile in Undo to put the sections, segments
 * and changed flag back, and call SetSelectedArea to reselect the saved range.
 */
using Quaneno.Audio.Wave;
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.Undo;

namespace Quaneno.QSound.UndoRedo
{
    internal abstract class AbstractUndo : IUndoable
    {
        #region Field

        protected int baseLineStart;
        protected int baseLineEnd;
        protected int selectedLength;
        protected SectionCollection sections;
        protected int[] segment;

        readonly bool isFileChange;

        #endregion

        /// <summary>
        /// Runs before each subclass constructor, so CurrentFile and the selection fields are
        /// already set when a subclass constructor reads them.
        /// </summary>
        protected AbstractUndo()
        {
            CurrentFile = ProjectService.CurrentItem;
            baseLineStart = FormSingleton.WaveComponent.BaseLineStart;
            selectedLength = FormSingleton.WaveComponent.SelectedLength;
            baseLineEnd = FormSingleton.WaveComponent.BaseLineEnd;
            isFileChange = CurrentFile.IsFileChange;
            sections = CurrentFile.Sections;
            segment = CurrentFile.Segment.ToArray();
        }

        protected void RecoverFile()
        {
            CurrentFile.Sections = sections;
            CurrentFile.Segment = new SegmentCollection(segment);
            CurrentFile.IsFileChange = isFileChange;
        }

        protected void SetSelectedArea()
        {
            FormSingleton.WaveComponent.SetSelect(baseLineStart, selectedLength);
        }

        public abstract void Undo();

        public abstract void Redo();

        protected QSoundFile CurrentFile { get; }

        public string Title { get; set; }
    }
}
