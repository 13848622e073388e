/*
 * A duty list whose Add merges neighbours and closes gaps; calls made through a plain List<Duty>
 * reference skip this logic.
 */
using System.Collections.Generic;

namespace Quaneno.ActionConverter.Action
{
    public class DutyCollection : List<Duty>
    {
        /// <summary>  同一位准 duty 的长度加在上一个 duty 的长度 </summary>
        new public void Add(Duty item)
        {
            if (this.Count > 0)
            {
                Duty lastDuty = this[this.Count - 1];

                if (lastDuty.DutyType == item.DutyType && lastDuty.Level == item.Level)
                {
                    lastDuty.Length += item.Length;
                    return;
                }

                // 相邻 duty 的时间必须是连续的
                if (lastDuty.DutyType != item.DutyType)
                {
                    // A gap after a type change is closed by moving the new item's start back.
                    // Example: last duty 0 + 2, item at 5 with length 1 becomes time 2, length 4.
                    if (lastDuty.Time + lastDuty.Length < item.Time)
                    {
                        double len = item.Time - (lastDuty.Time + lastDuty.Length);
                        item.Time -= len;
                        item.Length += len;
                    }
                }
            }

            base.Add(item);
        }

        public new void AddRange(IEnumerable<Duty> collection) 
        {
            foreach (Duty duty in collection)
            {
                Add(duty);
            }
        }
    }
}
