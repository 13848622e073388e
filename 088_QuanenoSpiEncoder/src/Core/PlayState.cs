/*
 * Playback states with lowercase Description text; Undefined is -1, so Stopped starts at 0.
 */
using System.ComponentModel;

namespace Quaneno.SpiEncoder.Core
{
   public enum PlayState
   {
      [Description("")] Undefined = -1,
      [Description("stopped")] Stopped,
      [Description("playing")] Playing,
      [Description("paused")] Paused,
      [Description("open")] Opened,
   }
}
