/*
 * A labelled step section that points at a file; SetFilePath only assigns FilePath.
 */
namespace Quaneno.Gui.UpdateableResource.Data.Sentence;

class ActionSection : ISection, IFileSection
{
    public string FilePath { get; set; } = null!;

    public string Label { get; set; } = null!;

    public void SetFilePath(string path)
    {
        FilePath = path;
    }
}
