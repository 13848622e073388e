/*
 * Menu command contract that adds enabled, checked, visible and text state to ICommand.
 */
namespace Quaneno.NorriTec.Commands.Menu
{
    public interface IMenuCommand : ICommand
    {
        bool IsEnabled { get; set; }
        bool IsChecked { get; set; }
        bool IsVisible { get; set; }
        string Text { get; set; }
    }
}
