/*
 * Gives display names for the three step tables. If the bin file has a pin whose type matches the
 * table's pin type, the name comes from the first such pin; otherwise a fixed default is used.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Util
{
    static class StepTableName
    {
        /// <summary>
        /// All three maps share the same keys; a step table outside them makes the lookups throw
        /// KeyNotFoundException.
        /// </summary>
        static readonly Dictionary<StepTableType, PinType> PinMap = new Dictionary<StepTableType, PinType>()
        {
            {StepTableType.StepTableOKY1, PinType.OKY1},
            {StepTableType.StepTableOKY2, PinType.OKY2},
            {StepTableType.StepTableIO1, PinType.IO1},
        };

        static readonly Dictionary<StepTableType, string> DefaultName = new Dictionary<StepTableType, string>()
        {
            {StepTableType.StepTableOKY1, "OKY1 Step Table"},
            {StepTableType.StepTableOKY2, "OKY2 Step Table"},
            {StepTableType.StepTableIO1, "IO1 Step Table"},
        };

        static readonly Dictionary<StepTableType, string> DefaultShortName = new Dictionary<StepTableType, string>()
        {
            {StepTableType.StepTableOKY1, "OKY1"},
            {StepTableType.StepTableOKY2, "OKY2"},
            {StepTableType.StepTableIO1, "IO1"},
        };


        public static string GetName(this StepTableType table, IBinFileWrap binfile)
        {
            PinType targetPin = PinMap[table];

            var pinWraps = binfile.GetPins().Where(p => p.GetPinType() == targetPin);
            // The filtered pins are gathered into a list once, so Any and First do not each run
            // the filter again.
            IList<IPinWarp> pins = pinWraps as IList<IPinWarp> ?? pinWraps.ToList();
            if (pins.Any())
            {
                var pin = pins.First();
                // Example: a matching pin named "K1" gives "K1 Step Table", while with no matching
                // pin OKY1 gives "OKY1 Step Table".
                return string.Format("{0} Step Table", pin.GetName());
            }
            return DefaultName[table];
        }


        public static string GetShortName(this StepTableType table, IBinFileWrap binfile)
        {
            var targetPin = PinMap[table];

            var pinWraps = binfile.GetPins().Where(p => p.GetPinType() == targetPin);
            IList<IPinWarp> pins = pinWraps as IList<IPinWarp> ?? pinWraps.ToList();
            if (pins.Any())
            {
                // Uses the same lookup as GetName but returns the pin's name alone, falling back
                // to the short default.
                return pins.First().GetName();
            }
            return DefaultShortName[table];
        }
    }
}
