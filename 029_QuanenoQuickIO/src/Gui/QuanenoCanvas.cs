/*
 * Replaces Canvas.LayoutUpdated with an event that records every handler it forwards to the base
 * event, so RemoveAllLayoutUpdatedEvents can detach them all at once.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Quaneno.Quick_IO.Gui
{
    public class QuanenoCanvas : Canvas
    {
        /// <summary>
        /// This hides the base event, so handlers added through a reference typed as a base class
        /// skip the list.
        /// </summary>
        public event EventHandler LayoutUpdated
        {
            add
            {
                base.LayoutUpdated += value;
                delegates.Add(value);
            }
            remove
            {
                base.LayoutUpdated -= value;
                delegates.Remove(value);
            }
        }

        public void RemoveAllLayoutUpdatedEvents()
        {
            foreach (var d in delegates)
            {
                base.LayoutUpdated -= d;
            }
            delegates.Clear();
        }
        readonly List<EventHandler> delegates = new List<EventHandler>();

    }
}
