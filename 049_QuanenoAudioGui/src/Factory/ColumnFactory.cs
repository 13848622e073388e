using Quaneno.Audio.Gui.Collection;
using Quaneno.Core;
using Quaneno.Tools;
using System.Collections.Generic;

namespace Quaneno.Audio.Gui.Factory
{
    /// <summary>
    /// Represents the static class of Audio.Gui column factory.
    /// </summary>
    internal static class ColumnFactory
    {
        /// <summary>
        /// Column lists are keyed by tool and then by chip family. A tool or family that is missing
        /// makes GetItems throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<ToolId, Dictionary<ChipFamily, object[]>> COLUMN = new Dictionary<ToolId, Dictionary<ChipFamily, object[]>>()
        {
            { ToolId.VoiceEncoder, new Map_Voice_Encoder_VoiceSectionColumnListTree() },
            { ToolId.SPIEncoder, new Map_SPI_Encoder_VoiceSectionColumnListTree() },
            { ToolId.V8L, new Map_VALNEBEX_VoiceSectionColumnListTree() },
        };

        /// <summary>
        /// Gets column list by specified <see cref="ChipFamily"/> source.
        /// </summary>
        /// <param name="family">Sets the family of chip.</param>
        /// <param name="tool">Sets the tool of generate column.</param>
        /// <returns>The column list.</returns>
        internal static List<T> GetItems<T>(this ChipFamily family, ToolId tool)
        {
            List<T> result = new List<T>();

            for (int index = 0; index < COLUMN[tool][family].Length; index++)
            {
                // Each entry is cast to T, so a wrong T throws InvalidCastException.
                result.Add((T)COLUMN[tool][family][index]);
            }
            return result;
        }


    }
}
