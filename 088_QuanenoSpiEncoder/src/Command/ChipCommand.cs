/*
 * Applies a change of the project's chip series across the view model. Given a window, Execute
 * queues tab switches on the window's dispatcher, stops playback, reloads each chip-dependent
 * component's rule table, swaps in chip-specific voice section add and insert commands, and sets
 * mark step visibility. It then offers to clear sentence references to section types the new chip
 * cannot use, and finally empties the undo history. Any parameter that is not a Window makes
 * Execute do nothing.
 */
using Quaneno.Core;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Quaneno.Gui;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Util;

namespace Quaneno.SpiEncoder.Command {
    internal class ChipCommand : ICommands {
        protected ViewModel ViewModel {
            get;
        }
        public ChipCommand(ViewModel viewModel) {
            ViewModel = viewModel;
        }
        public override void Execute(object parameter) {
            if (parameter is Window window) {
                var culture = Thread.CurrentThread.CurrentCulture;
                // The tab changes are posted from a separate thread through BeginInvoke, so they
                // are queued on the window's dispatcher rather than run inline. The captured
                // culture is applied there first, and Sentences is selected before VoiceSections.
                new Thread(() => {
                    window.Dispatcher.BeginInvoke(new System.Action(() => {
                        Thread.CurrentThread.CurrentCulture = culture;
                        Thread.CurrentThread.CurrentUICulture = culture;
                        GuiFactory.ChangeTabItem(window, MenuItemType.Sentences);
                        GuiFactory.ChangeTabItem(window, MenuItemType.VoiceSections);
                    }), DispatcherPriority.Send);
                }).Start();
                ViewModel.Player?.Stop();
                // Each of these components receives the new chip value together with the shared
                // rules table. The quick-choice lists below take the whole view model instead.
                ViewModel.Factor.ChangeRuleTable(ViewModel.Project.Info.Chip.Value, ViewModel.RulesTable);
                ViewModel.FactorVALRATRA.ChangeRuleTable(ViewModel.Project.Info.Chip.Value, ViewModel.RulesTable);
                ViewModel.FactorNX1.ChangeRuleTable(ViewModel.Project.Info.Chip.Value, ViewModel.RulesTable);
                ViewModel.Algorithm.ChangeRuleTable(ViewModel.Project.Info.Chip.Value, ViewModel.RulesTable);
                ViewModel.Bandwidth.ChangeRuleTable(ViewModel.Project.Info.Chip.Value, ViewModel.RulesTable);
                ViewModel.NoiseFilter.ChangeRuleTable(ViewModel.Project.Info.Chip.Value, ViewModel.RulesTable);
                ViewModel.Optimizer.ChangeRuleTable(ViewModel.Project.Info.Chip.Value, ViewModel.RulesTable);
                ViewModel.VoiceSectionQuickChoice.ChangeRuleTable(ViewModel);
                ViewModel.ActionSectionQuickChoice.ChangeRuleTable(ViewModel);
                ViewModel.MidiSectionQuickChoice.ChangeRuleTable(ViewModel);
                ViewModel.LEDStripSectionQuickChoice.ChangeRuleTable(ViewModel);
                ViewModel.CyberonVoiceRecognitionSectionQuickChoice.ChangeRuleTable(ViewModel);
                ViewModel.UserDefinedSectionQuickChoice.ChangeRuleTable(ViewModel);
                ViewModel.QIONumber.ChangeRuleTable(ViewModel.Project.Info.Chip.Value, ViewModel.RulesTable);
                ViewModel.UserDefinedFileGenerateViewModel.ChangeRuleTable(ViewModel.Project.Info.Chip.Value, ViewModel.RulesTable);
                ViewModel.SentenceColumn.ChangeSectionColumn(ViewModel.Project.Info.Chip.Value);
                // Replacing the command objects, not the menu items, lets the same add and insert
                // entries run whatever the factory returns for this chip.
                ViewModel.Commands[MenuItemType.VoiceSection_Add].Command = CommandFactory.GetVoiceSection_AddCommand(ViewModel.Project.Info.Chip.Value, ViewModel);
                ViewModel.Commands[MenuItemType.VoiceSection_Insert].Command = CommandFactory.GetVoiceSection_InsertCommand(ViewModel.Project.Info.Chip.Value, ViewModel);
                foreach (var type in new MenuItemType[] {
                    MenuItemType.MarkStep_Insert,
                    MenuItemType.MarkStep_Add
                }) {
                    if (ViewModel.Commands.ContainsKey(type)) {
                        // Mark step commands are shown only for NX1 and collapsed for every
                        // other chip.
                        ViewModel.Commands[type].Visibility = ViewModel.Project.Info.Chip.Value == ChipSeries.NX1 ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
                // These flags are computed once before either prompt, so both checks below see
                // which section types were in use before any clearing. Sentences with no section
                // are ignored.
                var actionSectionUsed = ViewModel.Project.Sentences.Items.Any(step => step.Section.Value != null && step.Section.Value.SectionType == SectionTypes.Action);
                var midiSectionUsed = ViewModel.Project.Sentences.Items.Any(step => step.Section.Value != null && step.Section.Value.SectionType == SectionTypes.Midi);
                var ledStripSectionUsed = ViewModel.Project.Sentences.Items.Any(step => step.Section.Value != null && step.Section.Value.SectionType == SectionTypes.LEDStrip);
                // Chips other than NY6 and NX1 cannot use action, MIDI or LED strip sections.
                // If any sentence uses one and the user answers Yes, those references are cleared.
                // On No they stay as they are.
                if (new ChipSeries[] { ChipSeries.NY6, ChipSeries.NX1 }.All(series => ViewModel.Project.Info.Chip.Value != series) && (actionSectionUsed || midiSectionUsed || ledStripSectionUsed) &&
                    MessageBoxFactory.MessageBoxShow(ErrorCode.ChipChanged_UseActionMidiLEDStripSectionMust, MessageBoxButton.YesNo, EnumEx.GetDescription(ViewModel.Project.Info.Chip.Value)) == MessageBoxResult.Yes) {
                    foreach (var item in ViewModel.Project.Sentences.Items) {
                        if (item.Section.Value != null) {
                            if (item.Section.Value.SectionType == SectionTypes.Action || item.Section.Value.SectionType == SectionTypes.Midi || item.Section.Value.SectionType == SectionTypes.LEDStrip) {
                                item.Section.Value = null;
                            }
                        }
                    }
                }
                // NY6 keeps action and MIDI sections but cannot use LED strip sections, so only
                // those are offered for clearing.
                if (new ChipSeries[] { ChipSeries.NY6 }.Any(series => ViewModel.Project.Info.Chip.Value == series) && ledStripSectionUsed &&
                    MessageBoxFactory.MessageBoxShow(ErrorCode.ChipChanged_UseLEDStripSectionMust, MessageBoxButton.YesNo, EnumEx.GetDescription(ViewModel.Project.Info.Chip.Value)) == MessageBoxResult.Yes) {
                    foreach (var item in ViewModel.Project.Sentences.Items) {
                        if (item.Section.Value != null && item.Section.Value.SectionType == SectionTypes.LEDStrip) {
                            item.Section.Value = null;
                        }
                    }
                }
                // Clearing the undo history means nothing done before the chip switch can be
                // undone afterwards, including the references cleared above.
                ViewModel.UndoManager.Clear();
            }
        }
    }
}
