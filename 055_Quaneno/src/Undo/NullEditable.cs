/*
 * EnableUndo always reads false, and any value assigned to it is discarded.
 */
namespace Quaneno.Undo
{
    public class NullEditable
    {
        public bool EnableUndo { get { return false; } set { } }
    }
}
