/*
 * Three section kinds: General, CublicSpline and Flashing. ActionConverter.Action declares an
 * internal enum with the same members.
 */
using System;
using Quaneno.Action.Core;
using Quaneno.Action.Commands;
using Quaneno.Action.Collection;
using Quaneno.Action.Gui.ActionComponent.RulerComponent.Ruler;
namespace Quaneno.Action.Gui
{
  public enum SectionType
  { 
    General,
    CublicSpline,
    Flashing
  }
}
