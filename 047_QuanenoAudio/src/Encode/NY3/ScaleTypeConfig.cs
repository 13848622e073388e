/*
 * Bundles one scale table, picked by ScaleType from a dictionary, with its dimensions and a
 * settable frame limit that defaults to 0.
 */
using System.Collections.Generic;
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Encode.NY3
{
    internal class ScaleTypeConfig
    {
        internal ScaleTypeConfig(IDictionary<ScaleType, ushort[,]> scale, ScaleType scaleType, double frameEELimit = 0)
        {
            ScaleType = scaleType;
            ScaleTable = scale[ScaleType];
            // MaxCounter is the column count (dimension 1) and MaxNumber the row count (dimension
            // 0); a ScaleType missing from the dictionary makes the indexer throw.
            MaxCounter = ScaleTable.GetLength(1);
            MaxNumber = ScaleTable.GetLength(0);
            FrameEELimit = frameEELimit;
        }

        internal int MaxCounter { get; private set; }

        internal int MaxNumber { get; private set; }

        internal ushort[,] ScaleTable { get; }

        internal double FrameEELimit { get; set; }

        internal ScaleType ScaleType { get; }
    }
}
