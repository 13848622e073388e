/*
 * Input option flags for input, pull-low and DisLowLatch.
 */
using System;

namespace Quaneno.NorriTec.Core
{
    public interface InputOption
    {
        Boolean IsInput { get; set; }
        Boolean IsPullLow { get; set; }
        Boolean DisLowLatch { get; set; }
    }
}
