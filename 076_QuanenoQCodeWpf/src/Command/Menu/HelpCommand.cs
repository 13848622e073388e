/*
 * Help-menu commands that each forward Execute to one HelpService call held in Help. The modules
 * command is permanently disabled, and update checking is enabled only while the AutoUpdate
 * setting is on; the others keep the base CanExecute.
 */
using Quaneno.QCode.Wpf.Service;
using System.Runtime.Remoting;

namespace Quaneno.QCode.Wpf.Command.Menu
{
    public class HelpCommand_History : HelpCommand
    {
        internal HelpCommand_History(HelpService help) : base(help)
        {

        }
        public override void Execute(object parameter)
        {
            Help.ShowHistory();
        }
    }
    public class HelpCommand_About : HelpCommand
    {
        internal HelpCommand_About(HelpService help) : base(help)
        {

        }
        public override void Execute(object parameter)
        {
            Help.ShowAbout();
        }
    }
    public class HelpCommand_Modules : HelpCommand
    {
        internal HelpCommand_Modules(HelpService help) : base(help)
        {

        }
        public override bool CanExecute(object parameter)
        {
            // Always false, so menu items bound to this command stay disabled.
            return false;
        }
        public override void Execute(object parameter)
        {
            Help.ShowAboutModules();
        }
    }
    public class HelpCommand_CheckUpdate : HelpCommand
    {
        internal HelpCommand_CheckUpdate(HelpService help) : base(help)
        {

        }
        public override bool CanExecute(object parameter)
        {
            return ApplicationSetting.AutoUpdate;
        }
        public override void Execute(object parameter)
        {
            Help.ShowCheckUpdate();
        }
    }

}
