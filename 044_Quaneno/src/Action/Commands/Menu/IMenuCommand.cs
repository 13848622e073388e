/*
 * Extends the command contract with menu state: enabled, checked and visible flags, plus display
 * text.
 */
using System;

namespace Quaneno.Action.Commands.Menu
{
  public interface IMenuCommand : ICommand
  {
    Boolean IsEnabled { get; set; }
    Boolean IsChecked { get; set; }
    Boolean IsVisible { get; set; }
    String Text { get; set; }
  }
}
