/*
 * One step of a sentence, carrying a per-pin output-enable map keyed by every PinNames member
 * name, plus mute, end, section, mute-length and extension settings. The constructors pre-fill the
 * map with an entry for each pin name: all enabled normally, all disabled when the step is built
 * muted. The IsMute setter rewrites every entry, but entries can also be changed one by one
 * afterwards, so IsMute holds only the last value assigned.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.NorriTec.Core
{
    public class DefaultStep : IStep
    {
        private bool isMute;

        public DefaultStep()
        {
            foreach (var pinName in Enum.GetNames(typeof (PinNames)))
            {
                if (!EnableOutputs.ContainsKey(pinName))
                {
                    EnableOutputs.Add(pinName, true);
                }
            }
        }

        /// <summary>
        /// With false this fills the map exactly as the parameterless constructor does; with true
        /// every pin starts disabled, matching what setting IsMute to true produces.
        /// </summary>
        public DefaultStep(bool isMute)
        {
            this.isMute = isMute;
            if (isMute)
            {
                foreach (var pinName in Enum.GetNames(typeof (PinNames)))
                {
                    if (!EnableOutputs.ContainsKey(pinName))
                    {
                        EnableOutputs.Add(pinName, false);
                    }
                }
            }
            else
            {
                foreach (var pinName in Enum.GetNames(typeof (PinNames)))
                {
                    if (!EnableOutputs.ContainsKey(pinName))
                    {
                        EnableOutputs.Add(pinName, true);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the parameterless constructor first, so the step starts unmuted with every output
        /// enabled.
        /// </summary>
        public DefaultStep(string sectionName) : this()
        {
            SectionName = sectionName;
        }

        #region IStep Members

        public bool IsEnd { get; set; }

        public bool IsMute
        {
            get { return isMute; }
            // Setting IsMute to true disables every output; setting it to false enables them
            // again.
            set
            {
                isMute = value;
                foreach (var pinName in Enum.GetNames(typeof (PinNames)))
                {
                    // Indexer assignment adds a missing key, so this also repopulates a map that a
                    // caller has cleared.
                    EnableOutputs[pinName] = !value;
                }
            }
        }

        public string SectionName { get; set; } = string.Empty;

        public double MuteLength { get; set; }

        public Extensions Extension { get; set; } = Extensions.Extension1;

        /// <summary>
        /// Get-only, so the dictionary object is fixed but its entries can change; 15 is only an
        /// initial capacity, not a limit on keys.
        /// </summary>
        public Dictionary<string, bool> EnableOutputs { get; } = new Dictionary<string, bool>(15);

        #endregion
    }
}
