/*
 * Adds nothing to NY9TMarkStateCommand; its constructor is empty.
 */
namespace Quaneno.QCode.Wpf.Command
{
    class NY9TActionMarkCommand : NY9TMarkStateCommand
    {
        public NY9TActionMarkCommand()
        {
        }
    }
}
