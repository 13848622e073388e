using System.Linq;

namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// The contract interface of mapping from a keyword in a configuration file to ReservedWordId enumerable.
    /// </summary>
    public interface IReservedWordIdMap
    {
        /// <summary>
        /// Try to get the ReservedWordId which mapped from the keyword text.
        /// </summary>
        /// <param name="text">keyword text</param>
        /// <param name="value">The result.</param>
        /// <returns>True if success to get the resevedwordId or fault to nothing.</returns>
        bool TryGetValue(string text, out ReservedWordId value);

        /// <summary>
        /// Try to get the ReservedWordId which mapped from the keyword text in the specified section.
        /// </summary>
        bool TryGetValue(SectionId section, string text, out ReservedWordId value);
    }
}
