using System;

namespace Quaneno.Action.Gui.ActionComponent
{
  /// <summary>
  /// 段落與節點選取模式
  /// </summary>
  public enum SelectedMode
  { 
    /// <summary>
    /// Decides whether one or several sections or nodes can be selected.
    /// </summary>
    Single,  // 單選
    Multiple, // 複選

    // The other names callers use: one channel alone, or the whole picked family.
    Alone = Single,
    Family = Multiple,
    MultiSelected = Multiple
  }
}
