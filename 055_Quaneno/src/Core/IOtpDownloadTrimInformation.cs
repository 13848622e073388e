/*
 * Holds trim tolerances keyed by chip revision, two chip IDs and trim type, with a Try-style
 * lookup on those four keys.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Core
{
    internal interface IOtpDownloadTrimInformation
    {
        List<Tuple<ChipRevision, int, int, Dictionary<TrimType, double>>> TrimTolerances { get; }
        bool TryGetTrimTolerance(ChipRevision revision, int chipId0, int chipId1, TrimType type, out double tolerance);
    }
}
