/*
 * Builds a fresh NY4 project. It clears the project, reloads the preset body, then adds a voice
 * section, a mute section, and a Non0Loop and a Forever step on each of the two pages.
 * BackgroundRun starts a thread that only queues work on the window's dispatcher. That queued work
 * switches through the tabs in a fixed order while the wait cursor is shown.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;
using System.Threading;

namespace Quaneno.QSpeech.Command
{
    internal class NY4NewCommand : absNewCommand
    {
        internal NY4NewCommand(ViewModel viewModel) : base(viewModel) { }
        internal NY4NewCommand(ViewModel viewModel, bool newProject) : base(viewModel, newProject) { }
        protected override void Initialize()
        {
            ViewModel.QSpeechProject.New();
            // load preset button data
            GuiFactory.ReloadLastBody(ViewModel.QSpeechProject);

            ViewModel.QSpeechProject.AddVoiceSection();
            // The mute section takes its speed from the chip's default play speed for this
            // project.
            ViewModel.QSpeechProject.AddMuteSection(0, ChipFactory.GetDefaultPlaySpeed(ViewModel.QSpeechProject));
            ViewModel.QSpeechProject.AddStep(Bin.Core.Options.StepTableType.Non0Loop, 0, null);
            ViewModel.QSpeechProject.AddStep(Bin.Core.Options.StepTableType.Forever, 0, null);
            ViewModel.QSpeechProject.AddStep_Page2(Bin.Core.Options.StepTableType.Non0Loop, 0, null);
            ViewModel.QSpeechProject.AddStep_Page2(Bin.Core.Options.StepTableType.Forever, 0, null);
            // Pins that are not NY4Pin become null through the as-cast and are filtered out, so
            // they are left unchanged.
            foreach (var pin in ViewModel.QSpeechProject.Pins.Select(pin => pin.Value as NY4Pin).Where(pin => pin != null))
            {
                pin.Range.Value = -1;
                pin.Range_2nd.Value = -1;
            }
            ViewModel.QSpeechProject.Sentences.POPSentence.Value = -1;
            ViewModel.QSpeechProject.Sentences_Page2.POPSentence.Value = -1;
        }
        protected override void BackgroundRun(Window window)
        {
            // The thread does no UI work itself. All tab changes run on the dispatcher thread at
            // Send priority.
            new Thread(() =>
            {
                // apply menu item
                window.Dispatcher.BeginInvoke((System.Action)delegate
                {
                    // The previous cursor is saved so it can be put back once every tab has been
                    // switched.
                    var preCursor = Mouse.OverrideCursor;
                    Mouse.OverrideCursor = Cursors.Wait;


                    // Tabs are switched in this order, ending with Information.
                    GuiFactory.ChangeTabItem(window, MenuItemType.Options);
                    GuiFactory.ChangeTabItem(window, MenuItemType.Sentences);
                    GuiFactory.ChangeTabItem(window, MenuItemType.Sentences_2nd);
                    GuiFactory.ChangeTabItem(window, MenuItemType.Ios);
                    GuiFactory.ChangeTabItem(window, MenuItemType.Ios_2nd);
                    GuiFactory.ChangeTabItem(window, MenuItemType.Alone_Matrix);
                    GuiFactory.ChangeTabItem(window, MenuItemType.Information);


                    Mouse.OverrideCursor = preCursor;
                }, DispatcherPriority.Send);
            }).Start();
        }
    }
}
