/*
 * Dialog-driven commands that rebuild the IxbeZo Action code section and drop the separate Action
 * option statements. Each command fills a view model from CurrentProject, shows a modal dialog,
 * and returns at once if the dialog is cancelled. On confirm, it fills a CodeGen_Action with
 * option values, multi-group pins and signals, and single signals, then writes the section through
 * the shared ReplaceSection. The option command edits only frame rate and compression and copies
 * the signal lists from the project. The signal command loads the project's PIO files into the
 * dialog and takes the signal lists from the dialog instead.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Core;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.ActionOption.IxbeZo;
using Quaneno.QCode.Wpf.View.ActionOption;
using Quaneno.QCode.Wpf.View.PWMIO.IxbeZo;
using Quaneno.QCode.Wpf.ViewModel.PWMIO.IxbeZo;
using System.Collections.Generic;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Single;
using PWMSignal = Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.PWMSignal;


namespace Quaneno.QCode.Wpf.Command
{
    /// <summary>
    /// Common base for IxbeZo Action commands: formats signal references and writes the section
    /// back.
    /// </summary>
    internal abstract class ActionCommand_IxbeZo : SectionCommand
    {
        public string GetSignalText(string file, string signal)
        {
            // A missing part gives the placeholder "X" rather than a half-formed reference: file
            // "walk" with signal "S1" gives "walk.S1", and file "walk" with a blank signal gives
            // "X".
            if (string.IsNullOrWhiteSpace(file) || string.IsNullOrWhiteSpace(signal))
                return "X";
            else
                return file + "." + signal;
        }
        public void ReplaceSection(CodeSection section)
        {
            // The wrapper is created before either edit, so its UpdateView at the end refreshes
            // the editor once after both the section replacement and the option removal.
            TextEditorDocument document = new TextEditorDocument(LayoutManager.Content.Document);
            if (RefactoringService.FindSection("Option", out var option))
            {
                // The lower of the two blocks is edited first. If Option starts above the existing
                // section, the section is replaced and then the option items are removed. If the
                // section is missing or lies above Option, the items are removed first.
                if (RefactoringService.FindSection(section.Name, out var currentSection) && option.StartLocation.Line < currentSection.StartLocation.Line)
                {
                    LayoutManager.ReplaceSection(section);
                    RemoveOptionItem();
                }
                else
                {
                    RemoveOptionItem();
                    LayoutManager.ReplaceSection(section);
                }
            }
            else
            {
                // With no Option section there are no option items to remove, so only the section
                // is written.
                LayoutManager.ReplaceSection(section);
            }
            document.UpdateView();
        }
        /// <summary>
        /// Passes null values for Action_FrameRate and ActionCompression. On IxbeZo these settings
        /// are carried by the generated section instead.
        /// </summary>
        private void RemoveOptionItem() => LayoutManager.ReplaceOptionStatements(
            new VariableAssignStatementContent("Action_FrameRate", (string)null, false),
            new VariableAssignStatementContent("ActionCompression", (string)null, false)
            );
    }
    internal class ActionCommand_IxbeZo_Option : ActionCommand_IxbeZo
    {
        /// <summary>
        /// The dialog changes only frame rate and compression. Pins and signals are copied
        /// unchanged from the project into the regenerated section.
        /// </summary>
        public override void Run()
        {
            var model = new ViewModel.ActionOption.IxbeZo.ConfigureViewModel();
            model.Option.FrameRate = CurrentProject.Action.FrameRate;
            model.Option.Compression = CurrentProject.Action.Compress;
            if (!ShowDialog<ConfigureWindow>(model, true))
                return;

            var section = new CodeGen_Action();
            section.Option.Compression = model.Option.Compression;
            section.Option.FrameRate = model.Option.FrameRate;
            // Pins are written only when at least one multi group exists. Single signals are
            // written even when the multi list is empty.
            if (CurrentProject.Action.Multi.Count > 0)
            {
                foreach (var pin in CurrentProject.Action.Pins)
                {
                    section.Multi.Pins.Add(pin.ToString(@"F"));
                }
                foreach (var group in CurrentProject.Action.Multi)
                {
                    List<string> signals = new List<string>();
                    foreach (var signal in group.Signals)
                    {
                        signals.Add(GetSignalText(signal.File, signal.Signal));
                    }
                    section.Multi.Add(group.Label, signals);
                }
            }
            foreach (var single in CurrentProject.Action.Single)
            {
                section.Single.Add(single.Label, GetSignalText(single.Signal.File, single.Signal.Signal));
            }

            ReplaceSection(section.Generate());
        }
    }

    internal class ActionSignalCommand_IxbeZo : ActionCommand_IxbeZo
    {
        /// <summary>
        /// The enum value is cast straight to SelectedTabIndex, so it picks which dialog tab is
        /// shown first.
        /// </summary>
        protected TabType Tab { get; set; } = TabType.Single;
        public override void Run()
        {
            // Without any action files there are no signals to choose from, so a message is shown
            // and nothing is edited.
            if (CurrentProject.ActionFiles.Count <= 0)
            {
                MessageService.Show(Message.Code.PWM_Msg_23);
                return;
            }
            var pins = new List<PWMPin>();
            foreach (var pin in PinManager.IoPins)
            {
                pins.Add(new PWMPin { Port = pin.Port, Feet = pin.Feet });

            }
            // The dialog gets every IO pin as a candidate, plus the number of pins the project
            // already uses for Action.
            var model = new ActionViewModel(pins, CurrentProject.Action.Pins.Count) { SelectedTabIndex = (int)Tab };

            var reader = new PIOFileReader();
            foreach (var pio in CurrentProject.ActionFiles)
            {
                // A file that fails to read is skipped without a message. Each file that reads is
                // offered on both the multi and single tabs under its project label.
                if (reader.Read(pio.FullPath, out var file))
                {
                    model.Multi.AddFile(pio.Label, file);
                    model.Single.AddFile(pio.Label, file);
                }
            }
            foreach (var s in CurrentProject.Action.Single)
            {
                model.Single.AddSignal(s.Label, new PWMSignal { File = s.Signal.File, Signal = s.Signal.Signal });
            }
            model.Single.CheckDupicatedLabel();
            var pinList = new List<PWMPin>();
            foreach (var pin in CurrentProject.Action.Pins)
            {
                pinList.Add(new PWMPin { Port = pin.Port, Feet = pin.Feet });
            }
            model.Multi.SetPins(pinList, false);
            foreach (var group in CurrentProject.Action.Multi)
            {
                var signals = new List<PWMSignal>();
                foreach (var s in group.Signals)
                {
                    signals.Add(new PWMSignal { File = s.File, Signal = s.Signal });
                }
                model.Multi.AddSignal(group.Label, signals);
            }
            model.Multi.CheckDupicatedLabel();
            if (!ShowDialog<ActionWindow>(model, true))
                return;

            var section = new CodeGen_Action();
            // Option values come from the project, not the dialog, so frame rate and compression
            // keep their current values.
            section.Option.Compression = CurrentProject.Action.Compress;
            section.Option.FrameRate = CurrentProject.Action.FrameRate;
            if (model.Multi.Signals.Count > 0)
            {
                foreach (var pin in model.Multi.GetPins())
                {
                    section.Multi.Pins.Add(pin.ToString("F"));
                }
                foreach (var signal in model.Multi.Signals)
                {
                    section.Multi.Add(signal.Label, signal.Signals);
                }
            }
            foreach (var signal in model.Single.Signals)
            {
                section.Single.Add(signal.Label, signal.Signal);
            }
            ReplaceSection(section.Generate());
        }
    }


    internal class ActionCommand_IxbeZo_Multi : ActionSignalCommand_IxbeZo
    {
        /// <summary>
        /// The Multi and Single commands differ only in the tab the dialog opens on.
        /// </summary>
        public ActionCommand_IxbeZo_Multi() => Tab = TabType.Multi;
    }
    internal class ActionCommand_IxbeZo_Single : ActionSignalCommand_IxbeZo
    {
        public ActionCommand_IxbeZo_Single() => Tab = TabType.Single;
    }
}
