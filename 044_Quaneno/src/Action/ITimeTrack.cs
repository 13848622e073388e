/*
 * A named track that can be selected.
 */
namespace Quaneno.Action
{
    public interface ITimeTrack
    {
        string Name { get; set; }
        bool IsSelected { get; set; }
    }
}
