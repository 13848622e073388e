/*
 * Lets the user pick an audio filter file in a dialog and writes its path, made relative to the
 * project directory, as the audio filter option statement. The folder the user last browsed is
 * stored back into the application settings.
 */
using Quaneno.QCode.Parser;
using Quaneno.QCode.Wpf.ViewModel.Option.AudioFilter;
using Quaneno.QCode.Wpf.View.Option.AudioFilter;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Wpf.Editor;

namespace Quaneno.QCode.Wpf.Command
{
    internal class AudioFilterCommand : SectionCommand
    {
        /// <summary>
        /// Open-file filter pattern that limits the dialog to *.fnx files.
        /// </summary>
        public static string Filter => $"Filter File (*.fnx)|*.fnx";
        public static VariableAssignStatementContent CreateStatements(string path) => new VariableAssignStatementContent(Tokens_CustomFilter.Audio_Filter, path);
        public override void Run()
        {
            var model = new AudioFilterViewModel()
            {
                CurrentProject = this.CurrentProject,
                InitDirectory = ApplicationSetting.AudioFilterDirectory,
                FilePath = CurrentProject.Options.AudioFilter,
                Filter = Filter
            };
            if (ShowDialog<AudioFilterWindow>(model, true))
            {
                // The folder and the statement are saved only when the dialog is confirmed.
                // Cancelling leaves both untouched.
                ApplicationSetting.AudioFilterDirectory = model.InitDirectory;
                LayoutManager.ReplaceOptionStatements(CreateStatements(QCodeUtil.GetRelativeFilePath(model.FilePath, CurrentProject.Directory)));
            }
        }
    }
}
