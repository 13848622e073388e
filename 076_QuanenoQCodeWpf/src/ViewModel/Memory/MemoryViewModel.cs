/*
 * Builds three file pickers, SPI0, SPI1 and UDR, from the project's memory paths and the chip's
 * supported features. The SPI pickers start the external SPI encoder tool and receive the chosen
 * file later through an event on Arg; that file is written to CurrentModel, the picker that
 * started the tool most recently. The UDR picker opens a modal dialog and reads the path back once
 * the dialog closes. All three pickers write directory changes to the same
 * ApplicationSetting.SpiFileDirectory, so the most recent change applies to every picker.
 */
using System;
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

using Quaneno.Gui.UpdateableResource.View;
using Quaneno.Gui.UpdateableResource.ViewModel;

using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Service;

using Quaneno.Tools;
using Quaneno.Tools.SPI_Encoder;
using Quaneno.Util;

using Quaneno.Bin.UpdateableResource.Data.Version;
using Quaneno.Bin.UpdateableResource.Enum;


using Quaneno.Core;
using QWindow = System.Windows.Window;

namespace Quaneno.QCode.Wpf.ViewModel.Memory
{
   class MemoryViewModel : ViewModelBase
   {
      #region field

      ICommand _OKCommand;

      #endregion

      public MemoryViewModel(IProject project)
      {
         CurrentProject = project;

         SPI0 = new AddFileModel
         {
            InvokeTool = InvokeSPI_Encoder,
            ToolTip = ToolId.SPI_Encoder.GetDescription(),
            ToolIcon = "/Quaneno.QCode.Wpf;component/Resource/Image/Menu/SpiEncoder.png",
            Filter = SPI_Filter,
            IsEnabled = project.CurrentChip.SupportSPI0,
            InitDirectory = ApplicationSetting.SpiFileDirectory,
            FilePath = !string.IsNullOrEmpty(project.Memory.SPI0.FilePath)
                          ? project.Memory.SPI0.FilePath
                          : !string.IsNullOrEmpty(project.Memory.SPI_Flash_0.FilePath)
                             ? project.Memory.SPI_Flash_0.FilePath
                             : project.Memory.SPI0.FilePath,
         };

         SPI1 = new AddFileModel
         {
            InvokeTool = InvokeSPI_Encoder,
            ToolTip = SPI0.ToolTip,
            ToolIcon = SPI0.ToolIcon,
            Filter = SPI_Filter,
            IsEnabled = project.CurrentChip.Supports(HardwareFunction.SPI_Flash_1),
            InitDirectory = ApplicationSetting.SpiFileDirectory,
            FilePath = !string.IsNullOrWhiteSpace(project.Memory.SPI1.FilePath)
                          ? project.Memory.SPI1.FilePath
                          : !string.IsNullOrWhiteSpace(project.Memory.SPI_Flash_1.FilePath)
                             ? project.Memory.SPI_Flash_1.FilePath
                             : project.Memory.SPI1.FilePath,
         };

         UDR = new AddFileModel
         {
            InvokeTool = Invoke_UDRTool,
            ToolTip = "Updateable Resources",
            ToolIcon = "/Quaneno.QCode.Wpf;component/Resource/Image/Menu/UDRTool.ico",
            Filter = "(*.udrprj)|*.udrprj",
            IsEnabled = project.CurrentChip.Supports(Quaneno.QCode.Core.Service.Chip.QCodeFunction.UDR),
            InitDirectory = ApplicationSetting.SpiFileDirectory,
            FilePath = project.Memory.UDR.FilePath,
         };

         // All three handlers write to one shared setting, so the last directory change wins for
         // every picker.
         SPI0.OnInitDirectoryChanged += OnInitDirectoryChanged;
         SPI1.OnInitDirectoryChanged += OnInitDirectoryChanged;
         UDR.OnInitDirectoryChanged += OnInitDirectoryChanged;

      }

      private void OnInitDirectoryChanged(string obj)
      {
         ApplicationSetting.SpiFileDirectory = obj;
      }

