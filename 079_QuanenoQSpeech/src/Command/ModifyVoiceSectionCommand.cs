/*
 * Passes the source section's index and the destination section to the project's
 * ModifyVoiceSection.
 */
using Quaneno.QSpeech.Core;

namespace Quaneno.QSpeech.Command
{
    /// <summary>
    /// Parameter: [QSpeechProject, Source, Destination]
    /// </summary>
    internal sealed class ModifyVoiceSectionCommand : ICommands
    {
        /// <summary>
        /// コマンド実行時に動作する処理を記述
        /// </summary>
        /// <param name="parameter">パラメータを指定した場合に用いる</param>
        public override void Execute(object parameter)
        {
            object[] datas = parameter as object[];
            // A parameter that is not a three-item array with items of these types leaves the
            // project untouched.
            if (datas == null || datas.Length != 3)
            {
                return;
            }
            QSpeechProject project = datas[0] as QSpeechProject;
            NY3Section src = datas[1] as NY3Section;
            NY3Section dest = datas[2] as NY3Section;
            if (project == null || src == null || dest == null)
            {
                return;
            }
            project.ModifyVoiceSection(src.Index, dest);
        }
    }
}
