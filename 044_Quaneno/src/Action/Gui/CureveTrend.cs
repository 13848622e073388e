/*
 * Internal curve trend: suspended, ascending or descending, numbered 0 to 2.
 */
using System;

namespace Quaneno.Action.Gui
{
  internal enum CureveTrend
  {
    Suspend,
    Ascend,
    Descend
  }
}
