/*
 * Carries the outcome of a read. The full constructor records the index, the average bytes per
 * second and the sync, and marks the result as read successfully; the parameterless one marks it
 * as failed and leaves the other values at their defaults.
 */
using System;

namespace Quaneno.Audio.Telrevan
{
    /// <summary>
    /// Defines the <see cref="ExportQioFileResult" />.
    /// </summary>
    public class ExportQioFileResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExportQioFileResult"/> class.
        /// </summary>
        /// <param name="index">The index<see cref="byte"/>.</param>
        /// <param name="averageBytesPerSecond">The averageBytesPerSecond<see cref="int"/>.</param>
        /// <param name="sync">The sync<see cref="TelrevanSync"/>.</param>
        internal ExportQioFileResult(byte index, int averageBytesPerSecond, TelrevanSync sync)
        {
            this.Index = index;
            this.AverageBytesPerSecond = averageBytesPerSecond;
            this.Sync = sync;
            this.IsReadOk = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportQioFileResult"/> class.
        /// </summary>
        internal ExportQioFileResult()
        {
            // On failure Sync stays null and Index and AverageBytesPerSecond stay zero, so callers
            // should check IsReadOk before using them.
            this.IsReadOk = false;
        }

        /// <summary>
        /// Gets a value indicating whether IsReadOk.
        /// </summary>
        public bool IsReadOk { get; }

        /// <summary>
        /// Gets the Sync.
        /// </summary>
        public TelrevanSync Sync { get; }

        /// <summary>
        /// Gets the Index.
        /// </summary>
        public byte Index { get; }

        /// <summary>
        /// Gets the AverageBytesPerSecond.
        /// </summary>
        public int AverageBytesPerSecond { get; }
    }
}
