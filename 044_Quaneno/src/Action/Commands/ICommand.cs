/*
 * Contract for a command that runs, paints itself and keeps an untyped owner.
 */
using System;
using System.Windows.Forms;

namespace Quaneno.Action.Commands
{
  public interface ICommand
  {
    Object Owner { get; set; }
    void Run();
    void Paint(PaintEventArgs e);
  }
}
