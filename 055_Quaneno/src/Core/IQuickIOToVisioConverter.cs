/*
 * Execute takes lists of coordinate pairs, marks, a frame rate and a cancellation token, and
 * returns a bool paired with bytes.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Core
{
    public interface IQuickIOToVisioConverter
    {
        ChipFamily ChipFamily { get; }
        Tuple<bool, byte[]> Execute(List<List<Tuple<double, double>>> nodes, List<Tuple<double, int>> marks, int frameRate, System.Threading.CancellationToken cancellationToken);
    }
}
