/*
 * Polls a project's linked voice and MIDI files on each timer tick and brings the in-memory
 * project back in line with what is on disk. Execute expects a window paired with its LoadTimer.
 * It stops the timer and skips the work while the window is inactive or any section is still
 * encoding; otherwise it walks the voice sections, then the MIDI sections. A missing file makes
 * the user pick a replacement, or the section is detached from sentence steps; a changed write
 * time triggers one project reload after both loops. The history file is then refreshed and the
 * timer restarted, whether the checks succeed or throw.
 */
namespace Quaneno.QTone.Command
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Quaneno.QTone.Core;
    using Quaneno.QTone.Core.Collection;
    using Quaneno.QTone.Factory;
    using Quaneno.QTone.Gui;

    internal class ReLoadTimerCommand : ICommands
    {
        public override void Execute(object parameter)
        {
            // Any parameter that is not this exact tuple type makes the command do nothing at all.
            var tuple = parameter as Tuple<IWindow, LoadTimer>;
            if (tuple != null)
            {
                // When the window is not active, the timer is stopped and its IsActive takes the
                // window's false state. It is not restarted here.
                if (((Window)tuple.Item1).IsActive == false)
                {
                    tuple.Item2.Stop();
                    tuple.Item2.IsActive = ((Window)tuple.Item1).IsActive;
                    return;
                }

                // The timer stays stopped while the checks and any message boxes or file dialogs
                // run, and is started again only at the end.
                tuple.Item2.Stop();

                var viewModel = ((FrameworkElement)tuple.Item1).DataContext as ViewModel;

                // Without a ViewModel the method returns with the timer still stopped.
                if (viewModel == null)
                {
                    tuple.Item2.Stop();
                    return;
                }

                // While any voice or MIDI section is encoding, nothing is checked and the timer is
                // simply restarted, so the whole check is retried on a later tick.
                if (viewModel.QToneProject.VoiceSection.Items.OfType<NY2VoiceSection>()
                    .Any(section => section.IsEncodeing) || viewModel.QToneProject.MidiSection.Items.OfType<NY2MidiSection>()
                    .Any(section => section.IsEncodeing))
                {
                    tuple.Item2.Start();
                    return;
                }

                try
                {
                    var isReload = false;

                    // Only sections with a non-empty, non-virtual path that are not encoding are
                    // examined. Sections with an empty Path are skipped entirely.
                    foreach (var voiceSection in viewModel.QToneProject.VoiceSection.Items.OfType<NY2VoiceSection>()
                                .Where(
                                    section =>
                                    section.Path.Value != string.Empty && !section.IsEncodeing && !section.IsVirtualPath))
                    {
                        if ((File.Exists(voiceSection.Path.Value) == false))
                        {
                            MessageBoxFactory.MessageBoxShow((Window)tuple.Item1, ErrorCode.E0002,
                                Path.GetFileName(voiceSection.Path.Value));

                            var openFileDialog = Settings.VoiceFileDialog(viewModel.XmlLanguageDataProvider);

                            openFileDialog.FileName = Path.GetFileName(voiceSection.Path.Value);

                            // The section is given up only when the dialog did not return OK and
                            // no file exists at the dialog's file name. In every other case that
                            // file name becomes the section's new path.
                            if (openFileDialog.Invoke() != System.Windows.Forms.DialogResult.OK &&
                                (File.Exists(openFileDialog.InvokeDialog.FileName) == false))
                            {
                                voiceSection.Path.Value = string.Empty;

                                // Every step in Sentences whose section is a voice section with
                                // Index -1, or with an empty path and Mute 0, loses its section
                                // reference. This covers the section just cleared and any other
                                // voice section already in that state.
                                foreach (var step in
                                    viewModel.QToneProject.Sentences.Items.SelectMany(tabel => tabel.Value, (tabel, step) => new { tabel, step })
                                             .Select(d => new { d, voiceSection = d.step.Section.Value as NY2VoiceSection })
                                             .Where(
                                                 d =>
                                                 (d.voiceSection != null) && (d.voiceSection.Index == -1 || ((d.voiceSection.Path.Value == string.Empty) && (d.voiceSection.Mute.Value == 0))))
                                             .Select(d => d.d.step))
                                {
                                    step.Section.Value = null;
                                }

                                // The same detaching is applied to the steps of the second
                                // sentence page.
                                foreach (var step in
                                    viewModel.QToneProject.Sentences_Page2.Items.SelectMany(tabel => tabel.Value, (tabel, step) => new { tabel, step })
                                             .Select(d => new { d, voiceSection = d.step.Section.Value as NY2VoiceSection })
                                             .Where(
                                                 d =>
                                                 (d.voiceSection != null) && (d.voiceSection.Index == -1 || (d.voiceSection.Path.Value == string.Empty && (d.voiceSection.Mute.Value == 0))))
                                             .Select(d => d.d.step))
                                {
                                    step.Section.Value = null;
                                }

                                continue;
                            }

                            // The wait cursor covers the path assignment, which may do work
                            // through whatever observes Path.
                            Mouse.OverrideCursor = Cursors.Wait;

                            voiceSection.Path.Value = openFileDialog.InvokeDialog.FileName;

                            Mouse.OverrideCursor = null;
                        }
                        else if (Math.Abs(new TimeSpan(File.GetLastWriteTime(voiceSection.Path.Value).Ticks - voiceSection.LastWriteTime.Ticks).TotalSeconds) >= 2)
                        {
                            isReload = true;

                            MessageBoxFactory.MessageBoxShow((Window)tuple.Item1, ErrorCode.W0003, voiceSection.Label);
                        }
                    }

                    foreach (var midiSection in viewModel.QToneProject.MidiSection.Items.OfType<NY2MidiSection>()
                                .Where(
                                    section =>
                                    section.Path.Value != string.Empty && !section.IsEncodeing && !section.IsVirtualPath))
                    {
                        // The MIDI loop mirrors the voice loop. Its step filter has no Mute
                        // condition, so steps pointing at any MIDI section with Index -1 or an
                        // empty path are detached.
                        if (File.Exists(midiSection.Path.Value) == false)
                        {
                            MessageBoxFactory.MessageBoxShow((Window)tuple.Item1, ErrorCode.E0002,
                                Path.GetFileName(midiSection.Path.Value));

                            var openFileDialog = Settings.MidiFileDialog(viewModel.XmlLanguageDataProvider);

                            openFileDialog.FileName = Path.GetFileName(midiSection.Path.Value);

                            if (openFileDialog.Invoke() != System.Windows.Forms.DialogResult.OK &&
                                (File.Exists(openFileDialog.InvokeDialog.FileName) == false))
                            {
                                midiSection.Path.Value = string.Empty;

                                foreach (var step in
                                    viewModel.QToneProject.Sentences.Items.SelectMany(tabel => tabel.Value, (tabel, step) => new { tabel, step })
                                             .Select(d => new { d, MidiSection = d.step.Section.Value as NY2MidiSection })
                                             .Where(d => (d.MidiSection != null) && ((d.MidiSection.Index == -1) || (d.MidiSection.Path.Value == string.Empty)))
                                             .Select(d => d.d.step))
                                {
                                    step.Section.Value = null;
                                }

                                foreach (var step in
                                    viewModel.QToneProject.Sentences_Page2.Items.SelectMany(tabel => tabel.Value, (tabel, step) => new { tabel, step })
                                             .Select(d => new { d, MidiSection = d.step.Section.Value as NY2MidiSection })
                                             .Where(d => (d.MidiSection != null) && ((d.MidiSection.Index == -1) || (d.MidiSection.Path.Value == string.Empty)))
                                             .Select(d => d.d.step))
                                {
                                    step.Section.Value = null;
                                }

                                continue;
                            }

                            Mouse.OverrideCursor = Cursors.Wait;

                            midiSection.Path.Value = openFileDialog.InvokeDialog.FileName;

                            Mouse.OverrideCursor = null;
                        }
                        else if (Math.Abs(new TimeSpan(File.GetLastWriteTime(midiSection.Path.Value).Ticks - midiSection.LastWriteTime.Ticks).TotalSeconds) >= 2)
                        {
                            isReload = true;

                            MessageBoxFactory.MessageBoxShow((Window)tuple.Item1, ErrorCode.W0003, midiSection.Label);
                        }
                    }

                    // Reload runs once after both loops, however many sections were flagged as
                    // changed.
                    if (isReload)
                    {
                        Mouse.OverrideCursor = Cursors.Wait;

                        viewModel.QToneProject.Reload();

                        Mouse.OverrideCursor = null;
                    }

                    // The history file is reloaded only when its own timestamp differs both from
                    // the current time and from its recorded LastWriteTime.
                    if (viewModel.HistoryFile.GetThisDateTime != DateTime.Now &&
                        viewModel.HistoryFile.GetThisDateTime != viewModel.HistoryFile.LastWriteTime)
                    {
                        viewModel.HistoryFile.ReLoad();
                    }
                }
                catch
                {
                    // Any exception from the checks is swallowed; the cursor is reset and the
                    // timer restarted so that polling continues.
                    Mouse.OverrideCursor = null;
                    tuple.Item2.Start();
                }

                // Reached both after normal completion and after a caught exception, leaving the
                // cursor cleared and the timer running.
                Mouse.OverrideCursor = null;
                tuple.Item2.Start();
            }
        }
    }
}
