/*
 * Maps each pin type to its pin options. The constructor adds nothing, so the map starts empty.
 */
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core
{
    public class PinsCollection : Dictionary<PinType, IPin>
    {
        public PinsCollection(ChipSeries series, RulesTable ruleModel, bool ruleEnable = true)
        {
        }

        public int PinCount { get { return Keys.Count; } }
    }
}
