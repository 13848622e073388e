/*
 * Undo entry for a shift. Redo shifts the picture by Offset at the given Resolution, and Undo
 * shifts it by the negated offset.
 */
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.Service.UndoRedo;

namespace Quaneno.QFan.Wpf.Command.PictureUtility.UndoRedo
{
    internal class UndoCommand_Shift : IUndoRedo
    {
        public Picture Picture { get; set; }

        public int Offset { get; set; }

        public int Resolution { get; set; }

        /// <summary>
        /// A zero Offset or Resolution makes both calls do nothing.
        /// </summary>
        private bool NullData => Picture == null || Offset == 0 || Resolution == 0;

        public void Redo()
        {
            if (NullData) return;
            Picture.Shift(Offset, Resolution);
        }

        public void Undo()
        {
            if (NullData) return;
            // An Offset of 3 is undone by a shift of -3.
            Picture.Shift(-Offset, Resolution);
        }
    }
}
