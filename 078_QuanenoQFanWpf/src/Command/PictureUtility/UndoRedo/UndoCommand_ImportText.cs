/*
 * Undo entry for replacing a whole picture. Undo and Redo each clear the picture's data and apply
 * one full snapshot, Old or New, so neither depends on the other having run first.
 */
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.Service.UndoRedo;

namespace Quaneno.QFan.Wpf.Command.PictureUtility.UndoRedo
{
    internal class UndoCommand_ImportText : IUndoRedo
    {
        public Picture Picture { get; set; }

        public Coordinate[] Old { get; set; }

        public Coordinate[] New { get; set; }

        public void Redo()
        {
            Picture.Data.Clear();
            Picture.Modify(New);
        }

        public void Undo()
        {
            Picture.Data.Clear();
            Picture.Modify(Old);
        }    
    }
}
