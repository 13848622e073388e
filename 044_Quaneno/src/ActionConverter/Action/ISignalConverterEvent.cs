/*
 * One converter event for a channel: its number and name, a time, an integer level, a length, and
 * attached action marks.
 */
using System;
using System.Collections.Generic;
using Quaneno.Action.Core;

namespace Quaneno.ActionConverter.Action
{
  public interface ISignalConverterEvent
  {
    Int32 Channel { get; set; }

    String ChannelName { get; set; }

    Double Time { get; set; }

    Int32 Level { get; set; }

    Double Length { get; set; }

    List<IMark> ActionMarks { get; set; }
  }
}
