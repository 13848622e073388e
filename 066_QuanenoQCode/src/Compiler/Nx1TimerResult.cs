/*
 * Keeps, for each timer name, the list of uses recorded for it, and formats them as a text report.
 * Names are upper-cased and trimmed both when added and when looked up, so "t0 " and "T0" share
 * one entry. AddUsage accepts each timer name once, while GetUsage returns an empty sequence for
 * empty or unknown names instead of throwing.
 */
using Quaneno.Tools.QCode;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler
{
    class Nx1TimerResult : INX1TimerResult
    {
        Dictionary<string, string[]> usages = new Dictionary<string, string[]>();

        public IEnumerable<string> AvailableTimers
        {
            get { return this.usages.Keys; }
        }

        #region INX1TimerResult 成员

        public IEnumerable<string> GetUsage(string timer)
        {
            if(string.IsNullOrEmpty(timer))
            {
                return new string[] { };
            }

            // ToUpper and Trim match what AddUsage does, so a lookup for a name finds what was
            // stored under any case or surrounding spaces.
            string nm = timer.ToUpper().Trim();

            if(!usages.ContainsKey(nm))
            {
                return new string[] { };
            }

            return usages[nm];
        }
        public void AddUsage(string timer, IEnumerable<string> uses)
        {
            if(string.IsNullOrEmpty(timer))
            {
                throw new System.ArgumentException("timer should not be empty!");
            }

            string nm = timer.ToUpper().Trim();

            // A second AddUsage for the same normalized name is rejected, not merged.
            if(usages.ContainsKey(nm))
            {
                throw new System.ArgumentException("timer exists!");
            }

            // The stored array is a new array filled from the caller's sequence.
            usages[nm] = new string[uses.Count()];
            System.Array.Copy(uses.ToArray(), usages[nm], uses.Count());
        }
        #endregion

        public string Text
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.AppendLine("Timer Usage:");
                foreach(var usage in this.usages)
                {
                    // A timer added with an empty sequence is still listed, shown as "No Use".
                    if(usage.Value.Any())
                    {
                        sb.AppendLine("  " + usage.Key + ": " + string.Join(" / ", usage.Value));
                    }
                    else
                    {
                        sb.AppendLine("  " + usage.Key + ": No Use");
                    }
                }
                return sb.ToString();
            }
        }
    }
}
