/*
 * Zoom types: None plus the five zoom commands, numbered differently from ZoomCommand.
 */
using System;

namespace Quaneno.Action.Gui.ActionComponent
{
  public enum ZoomType
  {
    None,
    ZoomInHorizontally,
    ZoomToSelect,
    ZoomOutHorizontally,
    ZoomInInVertically,
    ZoomOutVertically
  }
}
