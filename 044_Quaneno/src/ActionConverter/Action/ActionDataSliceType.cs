/*
 * Internal slice kinds for converted action data, from Action at 0 to Information at 5.
 */
using System;

namespace Quaneno.ActionConverter.Action
{
  internal enum ActionDataSliceType
  {
    Action,
    ActionMark,
    Mixed,
    EndPortState,
    EndCode,
    Information
  }
}
