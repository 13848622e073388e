/*
 * Plays the document in a simulation dialog. Execute writes the whole file or the selected range
 * to a temporary WAV, queues it on the player and shows a modal SimulationWindow. Playback starts
 * when the window's native handle is created, and position updates drive the demo view through
 * PlayerOnPositionChange. When the player reports Stopped, that handler is detached and the window
 * closed. This command passes true to Player.Play, where QIOSimulationCommand passes false.
 */
using System.IO;
using System.Windows;
using Quaneno.Audio.Wave;
using Quaneno.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Gui;
using Quaneno.Util;
using Quaneno.Quick_IO.Factory;
using WaveFormat = NAudio.Wave.WaveFormat;

namespace Quaneno.Quick_IO.Command {
    internal class QIOLoopSimulationCommand :
        AbstractMenuItemCommand {
        public QIOLoopSimulationCommand( ViewModel viewModel ) :
            base( viewModel, MenuItemType.QIOLoopSimulation, false ) {
        }

        /// <summary>
        /// コマンドの実行
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Execute( object parameter ) {
            // AllowDrop is cleared before the try; the finally block re-enables it on every path.
            ViewModel.AllowDrop = false;
            // Any exception in this block, including a failure writing the temporary file or a
            // missing TelrevanFile, is swallowed by the bare catch.
            try {
                string tempFilePath = TempFileManager.RequestTempFilePath( FileType.Wav.GetFileTypeExtension() );
                // With no selection the entire document is converted. Otherwise only
                // Selected.Length samples from StartAddress are written as a one-channel file at
                // the document's sample rate.
                if ( ViewModel.Selected.Length == 0 ) {
                    ViewModel.TelrevanFile.ToWaveFile( tempFilePath );
                } else {
                    using ( WaveFileWriter writer =
                            new WaveFileWriter( tempFilePath, new WaveFormat( ViewModel.TelrevanFile.Format.SamplesPerSecond, 1 ) ) ) {
                        writer.WriteData( ViewModel.TelrevanFile.SampleDatas, ViewModel.Selected.StartAddress, ViewModel.Selected.Length );
                    }
                }
                // If no file was produced, nothing is queued and no window appears.
                if ( File.Exists( tempFilePath ) ) {
                    ViewModel.Player?.Stop();
                    ViewModel.Player?.AddPlayFilePath( tempFilePath, true );
                    ViewModel.SimulationViewModel.Iinitialization();
                    SimulationWindow window =
                        new SimulationWindow {
                            Title = GuiFactory.GetXmlDataProviderString( "SimulationTitle" ),
                            Owner = Window,
                            DataContext = ViewModel,
                            ShowInTaskbar = false,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            ResizeMode = ResizeMode.NoResize
                        };
                    // Clearing the captured variable on close turns the Stopped handler's
                    // window?.Close() into a no-op once the dialog is already gone.
                    window.Closed += ( sender, args ) => { window = null; };
                    // Subscribing and starting playback here defers both until the window's native
                    // handle exists. PlayTimeStartAddress is 0 for a whole-file run, or the
                    // selection start otherwise, which offsets the displayed play time.
                    window.SourceInitialized += ( sender, args ) => {
                                                    if ( ViewModel.Player != null ) {
                                                        ViewModel.Player.PositionChange += PlayerOnPositionChange;
                                                        ViewModel.PlayTimeStartAddress = ViewModel.Selected.Length == 0 ? 0 : ViewModel.Selected.StartAddress;
                                                        ViewModel.PlayTime.Enabled = true;
                                                        ViewModel.Player.Play( true );
                                                    }
                                                };
                    if ( ViewModel.Player != null ) {
                        // Once the player reports Stopped, the position handler is removed and the
                        // dialog closed, which returns control from ShowDialog.
                        ViewModel.Player.PlayStateChange += ( state ) => {
                                                                if ( state == PlayState.Stopped ) {
                                                                    ViewModel.Player.PositionChange -= PlayerOnPositionChange;
                                                                    window?.Close();
                                                                }
                                                            };
                    }
                    _ = window.ShowDialog();
                    // After the dialog returns, the play-time display is turned off.
                    ViewModel.PlayTime.Enabled = false;
                }
            } catch {
                // ignored
            } finally {
                ViewModel.AllowDrop = true;
            }
        }

        private void PlayerOnPositionChange( double oldPosition, double newPosition ) {
            ViewModel.SimulationViewModel.ChangeDemoPosition( newPosition );
        }

        /// <summary>
        /// コマンドを実行できるかどうかを判定するかどうか
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>実行出来る場合はTrue</returns>
        protected override bool InternalCanExecute( object parameter ) {
            // Enabled only with a player, a loaded file and an empty playlist, so a run cannot
            // start while anything is already queued.
            return ViewModel.Player != null &&
                   ViewModel.TelrevanFile != null &&
                   !(ViewModel.Player.PlaylistCount > 0);
        }
    }
}
