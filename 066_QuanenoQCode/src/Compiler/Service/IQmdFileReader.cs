/*
 * Reads a QMD file by name and reports success as a bool; it also exposes a source ChipFamily and
 * the supported families.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Service
{
    interface IQmdFileReader
    {
        bool Read(string filename);

        IEnumerable<ChipFamily> SupportedFamilies { get; }

        ChipFamily SourceFamily { get; }

    }
}
