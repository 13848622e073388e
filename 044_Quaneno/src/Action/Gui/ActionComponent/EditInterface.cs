/*
 * Two editing interfaces: Single at 0 and Multi at 1.
 */
using System;

namespace Quaneno.Action.Gui.ActionComponent
{
  public enum EditInterface
  {
    Single,
    Multi
  }
}
