/*
 * Runs a build of the open project from a window. It refuses while any voice or MIDI section is
 * still encoding, offers to save unsaved changes, and then calls the subclass hooks in a fixed
 * order: BuildRemoveEmpty, CheckProjectFormat, Build, ReLoadEmpty. The protected Fail helpers are
 * validation steps for subclasses to call while checking. Each helper stops at the first problem
 * it finds, brings the matching tab and grid cell or text box into focus, calls ReLoadEmpty with
 * the result it was given, shows a message and returns false. Dropping files and the window's load
 * timer are both suspended while this runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Quaneno.QTone.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;
using Cursors = System.Windows.Input.Cursors;
using Mouse = System.Windows.Input.Mouse;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// Base for build commands: it owns the Execute sequence, and subclasses supply the format
    /// check and the build itself.
    /// </summary>
    public abstract class AbstractBuildCommand : ICommands
    {
        /// <summary>
        /// Set once by the constructor; every check and step reads the project and status from it.
        /// </summary>
        protected ViewModel ViewModel { get; private set; }

        protected AbstractBuildCommand(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        /// <summary>
        /// Execute calls ReLoadEmpty only after Build returns true. When CheckProjectFormat or
        /// Build returns false, the code that failed must call ReLoadEmpty itself, as each Fail
        /// helper below does.
        /// </summary>
        protected abstract bool Build(Window window, QToneProject qToneProject, BuildRemoveResult result);
        protected abstract bool CheckProjectFormat(Window window, QToneProject qToneProject, BuildRemoveResult result);
        protected abstract BuildRemoveResult BuildRemoveEmpty(QToneProject qToneProject);
        protected abstract void ReLoadEmpty(QToneProject qToneProject, BuildRemoveResult result);
        protected abstract void ChangedRange(QToneProject qToneProject);

        /// <summary>
        /// The parameter must be an IWindow that is also a WPF Window, because it is cast to Window
        /// for the message boxes and the focus helpers.
        /// </summary>
        public override void Execute(object parameter)
        {
            var window = parameter as IWindow;
            // This return comes before the try block, so a non-window parameter leaves the load
            // timer and AllowDrop untouched.
            if (window == null) return;
            try
            {
                // Only the first section still encoding is reported, and the command ends there.
                // The finally block still runs LoadTimerStart, although LoadTimerStop has not been
                // called yet.
                foreach (NY2VoiceSection section in
                    from section in ViewModel.QToneProject.VoiceSection.Items.OfType<NY2VoiceSection>() where section.IsEncodeing select section)
                {
                    MessageBoxFactory.MessageBoxShow(ErrorCode.W0101, section.Label, Path.GetFileName(section.Path.Value));
                    return;
                }
                foreach (NY2MidiSection section in
                    from section in ViewModel.QToneProject.MidiSection.Items.OfType<NY2MidiSection>()
                    where section.IsEncodeing
                    select section)
                {
                    MessageBoxFactory.MessageBoxShow(ErrorCode.W0101, section.Label, Path.GetFileName(section.Path.Value));
                    return;
                }

                // The timer is stopped before the project check. An early return after this point
                // is still covered by the finally block, which restarts it.
                window.LoadTimerStop();
                if (!ViewModel.ProjectStatus.HaveProject) return;
                // Dropping is turned off for the rest of the run; it is switched back on when the
                // user declines to save or after the build finishes.
                ViewModel.AllowDrop = false;
                GuiFactory.CancelUiEdit(window);
                // When IsSave reports true, the user is asked first. The prompt names the project
                // path, or the default name while the path is empty.
                if (QToneProjectFactory.IsSave(ViewModel))
                {
                    if (MessageBoxFactory.MessageBoxShow((Window)window, ErrorCode.W0004, MessageBoxButton.YesNo, ViewModel.ProjectStatus.ProjectPath == string.Empty ? ViewModel.ProjectStatus.DefaultProjectName : ViewModel.ProjectStatus.ProjectPath) == MessageBoxResult.Yes)
                    {
                        // After the user answers Yes, the build goes on once SaveCommand has run;
                        // the code does not check its outcome.
                        new SaveCommand(ViewModel).Execute(new object[] { window, ViewModel.QToneProject });
                    }
                    else
                    {
                        // Answering No cancels the whole build and restores dropping.
                        ViewModel.AllowDrop = true;
                        return;
                    }
                }
                // The wait cursor is cleared before any final message box, so the box is not shown
                // with a busy cursor.
                Mouse.OverrideCursor = Cursors.Wait;

                var qToneProject = ViewModel.QToneProject;
                BuildRemoveResult result = BuildRemoveEmpty(qToneProject);

                // check holds the outcome of the last step that ran. A false from
                // CheckProjectFormat skips Build, and the success message appears only when both
                // steps returned true.
                bool check;
                if ((check = CheckProjectFormat((Window)window, qToneProject, result)))
                {
                    if ((check = Build((Window)window, qToneProject, result)))
                    {
                        ReLoadEmpty(qToneProject, result);
                    }
                }
                Mouse.OverrideCursor = null;
                if (check)
                {
                    MessageBoxFactory.MessageBoxShow((Window)window, ErrorCode.I0000);
                }
                ViewModel.AllowDrop = true;
            }
            finally
            {
                window.LoadTimerStart();
            }
        }

        /// <summary>
        /// Fails when Info.Client.Value is null or empty. It then opens the Information tab and
        /// focuses the text box whose group box has a Text binding path containing
        /// "Info.Client.Value".
        /// </summary>
        protected bool ClientFail(Window window, QToneProject qToneProject, BuildRemoveResult result)
        {
            if (string.IsNullOrEmpty(qToneProject.Info.Client.Value))
            {
                SpecialTabItem page = TabItemFocus(window, MenuItemType.Information);
                if (page != null)
                {
                    foreach (TextBox textBox in
                                from textBoxGroupBox in DependencyFactory.GetChildOfTypes<TextBoxGroupBox>(page)
                                select
                                new { textBoxGroupBox, binding = BindingOperations.GetBinding(textBoxGroupBox, TextBoxGroupBox.TextProperty) }
                                into d where d.binding != null && d.binding.Path.Path.IndexOf("Info.Client.Value", StringComparison.Ordinal) != -1 select DependencyFactory.GetFirstChildOfTypes<TextBox>(d.textBoxGroupBox))
                    {
                        // WPF ignores Focus on an element whose Focusable is false, so
                        // focusability is turned on first.
                        textBox.Focusable = true;
                        textBox.Focus();
                    }
                }
                
                // ReLoadEmpty runs before the warning is shown, so the project is back in its
                // reloaded state while the message is on screen.
                ReLoadEmpty(qToneProject, result);
                MessageBoxFactory.MessageBoxShow(window, ErrorCode.W0009);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fails on the first voice section that has a virtual path, or that has an empty path with
        /// Mute equal to 0.
        /// </summary>
        protected bool VoiceSectionFail(Window window, QToneProject qToneProject, BuildRemoveResult result)
        {
            foreach (NY2VoiceSection section in qToneProject.VoiceSection.Items.OfType<NY2VoiceSection>())
            {
                // && binds tighter than ||, so this reads as IsVirtualPath || (empty path && Mute
                // == 0). For example, an empty path with Mute 3 passes, while an empty path with
                // Mute 0 fails.
                if (section.IsVirtualPath || section.Path.Value == string.Empty && section.Mute.Value == 0)
                {
                    SpecialTabItem page = TabItemFocus(window, MenuItemType.Sections);
                    if (page != null)
                    {
                        // Selects column 1 of the voice grid row given by section.Index, so the
                        // faulty row is shown to the user.
                        GuiFactory.ChangeDataGridCurrentCell(DependencyFactory.GetFirstChildOfTypes<VoiceDataGridPanel>(page), section.Index, 1);
                    }
                    ReLoadEmpty(qToneProject, result);
                    // A virtual path gets error E011C with the file name; an empty path gets
                    // warning W0005.
                    if (section.IsVirtualPath)
                    {
                        MessageBoxFactory.MessageBoxShow(window, ErrorCode.E011C, section.Label, section.FileName);
                    }
                    else
                    {
                        MessageBoxFactory.MessageBoxShow(window, ErrorCode.W0005, section.Label);
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Fails on the first mute section whose Mute value is 0, pointing the mute grid at its row
        /// and showing W0008.
        /// </summary>
        protected bool MuteSectionFail(Window window, QToneProject qToneProject, BuildRemoveResult result)
        {
            foreach (NY2MuteSection section in qToneProject.MuteSection.Items.OfType<NY2MuteSection>().Where(section => section.Mute.Value == 0))
            {
                SpecialTabItem page = TabItemFocus(window, MenuItemType.Sections);
                if (page != null)
                {
                    GuiFactory.ChangeDataGridCurrentCell(DependencyFactory.GetFirstChildOfTypes<MuteDataGridPanel>(page), section.Index, 1);
                }
                ReLoadEmpty(qToneProject, result);
                MessageBoxFactory.MessageBoxShow(window, ErrorCode.W0008, section.Label);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fails on the first MIDI section with a virtual or empty path. The message choice matches
        /// the voice check, except that W000A is used for an empty path.
        /// </summary>
        protected bool MidiSectionFail(Window window, QToneProject qToneProject, BuildRemoveResult result)
        {
            foreach (NY2MidiSection section in qToneProject.MidiSection.Items.OfType<NY2MidiSection>())
            {
                if (section.IsVirtualPath || section.Path.Value == string.Empty)
                {
                    SpecialTabItem page = TabItemFocus(window, MenuItemType.Sections);
                    if (page != null)
                    {
                        GuiFactory.ChangeDataGridCurrentCell(DependencyFactory.GetFirstChildOfTypes<MidiDataGridPanel>(page), section.Index, 1);
                    }
                    ReLoadEmpty(qToneProject, result);
                    if (section.IsVirtualPath)
                    {
                        MessageBoxFactory.MessageBoxShow(window, ErrorCode.E011C, section.Label, section.FileName); 
                    }
                    else
                    {
                        MessageBoxFactory.MessageBoxShow(window, ErrorCode.W000A, section.Label); 
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reports a voice section that has a path or a nonzero Mute but is referenced by no step
        /// of any enabled sentence on either sentence page. Sections that are empty and have Mute 0
        /// are skipped here.
        /// </summary>
        protected virtual bool VoiceSectionUsedFail(Window window, QToneProject qToneProject, BuildRemoveResult result)
        {

            foreach (NY2VoiceSection section in qToneProject.VoiceSection.Items.OfType<NY2VoiceSection>())
            {
                if (!(section.Path.Value == string.Empty) || section.Mute.Value != 0)
                {
                    bool check = false;
                    foreach (var pair in qToneProject.Sentences.Items)
                    {
                        // Stops scanning sentences once a reference is found; the loop does not
                        // exit on its own before the end.
                        if (check) break;
                        // Steps in disabled sentences do not count as use.
                        if (qToneProject.Sentences.Items[pair.Key].Enabled)
                        {
                            // A step counts only when its Section value is not null and compares
                            // equal with == to this section.
                            if (pair.Value.Any(step => (step.Section.Value != null && step.Section.Value == section)))
                            {
                                check = true;
                            }
                        }
                        
                    }
                    // The second sentence page is scanned only when the first page had no
                    // reference.
                    if (!check && qToneProject.Sentences_Page2.Items.Count > 0)
                    {
                        foreach (var pair in qToneProject.Sentences_Page2.Items)
                        {
                            if (check) break;
                            if (qToneProject.Sentences_Page2.Items[pair.Key].Enabled)
                            {
                                if (pair.Value.Any(step => (step.Section.Value != null && step.Section.Value == section)))
                                {
                                    check = true;
                                }
                            }
                        }                        
                    }
                    // No enabled step uses the section, so the build stops at this row with W0007.
                    if (!check)
                    {
                        SpecialTabItem page = TabItemFocus(window, MenuItemType.Sections);
                        if (page != null)
                        {
                            GuiFactory.ChangeDataGridCurrentCell(DependencyFactory.GetFirstChildOfTypes<VoiceDataGridPanel>(page), section.Index, 1);
                        }
                        ReLoadEmpty(qToneProject, result);
                        MessageBoxFactory.MessageBoxShow(window, ErrorCode.W0007, section.Label);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same scan as the voice check, applied to mute sections whose Mute is nonzero, with W0010
        /// as the message. Mute sections with Mute 0 are skipped here.
        /// </summary>
        protected virtual bool MuteSectionUsedFail(Window window, QToneProject qToneProject, BuildRemoveResult result)
        {
            foreach (NY2MuteSection section in qToneProject.MuteSection.Items.OfType<NY2MuteSection>())
            {
                if (section.Mute.Value != 0)
                {
                    bool check = false;
                    foreach (var pair in qToneProject.Sentences.Items)
                    {
                        if (check) break;

                        if (qToneProject.Sentences.Items[pair.Key].Enabled)
                        {
                            if (pair.Value.Any(step => (step.Section.Value != null && step.Section.Value == section)))
                            {
                                check = true;
                            }
                        }
                    }
                    if (!check && qToneProject.Sentences_Page2.Items.Count > 0)
                    {
                        foreach (var pair in qToneProject.Sentences_Page2.Items)
                        {
                            if (check) break;

                            if (qToneProject.Sentences_Page2.Items[pair.Key].Enabled)
                            {
                                if (pair.Value.Any(step => (step.Section.Value != null && step.Section.Value == section)))
                                {
                                    check = true;
                                }
                            }
                        }
                    }
                    if (!check)
                    {
                        SpecialTabItem page = TabItemFocus(window, MenuItemType.Sections);
                        if (page != null)
                        {
                            GuiFactory.ChangeDataGridCurrentCell(DependencyFactory.GetFirstChildOfTypes<MuteDataGridPanel>(page), section.Index, 1);
                        }
                        ReLoadEmpty(qToneProject, result);
                        
                        MessageBoxFactory.MessageBoxShow(window, ErrorCode.W0010, section.Label);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same scan as the voice check, applied to MIDI sections with a non-empty path.
        /// </summary>
        protected virtual bool MidiSectionUsedFail(Window window, QToneProject qToneProject, BuildRemoveResult result)
        {
            foreach (NY2MidiSection section in qToneProject.MidiSection.Items.OfType<NY2MidiSection>())
            {
                if (!(section.Path.Value == string.Empty))
                {
                    bool check = false;
                    foreach (var pair in qToneProject.Sentences.Items)
                    {
                        if (check) break;

                        if (qToneProject.Sentences.Items[pair.Key].Enabled)
                        {
                            if (pair.Value.Any(step => (step.Section.Value != null && step.Section.Value == section)))
                            {
                                check = true;
                            }
                        }
                    }
                    if (!check && qToneProject.Sentences_Page2.Items.Count > 0)
                    {
                        foreach (var pair in qToneProject.Sentences_Page2.Items)
                        {
                            if (check) break;
                            if (qToneProject.Sentences_Page2.Items[pair.Key].Enabled)
                            {
                                if (pair.Value.Any(step => (step.Section.Value != null && step.Section.Value == section)))
                                {
                                    check = true;
                                }
                            }
                        }
                    }
                    if (!check)
                    {
                        // Only the Sections tab is focused here; no grid cell is selected, and the
                        // message reuses W0007.
                        TabItemFocus(window, MenuItemType.Sections);
                        ReLoadEmpty(qToneProject, result);
                        MessageBoxFactory.MessageBoxShow(window, ErrorCode.W0007, section.Label);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the first SpecialTabItem whose Source binding carries a ConverterParameter equal
        /// to type, after focusing it, or null when none matches. The parameter must be a boxed
        /// MenuItemType, or the cast throws.
        /// </summary>
        protected SpecialTabItem TabItemFocus(UIElement window, MenuItemType type)
        {
            foreach (var tabItem in from tabItem in DependencyFactory.GetChildOfTypes<SpecialTabItem>(window)
                                    select new { tabItem, binding = BindingOperations.GetBinding(tabItem, SpecialTabItem.SourceProperty) }
                                        into d where d.binding != null && (MenuItemType)d.binding.ConverterParameter == type select d.tabItem)
            {
                tabItem.Focus();
                // Callers then search the returned tab's visual children for grids and text boxes,
                // so the layout is updated before they do.
                window.UpdateLayout();
                return tabItem;
            }
            return null;
        }
    }
}
