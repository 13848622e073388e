/*
 * Searches for a delay count and a shift count whose computed circle time best matches the
 * action's rotation rate at the model's RPM and resolution.
 */
using System;
using Quaneno.Core;
using Quaneno.QFan.Converter.Kernel;

namespace Quaneno.QFan.Converter.Util
{
    public static class FlashSpeedCalculator
    {
        /// <summary>
        /// Returns the delay; ShiftCount and CalculatedCircleTime describe the match. The first
        /// pair within 5 of the target interval wins at once. Otherwise the closest pair is kept,
        /// and a pair is only recorded when it comes closer than the interval itself. If none does,
        /// both delay and shift are 1.
        /// </summary>
        public static int Calc(QFanModel model, Action action, out int ShiftCount, out double CalculatedCircleTime)
        {
            CalculatedCircleTime = 0;
            IKernelFactory factory = GetFactory(model.ChipFamily);
            int diff = 5;
            float pmw = model.RPM / 60f;

            // Example: RPM 3000 gives 50 per second, and resolution 128 then gives 129 / 50 * 1000
            // = 2580.
            double singleCircleTime = (model.Resolution + 1d) / pmw * 1000;
            double total_interval, interval;
            if (action is RotationAction)
            {
                interval = (1d / ((RotationAction)action).RoundPerSecond * 1000);
            }
            else
            {
                interval = (1d / (action as FlowingAction).RoundPerSecond * 1000);
            }
            total_interval = interval;
            int shiftCount;
            int dly = 1, resultDly = 1, maxShiftCount = 1;
            int max_ALL = 2, max_Sin = 2;
            double calcInterval;
            // When the interval is shorter than one circle, only delay 1 is tried, with shift
            // counts 1 up to Resolution / 2 - 1. Otherwise only shift 1 is tried, with delays up
            // to 65535. Example: RoundPerSecond 0.2 gives interval 5000. Delay 1 gives 2580, and
            // delay 2 gives 5160, which is off by 160; that pair is kept and returned.
            if (interval < singleCircleTime)
            {
                max_Sin = model.Resolution / 2;
                max_ALL = 2;
            }
            else
            {
                max_Sin = 2;
                max_ALL = 65536;
            }
            shiftCount = 1;
            while (shiftCount < max_Sin)
            {
                for (dly = 1; dly < max_ALL; dly++)
                {
                    // Resolution / shiftCount is integer division, so 128 / 3 counts as 42.
                    calcInterval = (model.Resolution / shiftCount + 1) / (double)pmw * dly * 1000d;
                    double new_diff = interval - calcInterval;
                    if (Math.Abs(new_diff) < diff)
                    {
                        CalculatedCircleTime = calcInterval;
                        ShiftCount = shiftCount;
                        return dly;
                    }
                    else if (Math.Abs(total_interval) > Math.Abs(new_diff))
                    {
                        CalculatedCircleTime = calcInterval;
                        total_interval = new_diff;
                        resultDly = dly;
                        maxShiftCount = shiftCount;
                    }
                }
                // 跳格數改以  
                //n= 1, 2, 3, ... R ...
                shiftCount += 1;
            }
            ShiftCount = maxShiftCount;
            return resultDly;
        }
        private static IKernelFactory GetFactory(ChipFamily family)
        {
            IKernelFactory factory;
            switch (family)
            {
                case ChipFamily.NY4:
                    factory = new NY4KernelFileFactory();
                    break;
                case ChipFamily.IxbeZo:
                    factory = new IxbeZoKernelFileFactory();
                    break;
                case ChipFamily.NY8:
                    factory = new NY8KernelFileFactory();
                    break;
                default:
                    factory = new NY5KernelFileFactory();
                    break;
            }
            return factory;
        }
    }
}
