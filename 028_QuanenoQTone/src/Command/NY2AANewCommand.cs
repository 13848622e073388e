/*
 * New-project command whose Initialize matches the base one but also adds a voice section with the
 * default encoding factor.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// 新規ファイルを作成するためのコマンドを作成します。
    /// </summary>
    class NY2AANewCommand : AbstractNewCommand
    {
        /// <summary>
        /// ViewModelを初期化します。
        /// </summary>
        public NY2AANewCommand(ViewModel viewModel) : base(viewModel) { }

        /// <summary>
        /// 内容を指定して、ViewModelを初期化します。
        /// </summary>
        public NY2AANewCommand(ViewModel viewModel, bool newProject) : base(viewModel, newProject) { }

        /// <summary>
        /// QToneProjectファイルが参照する情報を初期化します。
        /// </summary>
        protected override void Initialize()
        {
            // Runs from AbstractNewCommand.Execute after the old project has been left and before
            // the new snapshot is written.
            ViewModel.QToneProject.Initialize();
            GuiFactory.ReloadLastBody(ViewModel.QToneProject);
            ViewModel.QToneProject.AddMidiSection(PlayTempo.F117);
            // Unlike the base Initialize, this adds one voice section, placed after the MIDI
            // section and before the Main step is created.
            ViewModel.QToneProject.AddVoiceSection(VoiceEncodingFactor.Default);
            ViewModel.QToneProject.AddStep(StepTableType.Main, 0, null);
        }
    }
}
