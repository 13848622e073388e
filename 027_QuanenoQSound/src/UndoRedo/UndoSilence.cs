/*
 * Undo step for silencing a range. The constructor copies the samples from offset to
 * offset+length, so it must be built before they are silenced. Redo runs MenuCommand_Silence on
 * the same range, and undo writes the copy back in place without changing the sample count.
 */
using Quaneno.QSound.Service;
using Quaneno.QSound.Command;
using System.Linq;

namespace Quaneno.QSound.UndoRedo
{
    class UndoSilence : AbstractUndo
    {
        int _offset;
        short[] _samples;

        public UndoSilence(int offset, int length)
        {
            _offset = offset;
            _samples = ProjectService.CurrentItem.Samples.GetRange(offset, length).ToArray();
        }

        public override void Redo()
        {
            new MenuCommand_Silence().Silence(_offset, _samples.Length);
        }

        public override void Undo()
        {
            for (int i = 0; i < _samples.Length; i++)
            {
                ProjectService.CurrentItem.Samples[_offset + i] = _samples[i];
            }
            FormSingleton.WaveComponent.ModifyData();
            RecoverFile();
            FormSingleton.SplitPreviewComponent.UpdateItem(CurrentFile);
        }
    }
}
