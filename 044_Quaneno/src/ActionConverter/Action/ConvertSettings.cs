/*
 * Carries the options for one conversion run, with defaults for output type, time base, frame rate
 * and the boolean switches, and relays progress reports from TotalProgress to the ProgressChange
 * event.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.ActionConverter.Action
{
    public class ConvertSettings : IConvertSettings
    {
        public ConvertFileType Type { get; set; } = ConvertFileType.vix;

        public double TimeBase { get; set; } = 0.256;

        public double FrameRate { get; set; } = 80;

        public bool Period { get; set; } = true;

        public bool Invert { get; set; } = false;

        public bool Reverse { get; set; } = false;

        /// <summary>
        /// PortsState and EncodeLabels default to null, unlike the string options, which start
        /// empty, so readers must check them before use.
        /// </summary>
        public PortsState PortsState { get; set; } = null;

        public string ListFileDirectory { get; set; } = string.Empty;

        public bool OutputListFile { get; set; } = false;

        public string MultiChannelListFileName { get; set; } = string.Empty;

        public List<string> EncodeLabels { get; set; } = null;

        public bool DiscardRemainder { get; set; } = true;

        public bool Extension { get; set; } = false;

        public event EventHandler<System.ComponentModel.ProgressChangedEventArgs> ProgressChange;

        public RelayProgressHandler TotalProgress { get; set; }

        public ConvertSettings()
        {
            // Each report passed to TotalProgress is raised as ProgressChange with these settings
            // as sender; with no subscriber it does nothing.
            this.TotalProgress = new RelayProgressHandler(
                (progress, state) =>
                {
                    this.ProgressChange?.Invoke(this, new System.ComponentModel.ProgressChangedEventArgs(progress, state));
                });
        }
    }
}
