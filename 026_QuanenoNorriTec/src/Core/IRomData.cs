/*
 * ROM data that exposes a length and a call that outputs its bytes for a project file.
 */
using System;
using System.Collections.Generic;
using Quaneno.NorriTec.Generator;

namespace Quaneno.NorriTec.Core
{
    public interface IRomData
    {
        Int64 Length { get; }

        Boolean GetBinaryCode(out List<Byte> data, NY1ProjectFile projectFile);
    }
}
