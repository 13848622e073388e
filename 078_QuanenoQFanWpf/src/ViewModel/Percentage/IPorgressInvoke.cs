/*
 * Adds readable current value, progress and Min and Max bounds to the progress change callback.
 */
using System;

namespace Quaneno.QFan.Wpf.ViewModel.Percentage {
    public interface IPorgressInvoke : IProgressHandler {
        int Value { get; }
        int Progress { get; }
        int Max { get; }
        int Min { get; }
    }
}
