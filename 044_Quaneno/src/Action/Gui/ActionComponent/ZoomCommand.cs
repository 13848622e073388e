/*
 * Five zoom commands. ZoomType adds None and numbers the same commands in another order.
 */
using System;

namespace Quaneno.Action.Gui.ActionComponent
{
  public enum ZoomCommand
  {
    ZoomInHorizontally,
    ZoomOutHorizontally,
    ZoomInInVertically,
    ZoomOutVertically,
    ZoomToSelect
  }
}
