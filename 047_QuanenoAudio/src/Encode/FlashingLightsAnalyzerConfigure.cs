/*
 * Bundles the inputs for a flashing-lights analysis and the shape of its outcome. A
 * FlashingLightsAnalyzerConfigure carries the point-list signals, the sample rate and a
 * cancellation source linked to the caller's token. It turns reports sent to its TotalProgress
 * relay into ProgressChange events, with itself as sender. A FlashingLightsAnalyzerResult wraps a
 * message and an optional list of details and derives a summary icon from them. Each
 * FlashingLightsAnalyzerDetail marks an address range and the indexes of the signals involved.
 */
using Quaneno.Audio.Encode.Util;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;

namespace Quaneno.Audio.Encode
{
    public class FlashingLightsAnalyzerConfigure
    {
        internal int SamplesPerSecond { get; } = 1000;
        public FlashingLightsAnalyzerConfigure(List<List<Point>> signals, int samplesPerSecond = 1000,bool zeroPointCalculateLength=false, CancellationToken cancellationToken = default)
        {
            // Because the source is linked, cancelling the caller's token also cancels Token,
            // while Cancel() stops only this source and leaves the caller's token untouched.
            this.CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            this.SamplesPerSecond = samplesPerSecond;
            this.ZeroPointCalculateLength = zeroPointCalculateLength;
            this.Signals = signals;
            // Each (progress, state) pair is relayed as a ProgressChangedEventArgs, and the
            // null-conditional call skips raising the event when nobody has subscribed.
            this.TotalProgress = new RelayProgressHandler((progress, state) =>
            {
                this.ProgressChange?.Invoke(this, new System.ComponentModel.ProgressChangedEventArgs(progress, state));
            });
        }
        internal bool ZeroPointCalculateLength { get;  }
        public List<List<Point>> Signals { get; }
        internal RelayProgressHandler TotalProgress { get; }
        public event EventHandler<System.ComponentModel.ProgressChangedEventArgs> ProgressChange;
        private CancellationTokenSource CancellationTokenSource { get; }
        public CancellationToken Token { get => this.CancellationTokenSource.Token; }
        public void Cancel()
        {
            this.CancellationTokenSource.Cancel();
        }
    }

    public class FlashingLightsAnalyzerResult
    {
        internal FlashingLightsAnalyzerResult(string message,List<IFlashingLightsAnalyzerDetail> itmes=null)
        {
            // A null list marks failure, so a result built from only a message has Success false,
            // while an empty list still counts as success.
            this.Success = itmes != null; 
            this.Message = message;
            this.Itmes = itmes;
        }
        public Icon Icon
        {
            get
            {
                // A null list gives Error and an empty list gives Information. A non-empty list
                // gives Warning only when every detail's icon is Warning, so a single non-Warning
                // detail among warnings yields Error.
                if(this.Itmes!=null)
                {
                    if(this.Itmes.Count>0)
                    {
                        if (this.Itmes.All(item => item.Icon == SystemIcons.Warning))
                        {
                            return SystemIcons.Warning;
                        }
                        else
                        {
                            return SystemIcons.Error;
                        }
                    }
                    else
                    {
                        return SystemIcons.Information;
                    }

                }
                else
                {
                    return SystemIcons.Error;
                }
            }
        }
        public bool Success { get; }
        public string Message { get; }
        public List<IFlashingLightsAnalyzerDetail> Itmes { get; }
    }
    internal class FlashingLightsAnalyzerDetail : IFlashingLightsAnalyzerDetail
    {
        internal FlashingLightsAnalyzerDetail(Icon icon, int startAddress, int endAddress,params int[] signalIndexs)
        {
            this.Icon = icon;
            this.StartAddress = startAddress;
            this.EndAddress = endAddress;
            this.SignalIndexs = signalIndexs;
        }
        public Icon Icon { get; }
        public int StartAddress { get; }
        public int EndAddress { get; }
        public int[] SignalIndexs { get; }
        /// <summary>
        /// Item1 and Item2 expose the start and end addresses under tuple-style names.
        /// </summary>
        public int Item1 => StartAddress;
        public int Item2 => EndAddress;
    }
}
