/*
 * Settings a converter reads: the output file type, time base and frame rate, and invert, reverse
 * and period flags. They also include the port state, list file output with its directory and
 * multi-channel file name, an extension flag, and the labels to encode. A further flag discards
 * the remainder, and progress is reported through a ProgressChange event and a TotalProgress relay
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.Generic;
using Quaneno.Action.Commands;
using Quaneno.Action.Core;
using Quaneno.Core;

namespace Quaneno.ActionConverter.Action
{
  /// <summary>
  /// 轉換器設定參數結構
  /// </summary>
  public interface IConvertSettings
  {
    ConvertFileType Type { get; set; }

    Double TimeBase { get; set; }

    Boolean Invert { get; set; }

    Boolean Reverse { get; set; }

    Double FrameRate { get; set; }

    Boolean Period { get; set; }

    PortsState PortsState { get; set; }

    Boolean OutputListFile { get; set; }

    String ListFileDirectory { get; set; }

    String MultiChannelListFileName { get; set; }

    Boolean Extension { get; set; }

    List<String> EncodeLabels { get; set; }

    Boolean DiscardRemainder { get; set; }

    event EventHandler<System.ComponentModel.ProgressChangedEventArgs> ProgressChange;

    RelayProgressHandler TotalProgress { get; set; }
  }
}
