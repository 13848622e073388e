/*
 * Fills a new project for this chip variant. After resetting the project and reloading its last
 * body, it adds one MIDI section at tempo F117 and one voice section with factor F0_Q6. It then
 * adds steps to the OKY1 and OKY2 tables, each call passing 0, on page one through AddStep and
 * again on page two through AddStep_Page2.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command
{
    internal class NY2CANewCommand : AbstractNewCommand
    {
        #region ctor/dtor

        public NY2CANewCommand(ViewModel viewModel)
            : base(viewModel)
        {
        }

        public NY2CANewCommand(ViewModel viewModel, bool newProject)
            : base(viewModel, newProject)
        {
        }

        #endregion ctor/dtor

        #region method

        protected override void Initialize()
        {
            ViewModel.QToneProject.Initialize();
            GuiFactory.ReloadLastBody(ViewModel.QToneProject);

            ViewModel.QToneProject.AddMidiSection(PlayTempo.F117);
            ViewModel.QToneProject.AddVoiceSection(VoiceEncodingFactor.F0_Q6);
            ViewModel.QToneProject.AddStep(StepTableType.OKY1, 0);
            ViewModel.QToneProject.AddStep(StepTableType.OKY2, 0);
            ViewModel.QToneProject.AddStep_Page2(StepTableType.OKY1, 0);
            ViewModel.QToneProject.AddStep_Page2(StepTableType.OKY2, 0);
        }

        #endregion method
    }
}
