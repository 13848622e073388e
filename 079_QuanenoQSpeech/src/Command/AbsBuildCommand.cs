/*
 * Runs a project build from the main window and supplies the shared validation steps that concrete
 * build commands use. Execute refuses to start while any voice section is encoding, pauses the
 * window's load timer and offers to save a changed project. It then calls the abstract steps in a
 * fixed order: BuildRemoveEmpty produces a BuildRemoveResult, CheckProjectFormat validates, Build
 * runs, and ReLoadEmpty restores the removed items. Each protected *Fail helper looks for one kind
 * of invalid data and, on a hit, focuses the matching tab or grid cell through TabItemFocus, calls
 * ReLoadEmpty with the same result, reports an ErrorCode and returns false.
 */
#region

using System.Windows.Input;
using Quaneno.Gui;
using Quaneno.QSpeech.Core;
using System.Windows;
using System.Linq;
using Quaneno.QSpeech.Core.Collection;
using System.IO;
using System.Windows.Controls;
using System.Windows.Data;
using Quaneno.QSpeech.Gui;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Factory;

#endregion

namespace Quaneno.QSpeech.Command {
    /// <summary>
    ///   建置指令
    /// </summary>
    public abstract class absBuildCommand : ICommands {
        #region Properties

        #region Localtion Property

        /// <summary>
        ///   取得ViewModel
        /// </summary>
        protected ViewModel ViewModel { get; private set; }

        #endregion

        #endregion

        #region Construct

        

        /// <summary>
        ///   初始化
        /// </summary>
        protected absBuildCommand(ViewModel viewModel) {
            // The setter is private, so this constructor is the only place the ViewModel is
            // assigned; Execute reads the project, its status and the drop flag from it.
            ViewModel = viewModel;
        }

        #endregion

        #region implemented abstract members of Command

        /// <summary>
        ///   建置工程
        /// </summary>
        /// <param name="window">
        /// 主視窗
        /// </param>
        protected abstract bool Build(Window window, QSpeechProject project, BuildRemoveResult result);

        /// <summary>
        ///   檢查工程格式
        /// </summary>
        /// <param name = "window">
        /// 主視窗
        /// </param>
        protected abstract bool CheckProjectFormat(Window window, QSpeechProject project, BuildRemoveResult result);

        /// <summary>
        ///   移除空白項目
        /// </summary>
        /// <param name="project">
        /// 工程資料
        /// </param>
        protected abstract BuildRemoveResult BuildRemoveEmpty(QSpeechProject project);

        /// <summary>
        ///   重新載入空白項目
        /// </summary>
        /// <param name="project">
        /// 工程資料
        /// </param>
        /// <param name="result"></param>
        protected abstract void ReLoadEmpty(QSpeechProject project, BuildRemoveResult result);

        /// <summary>
        /// 變更範圍
        /// </summary>
        /// <param name="project">工程資料</param>
        protected abstract void ChangedRange(QSpeechProject project);
        #endregion

        /// <summary>
        ///   執行建置
        /// </summary>
        public override void Execute(object parameter) {
            // The parameter must be a window implementing IWindow, or the command does nothing.
            // Later lines cast it to Window, so an IWindow that is not a Window would throw
            // InvalidCastException there.
            IWindow window = parameter as IWindow;
            if (window == null) {
                return;
            }
            // The finally block runs on every exit from the try, including the early returns
            // below, so LockRomUsed is cleared and the load timer restarted whether the build ran,
            // was cancelled or threw.
            try {
                // This loop works as an "any" test: the first section still encoding is reported
                // with its label and file name, and the command stops before anything else
                // changes.
                foreach (NY3Section section in ViewModel.QSpeechProject.VoiceSection.Items.Where(section => section.IsEncodeing)) {
                    Factory.MessageBoxFactory.MessageBoxShow(ErrorCode.CantBuildIsEncodeing,
                            section.Label,
                            Path.GetFileName(section.Path.Value));
                    return;
                }

                window.LoadTimerStop();
                if (!ViewModel.ProjectStatus.HaveProject) {
                    return;
                }

                // Dropping stays off during the build; it is turned back on when the save prompt
                // is declined and after a completed run.
                ViewModel.AllowDrop = false;

                Factory.GuiFactory.CancelUiEdit(window);
                //ask save project
                if (Factory.QSpeechProjectFactory.IsSave(ViewModel)) {
                    // When IsSave returns true the user is asked to save. The prompt names the
                    // project path, or the default project name when the path is empty. Any answer
                    // other than Yes cancels the build.
                    if (
                        Factory.MessageBoxFactory.MessageBoxShow((Window)window,
                            ErrorCode.AskSaveProject,
                            MessageBoxButton.YesNo,
                            ViewModel.ProjectStatus.ProjectPath == string.Empty
                                ? ViewModel.ProjectStatus.DefaultProjectName
                                : ViewModel.ProjectStatus.ProjectPath) !=
                        MessageBoxResult.Yes) {
                        ViewModel.AllowDrop = true;
                        return;
                    }
                    new SaveCommand(ViewModel).Execute(new object[] { window, ViewModel.QSpeechProject });
                }

                // The wait cursor covers validation and build, and is cleared before the success
                // message appears.
                Mouse.OverrideCursor = Cursors.Wait;

                QSpeechProject project = ViewModel.QSpeechProject;
                // BuildRemoveEmpty runs first so that validation and build see the project without
                // its empty items. The returned result goes to every later step, so that
                // ReLoadEmpty can put those items back.
                BuildRemoveResult result = BuildRemoveEmpty(project);
                bool successful;
                // Each step runs only if the one before it succeeded. ReLoadEmpty is called here
                // only after success, because the *Fail helpers shown call it themselves before
                // returning false.
                successful = CheckProjectFormat((Window)window, project, result);
                if (successful) {
                    successful = Build((Window)window, project, result);
                }
                if (successful) {
                    ReLoadEmpty(project, result);
                }

                Mouse.OverrideCursor = null;

                // Only success shows a message here; the *Fail helpers shown report their own
                // ErrorCode before returning false.
                if (successful) {
                    Factory.MessageBoxFactory.MessageBoxShow((Window)window, ErrorCode.BuildSuccessful);
                }

                ViewModel.AllowDrop = true;
            } finally {
                ViewModel.QSpeechProject.Chip.LockRomUsed = false;
                window.LoadTimerStart();
            }
        }

