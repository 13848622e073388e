/*
 * Dictionary of pins keyed by pin type; PinCount counts the keys, which equals the number of
 * registered pins.
 */
using System.Collections.Generic;
using Quaneno.QTone.Core;
using System.Runtime.CompilerServices;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core.Collection
{
    public class PinsCollection :Dictionary<PinType,IPin>
    {
        public PinsCollection(ChipSeries series, RulesTable ruleTable, bool ruleEnable = true)
        {

        }

        public int PinCount {get{return this.Keys.Count;}}
    }
}
