/*
 * A public AbstractDataUndo subclass whose Undo and Redo overrides have empty bodies.
 */
namespace Quaneno.Undo
{
    public class ReplaceDataUndo : AbstractDataUndo
    {
        public override void Undo()
        {
        }

        public override void Redo()
        {
        }
    }
}