        /// <summary>
        /// Fails when the project's client text is null or empty. It focuses the Information tab,
        /// then finds each TextBoxGroupBox whose Text binding path contains Info.Client.Value
        /// (ordinal match) and moves keyboard focus into that box's inner TextBox.
        /// </summary>
        protected bool ClientFail(Window window, QSpeechProject project, BuildRemoveResult result) {
            if (string.IsNullOrEmpty(project.Info.Client.Value)) {
                SpecialTabItem tabItem = TabItemFocus(window, MenuItemType.Information);
                if (tabItem != null) {
                    foreach (TextBox textBox in
                        from textBoxGroupBox in tabItem.GetChildOfTypes<TextBoxGroupBox>()
                        select new {
                            textBoxGroupBox,
                            binding =
                        BindingOperations.GetBinding(textBoxGroupBox, TextBoxGroupBox.TextProperty)
                        }
                        into boundBox
                            where boundBox.binding != null && boundBox.binding.Path.Path.IndexOf("Info.Client.Value", System.StringComparison.Ordinal) != -1
                            select boundBox.textBoxGroupBox.GetFirstChildOfTypes<TextBox>()) {
                        // WPF's Focus does nothing on an element that is not focusable, so
                        // Focusable is set first.
                        textBox.Focusable = true;
                        textBox.Focus();
                    }
                }
                // The removed empty items are restored before the message box, so the project is
                // left as the user had it.
                ReLoadEmpty(project, result);
                Factory.MessageBoxFactory.MessageBoxShow(window, ErrorCode.InfoClientEmpty);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fails on the first voice section that has a virtual path, or that has an empty path with
        /// a Mute value of 0. Because &amp;&amp; binds tighter than ||, a virtual path fails
        /// whatever its Mute value is. For example, an empty path with Mute 5 passes, and an empty
        /// path with Mute 0 fails. The section's row is selected at column 1 in the voice grid.
        /// </summary>
        protected bool VoiceSectionFail(Window window,
                                        QSpeechProject project,
                                        BuildRemoveResult result) {
            foreach (
                NY3Section section in
                    project.VoiceSection.Items.Where(
                        section =>
                        section.IsVirtualPath ||
                        section.Path.Value == string.Empty && section.Mute.Value == 0)) {
                SpecialTabItem tabItem = TabItemFocus(window, MenuItemType.VoiceSections);
                if (tabItem != null) {
                    Factory.GuiFactory.ChangeDataGridCurrentCell(
                            tabItem.GetFirstChildOfTypes<VoiceDataGridPanel>(), section.Index, 1);
                }
                ReLoadEmpty(project, result);
                // A virtual path is reported under SetEffectStrategyFail with label and file name;
                // an empty path is reported under VoiceSectionFileEmpty with the label only.
                if (section.IsVirtualPath) {
                    Factory.MessageBoxFactory.MessageBoxShow(window, ErrorCode.SetEffectStrategyFail,
                        section.Label, section.FileName);
                } else {
                    Factory.MessageBoxFactory.MessageBoxShow(window, ErrorCode.VoiceSectionFileEmpty,
                        section.Label);
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// Fails on the first mute section whose Mute value is 0, selecting its row in the mute
        /// grid found on the VoiceSections tab.
        /// </summary>
        protected bool MuteSectionFail(Window window, QSpeechProject project, BuildRemoveResult result) {
            foreach (NY3Section section in project.MuteSection.Items.Where(section => section.Mute.Value == 0)) {
                SpecialTabItem tabItem = TabItemFocus(window, MenuItemType.VoiceSections);
                if (tabItem != null) {
                    Factory.GuiFactory.ChangeDataGridCurrentCell(
                            tabItem.GetFirstChildOfTypes<MuteDataGridPanel>(), section.Index, 1);
                }
                ReLoadEmpty(project, result);
                Factory.MessageBoxFactory.MessageBoxShow(window, ErrorCode.MuteSectionFileEmpty, section.Label);

                return false;
            }
            return true;
        }

        /// <summary>
        /// Fails on the first voice section that has a path or a nonzero Mute value but that no
        /// step of an enabled table refers to. Sentences is searched first, then Sentences_Page2.
        /// Sections with an empty path and Mute 0 are skipped, and tables whose Enabled flag is
        /// false do not count as uses.
        /// </summary>
        protected bool VoiceSectionUsedFail(Window window, QSpeechProject project, BuildRemoveResult result) {
            foreach (NY3Section section in project.VoiceSection.Items) {
                if (section.Path.Value != string.Empty || section.Mute.Value != 0) {
                    bool found = false;
                    foreach (KeyValuePair<StepTableType, NY3StepTable> sentence in project.Sentences.Items) {
                        if (found) {
                            break;
                        }

                        // Looking the table up by key gives the same table as sentence.Value.
                        // Steps with no section are passed over by the null test.
                        if (project.Sentences.Items[sentence.Key].Enabled) {
                            if (sentence.Value.Any(step => step.Section.Value != null && step.Section.Value == section)) {
                                found = true;
                            }
                        }
                    }

                    if (project.Sentences_Page2.Items.Count > 0) {
                        foreach (KeyValuePair<StepTableType, NY3StepTable> sentence in project.Sentences_Page2.Items) {
                            if (found) {
                                break;
                            }

                            if (project.Sentences_Page2.Items[sentence.Key].Enabled) {
                                if (sentence.Value.Any(step => step.Section.Value != null && step.Section.Value == section)) {
                                    found = true;
                                }
                            }
                        }
                    }

                    // No reference was found on either page, so the check stops at this first
                    // unused section and selects its row.
                    if (!found) {
                        SpecialTabItem tabItem = TabItemFocus(window, MenuItemType.VoiceSections);
                        if (tabItem != null) {
                            Factory.GuiFactory.ChangeDataGridCurrentCell(
                                    tabItem.GetFirstChildOfTypes<VoiceDataGridPanel>(), section.Index, 1);
                        }
                        ReLoadEmpty(project, result);
                        Factory.MessageBoxFactory.MessageBoxShow(window, ErrorCode.VoiceSectionNotUsed, section.Label);

                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Runs the same search as VoiceSectionUsedFail, but over mute sections with a nonzero Mute
        /// value, and selects the row in the mute grid. It is virtual, so a derived command can
        /// replace it.
        /// </summary>
        protected virtual bool MuteSectionUsedFail(Window window, QSpeechProject project, BuildRemoveResult result) {
            foreach (NY3Section section in project.MuteSection.Items) {
                if (section.Mute.Value != 0) {
                    bool found = false;
                    foreach (KeyValuePair<StepTableType, NY3StepTable> sentence in project.Sentences.Items) {
                        if (found) {
                            break;
                        }

                        if (project.Sentences.Items[sentence.Key].Enabled) {
                            if (sentence.Value.Any(step => step.Section.Value != null && step.Section.Value == section)) {
                                found = true;
                            }
                        }
                    }

                    if (project.Sentences_Page2.Items.Count > 0) {
                        foreach (KeyValuePair<StepTableType, NY3StepTable> sentence in project.Sentences_Page2.Items) {
                            if (found) {
                                break;
                            }

                            if (project.Sentences_Page2.Items[sentence.Key].Enabled) {
                                if (sentence.Value.Any(step => step.Section.Value != null && step.Section.Value == section)) {
                                    found = true;
                                }
                            }
                        }
                    }

                    if (!found) {
                        SpecialTabItem tabItem = TabItemFocus(window, MenuItemType.VoiceSections);
                        if (tabItem != null) {
                            Factory.GuiFactory.ChangeDataGridCurrentCell(
                                    tabItem.GetFirstChildOfTypes<MuteDataGridPanel>(), section.Index, 1);
                        }
                        ReLoadEmpty(project, result);
                        Factory.MessageBoxFactory.MessageBoxShow(window, ErrorCode.MuteSectionNotUsed, section.Label);

                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Searches under window for SpecialTabItems whose Source binding has a converter parameter
        /// equal to type. It focuses and returns the first match, or returns null when none
        /// matches. The parameter is unboxed directly, so every bound SpecialTabItem must carry a
        /// MenuItemType there or the cast throws.
        /// </summary>
        protected SpecialTabItem TabItemFocus(UIElement window, MenuItemType type) {
            foreach (
                SpecialTabItem tabControl in
                    from tabItem in window.GetChildOfTypes<SpecialTabItem>()
                    select new {
                        tabItem,
                        binding = BindingOperations.GetBinding(tabItem, SpecialTabItem.SourceProperty)

                    }
                    into boundTab
                        where boundTab.binding != null && (MenuItemType)boundTab.binding.ConverterParameter == type
                        select boundTab.tabItem)
            {
                tabControl.Focus();
                // Forces a layout pass after the tab switch, before callers search the returned
                // tab's children for grids or text boxes.
                window.UpdateLayout();
                return tabControl;
            }
            return null;
        }
    }
}
