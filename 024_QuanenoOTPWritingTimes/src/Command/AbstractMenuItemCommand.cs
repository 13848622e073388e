/*
 * Ties a command to one MenuItemType entry in the view model's Commands table. SetEnabled writes
 * the enabled flag into that entry and returns the same value, so a CanExecute override can return
 * it directly. DoEvents runs the current dispatcher's queued work down to Background priority by
 * pushing a nested frame, which a Background-priority callback then ends.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Quaneno.OTP_Writing_Times.Core;

namespace Quaneno.OTP_Writing_Times.Command
{
  using System.Security.Permissions;
  using System.Windows.Threading;

  public abstract class AbstractMenuItemCommand : AbstractGuiCommand
  {
    protected AbstractMenuItemCommand(ViewModel viewModel, MenuItemType menuItemType)
      : base(viewModel)
    {
      this.MenuItemType = menuItemType;
    }

    protected bool SetEnabled(bool enabled)
    {
      this.ViewModel.Commands[this.MenuItemType].Enabled = enabled;
      return enabled;
    }

    protected MenuItemType MenuItemType { get; }

    [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    protected void DoEvents()
    {
      var frame = new DispatcherFrame();
      Dispatcher.CurrentDispatcher.BeginInvoke(
                                                DispatcherPriority.Background,
                                                new DispatcherOperationCallback(ExitFrame),
                                                frame
                                              );
      // Blocks here, still processing dispatcher messages, until ExitFrame runs and sets Continue
      // to false.
      Dispatcher.PushFrame(frame);
    }

    private object ExitFrame(object f)
    {
      ((DispatcherFrame) f).Continue = false;
      return null;
    }
  }
}
