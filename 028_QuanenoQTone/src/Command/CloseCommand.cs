/*
 * Closes the open project after the user confirms. Drop is turned off for the whole run and turned
 * back on at every exit. Closing is refused while any NY2 voice or MIDI section is still encoding,
 * and pending changes may be saved first. The project body is then recorded, the temporary
 * snapshot deleted and HaveProject cleared.
 */
using System.IO;
using System.Windows;
using System.Linq;
using Quaneno.QTone.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// プロジェクトをクローズします。
    /// </summary>
    class CloseCommand : ICommands
    {
        /// <summary>
        /// 表示物を操作するViewModelを取得します。
        /// </summary>
        protected ViewModel ViewModel { get; }

        /// <summary>
        /// ViewModelを初期化します。
        /// </summary>
        internal CloseCommand(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        /// <summary>
        /// コマンドを実行します。
        /// </summary>
        public override void Execute(object parameter)
        {
            ViewModel.AllowDrop = false;
            // Any answer but Yes cancels the close.
            if (MessageBoxFactory.MessageBoxShow(ErrorCode.W0001, MessageBoxButton.YesNo)
                != MessageBoxResult.Yes)
            {
                ViewModel.AllowDrop = true;
                return;
            }

            var window = (Window)parameter;
            // Pending UI edits are cancelled before the encoding checks and the save prompt.
            GuiFactory.CancelUiEdit(window);

            //音源セクションに変換中のプロジェクトが存在した場合、途中の動作を禁止させる。
            foreach (var section in ViewModel.QToneProject.VoiceSection.Items.OfType<NY2VoiceSection>()
                .Where(section => section.IsEncodeing))
            {
                // The loop returns on its first match, so only the first encoding section is
                // reported.
                MessageBoxFactory.MessageBoxShow(ErrorCode.W0002, section.Label, Path.GetFileName(section.Path.Value));
                ViewModel.AllowDrop = true;
                return;
            }

            //音源セクションと同様に、MIDIセクションも禁止にさせる。
            foreach (var section in ViewModel.QToneProject.MidiSection.Items.OfType<NY2MidiSection>()
                .Where(section => section.IsEncodeing))
            {
                MessageBoxFactory.MessageBoxShow(ErrorCode.W0002, section.Label, Path.GetFileName(section.Path.Value));
                ViewModel.AllowDrop = true;
                return;
            }

            //開いているプロジェクトにセーブしていない場合、保存を促す。
            if (QToneProjectFactory.IsSave(ViewModel))
            {
                // The prompt names the project by its path, or by DefaultProjectName while the
                // path is empty.
                if (MessageBoxFactory.MessageBoxShow(ErrorCode.W0004, MessageBoxButton.YesNo,
                    ViewModel.ProjectStatus.ProjectPath == string.Empty
                    ? ViewModel.ProjectStatus.DefaultProjectName
                    : ViewModel.ProjectStatus.ProjectPath)
                    == MessageBoxResult.Yes)
                {
                    // Saving is offered but never required; declining still goes on to close the
                    // project, while a save that leaves changes pending keeps it open.
                    new SaveCommand(ViewModel).Execute(new object[] { window, ViewModel.QToneProject });
                    if (QToneProjectFactory.IsSave(ViewModel))
                    {
                        ViewModel.AllowDrop = true;
                        return;
                    }
                }
            }
            // The body is recorded before the project is dropped; the new-project commands call
            // GuiFactory.ReloadLastBody when they initialize.
            GuiFactory.RecordLastBody(ViewModel.QToneProject);
            ViewModel.ProjectStatus.DeleTempProject();
            // With HaveProject false, a later New or Open skips its save prompt and snapshot
            // deletion.
            ViewModel.ProjectStatus.HaveProject = false;
            ViewModel.AllowDrop = true;
        }
    }
}
