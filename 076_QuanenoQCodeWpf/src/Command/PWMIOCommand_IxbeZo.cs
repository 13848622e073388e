/*
 * Configures PWM IO and regenerates the PWM IO code section. The abstract base formats signal
 * references and replaces the section, also clearing the three PWMIO frame rate keys from the
 * option section. The option subclass edits frame rates and mode. The signal subclass, shared by
 * the multi and single tab commands, loads action files and existing assignments into the dialog.
 * Both build a CodeGen_PWMIO from the dialog and project data and pass its generated section to
 * ReplaceSection.
 */
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Core;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Refactor.PWMIO;
using Quaneno.CodeDom.QCode;
using Quaneno.Util;
using System.Collections.Generic;
using Quaneno.QCode.Wpf.ViewModel.PWMIO.IxbeZo;
using Quaneno.QCode.Wpf.View.PWMIO.IxbeZo;
using System;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Option;
using Quaneno.QCode.Wpf.Service;

namespace Quaneno.QCode.Wpf.Command
{
    abstract class PWMIOCommand : SectionCommand
    {
        /// <summary>
        /// Formats a reference as file.signal, so file main and signal S1 give main.S1. A blank or
        /// null part on either side yields the placeholder X.
        /// </summary>
        public string GetSignalText(string file, string signal)
        {
            if (string.IsNullOrWhiteSpace(file) || string.IsNullOrWhiteSpace(signal))
            {
                return "X";
            }
            return file + "." + signal;
        }

        /// <summary>
        /// The edit lower in the document always runs first. When the Option section starts above
        /// the target section, the target is replaced first; otherwise the option keys are removed
        /// first. When the target section does not exist yet, the option keys are removed before it
        /// is written.
        /// </summary>
        public void ReplaceSection(CodeSection section)
        {
            // The wrapper is taken before the edits, and UpdateView at the end refreshes the
            // editor view after both have run.
            TextEditorDocument document = new TextEditorDocument(LayoutManager.Content.Document);
            CodeSection option;
            if (RefactoringService.FindSection("Option", out option))
            {
                CodeSection current;
                if (RefactoringService.FindSection(section.Name, out current))
                {
                    if (option.StartLocation.Line < current.StartLocation.Line)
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
                    RemoveOptionItem();
                    LayoutManager.ReplaceSection(section);
                }
            }
            else
            {
                LayoutManager.ReplaceSection(section);
            }
            document.UpdateView();
        }

        /// <summary>
        /// The three frame rate keys are passed by name only, with no values.
        /// </summary>
        private void RemoveOptionItem()
        {
            LayoutManager.ReplaceOptionStatements(
                new VariableAssignStatementContent("PWMIO_SW_FrameRate"),
                new VariableAssignStatementContent("PWMIO_PB_FrameRate"),
                new VariableAssignStatementContent("PWMIO_PD_FrameRate")
                );
        }
    }

    class PWMIOCommand_IxbeZo_Option : PWMIOCommand
    {
        public override void Run()
        {
            // Counts the PWM-capable pins; any count above zero turns on the hardware PWM fields
            // in the dialog.
            int count = 0;
            foreach (var pin in PinManager.GetPinsByCapability(IOPinUsedType.PWM))
            {
                count++;
            }
            var viewModel = new ConfigureViewModel();
            { 
                viewModel.HW_PWM_Enabled = count > 0;
                viewModel.Option.SW_PWMIO_Frame_Rate = CurrentProject.PWMIO.SW_PWMIO_Frame_Rate;
                viewModel.Option.HW_PWMIO_PB_Frame_Rate = CurrentProject.PWMIO.HW_PWMIO_PB_Frame_Rate;
                viewModel.Option.HW_PWMIO_PD_Frame_Rate = CurrentProject.PWMIO.HW_PWMIO_PD_Frame_Rate;
                viewModel.Option.FreshRate = CurrentProject.PWMIO.FreshRate;
                // Any project mode other than COMPACT is shown as HW.
                viewModel.Option.Mode = CurrentProject.PWMIO.Mode == PWMIOMode.COMPACT ? PWMMode.COMPACT : PWMMode.HW;
            }
            if (!ShowDialog<ConfigureWindow>(viewModel, true))
            {
                return;
            }
            // Only the software frame rate is emitted unconditionally. The hardware frame rates,
            // mode, refresh rate, pins and signals are emitted only when hardware PWM is enabled,
            // and pins and signal groups are copied from the project unchanged.
            var codegen = new CodeGen_PWMIO();
            codegen.Option.SW_FrameRate = viewModel.Option.SW_PWMIO_Frame_Rate;
            if (viewModel.HW_PWM_Enabled)
            {
                codegen.Option.PB_FrameRate = viewModel.Option.HW_PWMIO_PB_Frame_Rate;
                codegen.Option.PD_FrameRate = viewModel.Option.HW_PWMIO_PD_Frame_Rate;
                // The mode is written as its description text, not its enum name.
                codegen.Option.Mode = viewModel.Option.Mode.GetDescription();
                codegen.Option.FreshRate = viewModel.Option.FreshRate;
                //pin
                foreach (var pin in CurrentProject.PWMIO.Pins)
                {
                    codegen.Multi.Pins.Add(pin.ToString("F"));
                }
                //Multi
                foreach (var group in CurrentProject.PWMIO.Multi)
                {
                    var lines = new System.Collections.Generic.List<string>();
                    foreach (var signal in group.Signals)
                    {
                        lines.Add(GetSignalText(signal.File, signal.Signal));
                    }
                    codegen.Multi.Add(group.Label, lines);
                }
                foreach (var single in CurrentProject.PWMIO.Single)
                {
                    codegen.Single.Add(single.Label, GetSignalText(single.Signal.File, single.Signal.Signal));
                }
            }
            ReplaceSection(codegen.Generate());
        }
    }

