/*
 * Two edit modes: section mode at 0 and node mode at 1.
 */
using System;

namespace Quaneno.Action.Gui.ActionComponent
{
  public enum EditMode
  {
    Section, //段落模式
    Node //節點模式
  }
}
