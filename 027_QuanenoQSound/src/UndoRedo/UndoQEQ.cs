/*
 * Undo step for an equalizer pass over the whole file. The caller passes the samples from before
 * the pass, and the constructor copies the current samples as the result, so the step is built
 * after the pass. Undo and Redo replace every sample, reopen the file in the wave view and
 * reselect the saved range.
 */
using System.Linq;
using Quaneno.QSound.Service;
using Quaneno.Undo;

namespace Quaneno.QSound.UndoRedo
{
    class UndoQEQ : AbstractUndo
    {
        readonly short[] _oldData;
        readonly short[] _newData;

        public UndoQEQ(short[] oldData)
        {
            _oldData = oldData;
            _newData = CurrentFile.Samples.ToArray();
        }

        public override void Redo()
        {
            CurrentFile.Samples.Clear();
            CurrentFile.Samples.AddRange(_newData);
            CurrentFile.IsFileChange = true;
            FormSingleton.WaveComponent.OpenFile(ProjectService.CurrentItem);
            SetSelectedArea();
            FormSingleton.SplitPreviewComponent.UpdateItem();
            FormSingleton.MainForm.RefreshFunctionPanel();
        }

        public override void Undo()
        {
            CurrentFile.Samples.Clear();
            CurrentFile.Samples.AddRange(_oldData);
            FormSingleton.WaveComponent.OpenFile(ProjectService.CurrentItem);
            SetSelectedArea();
            RecoverFile();
            FormSingleton.SplitPreviewComponent.UpdateItem(CurrentFile);
        }
    }
}