      public AddFileModel SPI0 { get; }
      public AddFileModel SPI1 { get; }
      public AddFileModel UDR { get; }

      public static string SPI_Filter => "(*.spiprj)|*.spiprj";

      IProject CurrentProject { get; }

      AddFileModel CurrentModel { get; set; }

      SpiEncoder_QCode_InvokeParameter Arg { get; set; }

      void InvokeSPI_Encoder(AddFileModel model)
      {
         try
         {
            Mouse.OverrideCursor = Cursors.Wait;

            // Remembers which picker started the tool so that Arg_ReturnFilePath updates that
            // picker. If the other picker starts the tool before the result arrives, CurrentModel
            // changes and the result goes to the second picker.
            CurrentModel = model;

            IToolInfo info = ToolInfoManager.GetInfo(ToolId.SPI_Encoder);

            if (info == null)
            {
               MessageService.Show("M0050", ToolId.SPI_Encoder.GetDescription());
               return;
            }

            // The encoder tool must be version 1.50 or newer; older versions show M0039 and stop
            // here.
            if (info.Version.CompareTo(1, 50) < 0)
            {
               MessageService.Show("M0039", ToolId.SPI_Encoder.GetDescription());
               return;
            }

            // With no file path, the tool starts from the chip family (a new project); otherwise
            // it opens the existing project file.
            Arg = string.IsNullOrWhiteSpace(model.FilePath) ?
                  new SpiEncoder_QCode_InvokeParameter(CurrentProject.CurrentChip.Family, CultureService.CultureInfo) :
                  new SpiEncoder_QCode_InvokeParameter(model.FilePath, CultureService.CultureInfo);

            // Arg is replaced on each call, and the handler is attached to the new instance.
            Arg.ReturnFilePath += Arg_ReturnFilePath;

            info.Invoke(Arg);
            info.ProcessExited += Info_ProcessExited;
         }
         finally
         {
            // Runs on the early returns as well. The cursor is reset once the tool has been
            // started, not when it exits.
            Mouse.OverrideCursor = null;
         }

      }
      private void Info_ProcessExited(object sender, EventArgs e)
      {
         Arg.ReturnFilePath -= Arg_ReturnFilePath;
      }
      private void Arg_ReturnFilePath(object sender, SpiEncoderConsoleReturnFile e)
      {
         // The picker's directory is also moved to the folder of the returned project.
         CurrentModel.FilePath = e.ProjectFilePath;
         // project path 를 default path 로 설정한다.
         CurrentModel.InitDirectory = System.IO.Path.GetDirectoryName(e.ProjectFilePath);
      }

      void Invoke_UDRTool(AddFileModel model)
      {
         // The dialog opened below is modal, so the path is read only after the user closes it.
         var viewModel = new UpdateableResourceViewModel(model.FilePath, new VersionData
         {
            Name = "Q-Code 8.10 Beta",
            Version = new System.Version("8.10")
         });

         // Limits the resource tool to these five section types.
         viewModel.SectionUIEnable(new System.Collections.Generic.List<SectionType>
         {
            SectionType.CompositeFile,
            SectionType.CompositeResource,
            SectionType.StringTable,
            SectionType.ImageTable,
            SectionType.MidiTable
         });

         ShowDialogService.ShowDialog<UpdateableResourceWindow>(viewModel, true);

         // Overwrites the path even when the dialog returns an empty one; the directory changes
         // only when the new path is not empty.
         model.FilePath = viewModel.GetProjectPath();

         if (!string.IsNullOrEmpty(model.FilePath))
         {
            model.InitDirectory = System.IO.Path.GetDirectoryName(model.FilePath);
         }
      }

      #region property

      public ICommand OKCommand
      {
         get { return _OKCommand ?? (_OKCommand = new RelayCommand<QWindow>(OK)); }
      }

      #endregion

      void OK(QWindow w)
      {
         w.DialogResult = true;
      }
   }
}
