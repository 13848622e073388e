/*
 * Internal counterpart of the Gui SectionType, with the same three members in the same order.
 */
using System;

namespace Quaneno.ActionConverter.Action
{
  internal enum SectionType
  {
    General,
    CublicSpline,
    Flashing
  }
}
