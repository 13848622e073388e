/*
 * Exposes a file path that is read through FilePath and replaced through SetFilePath.
 */
using Quaneno.Gui.UpdateableResource.Model;

namespace Quaneno.Gui.UpdateableResource.Data.Sentence
{
    interface IFileSection
    {
        string FilePath { get; }
        void SetFilePath(string path);
    }
}
