/*
 * Loads source text from streams under a filename and index, and returns text for a source
 * location.
 */
namespace Quaneno.Assembly.Asm.Service
{
    using System.IO;

    internal interface ISourceTextService
    {
        string GetText(ISrcLoc srcLoc);

        void AddSourceFromStream(Stream stream, string filename, int file_index);
    }
}
