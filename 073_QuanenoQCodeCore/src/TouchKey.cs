/*
 * Holds the touch-key settings and the list of pads, each pad built from two pins.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Core
{
    public class TouchKey
    {
        /// <summary>
        /// Sets the default enum options and turns on software reset. The numeric timing values
        /// start at 0.
        /// </summary>
        public TouchKey()
        {
            FrameTime = FrameTime.FR_32;
            Debounce = Debounce.FS_2;
            SampleTime = SampleTime.ST_2;
            SlowGreenMode = SlowGreenMode.Enable;
            WakeupKey = WakeupKey.AnyKey;
            Detection = Detection.MultiKey;
            SoftwareReset = true;
            HysteresisLevel = HysteresisLevel.Small;
        }

        public Debounce Debounce { get; set; }
        public FrameTime FrameTime { get; set; }
        public SampleTime SampleTime { get; set; }
        public WakeupKey WakeupKey { get; set; }
        public SlowGreenMode SlowGreenMode { get; set; }
        public Detection Detection { get; set; }


        public double AutoCalibrateTime { get; set; }
        public int AutoCalibrateSleepTime { get; set; }
        public int EnforceCalibrateTime { get; set; }
        public int SleepTime { get; set; }
        public int IdelToSleepTime { get; set; }

        public bool SoftwareReset { get; set; }

        public HysteresisLevel HysteresisLevel { get; set; }

        public IList<TouchPAD> Keys { get; } = new List<TouchPAD>();

        /// <summary>
        /// Count is set separately and is not kept in step with Keys by this class.
        /// </summary>
        public int Count { get; set; }
    }

    public class TouchPAD
    {
        public IoPin PIN0 { get; set; }

        public IoPin PIN1 { get; set; }

        public uint DiffCount0 { get; set; }

        public uint DiffCount1 { get; set; }

        /// <summary>
        /// A pad is usable only when both pins are set. The diff counts are not checked.
        /// </summary>
        public bool Valid
        {
            get
            {
                return PIN0 != null && PIN1 != null;
            }
        }
    }
}
