/*
 * Five kinds of collection change: add, insert, remove, remove at and clear.
 */
using System;

namespace Quaneno.Action.Gui.ItemViewComponent.ItemView
{
  /// <summary>
  /// 集合改變時事件狀態型態
  /// </summary>
  public enum EventStatus
  {
    Add,

    Insert,

    Remove,

    RemoveAt,

    Clear
  }
}
