/*
 * Undo step for a compressor effect applied in place to a sample range. The caller passes the
 * range's samples from before the effect, and the constructor reads the same range from the file
 * as the after-effect data, so the step must be built after the effect ran. Undo and Redo
 * overwrite the range sample by sample and never change the file's length.
 */
using System.Linq;
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.Undo;

namespace Quaneno.QSound.UndoRedo
{
    class UndoCompressor :AbstractUndo
    {
        readonly int _offset;
        readonly short[] _undoDate;
        readonly short[] _redoData;
        readonly QSoundFile _file;

        public UndoCompressor(int offset, short[] undoData, QSoundFile file)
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
