/*
 * Builds an SPI environment binary for the current project and passes it to the QWriter tool if
 * that tool is registered. Execute creates a temporary directory for the demo binary and runs the
 * base build. GenerateTask chains two continuations onto the base task: the first generates QCode
 * for the demo file; the second builds or reuses the binary, checks that the expected file exists,
 * copies it into the system temp folder with settings added, and invokes QWriter on the dialog's
 * dispatcher. Progress is reported through TotalProgress, with stage bounds 0–33, 33–50 and
 * 50–100. A failing stage closes the progress dialog, shows its message and cancels the shared
 * token, which keeps later continuations from starting.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Quaneno.Core;
using Quaneno.Gui.Wpf;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Tools;
using Quaneno.Util;
using OptionFactory = Quaneno.SpiEncoder.Factory.OptionFactory;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// SPI使用environment作成操作のイベントを制御するクラスです。
    /// </summary>
    internal class Gui_PlaySetting_DownloadCommand : BuildCommand
    {
        /// <summary>
        /// 更新進捗ハンドラ
        /// </summary>
        protected RelayProgressHandler TotalProgress;

        /// <summary>
        /// 古いイベントをクリアするか
        /// </summary>
        protected override bool IsClearOldEvent => true;

        /// <summary>
        /// 書き出し状態のバイナリファイルパス
        /// </summary>
        protected string DemoBinFilePath { get; set; }

        /// <summary>
        /// クラスの初期化を行います。
        /// </summary>
        /// <param name="viewModel">ViewModelクラスを指定してください。</param>
        internal Gui_PlaySetting_DownloadCommand( ViewModel viewModel ) : base( viewModel, MenuItemType.PlaySetting_Download, true ) { }

        /// <summary>
        /// Always returns true, so no precondition is checked at this level.
        /// </summary>
        protected override bool CanExecute()
        {
            return true;
        }

        protected override void Execute()
        {
            // TotalProgress forwards every report to the progress dialog. BuildHandler starts with
            // bounds 0 and 33 for the base build, and GenerateTask replaces it for each later
            // stage.
            this.TotalProgress = new RelayProgressHandler( ( progress, state ) => this.ProgressBarDialog.ProgressValueChanged( this, new System.ComponentModel.ProgressChangedEventArgs( progress, state ) ) );
            this.BuildHandler = new RangeProgressHandler( this.TotalProgress, 0, 33 );

            var tempDirectoryPath = string.Empty;
            // The export option depends on the project's chip and supplies the file name and
            // extension. For example, FileName "Demo" with Extension "BIN" gives <temp
            // dir>/Demo.bin.
            var demoExportOption = OptionFactory.GetDemoExportOption( ViewModel.Project.Info.Chip.Value );

            try
            {
                // The finally block deletes this directory once base.Execute returns, whether or
                // not it threw.
                tempDirectoryPath = Quaneno.Util.TempFileManager.CreateTempDirectory( );
                this.DemoBinFilePath = System.IO.Path.Combine( tempDirectoryPath, demoExportOption.FileName + "." + demoExportOption.Extension.ToLower() );
                base.Execute();
            }
            finally
            {
                // エクスポートディレクトリに移す前にTempフォルダはすべて削除する
                IOUtils.SafeDeleteDirectory( tempDirectoryPath );
            }
        }

        protected override void GenerateProgressBarDialog( Window window, CancellationTokenSource cancellationTokenSource )
        {
            // The dialog is created only once, and later runs reuse it with its original token
            // source. Its 0–100 range matches the stage bounds, and its owner is this.Window
            // rather than the window argument.
            if( this.ProgressBarDialog == null )
            {
                this.ProgressBarDialog = new ProgressBarDialog(cancellationTokenSource)
                {
                    Title                   = GuiFactory.GetXmlDataProviderString("DownloadingTitle"),
                    Owner                   = this.Window,
                    Maximum                 = 100,
                    Minimum                 = 0,
                    WindowStartupLocation   = WindowStartupLocation.CenterOwner,
                    ProgressingText         = GuiFactory.GetXmlDataProviderString("BuildingSPIBinFile"),
                    CanClose                = true
                };
            }
        }

        protected override Task GenerateTask( SpiEncoderProject Project, Window window, BuildCommand command )
        {
            // The calling thread's culture is captured here. Each continuation runs on a
            // thread-pool thread through TaskScheduler.Default and reapplies this culture, so
            // localized strings match the UI.
            var currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            var spiProjectPath = this.ViewModel.ProjectStatus.ProjectPath;
            var spiBinFileName = System.IO.Path.GetFileNameWithoutExtension( this.ViewModel.ProjectStatus.ProjectPath ) + "_SPI_NY";
            // For example, a project at <dir>/Song.ext gives <dir>/Song_SPI_NY with the BIN file
            // type's extension. BuildQcFile receives this as its output target.
            var spiBinFilePath = System.IO.Path.Combine( System.IO.Path.GetDirectoryName( this.ViewModel.ProjectStatus.ProjectPath ),System.IO.Path.ChangeExtension(spiBinFileName, EnumEx.GetFileTypeExtension(FileType.BIN)));

            var baseTask = base.GenerateTask( Project, window, command );
            // OnlyOnRanToCompletion means this stage runs only if the base task finished without
            // fault or cancellation. Passing the token also skips the stage once cancellation has
            // been requested.
            var task1 = baseTask.ContinueWith( task =>
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
                System.Threading.Thread.CurrentThread.CurrentUICulture = currentCulture;
                this.BuildHandler = new RangeProgressHandler( this.TotalProgress, 33, 50 );
                // QCode is generated into DemoBinFilePath with onlyBuild false and download true.
                this.GenerateQcFile( window, this.DemoBinFilePath, spiProjectPath, false, true ); // ここでQCodeを呼び出し
            }, this.CancellationTokenSource.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default );

            // This stage needs task1 to run to completion. GenerateQcFile swallows its own errors
            // but cancels the token, and that cancellation keeps this stage from starting.
            task1.ContinueWith( task =>
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
                System.Threading.Thread.CurrentThread.CurrentUICulture = currentCulture;
                // 作成したQCodeからbinファイルを生成する

            	this.BuildHandler = new RangeProgressHandler( this.TotalProgress, 50, 100 );
                var xml = DemoBody.XmlGenerate(this.ViewModel.Project);
                var needBuildBin = this.ViewModel.ProjectStatus.NeedBuildBin( xml );

                var buildSuccessState = true;
                // The binary is rebuilt when NeedBuildBin reports a change for this XML or when
                // the project status has no temp binary. Otherwise the existing temp binary is
                // copied into the demo directory.
                if( needBuildBin || !this.ViewModel.ProjectStatus.IsTempBinFile )
                {
                    // QCodeを使用してバイナリファイルを作成する
                    buildSuccessState = this.BuildQcFile( window, this.DemoBinFilePath, spiProjectPath, spiBinFilePath, this.CancellationTokenSource.Token );
                }
                else
                {
                    // Tempディレクトリにあるファイルを用いる
                    this.ViewModel.ProjectStatus.Copy( System.IO.Path.GetDirectoryName( this.DemoBinFilePath ), this.DemoBinFilePath );
                }

                try
                {
                    // 作成完了したファイル名を取得
                    var demoBinFilePath = this.OnlyPackBinFile ? System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.DemoBinFilePath), IOUtils.CombineExtension(System.IO.Path.GetFileNameWithoutExtension(this.DemoBinFilePath) + "_Pack", FileType.BIN)) : System.IO.Path.ChangeExtension(this.DemoBinFilePath, EnumEx.GetFileTypeExtension(FileType.BIN));

                    // A missing file is an error only when nothing was cancelled and the build
                    // reported success. A failed build has already shown its own message.
                    if( !this.CancellationTokenSource.IsCancellationRequested && !System.IO.File.Exists( demoBinFilePath ) && buildSuccessState )
                    {
                        throw new Exception( MessageFactory.GetMaessage( ErrorCode.CouldNotCreateEnvBinFile ) );
                    }

                    if( !this.CancellationTokenSource.IsCancellationRequested && buildSuccessState )
                    {
                        // Chips with a pack file switch to the "_Pack" variant even when
                        // OnlyPackBinFile is false.
                        if( this.HasPackBinFile && !this.OnlyPackBinFile )
                        {
                            demoBinFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(demoBinFilePath), IOUtils.CombineExtension(System.IO.Path.GetFileNameWithoutExtension(demoBinFilePath) + "_Pack", FileType.BIN));
                        }

                        // The file is copied into the system temp folder with an "SPI_Encoder_"
                        // prefix, overwriting any existing copy. For example, Demo_Pack.bin
                        // becomes <system temp>/SPI_Encoder_Demo_Pack.bin, and settings are
                        // written into the copy.
                        var newEnvironmentFile = System.IO.Path.Combine( System.IO.Path.GetTempPath(), "SPI_Encoder_" + System.IO.Path.GetFileName( demoBinFilePath ) );

                        try
                        {
                            System.IO.File.Copy(demoBinFilePath, newEnvironmentFile, true);

                            // SPIバイナリファイルにSPI_Encoder.exe用の設定を追加する
                            this.ViewModel.ProjectStatus.UpdateDemoBinFile(newEnvironmentFile, xml, false);
                        }
                        catch
                        {
                            // Any copy or update failure is replaced by a NotWriteFile message
                            // naming the target path. The outer catch then reports it.
                            throw new Exception( MessageFactory.GetMaessage( ErrorCode.NotWriteFile, newEnvironmentFile ) );
                        }
                        // UI work goes to the progress dialog's dispatcher at Send priority.
                        // QWriter is invoked with the new file only if ToolInfoManager returns its
                        // info.
                        this.ProgressBarDialog?.Dispatcher.BeginInvoke( new System.Action(() =>
                        {
                            this.ProgressBarDialog?.EnforceClose();
                            window?.UpdateLayout();

                            // オプションから取得できるツール情報を取得します
                            if( ToolInfoManager.TryGetInfo( ToolId.QWriter, out var info ) )
                            {
                                info.Invoke( new Quaneno.Tools.QWriter.QWriterInvokeParameter( newEnvironmentFile, null ) );
                            }
                        } ), System.Windows.Threading.DispatcherPriority.Send );
                    }
                }
                catch( Exception e )
                {
                    // Errors from this stage close the dialog, show the message on the UI thread
                    // and cancel the shared token.
                    this.ProgressBarDialog?.Dispatcher.BeginInvoke( new System.Action(() =>
                    {
                        this.ProgressBarDialog?.EnforceClose();
                        if( window != null )
                        {
                            MessageBoxFactory.ErrorMessageBoxShow( window, e.Message );
                        }
                        window?.UpdateLayout();
                    } ), System.Windows.Threading.DispatcherPriority.Send );
                    this.CancellationTokenSource?.Cancel();
                }
            }, this.CancellationTokenSource.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default );

            // Only the base task is returned. A caller waiting on it sees the first stage finish,
            // while the later stages report through the dialog and the token.
            return baseTask;
        }

        /// <summary>
        /// 対象のチップがPackBinファイルを持つか
        /// </summary>
        protected bool HasPackBinFile
        {
            get
            {
                // True when the project's chip is one of the two listed series.
                return new[] { ChipSeries.LAPIS_SERIES, ChipSeries.LAPIS_ML621 }
                    .Any( series => series == this.ViewModel.Project.Info.Chip.Value );
            }
        }

        protected string GenerateQcFileTitle
        {
        	get
        	{
        		// This is a resource key. GenerateQcFile looks it up for the stage's progress
        		// text.
        		return "GeneratingProgramBinFile";
        	}
        }

        /// <summary>
        /// Qcodeファイルの作成を行います。
        /// </summary>
        /// <param name="window">メインウィンドウを指定してください。</param>
        /// <param name="qcFilePath">図面ファイルパスを指定してください。</param>
        /// <param name="spiProjectPath">SPIプロジェクトパスを指定してください。</param>
        /// <param name="onlyBuild">作成のみを行うか指定してください。</param>
        private void GenerateQcFile( Window window, string qcFilePath, string spiProjectPath, bool onlyBuild = false, bool download = false )
        {
            // Reports 0 with the stage title, then forwards the project's ProgressChanged
            // percentages to the current BuildHandler.
            this.BuildHandler.ProgressChange( 0, GuiFactory.GetXmlDataProviderString( this.GenerateQcFileTitle ) );
            EventHandler<System.ComponentModel.ProgressChangedEventArgs> handler = ( sender, e ) =>
            {
                this.BuildHandler.ProgressChange( e.ProgressPercentage );
            };
            try
            {
                // The handler is attached only for this call and removed in finally, so repeated
                // runs do not stack handlers on the shared project.
                this.ViewModel.Project.ProgressChanged += handler;
                // QC生成
                this.ViewModel.Project.GenerateDemoQc( qcFilePath, spiProjectPath, onlyBuild, download );
            }
            catch( Exception e )
            {
                // On error, the code closes the dialog and shows the message on the UI thread,
                // then cancels the token. The exception is not rethrown.
                this.ProgressBarDialog?.Dispatcher.BeginInvoke( new System.Action(() =>
                {
                    this.ProgressBarDialog?.EnforceClose();
                    if( window != null )
                    {
                        MessageBoxFactory.ErrorMessageBoxShow( window, e.Message );
                    }
                    window?.UpdateLayout();
                } ), System.Windows.Threading.DispatcherPriority.Send );
                this.CancellationTokenSource?.Cancel();
            }
            finally
            {
                this.ViewModel.Project.ProgressChanged -= handler;
            }

            // 100 is reported even after a failure.
            this.BuildHandler.ProgressChange( 100 );
        }

        /// <summary>
        /// Works like GenerateQcFile, but runs QCodeBuild with the output path and the cancellation
        /// token. It returns false when that call threw and true otherwise.
        /// </summary>
        private bool BuildQcFile( Window window, string qcFilePath, string spiProjectPath, string spiBinFilePath, CancellationToken cancellationToken )
        {
            var buildSuccessState = true;

            this.BuildHandler.ProgressChange( 0, GuiFactory.GetXmlDataProviderString( "BuildingProgramBinFile" ) );
            EventHandler<System.ComponentModel.ProgressChangedEventArgs> handler = ( sender, e ) =>
            {
                this.BuildHandler.ProgressChange( e.ProgressPercentage );
            };
            try
            {
                this.ViewModel.Project.ProgressChanged += handler;
                // QC生成+バイナリファイル作成
                this.ViewModel.Project.QCodeBuild( qcFilePath, spiProjectPath, spiBinFilePath, true, cancellationToken );
            }
            catch( Exception e )
            {
                // The false result lets the caller skip the missing-file check and the copy. The
                // error message has already been queued here.
                buildSuccessState = false;
                this.ProgressBarDialog?.Dispatcher.BeginInvoke( new System.Action(() =>
                {
                    this.ProgressBarDialog?.EnforceClose();
                    if( window != null )
                    {
                        MessageBoxFactory.ErrorMessageBoxShow( window, e.Message );
                    }
                    window?.UpdateLayout();
                } ), System.Windows.Threading.DispatcherPriority.Send );
                this.CancellationTokenSource?.Cancel();
            }
            finally
            {
                this.ViewModel.Project.ProgressChanged -= handler;
            }

            this.BuildHandler.ProgressChange( 100 );

            return buildSuccessState;
        }
    }
}
