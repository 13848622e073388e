/*
 * Menu command whose Run does nothing; it is always enabled and never checked.
 */
namespace Quaneno.NorriTec.Commands.Menu
{
	public class LoopCommand : AbstractMenuCommand
	{
        public override void Run()
        {
        }

        public override bool IsEnabled
        {
            get
            {
                return true;
            }
        }
        public override bool IsChecked
        {
            get
            {
                return false;
            }
        }
	}
}
