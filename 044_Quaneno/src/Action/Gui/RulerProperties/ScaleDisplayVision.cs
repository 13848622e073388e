/*
 * Scale display: Fixed at 0 and Variable at 1.
 */
using System;

namespace Quaneno.Action.Gui.RulerProperties
{
  public enum ScaleDisplayVision
  { 
    Fixed,
    Variable
  }
}
