/*
 * Command that asks the given ViewModel to open the stored project path when executed; with a null
 * ViewModel it does nothing.
 */
using Quaneno.Quick_IO.Util;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command
{
  public class OpenProjectCommand : ICommands
  {
    private readonly string _filePath;
    private readonly ViewModel _viewModel;
    public OpenProjectCommand(string filePath, ViewModel viewModel)
    {
      _filePath = filePath;
      _viewModel = viewModel;
    }
    public override void Execute(object parameter)
    {
      _viewModel?.Open(_filePath);
    }
  }
}
