/*
 * Holds the timed events produced when a signal track is converted. The base event carries a
 * channel number and name, time, level, length and attached marks, and each derived kind names the
 * event type through its class. Only the mark and ramp kinds add fields of their own.
 */
using System.Collections.Generic;
using Quaneno.Action.Core;
using Quaneno.Util;

namespace Quaneno.ActionConverter.Action
{
    
    internal class SignalConverterBazierEvent : SignalConverterEvent
    {
        public SignalConverterBazierEvent()
        {
        }
    }

    internal class SignalConverterEvent : ISignalConverterEvent
    {
        /// <summary>
        /// Starts at -1, with an empty name, until a channel is set through the setters or the full
        /// constructor.
        /// </summary>
        public int Channel { get; set; } = -1;

        public string ChannelName { get; set; } = string.Empty;
        public List<IMark> ActionMarks { get; set; } = new List<IMark>();

        public double Time { get; set; }
        public int Level { get; set; }
        public double Length { get; set; }

        public SignalConverterEvent()
        {
        }

        public SignalConverterEvent(int channel, string channelName, double time, int level, double length)
        {
            Channel = channel;
            ChannelName = channelName;
            Time = time;
            Level = level;
            Length = length;
        }
    }

    internal class  SignalConverterFinalEvent : SignalConverterEvent
    {
        public SignalConverterFinalEvent()
        {
        }
    }

    internal  class SignalConverterFlashEvent : SignalConverterEvent
    {
        public SignalConverterFlashEvent()
        {
        }
    }

    internal class SignalConverterLevelEvent : SignalConverterEvent
    {
        public SignalConverterLevelEvent()
        {
        }
    }

    internal class SignalConverterMarkEvent : SignalConverterEvent
    {
        /// <summary>
        /// Defaults to 1 with empty text.
        /// </summary>
        public int Number { get; set; } = 1;
        public string Text { get; set; } = string.Empty;

        public SignalConverterMarkEvent()
        {
        }
    }

    internal class SignalConverterRampEvent : SignalConverterEvent
    {
        /// <summary>
        /// Both ends are zero until set.
        /// </summary>
        public int StartLevel { get; set; }
        public int EndLevel { get; set; }
        public SignalConverterRampEvent()
        {
        }
    }
}
