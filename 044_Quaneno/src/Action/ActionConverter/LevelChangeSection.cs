/*
 * Holds one time section that all channels share, with each channel's level at the section's start
 * and at its end, keyed by channel name. It can also tell whether every level stays the same
 * across the section.
 */
using System.Collections.Generic;

namespace Quaneno.Action.ActionConverter
{
    public class LevelChangeSection
    {
        public double StartTime { get; set; }
        public double EndTime { get; set; }

        /// <summary>
        /// Returns true only when both level maps are non-empty and have the same count, and every
        /// start key appears in EndLevels with exactly the same double value. A null map gives
        /// false. For example, {A: 20, B: 0} against {A: 20, B: 0} is flat, but {A: 20} against {A:
        /// 25} is not. Analysis uses this to merge neighbouring sections.
        /// </summary>
        public bool IsHorizontal()
        {
            bool horizontal = StartLevels != null && StartLevels.Count > 0;
            if (EndLevels == null || EndLevels.Count <= 0)
                horizontal = false;

            if (horizontal)
            {
                if (StartLevels.Count != EndLevels.Count)
                    horizontal = false;
                else
                {
                    foreach (KeyValuePair<string, double> startLevel in StartLevels)
                    {
                        bool found = false;
                        foreach (KeyValuePair<string, double> endLevel in EndLevels)
                        {
                            if (startLevel.Key == endLevel.Key)
                            {
                                found = true;
                                if (startLevel.Value != endLevel.Value)
                                    horizontal = false;
                                break;
                            }
                        }

                        if (!found)
                            horizontal = false;
                    }
                }
            }

            return horizontal;
        }

        public Dictionary<string, double> StartLevels { get; set; } = new Dictionary<string, double>();
        public Dictionary<string, double> EndLevels { get; set; } = new Dictionary<string, double>();
    }
}
