/*
 * Exports a demo file for the project's chip. Execute asks for the target path in a save dialog
 * and then runs the base build, whose progress uses the 0–33 range of an overall bar. GenerateTask
 * chains continuations onto the build task. The first continuation generates the demo file and,
 * for the WithoutBinFile export type, is the final stage. Otherwise a second continuation builds
 * or copies the bin file and records it on the project status. Each stage swaps BuildHandler to a
 * new range over TotalProgress, and a failure closes the progress dialog, shows the message and
 * cancels the shared token.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Quaneno.Core;
using Quaneno.Gui.Wpf;
using Quaneno.Util;
using Quaneno.SpiEncoder.Collection;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
  internal class Gui_PlaySetting_Export_OkCommand : BuildCommand
  {
    #region DataField

    /// <summary>
    /// Overall progress sink that forwards to the progress dialog. Every stage's
    /// RangeProgressHandler is built over it with the bounds 0–33, then 33–50 or 33–100, then
    /// 50–100.
    /// </summary>
    protected RelayProgressHandler TotalProgress;

    #endregion 

    #region Properties

    protected override bool IsClearOldEvent => true;
    /// <summary>
    /// Path chosen in the save dialog. The demo file is written there, and the expected bin file
    /// path is derived from it.
    /// </summary>
    protected string DemoBinFilePath { get; set; }

    #endregion
    
    #region Constructor

    internal Gui_PlaySetting_Export_OkCommand(ViewModel viewModel) : base(viewModel, MenuItemType.PlaySetting_Export_Ok)
    {}

    #endregion 

    #region Method
    protected override bool CanExecute() => true;
    protected override void Execute()
    {
      this.TotalProgress = new RelayProgressHandler( (progress, state) => ProgressBarDialog.ProgressValueChanged(this, new ProgressChangedEventArgs(progress, state)) );
      BuildHandler       = new RangeProgressHandler( TotalProgress, 0, 33);

      IDemoExportOption option = OptionFactory.GetDemoExportOption(ViewModel.Project.Info.Chip.Value);

      // Filter, default extension and file name all come from the chip's export option, with the
      // extension lower-cased. For example, extension "ABC" and name "demo" give the pattern *.abc
      // and the default name demo.abc.
      var dialog = new InvokeSaveFileDialog
      {
        Filter         = option.Extension + " " + GuiFactory.GetXmlDataProviderString("File") + " (*." + option.Extension.ToLower() + ")|*." + option.Extension.ToLower()
      , DefaultExt     = "*." + option.Extension.ToLower()
      , FileName       = option.FileName + "." + option.Extension.ToLower()
      };

      System.Windows.Forms.DialogResult? dialogEvent = null;
      // The dialog runs through the window's dispatcher at SystemIdle priority, owned by the
      // window. If there is no dispatcher, dialogEvent stays null and is treated like a cancel.
      Window.Dispatcher?.Invoke(System.Windows.Threading.DispatcherPriority.SystemIdle, (System.Action) ( () => dialogEvent = dialog.Invoke(new Wpf32Window(this.Window))));

      // On cancel or an empty name, the cursor is reset and the window closed, and no build runs.
      if(dialogEvent != System.Windows.Forms.DialogResult.OK || string.IsNullOrEmpty(dialog.InvokeDialog.FileName))
      {
        Mouse.OverrideCursor = null; this.Window.Close();
        return;
      }

      this.DemoBinFilePath = dialog.InvokeDialog.FileName;

      base.Execute();
      if (!DefaultForm.Equals(this.Window))
      {
        Mouse.OverrideCursor = null; this.Window.Close();
      }
    }

    /// <summary>
    /// Creates the dialog only when none is set yet. The dialog is closable and spans 0 to 100.
    /// </summary>
    protected override void GenerateProgressBarDialog(Window window, CancellationTokenSource cancellationTokenSource)
    {
      if (null == this.ProgressBarDialog)
        ProgressBarDialog = new ProgressBarDialog(cancellationTokenSource)
        {
          Title                = GuiFactory.GetXmlDataProviderString("ExportingTitle"),
          Owner                = this.Window,
          Maximum              = 100,
          Minimum              = 0,
          WindowStartupLocation= WindowStartupLocation.CenterOwner,
          ProgressingText      = GuiFactory.GetXmlDataProviderString("BuildingSPIBinFile"),
          CanClose             = true
        };
    }

    protected override Task GenerateTask(SpiEncoderProject Project, Window window, BuildCommand command)
    {
      // The culture is captured here and set again inside each continuation, which run on pool
      // threads, so localized text matches the caller's thread.
      var                   currentCulture     = Thread.CurrentThread.CurrentCulture;
      string                spiProjectPath     = this.ViewModel.ProjectStatus.ProjectPath;
      // Temporary bin path next to the project: dir/song.ext gives dir/song_SPI_NY with the bin
      // file extension.
      var                   spiBinFilePath     = Path.Combine(Path.GetDirectoryName(this.ViewModel.ProjectStatus.ProjectPath), Path.ChangeExtension(Path.GetFileNameWithoutExtension(this.ViewModel.ProjectStatus.ProjectPath) + "_SPI_NY", FileType.Bin.GetFileTypeExtension()));
      var spiEncoderBuildTask = base.GenerateTask(Project, window, command);

      // Runs only if the base build ran to completion, and never once the shared token is
      // cancelled.
      var continueTask1 = spiEncoderBuildTask.ContinueWith(task =>
      {
        Thread.CurrentThread.CurrentCulture   = currentCulture;
        Thread.CurrentThread.CurrentUICulture = currentCulture;

        // Without a bin file, the demo generation is the last stage and fills 33–100; otherwise it
        // fills 33–50.
        BuildHandler = Project.Info.Export.Value == ExportTypes.WithoutBinFile
          ? new RangeProgressHandler(TotalProgress, 33, 100)
          : new RangeProgressHandler(TotalProgress, 33, 50);
        
        GenerateQcFile(window, this.DemoBinFilePath, spiProjectPath, false);

        if (Project.Info.Export.Value == ExportTypes.WithoutBinFile)
        {
          // For WithoutBinFile, the dialog is closed here on its own dispatcher, because no second
          // stage follows.
          _ = this.ProgressBarDialog?.Dispatcher.BeginInvoke(new System.Action(() =>
          {
            this.ProgressBarDialog?.EnforceClose();
            window?.UpdateLayout();
          }), System.Windows.Threading.DispatcherPriority.Send);
        }
      }, this.CancellationTokenSource.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);

      // The build task itself is returned in both cases, not a continuation.
      if (Project.Info.Export.Value == ExportTypes.WithoutBinFile)
        return spiEncoderBuildTask;

      
      var continueTask2 = continueTask1.ContinueWith(task =>
      {
        Thread.CurrentThread.CurrentCulture = currentCulture;
        Thread.CurrentThread.CurrentUICulture = currentCulture;

        this.BuildHandler = new RangeProgressHandler(this.TotalProgress, 50, 100);

        var xml           = DemoBody.XmlGenerate(this.ViewModel.Project);
        var needBuildBin  = this.ViewModel.ProjectStatus.NeedBuildBin(xml);

        // The bin file is built when NeedBuildBin reports so for the current XML or when
        // IsTempBinFile is false. Otherwise ProjectStatus copies it into the demo file's folder.
        bool isBuilded = true;
        if (needBuildBin || !ViewModel.ProjectStatus.IsTempBinFile) isBuilded = BuildQcFile(window, this.DemoBinFilePath, spiProjectPath, spiBinFilePath, this.CancellationTokenSource.Token);
        else ViewModel.ProjectStatus.Copy(Path.GetDirectoryName(this.DemoBinFilePath), this.DemoBinFilePath);

        try
        {
          // With OnlyPackBinFile the expected output is <name>_Pack in the demo folder; otherwise
          // it is the demo path. For example, out/demo.abc gives out/demo_Pack or out/demo, each
          // with the bin extension.
          var binFilePath = OnlyPackBinFile ? Path.Combine(Path.GetDirectoryName(DemoBinFilePath), IOUtils.CombineExtension(Path.GetFileNameWithoutExtension(DemoBinFilePath) + "_Pack", FileType.Bin)) : Path.ChangeExtension(DemoBinFilePath, FileType.Bin.GetFileTypeExtension());
          // A missing output after an uncancelled, successful build is thrown so that the catch
          // below shows it and cancels.
          if (!CancellationTokenSource.IsCancellationRequested && !File.Exists(binFilePath) && isBuilded) throw new Exception(Quaneno.SpiEncoder.Core.Factory.MessageFactory.GetMaessage(Quaneno.SpiEncoder.Core.Collection.ErrorCode.BuildBinFileNotExist));
          if (!CancellationTokenSource.IsCancellationRequested && isBuilded) ViewModel.ProjectStatus.UpdateDemoBinFile(binFilePath, xml, false);
          _ = this.ProgressBarDialog?.Dispatcher.BeginInvoke(new System.Action(() =>
          {
            this.ProgressBarDialog?.EnforceClose();
            window?.UpdateLayout();
          }), System.Windows.Threading.DispatcherPriority.Send);
        }
        catch (Exception e)
        {
          _ = this.ProgressBarDialog?.Dispatcher.BeginInvoke(new System.Action(() =>
          {
            this.ProgressBarDialog?.EnforceClose();
            window?.ErrorMessageBoxShow(e.Message);
            window?.UpdateLayout();
          }), System.Windows.Threading.DispatcherPriority.Send);

          // Cancelling the shared token stops any continuation still waiting on it.
          this.CancellationTokenSource?.Cancel();
        }
      }, this.CancellationTokenSource.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);

      return spiEncoderBuildTask;
    }

    protected string GenerateQcFileTitle => "GeneratingProgramBinFile";

    /// <summary>
    /// Generates the demo file and relays the project's ProgressChanged events into the current
    /// BuildHandler. The relay is detached in finally so that later runs do not report through it
    /// twice. On error, the dialog is closed, the message shown and the token cancelled, and 100 is
    /// still reported afterwards.
    /// </summary>
    private void GenerateQcFile(Window window, string qcFilePath, string spiProjectPath, bool onlyBuild = false)
    {
      this.BuildHandler.ProgressChange(0, GuiFactory.GetXmlDataProviderString(this.GenerateQcFileTitle));

      EventHandler<ProgressChangedEventArgs> progressChanged = (sender, e) => this.BuildHandler.ProgressChange(e.ProgressPercentage);
      try
      {
        this.ViewModel.Project.ProgressChanged += progressChanged;
        this.ViewModel.Project.GenerateDemoQc(qcFilePath, spiProjectPath, onlyBuild, false);
      }
      catch (Exception e)
      {
        _ = this.ProgressBarDialog?.Dispatcher.BeginInvoke(new System.Action(() =>
        {
          this.ProgressBarDialog?.EnforceClose();
          window?.ErrorMessageBoxShow(e.Message);
          window?.UpdateLayout();
        }), System.Windows.Threading.DispatcherPriority.Send);
        this.CancellationTokenSource?.Cancel();
      }
      finally
      {
        this.ViewModel.Project.ProgressChanged -= progressChanged;
      }
      this.BuildHandler.ProgressChange(100);
    }

    /// <summary>
    /// Same pattern as GenerateQcFile but for QCodeBuild. It returns false when the build throws,
    /// so the caller skips the existence check and the status update.
    /// </summary>
    private bool BuildQcFile(Window window, string qcFilePath, string spiProjectPath, string spiBinFilePath, CancellationToken cancellationToken)
    {
      var result = true;

      this.BuildHandler.ProgressChange(0, GuiFactory.GetXmlDataProviderString("BuildingProgramBinFile"));

      EventHandler<ProgressChangedEventArgs> progressChanged = (sender, e) => this.BuildHandler.ProgressChange(e.ProgressPercentage);
      try
      {
        this.ViewModel.Project.ProgressChanged += progressChanged;
        this.ViewModel.Project.QCodeBuild(qcFilePath, spiProjectPath, spiBinFilePath, true, cancellationToken);
      }
      catch (Exception e)
      {
        result = false;
        _ = this.ProgressBarDialog?.Dispatcher.BeginInvoke(new System.Action(() =>
        {
          this.ProgressBarDialog?.EnforceClose();
          window?.ErrorMessageBoxShow(e.Message);
          window?.UpdateLayout();
        }), System.Windows.Threading.DispatcherPriority.Send);
        this.CancellationTokenSource?.Cancel();
      }
      finally
      {
        this.ViewModel.Project.ProgressChanged -= progressChanged;
      }
      this.BuildHandler.ProgressChange(100);

      return result;
    }
    #endregion Method

  }
}
