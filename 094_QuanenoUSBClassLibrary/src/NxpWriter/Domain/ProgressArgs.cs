/*
 * Carries the whole-number percentage reported by IceAdapterController's ProgressChanged event.
 */
using System;

namespace NxpWriter.Domain
{
    internal class ProgressArgs : EventArgs
    {
        public ProgressArgs(int progress)
        {
            Progress = progress;
        }

        public int Progress { get; }
    }
}
