/*
 * New-project command whose Initialize, besides the base steps, adds one mute section next to the
 * MIDI section, both at tempo F117.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// 新規ファイルを作成するためのコマンドを作成します。
    /// </summary>
    class NY2DANewCommand : AbstractNewCommand
    {
        /// <summary>
        /// ViewModelを初期化します。
        /// </summary>
        public NY2DANewCommand(ViewModel viewModel) : base(viewModel) { }

        /// <summary>
        /// 内容を指定して、ViewModelを初期化します。
        /// </summary>
        public NY2DANewCommand(ViewModel viewModel, bool newProject) : base(viewModel, newProject) { }

        /// <summary>
        /// QToneProjectファイルが参照する情報を初期化します。
        /// </summary>
        protected override void Initialize()
        {
            ViewModel.QToneProject.Initialize();
            GuiFactory.ReloadLastBody(ViewModel.QToneProject);
            ViewModel.QToneProject.AddMidiSection(PlayTempo.F117);
            // Added after the MIDI section, so a new project starts with one MIDI and one mute
            // section, which NY2DABuildCommand counts together against the MIDI maximum.
            ViewModel.QToneProject.AddMuteSection(0, PlayTempo.F117);
            ViewModel.QToneProject.AddStep(StepTableType.Main, 0, null);
        }
    }
}
