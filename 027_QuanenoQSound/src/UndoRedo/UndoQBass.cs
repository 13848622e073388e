/*
 * Undo step for an in-place bass effect on a sample range. The caller supplies the range's samples
 * from before the effect. The constructor copies the same range from the file as the processed
 * result, so the step is created after the effect is applied. Undo and Redo write their samples
 * back one by one and keep the file's length unchanged.
 */
using System.Linq;
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.Undo;

namespace Quaneno.QSound.UndoRedo
{
    class UndoQBass :AbstractUndo
    {
        readonly int _offset;
        readonly short[] _undoDate;
        readonly short[] _redoData;
        readonly QSoundFile _file;

        public UndoQBass(int offset, short[] undoData, QSoundFile file)
        {
            _offset = offset;
            _redoData = file.Samples.GetRange(offset, undoData.Length).ToArray();
            _undoDate = undoData;
            _file = file;
        }

        public override void Redo()
        {
            for (int i = 0; i < _redoData.Length; i++)
            {
                _file.Samples[_offset + i] = _redoData[i];
            }
            FormSingleton.WaveComponent.ModifyData();
            RecoverFile();
            FormSingleton.SplitPreviewComponent.UpdateItem(_file);
        }

        public override void Undo()
        {
            for (int i = 0; i < _undoDate.Length; i++)
            {
                _file.Samples[_offset + i] = _undoDate[i];
            }
            FormSingleton.WaveComponent.ModifyData();
            RecoverFile();
            FormSingleton.SplitPreviewComponent.UpdateItem(_file);
        }
    }
}
