/*
 * Abstract base for step records serialized into a RIFF file: holds the wrapped IStep, leaves
 * Serialize to subclasses and offers shared string and byte-flag readers.
 */
namespace Quaneno.Bin.Core
{
    using System.IO;
    using Quaneno.Core;
    using Quaneno.Bin.Core.Options;

    internal abstract class QuanenoRiffBaseStep : IRiffFormatSerializable
    {

        public IStep Step
        {
            get;
            set;
        }

        protected QuanenoRiffBaseStep() { }

        public abstract long Serialize(RiffFileWriter writer);

        protected static string ReadString(BinaryReader reader)
        {
            return Quaneno.Bin.Utils.BinFiles.ReadString(reader);
        }

        protected static bool ReadBoolean(BinaryReader reader)
        {
            // Any nonzero byte reads as true; only 0x00 reads as false.
            return reader.ReadByte() != 0x00 ? true : false;
        }
    }
}
