using System;

namespace Quaneno.Action.Gui.ActionComponent.ColorPreviewBar
{
  /// <summary>
  /// Decides whether a mark is drawn as its text or as its color.
  /// </summary>
  public enum ViewMode
  {
    Text,
    Color,
    // The other name callers use for the text view.
    Normal = Text
  }
}
