using System;

namespace Quaneno.Action.Gui.ActionComponent.Dialog
{
  /// <summary>
  /// 稼動指令抬頭類型
  /// </summary>
  public enum DialogProperties
  {
    /// <summary>
    /// Field keys for the command dialogs. Not every dialog uses every key.
    /// </summary>
    InitialLevel,

    FinalLevel,

    Level,

    Frequency,

    DutyCycle,

    Invert,

    Shift,

    ShiftDecimalPlaces,

    Offset,

    Ratio,

    // The other names callers use for the same fields.
    StartLevel = InitialLevel,
    EndLevel = FinalLevel,
    IsInvert = Invert,

    // Further fields of the flashing and shift dialogs.
    LoopTimes = 10,
    FlashingLevel = 11,
    PowerControl = 12,
    ShiftType = 13
  }
}
