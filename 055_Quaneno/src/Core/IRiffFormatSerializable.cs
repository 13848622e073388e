/*
 * Serialize writes the object through the given RiffFileWriter and returns a long.
 */
namespace Quaneno.Core
{
    public interface IRiffFormatSerializable
    {
        long Serialize(RiffFileWriter writer);
    }
}
