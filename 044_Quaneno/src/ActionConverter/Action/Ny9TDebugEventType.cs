/*
 * Internal debug event kinds: IO, Extension, PWM and End.
 */
using System;

namespace Quaneno.ActionConverter.Action
{
  internal enum Ny9TDebugEventType
  {
    IO,
    Extension,
    PWM,
    End
  }
}
