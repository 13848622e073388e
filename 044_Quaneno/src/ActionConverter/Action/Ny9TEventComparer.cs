using System;
using System.Collections.Generic;

namespace Quaneno.ActionConverter.Action
{
    class Ny9TEventComparer : IComparer<ISignalConverterEvent>
    {
        /// <summary>
        /// Throws if event1 is null, because Equals is called on it first.
        /// </summary>
        public int Compare(ISignalConverterEvent event1, ISignalConverterEvent event2)
        {
            // Same event, return equal
            if (event1.Equals(event2))
                return 0;

            // Across different channels only time decides. Channel breaks the tie when times are
            // equal, so events end up ordered by time first, then by lower channel.
            if (event1.Channel < event2.Channel)
            {
                // If start time of event1 is later than event2 it is greater, otherwise it is smaller
                if (event1.Time > event2.Time)
                    return 1;
                else
                    return -1;
            }
            else if (event1.Channel > event2.Channel)
            {
                // If start time of event1 is earlier than event2 it is smaller, otherwise it is greater
                if (event1.Time < event2.Time)
                    return -1;
                else
                    return 1;
            }
            else
            {
                // Equal in channel, now sort by time
                // If start time of event1 is later than event2 it is greater, otherwise it is smaller
                if (event1.Time < event2.Time)
                    return -1;
                else if (event1.Time > event2.Time)
                    return 1;
                // Equal in time, now sort mark events before level or ramp events
                else
                {
                    // Sort mark event before level or ramp events with same time
                    if ((event1 is SignalConverterMarkEvent) && ((event2 is SignalConverterLevelEvent) || (event2 is SignalConverterRampEvent)))
                        return -1;
                    else if ((event2 is SignalConverterMarkEvent) && ((event1 is SignalConverterLevelEvent) || (event1 is SignalConverterRampEvent)))
                        return 1;
                    else
                        return 0;
                }
            }
        }
    }
}
