/*
 * Adds a chunk ID string to objects that serialize through RiffFileWriter.
 */
namespace Quaneno.Core
{
    public interface IExternalRiffSerializable : IRiffFormatSerializable
    {
        string GetChunkId();
    }
}
