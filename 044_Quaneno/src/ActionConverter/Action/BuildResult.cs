/*
 * Internal build outcome: Success is 0 here, unlike ConverterResults, where Fail is 0.
 */
using System;

namespace Quaneno.ActionConverter.Action
{
  internal enum BuildResult
  {
    Success,
    Fail
  }
}
