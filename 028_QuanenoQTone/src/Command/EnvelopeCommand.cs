/*
 * Groups the envelope commands, each working on the ViewModel given to its constructor. The import
 * commands show an envelope file dialog, read the chosen file through QToneFileManager and load
 * its curve nodes into the Tone1 or Tone2 envelope; default and reset commands call LoadDefault or
 * Reset on that envelope directly. The three Tone2 commands can run only when the project option
 * is an NY2Option with Tone2EnvelopeAsTone1 On, while the Tone1 commands keep the base CanExecute.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;
using Quaneno.QTone.Core;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// Envelope dialog를 가져옵니다.
    /// </summary>
    internal class Tone1EnvelopeImportCommand : ICommands
    {
        protected ViewModel ViewModel { get; private set; }

        internal Tone1EnvelopeImportCommand( ViewModel viewModel )
        {
            ViewModel = viewModel;
        }

        public override void Execute( object parameter )
        {
            try
            {
                var dialog = Quaneno.QTone.Gui.Settings.EnvFileDialog( ViewModel.XmlLanguageDataProvider );

                // The dialog's starting folder is set from the project status before it is shown.
                ViewModel.ProjectStatus.InitializationDirectory( dialog );

                // Cancel or any other non-OK result leaves the envelope unchanged.
                if( dialog.Invoke() != System.Windows.Forms.DialogResult.OK ) return;

                // If the chosen file is missing, E0002 is shown with its file name only and
                // nothing is loaded.
                if( !File.Exists( dialog.InvokeDialog.FileName ) ) MessageBoxFactory.MessageBoxShow( ErrorCode.E0002, Path.GetFileName( dialog.InvokeDialog.FileName ) );
                else
                {
                    // The wait cursor is cleared on every path: before the error box, after a
                    // load, and in the catch, so a throwing read or load cannot leave it set.
                    Mouse.OverrideCursor = Cursors.Wait;

                    var fileResult = QToneFileManager.ReadEnvFile( dialog.InvokeDialog.FileName );
                    if( fileResult.Success )
                    {
                        // At least two nodes are needed for a curve; a successful read with zero
                        // or one node, e.g. a single point, loads the default envelope instead.
                        if( fileResult.CurveNodes.Count < 2 ) ViewModel.QToneProject.Tone1Envelope.LoadDefault();
                        else ViewModel.QToneProject.Tone1Envelope.Load( fileResult.CurveNodes );
                    }
                    else
                    {
                        // Cleared before the box so the user does not see a wait cursor while the
                        // box waits for input.
                        Mouse.OverrideCursor = null;
                        MessageBoxFactory.ErrorMessageBoxShow( fileResult.Message, MessageBoxButton.OK );
                    }

                    Mouse.OverrideCursor = null;
                }
            }
            catch( Exception e )
            {
                // Any exception from the dialog, the read or the load is shown as an error box
                // instead of leaving Execute.
                Mouse.OverrideCursor = null;
                MessageBoxFactory.ErrorMessageBoxShow( e.Message, MessageBoxButton.OK );
            }
        }
    }


    /// <summary>
    /// Tone2 Envelope dialog의 모든 값을 초기화 합니다.
    /// </summary>
    internal class Tone2EnvelopeDefaultCommand : ICommands
    {
        protected ViewModel ViewModel { get; private set; }

        internal Tone2EnvelopeDefaultCommand( ViewModel viewModel )
        {
            ViewModel = viewModel;
        }

        public override void Execute( object parameter )
        {
            // Unlike the import, this needs no file and replaces the Tone2 envelope with its
            // default.
            ViewModel.QToneProject.Tone2Envelope.LoadDefault();
        }

        public override bool CanExecute( object parameter )
        {
            var option = ViewModel.QToneProject.Option as Quaneno.QTone.Core.NY2Option;

            // Returns false whenever the option is not an NY2Option, so a project with another
            // option type never enables this command.
            return option != null && option.Tone2EnvelopeAsTone1.Value == Quaneno.Bin.Core.Options.SwitchType.On;
        }
    }

    internal class Tone1EnvelopeDefaultCommand : ICommands
    {
        protected ViewModel ViewModel { get; private set; }

        internal Tone1EnvelopeDefaultCommand( ViewModel viewModel )
        {
            ViewModel = viewModel;
        }

        public override void Execute( object parameter )
        {
            ViewModel.QToneProject.Tone1Envelope.LoadDefault();
        }
    }


    /// <summary>
    /// Envelope dialog를 가져옵니다.
    /// </summary>
    internal class Tone2EnvelopeImportCommand : ICommands
    {
        protected ViewModel ViewModel { get; private set; }

        internal Tone2EnvelopeImportCommand( ViewModel viewModel )
        {
            ViewModel = viewModel;
        }

        /// <summary>
        /// Same steps as the Tone1 import, but the nodes or the default go into Tone2Envelope.
        /// </summary>
        public override void Execute( object parameter )
        {
            try
            {
                var dialog = Quaneno.QTone.Gui.Settings.EnvFileDialog( ViewModel.XmlLanguageDataProvider );

                ViewModel.ProjectStatus.InitializationDirectory( dialog );

                if( dialog.Invoke() != System.Windows.Forms.DialogResult.OK ) return;

                if( !File.Exists( dialog.InvokeDialog.FileName ) ) MessageBoxFactory.MessageBoxShow( ErrorCode.E0002, Path.GetFileName( dialog.InvokeDialog.FileName ) );
                else
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    var fileResult = QToneFileManager.ReadEnvFile( dialog.InvokeDialog.FileName );
                    if( fileResult.Success )
                    {
                        // Fewer than two nodes again fall back to LoadDefault.
                        if( fileResult.CurveNodes.Count < 2 ) ViewModel.QToneProject.Tone2Envelope.LoadDefault();
                        else ViewModel.QToneProject.Tone2Envelope.Load( fileResult.CurveNodes );
                    }
                    else
                    {
                        Mouse.OverrideCursor = null;
                        MessageBoxFactory.ErrorMessageBoxShow( fileResult.Message, MessageBoxButton.OK );
                    }

                    Mouse.OverrideCursor = null;
                }
            }
            catch( Exception e )
            {
                Mouse.OverrideCursor = null;
                MessageBoxFactory.ErrorMessageBoxShow( e.Message, MessageBoxButton.OK );
            }
        }

        public override bool CanExecute( object parameter )
        {
            var option = ViewModel.QToneProject.Option as Quaneno.QTone.Core.NY2Option;

            return option != null && option.Tone2EnvelopeAsTone1.Value == Quaneno.Bin.Core.Options.SwitchType.On;
        }
    }


    /// <summary>
    /// Tone2 Envelope dialog를 Reset 합니다.
    /// </summary>
    internal class Tone2EnvelopeResetCommand : ICommands
    {
        protected ViewModel ViewModel { get; private set; }

        internal Tone2EnvelopeResetCommand( ViewModel viewModel )
        {
            ViewModel = viewModel;
        }

        public override void Execute( object parameter )
        {
            ViewModel.QToneProject.Tone2Envelope.Reset();
        }

        public override bool CanExecute( object parameter )
        {
            var option = ViewModel.QToneProject.Option as Quaneno.QTone.Core.NY2Option;

            return option != null && option.Tone2EnvelopeAsTone1.Value == Quaneno.Bin.Core.Options.SwitchType.On;
        }
    }

    internal class Tone1EnvelopeResetCommand : ICommands
    {
        protected ViewModel ViewModel { get; private set; }

        internal Tone1EnvelopeResetCommand( ViewModel viewModel )
        {
            ViewModel = viewModel;
        }

        public override void Execute( object parameter )
        {
            ViewModel.QToneProject.Tone1Envelope.Reset();
        }
    }
}
