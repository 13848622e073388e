/*
 * A step section holding only a file path, set directly or through SetFilePath.
 */
namespace Quaneno.Gui.UpdateableResource.Data.Sentence;

class FileSection : ISection, IFileSection
{
    public string FilePath { get; set; } = null!;

    public void SetFilePath(string path)
    {
        FilePath = path;
    }
}
