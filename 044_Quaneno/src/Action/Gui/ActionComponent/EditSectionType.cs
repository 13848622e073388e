/*
 * Two section edit types: Replace at 0 and Insert at 1.
 */
using System;

namespace Quaneno.Action.Gui.ActionComponent
{
  public enum EditSectionType
  {
    Replace,
    Insert
  }
}
