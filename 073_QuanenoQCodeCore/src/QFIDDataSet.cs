/*
 * Collects the QFID input settings: enable switches, VID and PID, three debounce values, carrier
 * frequency, a timer, a slow-gap option and numbered groups.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Core
{
    public class QFIDDataSet
    {
        public bool Enabled { get; set; }

        public bool Enabled_VIDPID { get; set; }

        public int VID { get; set; } = -1 ;

        public int PID { get; set; }

        public int Debounce { get; set; } = -1 ;

        public int DetectDebounce { get; set; } = -1;

        public int LeaveDebounce { get; set; } = -1;

        public int CarrierFreq { get; set; } = 125000 ;

        public ActionTimer Timer { get; set; }

        public bool SlowGapEnabled { get; set; }

        public int SlowGap { get; set; } = 2;

        /// <summary>
        /// Groups is created once and cannot be replaced. Its keys are caller-chosen ints, and a
        /// repeated key overwrites through the indexer.
        /// </summary>
        public IDictionary<int, QFIDGroupDataSet> Groups { get; } = new Dictionary<int, QFIDGroupDataSet>();
    }
}
