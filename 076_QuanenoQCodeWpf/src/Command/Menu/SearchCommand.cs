/*
 * Find and Replace menu commands that open the shared search-and-replace window in the matching
 * mode; Replace also derives its visibility from the debugger's mode.
 */
namespace Quaneno.QCode.Wpf.Command.Menu
{
    using Quaneno.QCode.Wpf.Editor.SearchAndReplace;
    using Quaneno.QCode.Wpf.Service;

    public class SearchCommand : MenuCommand
    {
        public SearchCommand() : base(null)
        {
        }
    }

    public class SearchCommand_Find : SearchCommand
    {
        public override bool CanExecute(object parameter) => SearchAndReplaceManager.CanShowWindow();

        public override void Execute(object parameter) => SearchAndReplaceManager.ShowWindow(SearchAndReplaceMode.Search);
    }

    public class SearchCommand_Replace : SearchCommand
    {
        public SearchCommand_Replace(DebugService debug)
        {
            Debugger = debug;
        }

        DebugService Debugger { get; }
        private bool _Visible = true;

        public override bool CanExecute(object parameter)
        {
            // Visible is refreshed as a side effect each time CanExecute is called, so it follows
            // debugger mode changes without a separate subscription.
            Visible = (Debugger.Mode == DebugMode.None); // Only in File Mode
            return SearchAndReplaceManager.CanShowWindow();
        }

        public override void Execute(object parameter) => SearchAndReplaceManager.ShowWindow(SearchAndReplaceMode.Replace);

        /// <summary>
        /// Notification fires only on a real change: entering a debug mode flips true to false
        /// once, and later calls in that mode raise nothing.
        /// </summary>
        public bool Visible { get { return _Visible; } set { if (_Visible != value) { _Visible = value; RaisePropertyChanged(nameof(Visible)); } } }
    }
}
