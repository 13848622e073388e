/*
 * Converts between ChunkType values and four-character RIFF chunk IDs by position in one table.
 * GetString returns an empty string for an out-of-range value; GetChunkType compares
 * case-insensitively and returns ChunkType.None when no ID matches.
 */
using System;

namespace Quaneno.Audio.WSK.Chunk
{
    internal class ChunkFactory
    {
        /// <summary>
        /// The order must match ChunkType's numeric values, since the enum value is used directly
        /// as the index.
        /// </summary>
        private static readonly string[] context = new string[] { "cue ", "data", "fmt ", "list", "mute", "RIFF", "WAVE", "sect", "segt" };

        public static string GetString(ChunkType Type)
        {
            if ((int)Type < context.Length && (int)Type >= 0)
            {
                return context[(int)Type];
            }
            else
            {
                return string.Empty;
            }
        }

        public static ChunkType GetChunkType(string ChunkName)
        {
            for (int i = 0; i < context.Length; i++)
            {
                if (context[i].ToLower() == ChunkName.ToLower())
                {
                    return (ChunkType)i;
                }
            }

            return ChunkType.None;
        }
    }
}
