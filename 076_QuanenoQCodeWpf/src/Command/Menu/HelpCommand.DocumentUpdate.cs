/*
 * Help menu commands. One opens help for the current project's chip, two check for updates of
 * fixed tools, and one calls ICEMan.CreateICEMan and then CreateGDB.
 */
namespace Quaneno.QCode.Wpf.Command.Menu
{
    using Quaneno.QCode.Core.Project;
    using Quaneno.QCode.Wpf.Model;
    using Quaneno.QCode.Wpf.Service;
    using Quaneno.Tools;
    using Quaneno.USBClassLibrary;

    public class HelpCommand : MenuCommand
    {
        /// <summary>
        /// DataService defaults to null, so help commands that don't need a project can omit it.
        /// </summary>
        internal HelpCommand(HelpService help, DataService data = null) : base(data)
        {
            Help = help;
        }

        internal HelpService Help { get; }
    }

    public class HelpCommand_HelpDocument : HelpCommand
    {
        internal HelpCommand_HelpDocument(DataService data, HelpService help) : base(help, data) { }

        /// <summary>
        /// With no project or no chip, the null-conditional chain yields null for each argument, so
        /// ShowHelp gets chip type, series and family only when a chip is selected.
        /// </summary>
        public override void Run(IProject current) => Help.ShowHelp(current?.CurrentChip?.ChipType.ToString(), current?.CurrentChip?.Series.ToString(), current?.CurrentChip?.Family.ToString());
    }

    public class CheckUpdateCommand_NYASM : HelpCommand_CheckUpdate
    {
        internal CheckUpdateCommand_NYASM(HelpService help) : base(help) { }

        /// <summary>
        /// Overrides Execute directly, so the tool id is fixed and no project is consulted.
        /// </summary>
        public override void Execute(object parameter) => Help.ShowCheckUpdate(ToolId.NYASM);
    }

    public class CheckUpdateCommand_DALSAFEN_NX1 : HelpCommand_CheckUpdate
    {
        internal CheckUpdateCommand_DALSAFEN_NX1(HelpService help) : base(help) { }

        /// <summary>
        /// Same pattern as the NYASM command, with the DALSAFEN_NX1 tool id.
        /// </summary>
        public override void Execute(object parameter) => Help.ShowCheckUpdate(ToolId.DALSAFEN_NX1);
    }

    public class HelpCommand_CreateICEMan : MenuCommand
    {
        internal HelpCommand_CreateICEMan() : base(null)
        {
        }

        public override bool CanExecute(object parameter) => false;

        public override void Execute(object parameter)
        {
            ICEMan.CreateICEMan();
            ICEMan.CreateGDB();
        }
    }
}
