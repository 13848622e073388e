/*
 * Menu commands for the Q-Action and Q-Color tools run against the current project's view model.
 * The power, level and take-turn commands stop playback, prepare their child view model and open a
 * modal window with the main view model as its data context. The envelope command runs its action
 * straight away and records it for undo. Every command blocks dropping while it runs and
 * re-enables it in a finally block. The updates command starts the external Quick-IO update tool
 * only when that tool is registered.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Tools;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// Opens the Q-Action with power dialog on the sound of the project.
    /// </summary>
    internal class QActionPowerCommand : AbstractMenuItemCommand
    {
        internal QActionPowerCommand(ViewModel viewModel) : base(viewModel, MenuItemType.QActionPower, false) { }

        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.AllowDrop = false;
                // Playback is stopped first so the dialog's work does not overlap with sound from
                // the player.
                ViewModel.Player?.Stop();
                // The power view model is given the samples as an array before the window that
                // binds to it opens.
                ViewModel.PowerViewModel.Iinitialization(ViewModel.TelrevanFile.SampleDatas.ToArray());
                // ShowDialog blocks until the window closes, so AllowDrop stays false for the
                // whole time the dialog is open.
                new QActionPowerWindow
                {
                    Owner = Window,
                    Title = GuiFactory.GetXmlDataProviderString("QActionwithPowerTitle"),
                    DataContext = ViewModel,
                    ShowInTaskbar = false,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ResizeMode = ResizeMode.NoResize
                }.ShowDialog();
            }
            finally
            {
                ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// Needs a loaded project with samples and a non-empty selection.
        /// </summary>
        protected override bool InternalCanExecute(object parameter) => ViewModel.TelrevanFile != null && ViewModel.TelrevanFile.SampleDatas.Length != 0 && ViewModel.Selected.Length > 0;
    }

    /// <summary>
    /// Opens the Q-Action with level dialog.
    /// </summary>
    internal class QActionLevelCommand : AbstractMenuItemCommand
    {
        internal QActionLevelCommand(ViewModel viewModel) : base(viewModel, MenuItemType.QActionLevel, false) { }

        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.AllowDrop = false;
                ViewModel.Player?.Stop();
                // Unlike power, level initialisation takes no sample data.
                ViewModel.LevelViewModel.Iinitialization();
                new QActionLevelWindow
                {
                    Owner = Window,
                    Title = GuiFactory.GetXmlDataProviderString("QActionwithLevelTitle"),
                    DataContext = ViewModel,
                    ShowInTaskbar = false,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ResizeMode = ResizeMode.NoResize
                }.ShowDialog();
            }
            finally
            {
                ViewModel.AllowDrop = true;
            }
        }

        protected override bool InternalCanExecute(object parameter) => ViewModel.TelrevanFile != null && ViewModel.TelrevanFile.SampleDatas.Length != 0 && ViewModel.Selected.Length > 0;
    }

    /// <summary>
    /// Makes the selected IO signals follow the envelope of the selected sound; one undo step.
    /// </summary>
    internal class QActionEnvelopeCommand : AbstractMenuItemCommand
    {
        internal QActionEnvelopeCommand(ViewModel viewModel) : base(viewModel, MenuItemType.QActionEnvelope, false) { }

        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.AllowDrop = false;
                // The action is pushed onto the undo stack only when it reports success; a failed
                // or cancelled run leaves no undo entry.
                var action = new QActionEnvelopeAction(ViewModel);
                if (action.Execute(default, null))
                {
                    ViewModel.UndoManager.Push(action);
                }
            }
            catch (OutOfMemoryException)
            {
                MessageFactory.MessageBoxShow(ErrorCode.E0013, FormSingleton.MainForm, MessageBoxButton.OK);
            }
            finally
            {
                ViewModel.AllowDrop = true;
            }
        }

        protected override bool InternalCanExecute(object parameter) => ViewModel.TelrevanFile != null && ViewModel.TelrevanFile.SampleDatas.Length != 0 && ViewModel.Selected.Length != 0;
    }

    /// <summary>
    /// Opens the take-turn colour dialog; it needs exactly three selected IO signals, which take
    /// the red, green and blue parts.
    /// </summary>
    internal class QColorTakeTurnCommand : AbstractMenuItemCommand
    {
        internal QColorTakeTurnCommand(ViewModel viewModel) : base(viewModel, MenuItemType.QColorTakeTurn, false) { }

        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.AllowDrop = false;
                ViewModel.Player?.Stop();
                // The check happens at run time, not in CanExecute, so the user learns why nothing
                // opened; "3" is passed to the message as its parameter.
                if (ViewModel.SelectSyncIndexs.Value.Count != 3)
                {
                    MessageFactory.MessageBoxShow(ErrorCode.E0011, FormSingleton.MainForm, MessageBoxButton.OK, "3");
                    return;
                }

                ViewModel.ColorTakeTurnViewModel.Iinitialization(ViewModel.TelrevanFile.SampleDatas.ToArray());
                new QColorTakeTurnWindow
                {
                    Owner = Window,
                    Title = GuiFactory.GetXmlDataProviderString("QColorwithTakeTurnTitle"),
                    DataContext = ViewModel,
                    ShowInTaskbar = false,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ResizeMode = ResizeMode.NoResize
                }.ShowDialog();
            }
            finally
            {
                ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// Only a loaded project and a non-empty selection are required here; the signal count is
        /// checked in Execute.
        /// </summary>
        protected override bool InternalCanExecute(object parameter) => ViewModel.TelrevanFile != null && ViewModel.Selected.Length > 0;
    }

    /// <summary>
    /// Starts the update tool for Quick-IO; the menu entry is shown only when that tool is
    /// installed beside this program.
    /// </summary>
    internal class UpdatesCommand : AbstractMenuItemCommand
    {
        internal UpdatesCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Updates, false) { }

        public override void Execute(object parameter)
        {
            // TryGetInfo returns false when the tool is not registered, and then nothing happens.
            if (ToolInfoManager.TryGetInfo(ToolId.QIO_Update, out IToolInfo info))
            {
                // GetEntryAssembly can return null, for example when the code is hosted; the
                // executing assembly is used as a fallback so that a version is always available.
                var name = (System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetExecutingAssembly()).GetName();
                // The tool receives the product name with the version and the UI culture, and is
                // told to check for updates.
                info.Invoke(new AutoUpdateInvokeParameter("Quick-IO " + name.Version, Thread.CurrentThread.CurrentUICulture) { CheckForUpdates = true });
            }
        }

        /// <summary>
        /// The menu entry is enabled only while the tool is installed.
        /// </summary>
        protected override bool InternalCanExecute(object parameter) => ToolInfoManager.CheckToolInstalled(ToolId.QIO_Update);
    }
}
