/*
 * Groups a multi-channel run between StartTime and EndTime with its start and end levels per key,
 * duty bytes, an optional mark and its bytes, duty sections, and end-code and information bytes.
 * IsHorizontal starts true and the mark starts null. IsLowHigh tests whether every level stays
 * flat at 0 or 100.
 */
using Quaneno.Action.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.ActionConverter.Action
{
    class MultiActionLevelChangeSection
    {
        internal double StartTime { get; set; }

        internal double EndTime { get; set; }

        internal ActionDataSliceType Type { get; set; } = ActionDataSliceType.Action;

        internal List<byte> DutyBytes { get; set; } = new List<byte>();

        internal IMark ActionMark { get; set; } = null;

        internal List<byte> ActionMarkBytes { get; set; } = new List<byte>();

        internal bool IsHorizontal { get; set; } = true;

        internal Dictionary<string, double>  StartLevels { get; set; } = new Dictionary<string, double>();

        internal Dictionary<string, double> EndLevels { get; set; } = new Dictionary<string, double>();

        internal List<MultiDutySection> MultiDutySections { get; set; } = new List<MultiDutySection>();

        internal List<byte> EndCodeBytes { get; set; } = new List<byte>();

        internal List<byte> InformationBytes { get; set; } = new List<byte>();

        /// <summary>
        /// True only if both maps are non-empty and equal in size, every start key is also an end
        /// key, and each key keeps the same level from start to end with that level exactly 0 or
        /// 100. Example: {A:0, B:100} at both ends gives true; B ending at 50, or a level held at
        /// 50, gives false.
        /// </summary>
        internal bool IsLowHigh()
        {
            bool isLowHigh = true;
            if(this.StartLevels.Count > 0 && this.EndLevels.Count > 0 && this.StartLevels.Count == this.EndLevels.Count)
            {
                foreach (var pair in this.StartLevels)
                {
                    if (this.EndLevels.Keys.Contains(pair.Key))
                    {
                        double endLevel = this.EndLevels[pair.Key];
                        if (endLevel != pair.Value)
                            isLowHigh = false;
                        else
                        {
                            if (endLevel == 100 || endLevel == 0)
                                continue;
                            else
                                isLowHigh = false;
                        }
                    }
                    else
                        isLowHigh = false;
                    if (!isLowHigh)
                        break;
                }
            }
            else
                isLowHigh = false;
            return isLowHigh;
        }
    }
}
