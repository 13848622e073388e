/*
 * Shared base for View menu commands; it only passes the data service on to CommandBase.
 */
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;

namespace Quaneno.QFan.Wpf.Command.Menu
{
    internal class ViewCommand : CommandBase
    {
        public ViewCommand( DataService service )
            : base( service )
        {
        }
    }
}
