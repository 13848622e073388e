using System;
using System.Windows.Threading;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// The load timer of a window: ticks once a second; IsActive is set once it has been started.
    /// </summary>
    public class LoadTimer : DispatcherTimer
    {
        public bool IsActive;

        public LoadTimer()
        {
            Interval = TimeSpan.FromSeconds(1);
        }
    }
}
