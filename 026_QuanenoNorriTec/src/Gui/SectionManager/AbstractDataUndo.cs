/*
 * Base for section manager undo steps; subclasses supply Undo and Redo.
 */
using Quaneno.Undo;

namespace Quaneno.NorriTec.Gui.SectionManager
{
    abstract class AbstractDataUndo : IUndoable
    {
        public abstract void Undo();

        public abstract void Redo();
    }

}
