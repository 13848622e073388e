/*
 * Selects one scale table from a dictionary by scale type and caches its shape: the row count
 * (dimension 0) as MaxNumber and the column count (dimension 1) as MaxCounter, alongside a
 * settable FrameEELimit defaulting to 0.
 */
using System.Collections.Generic;
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Encode.Core.NY3
{
    internal class ScaleTypeConfig
    {
        internal ScaleTypeConfig(IDictionary<ScaleType, ushort[,]> scale, ScaleType scaleType, float frameEELimit = 0f)
        {
            ScaleType = scaleType;
            ScaleTable = scale[ScaleType];
            MaxCounter = ScaleTable.GetLength(1);
            MaxNumber = ScaleTable.GetLength(0);
            FrameEELimit = frameEELimit;
        }

        internal int MaxCounter { get; private set; }

        internal int MaxNumber { get; private set; }

        internal ushort[,] ScaleTable { get; }

        internal float FrameEELimit { get; set; }

        internal ScaleType ScaleType { get; }
    }
}
