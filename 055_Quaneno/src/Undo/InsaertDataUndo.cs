/*
 * An AbstractDataUndo subclass visible only inside its assembly; its Undo and Redo do nothing.
 */
namespace Quaneno.Undo
{
    internal class InsaertDataUndo : AbstractDataUndo
    {
        public override void Undo()
        {
        }

        public override void Redo()
        {
        }
    }
}
