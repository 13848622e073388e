/*
 * A public AbstractDataUndo subclass whose Undo and Redo overrides return without doing anything.
 */
namespace Quaneno.Undo
{
    public class DeleteDataUndo : AbstractDataUndo
    {
        public override void Undo()
        {
        }

        public override void Redo()
        {
        }
    }
}
