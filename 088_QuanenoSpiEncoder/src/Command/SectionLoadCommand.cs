/*
 * Reloads the project through a Project_Reload_Action bound to the given window, and pushes it
 * onto the undo manager only when the action reports success.
 */
using System.Windows;
using Quaneno.Core;
using Quaneno.SpiEncoder.Command;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using Quaneno.Util;


namespace Quaneno.SpiEncoder.Command
{
  internal class SectionLoadCommand : Abstract_GuiCommand
  {
    #region Properties
    protected Window Window {get;}
    #endregion

    #region Constructor

    /// <summary>
    /// The window comes from the constructor, not from the command parameter.
    /// </summary>
    public SectionLoadCommand(Window window, ViewModel viewModel) : base(viewModel) => this.Window = window;
    #endregion

    override public void Execute(object parameter)
    {
      var action = new Project_Reload_Action(this.ViewModel, Window);
      if (action.Execute()) ViewModel.UndoManager.Push(action);
    }

    override public bool CanExecute(object parameter) => true;
  }
}
