/*
 * Takes the base snapshot of the current file and selection; its Undo and Redo run no steps.
 */
using Quaneno.Audio.Wave;
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.Undo;
using Quaneno.QSound.Command;

namespace Quaneno.QSound.UndoRedo
{
    class UndoAutoMark :AbstractUndo
    {
        public override void Undo()
        {
        }

        public override void Redo()
        {
        }
    }
}
