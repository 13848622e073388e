/*
 * Gives a read-only view of a file path and a flag for whether that file exists.
 */
namespace Quaneno.Gui.UpdateableResource.Model
{
    public interface IFileModel
    {
        string FilePath { get; }
        bool Exists { get; }
    }
}
