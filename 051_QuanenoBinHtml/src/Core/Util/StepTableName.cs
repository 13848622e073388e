/*
 * Gives display names for step tables. It prefers the name of the bin file's pin that the table
 * maps to, and falls back to fixed names when no such pin exists.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.Util
{
    static class StepTableName
    {
        /// <summary>
        /// Maps each table to its pin. A table missing here throws KeyNotFoundException in both
        /// methods.
        /// </summary>
        private static readonly Dictionary<StepTableType, PinType> PinMap = new Dictionary<StepTableType, PinType>
                                                                                {
                                                                                    { StepTableType.Oky1Step, PinType.Pin0 },
                                                                                    { StepTableType.Oky2Step, PinType.IO5 },
                                                                                    { StepTableType.Io1Step, PinType.IO1 }
                                                                                };

        /// <summary>
        /// Full names used when the bin file has no pin of the mapped type.
        /// </summary>
        private static readonly Dictionary<StepTableType, string> DefaultName = new Dictionary<StepTableType, string>
                                                                                {
                                                                                    { StepTableType.Oky1Step, "OKY1 Step Table" },
                                                                                    { StepTableType.Oky2Step, "OKY2 Step Table" },
                                                                                    { StepTableType.Io1Step, "IO1 Step Table" }
                                                                                };



        /// <summary>
        /// Short names, used in the same no-pin case.
        /// </summary>
        private static readonly Dictionary<StepTableType, string> DefaultShortName = new Dictionary<StepTableType, string>
                                                                                {
                                                                                    { StepTableType.Oky1Step, "OKY1" },
                                                                                    { StepTableType.Oky2Step, "OKY2" },
                                                                                    { StepTableType.Io1Step, "IO1" }
                                                                                };


        public static string GetName(this StepTableType table, IBinFileWarp binfile)
        {
            PinType targetPin = PinMap[table];
            // Selects the bin file's pins whose type matches the table's pin.
            IEnumerable<IPinWarp> pins = from p in binfile.GetPins() where p.GetPinType() == targetPin select p;
            // If the sequence is already a list it is reused; otherwise it is buffered once, so
            // Any and First do not run the query twice.
            var pinsExist = pins as IList<IPinWarp> ?? pins.ToList();
            if (pinsExist.Any())
            {
                // With several matching pins the first one wins; a pin named "KEY" gives "KEY Step
                // Table".
                IPinWarp pin = pinsExist.First();
                return string.Format("{0} Step Table", pin.GetName());
            }
            return DefaultName[table];
        }

        public static string GetShortName(this StepTableType table, IBinFileWarp binfile)
        {
            PinType targetPin = PinMap[table];
            // Same pin lookup as GetName, but only the bare pin name is returned.
            IEnumerable<IPinWarp> pins = from p in binfile.GetPins() where p.GetPinType() == targetPin select p;
            var pinsExist = pins as IList<IPinWarp> ?? pins.ToList();
            if (pinsExist.Any())
            {
                // For example, a pin named "KEY" gives "KEY", and with no matching pin Io1Step
                // gives "IO1".
                return pinsExist.First().GetName();
            }
            return DefaultShortName[table];
        }
    }

}
