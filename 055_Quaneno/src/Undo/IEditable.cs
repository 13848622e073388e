/*
 * Declares an undo switch that editable objects of type T expose.
 */
namespace Quaneno.Undo
{
    /// <summary>
    /// 实现基本Undo/Redo功能
    /// </summary>
    public interface IEditable<T>
    {
        bool EnableUndo { get; set; }
    }
}
