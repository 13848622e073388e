using System;
using System.Linq;

namespace Quaneno.Audio.Telrevan
{
    /// <summary>
    /// Display name, RIFF chunk id and byte id of a level type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ChunkIDAttribute : Attribute
    {
        public ChunkIDAttribute(string name, string chunkId, byte id)
        {
            Name = name;
            ChunkId = chunkId;
            Id = id;
        }

        public string Name { get; }

        public string ChunkId { get; }

        public byte Id { get; }

        /// <summary>
        /// The attribute of an enum member, or null when it has none.
        /// </summary>
        internal static ChunkIDAttribute Of(Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttributes(typeof(ChunkIDAttribute), false).Cast<ChunkIDAttribute>().FirstOrDefault();
        }
    }

    internal static class LevelTypeExtensions
    {
        /// <summary>
        /// Chunk id under which a block of this level type is stored.
        /// </summary>
        internal static string GetLevelTypeChunkID(this LevelType type)
        {
            return (ChunkIDAttribute.Of(type) ?? ChunkIDAttribute.Of(LevelType.UNKNOWN)).ChunkId;
        }
    }

    /// <summary>
    /// Maps level types to the byte id stored in the files, which is not always the enum value.
    /// </summary>
    internal static class LevelTypeConverter
    {
        internal static byte Convert(LevelType type)
        {
            return (ChunkIDAttribute.Of(type) ?? ChunkIDAttribute.Of(LevelType.UNKNOWN)).Id;
        }

        /// <summary>
        /// A byte id that no level type has reads back as UNKNOWN.
        /// </summary>
        internal static LevelType Convert(byte value)
        {
            return Enum.GetValues(typeof(LevelType)).Cast<LevelType>()
                .Where(type => ChunkIDAttribute.Of(type)?.Id == value)
                .DefaultIfEmpty(LevelType.UNKNOWN)
                .First();
        }
    }
}
