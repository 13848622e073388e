/*
 * Menu command whose Run does nothing and which is always enabled.
 */
namespace Quaneno.NorriTec.Commands.Menu
{
    public class PlayCommand : AbstractMenuCommand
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
    }
}
