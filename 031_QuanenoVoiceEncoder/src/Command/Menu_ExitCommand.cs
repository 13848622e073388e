/*
 * Menu commands for the main window: closing it, showing the revision history and about dialogs,
 * and switching the interface culture. Each CanExecute stores the window or language from its
 * parameter and returns the Boolean that SetEnabled gives back. Every Execute turns drops off
 * while it runs and turns them back on in both the success path and the catch.
 */
using System;
using System.IO;
using System.Windows;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Core.Collection;
using Quaneno.VoiceEncoder.Gui;

namespace Quaneno.VoiceEncoder.Command {
    // Option - MenuItem - Level 2
    internal class Menu_ExitCommand : absMenuItemCommand {
        #region Instances - Property
        /// <summary>
        /// Captured once from a DefaultForm parameter; any other parameter leaves it null.
        /// </summary>
        internal DefaultForm Window { get; private set; }
        #endregion
        #region Instances - Method
        #region Constructor
        internal Menu_ExitCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Exit) {
            // @ Command
        }
        #endregion
        #region Execute
        public override void Execute(Object parameter) {
            try {
                this.ViewModel.VoiceSectionViewModel.AllowDrop = false;
                // # Check
                if(!this.CanExecute(parameter)) {
                    throw new Exception();
                }
                // # UiEdit
                this.Window.LoadTimerStop();
                // Any open edit is cancelled before the window is closed.
                GuiFactory.CancelUiEdit(this.Window);
                this.ViewModel.VoiceSectionViewModel.AllowDrop = true;
                // # Exit
                this.Window.Close();
            }
            catch(Exception) {
                this.ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            finally {
                // Runs after Close as well; when no window was captured, the null-conditional call
                // does nothing.
                this.Window?.LoadTimerStart();
            }
        }
        #endregion
        #region CanExecute
        public override Boolean CanExecute(Object parameter) {
            try {
                // # Initialize - Window
                if(this.Window == null) {
                    // CanExecute reports enabled whenever it does not throw, even when the
                    // parameter is not a DefaultForm; Execute then fails on the null window and
                    // lands in its catch.
                    this.Window = parameter as DefaultForm;
                }
                // # Result
                return this.SetEnabled(true);
            }
            catch {
                // # Result
                return this.SetEnabled(false);
            }
        }
        #endregion
        #endregion
    }
    // Option - MenuItem - Level 2
    internal class Menu_HistoryCommand : absMenuItemCommand {
        #region Instances - Property
        /// <summary>
        /// The new modifier hides the base command's Window member; this one is set from the first
        /// parameter that is a Window.
        /// </summary>
        internal new Window Window { get; private set; }
        #endregion
        #region Instances - Method
        #region Constructor
        internal Menu_HistoryCommand(ViewModel viewModel):base(viewModel, MenuItemType.History) {
            // @ Command
        }
        #endregion
        #region Execute
        public override void Execute(Object parameter) {
            try {
                // Execute does not call CanExecute, so the dialog's Owner is whatever window an
                // earlier CanExecute stored, possibly null.
                this.ViewModel.VoiceSectionViewModel.AllowDrop = false;
                // # New
                var revisionHistory = new Quaneno.Gui.Wpf.RevisionHistoryWpf {
                    Owner = this.Window,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                // # Revision History
                var stringBytes = (Byte[])VoiceEncoder.Properties.Resources.ResourceManager.GetObject("HistoryData");
                // A missing HistoryData resource ends in the catch, so no dialog is shown.
                if(stringBytes == null) {
                    throw new Exception();
                }
                // The bytes are decoded as UTF-8 and encoded again before they reach LoadHistory
                // as a stream; with the default UTF-8 encoding, invalid byte sequences come
                // through as replacement characters.
                var chars = System.Text.Encoding.UTF8.GetChars(stringBytes);
                revisionHistory.LoadHistory(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(chars)));
                // ShowDialog blocks until the dialog closes, so drops stay off for as long as the
                // history is open.
                revisionHistory.ShowDialog();
                this.ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            catch {
                this.ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
        }
        #endregion
        #region CanExecute
        public override Boolean CanExecute(Object parameter) {
            // # Initialize - Window
            if(this.Window == null) {
                this.Window = parameter as Window;
            }
            // # Result
            return this.SetEnabled(this.Window != null);
        }
        #endregion
        #endregion
    }
    // Option - MenuItem - Level 2
    internal class Menu_AboutCommand : absMenuItemCommand {
        #region Instances - Property
        internal new Window Window { get; private set; }
        #endregion
        #region Instances - Method
        #region Constructor
        internal Menu_AboutCommand(ViewModel viewModel):base(viewModel, MenuItemType.About) {
            // @ Command
        }
        #endregion
        #region Execute
        public override void Execute(Object parameter) {
            try {
                this.ViewModel.VoiceSectionViewModel.AllowDrop = false;
                // Same pattern as the history command: the owner is the last stored window, and
                // drops stay off until the modal dialog closes.
                var aboutDialog = new Quaneno.Gui.AboutDialogWpf();
                aboutDialog.Owner = this.Window;
                aboutDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                aboutDialog.ShowDialog();
                this.ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            catch {
                this.ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
        }
        #endregion
        #region CanExecute
        public override Boolean CanExecute(Object parameter) {
            // # Initialize - Window
            if(this.Window == null) {
                this.Window = parameter as Window;
            }
            // # Result
            return this.SetEnabled(this.Window != null);
        }
        #endregion
        #endregion
    }
    // Option - MenuItem - Level 2
    internal class Menu_LanguageCommand : absMenuItemCommand {
        #region Instances - Property
        /// <summary>
        /// Set by CanExecute and read by Execute, so Execute sees the language of the parameter it
        /// has just checked.
        /// </summary>
        protected MenuItemType Language { get; private set; }
        #endregion
        #region Instances - Method
        #region Constructor
        internal Menu_LanguageCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Language) {
            // @ Command
        }
        #endregion
        #region Execute
        public override void Execute(Object parameter) {
            try {
                this.ViewModel.VoiceSectionViewModel.AllowDrop = false;
                // # Check
                if(!this.CanExecute(parameter)) {
                    throw new Exception();
                }
                // # Options
                switch(this.Language) {
                    // TraditionalChinese and SimplifiedChinese map to zh-TW and zh-CN; English and
                    // every other MenuItemType value fall through to en-US.
                    case MenuItemType.TraditionalChinese:
                        this.ViewModel.CultureInfo = new System.Globalization.CultureInfo("zh-TW");
                        break;
                    case MenuItemType.SimplifiedChinese:
                        this.ViewModel.CultureInfo = new System.Globalization.CultureInfo("zh-CN");
                        break;
                    case MenuItemType.English:
                    default:
                        this.ViewModel.CultureInfo = new System.Globalization.CultureInfo("en-US");
                        break;
                }
                this.ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            catch {
                this.ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
        }
        #endregion
        #region CanExecute
        public override Boolean CanExecute(Object parameter) {
            // # Check
            if(parameter == null || !parameter.GetType().IsEnum) {
                // A null or non-enum parameter disables the command without touching Language, so
                // the value stored earlier is kept.
                return this.SetEnabled(false);
            }
            this.Language = (MenuItemType)parameter;
            // # Result
            return this.SetEnabled(true);
        }
        #endregion
        #endregion
    }
}
