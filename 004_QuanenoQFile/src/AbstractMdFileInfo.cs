/*
 * Declares the base for file info that serializes itself through a RIFF writer.
 */
namespace Quaneno.QFile
{
    public abstract class AbstractMdFileInfo : Quaneno.Core.IRiffFormatSerializable
    {
        public abstract long Serialize(Quaneno.Core.RiffFileWriter writer);
    }
}
