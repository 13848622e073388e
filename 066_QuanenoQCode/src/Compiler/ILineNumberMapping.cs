using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Two-way line mapping between script source and generated output.
    /// </summary>
    public interface ILineNumberMapping
    {
        /// <summary>
        /// Find the generated code corresponding to the given source code location.
        /// </summary>
        bool TryGetOutputLine(ITextLocation location, out String file, out Int32 line);
        /// <summary>
        /// Same lookup as the location overload, taking a raw script line and column.
        /// </summary>
        bool TryGetOutputLine(int qcLine, int qcColumn, out String file, out Int32 line);

        /// <summary>
        /// Get the source location corresponding to the given line in the generated code.
        /// </summary>
        bool TryGetSourceLine(Int32 line, out ITextLocation location);

        /// <summary>
        /// Unlike TryGetSourceLine, this form gives no success flag, so callers cannot tell a miss
        /// from a hit.
        /// </summary>
        ITextLocation GetSourceLine(Int32 line);
    }
}
