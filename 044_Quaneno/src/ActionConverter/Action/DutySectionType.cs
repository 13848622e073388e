/*
 * Internal duty section kinds: duty on, duty off, or an action mark.
 */
using System;

namespace Quaneno.ActionConverter.Action
{
  internal enum DutySectionType
  {
    DutyOn,
    DutyOff,
    ActionMark
  }
}