    class PWMIOCommand_Signal : PWMIOCommand
    {
        protected PWMType TabType { get; set; }

        /// <summary>
        /// Runs only when the project's pin manager reports at least one PWM-capable pin; a null
        /// pin manager counts as zero.
        /// </summary>
        public override bool CanRun(Core.Project.IProject project)
        {
            if (project == null)
            {
                return false;
            }
            return (project.IoPinManager?.GetPinsByCapability(IOPinUsedType.PWM).Count ?? 0) > 0;
        }

        public override void Run()
        {
            // With no action files, the ACTION_MARK_MISSING message is shown and the dialog is not
            // opened.
            if (CurrentProject.ActionFiles.Count <= 0)
            {
                MessageService.Show(MessageEnum.ACTION_MARK_MISSING);
                return;
            }
            // Each PWM-capable pin is copied into a dialog pin object by Port and Feet. The count
            // of pins already selected in the project is passed alongside.
            IList<Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi.PWMPin> PwmPins = new List<Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi.PWMPin>();
            foreach (var pin in PinManager.GetPinsByCapability(IOPinUsedType.PWM))
            {
                PwmPins.Add(new Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi.PWMPin
                {
                    Port = pin.Port,
                    Feet = pin.Feet
                });
            }
            var viewModel = new PWMIOViewModel_IxbeZo(PwmPins, CurrentProject.PWMIO.Pins.Count)
            {
                HW_PWM_Enabled = PwmPins.Count > 0,
                SelectedTabIndex = (int)TabType
            };
            if (viewModel.HW_PWM_Enabled)
            {
                // Each action file the reader can parse is offered to both the multi and single
                // tabs under its label; files that fail to read are left out without a message.
                PIOFileReader reader = new PIOFileReader();
                foreach (Core.IQCodeFile file in CurrentProject.ActionFiles)
                {
                    Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.File.IPIOFile pio;
                    if (reader.Read(file.FullPath, out pio))
                    {
                        viewModel.Multi.AddFile(file.Label, pio);
                        viewModel.Single.AddFile(file.Label, pio);
                    }
                }
                // Existing single assignments are restored first, and CheckDupicatedLabel then
                // runs over the full set.
                foreach (var single in CurrentProject.PWMIO.Single)
                {
                    viewModel.Single.AddSignal(single.Label, new Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.PWMSignal
                    {
                        File = single.Signal.File,
                        Signal = single.Signal.Signal
                    });
                }
                viewModel.Single.CheckDupicatedLabel();
                var selectedPins = new List<Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi.PWMPin>();
                foreach (var pin in CurrentProject.PWMIO.Pins)
                {
                    selectedPins.Add(new Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi.PWMPin()
                    {
                        Port = pin.Port,
                        Feet = pin.Feet
                    });
                }
                // Previously selected pins are applied before the multi groups are restored, then
                // the multi duplicate check runs the same way.
                viewModel.Multi.SetPins(selectedPins, false);
                foreach (var group in CurrentProject.PWMIO.Multi)
                {
                    var list = new List<Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.PWMSignal>();
                    foreach (var signal in group.Signals)
                    {
                        list.Add(new Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.PWMSignal
                        {
                            File = signal.File,
                            Signal = signal.Signal
                        });
                    }
                    viewModel.Multi.AddSignal(group.Label, list);
                }
                viewModel.Multi.CheckDupicatedLabel();
            }
            if (!ShowDialog<PWMIOWindow>(viewModel, true))
            {
                return;
            }
            // This is the reverse of the option command: frame rates, mode and refresh rate come
            // from the project, while pins and signals come from the dialog. The hardware parts
            // are emitted only when hardware PWM was enabled.
            var codegen = new CodeGen_PWMIO();
            codegen.Option.SW_FrameRate = CurrentProject.PWMIO.SW_PWMIO_Frame_Rate;
            if (viewModel.HW_PWM_Enabled)
            {
                codegen.Option.PB_FrameRate = CurrentProject.PWMIO.HW_PWMIO_PB_Frame_Rate;
                codegen.Option.PD_FrameRate = CurrentProject.PWMIO.HW_PWMIO_PD_Frame_Rate;
                codegen.Option.Mode = CurrentProject.PWMIO.Mode.GetDescription();
                codegen.Option.FreshRate = CurrentProject.PWMIO.FreshRate;

                //pin
                foreach (var pin in viewModel.Multi.GetPins())
                {
                    codegen.Multi.Pins.Add(pin.ToString("F"));
                }
                //multi
                foreach (var group in viewModel.Multi.Signals)
                {
                    codegen.Multi.Add(group.Label, group.Signals);
                }
                //single
                foreach (var signal in viewModel.Single.Signals)
                {
                    codegen.Single.Add(signal.Label, signal.Signal);
                }
            }
            ReplaceSection(codegen.Generate());
        }
    }

    class PWMIOCommand_IxbeZo_Multi : PWMIOCommand_Signal
    {
        public PWMIOCommand_IxbeZo_Multi()
        {
            TabType = PWMType.Multi;
        }
    }

    class PWMIOCommand_IxbeZo_Single : PWMIOCommand_Signal
    {
        public PWMIOCommand_IxbeZo_Single()
        {
            TabType = PWMType.Single;
        }
    }
}
