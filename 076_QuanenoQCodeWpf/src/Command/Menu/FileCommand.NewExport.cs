/*
 * Implements the File menu's new-project, export and converter commands on top of shared
 * close-and-save logic. CloseFileCommand turns closing the debug device, cancelling a build,
 * prompting about unsaved changes and saving into booleans that callers use to abort.
 * FileCommand_New runs that close sequence, shows a template dialog and writes a .qc file from the
 * chosen template. It then loads that file into the layout, the data service and the parser.
 * FileCommand_Export writes the project through the chip template's exporter to another directory,
 * and the two converter commands save first and then open converter dialogs.
 */
namespace Quaneno.QCode.Wpf.Command.Menu
{
    using System;
    using System.IO;
    using System.Windows;
    using Quaneno.QCode.Core.Project;
    using Quaneno.QCode.Wpf.Editor;
    using Quaneno.QCode.Wpf.Model;
    using Quaneno.QCode.Wpf.Service;
    using Quaneno.QCode.Wpf.View.Template;
    using Quaneno.QCode.Wpf.ViewModel.Template;

    /// <summary>
    /// Base that carries the debug and file services shared by the File menu commands here.
    /// </summary>
    internal class FileCommand : MenuCommand
    {
        public FileCommand(DataService service, DebugService debug, FileService file) : base(service)
        {
            Debugger = debug;
            FileService = file;
        }

        public DebugService Debugger { get; }
        public FileService FileService { get; }
    }

    internal class CloseFileCommand : FileCommand
    {
        public CloseFileCommand(DataService service, DebugService debug, FileService file, BuildService build)
            : base(service, debug, file)
        {
            Builder = build;
        }

        protected BuildService Builder { get; }

        /// <summary>
        /// Returns true only when the device closes and CloseFile allows it; project and editor
        /// content are closed only then, so a failure or cancel leaves everything open.
        /// </summary>
        public bool Close(IProject data)
        {
            if (Debugger.CloseCurrentDevice() && CloseFile(data))
            {
                this.Service.CloseProject();
                LayoutManager.CloseContent();
                return true;
            }
            return false;
        }

        /// <summary>
        /// A running build is cancelled and the close is refused, so the user has to retry once the
        /// build stops. A dirty editor then asks Yes/No/Cancel: Yes must save successfully, No
        /// discards the changes, and Cancel or any other result aborts.
        /// </summary>
        protected bool CloseFile(IProject data)
        {
            if (Builder.IsBuilding)
            {
                Builder.CancelBuild();
                return false;
            }

            if (LayoutManager.Content?.IsDirty ?? false)
            {
                var messageResult = MessageService.Show(MessageService.MessageId.SaveAllowDenyCancel);
                switch (messageResult)
                {
                    case MessageBoxResult.Yes:
                        if (!SaveFile(data)) { return false; }
                        break;
                    case MessageBoxResult.No:
                        break;
                    default:
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false when the save fails or Save As is cancelled.
        /// </summary>
        protected bool SaveFile(IProject data)
        {
            // A file that exists on disk is saved in place; otherwise the user picks a path, and
            // the debug data is saved only after Save As succeeds.
            if (File.Exists(LayoutManager.Content.FileName))
            {
                return FileService.SaveFile(LayoutManager.Content.FileName, data);
            }
            else
            {
                if (FileService.SaveAs(data))
                {
                    Debugger?.SaveDBG();
                    return true;
                }
                return false;
            }
        }
    }

    internal class FileCommand_New : CloseFileCommand
    {
        public FileCommand_New(DataService service, DebugService debug, FileService file, BuildService build, Core.Service.ChipService chips) : base(service, debug, file, build)
        {
            Chips = chips;
        }

        Core.Service.ChipService Chips { get; }

        /// <summary>
        /// Blocked while building, because CloseFile would cancel the build and refuse anyway.
        /// </summary>
        public override bool CanExecute(object parameter) => !Builder.IsBuilding;

        /// <summary>
        /// Static, so the export command reuses this template service to create exporters.
        /// </summary>
        internal static Service.Template.TemplateService Template { get; } = new Service.Template.TemplateService();

        /// <summary>
        /// The path is built from the dialog's Location and Project, e.g. C:\Work and Demo give
        /// C:\Work\Demo.qc. The selected template item is exported there with the client name, then
        /// opened in the editor and project service, reparsed and recorded as a recent file.
        /// </summary>
        public void LoadTemplate(TemplateViewModel vm, Core.ChipBody body)
        {
            var file = Path.Combine(vm.Location, vm.Project + ".qc");

            var exporter = Template.CreateExporter(body.Template.Exporter);
            Template.ExportContent(exporter, vm.CurrentItem.SelectedItem.SelectedItem.Info.FileName, vm.Client, file);

            LayoutManager.LoadContent(file);
            this.Service.LoadProject(file);
            ParserService.Reparse();
            FileService.InsertRecentFile(file);
            FileService.RaiseFileNameChanged(file);
        }

        public override void Run(IProject current)
        {
            // If either step fails, the current project is left untouched and no dialog is shown.
            if (!Debugger.CloseCurrentDevice() || !CloseFile(current)) { return; }

            // Uses the open project's chip, or the default chip from settings when there is none;
            // an unsupported chip falls back to QR20 in the initializer.
            var lastChip = (current?.CurrentChip == null) ? ApplicationSetting.DefaultChip : current.CurrentChip.ChipType;
            var viewModel = new TemplateViewModel(Chips, Template)
            {
                CurrentChip = Chips.SupportsBody(lastChip, false) ? lastChip : Quaneno.Core.MaskRomId.QR20, // Force to default
                Project = ApplicationSetting.ProjectName,
                Location = ApplicationSetting.ProjectDirectory,
                Client = ApplicationSetting.ClientName,
            };

            // ShowDialog returns bool?, so only an explicit true continues; false or null leaves
            // the old project open.
            if (ShowDialogService.ShowDialog<TemplateWindow>(viewModel) == true)
            {
                ApplicationSetting.ProjectDirectory = viewModel.Location;
                ApplicationSetting.ClientName = viewModel.Client;
                ApplicationSetting.ProjectName = viewModel.Project;

                // The old project is closed only after the dialog is confirmed.
                this.Service.CloseProject();
                LayoutManager.CloseContent();

                // If no chip body can be created, the old project stays closed and nothing new is
                // loaded.
                if (Chips.CreateChipBody(Core.ChipBody.GetChipName(viewModel.CurrentChip), out var body))
                {
                    Core.CodeBodySpecTree.CurrentChip = body;
                    LoadTemplate(viewModel, body);

                    // Breakpoints are initialized for the new content, listeners are told a new
                    // file exists, and only then does the parser thread start.
                    LayoutManager.Content.InitilizeBreakpoint(null);
                    this.Service.RaiseNewFile();

                    ParserService.StartParserThread();
                }
            }
        }
    }

    internal class FileCommand_Export : CloseFileCommand
    {
        /// <summary>
        /// SaveFile reaches Debugger only through ?., so the null debug service passed here is
        /// tolerated on that path.
        /// </summary>
        public FileCommand_Export(DataService service, FileService file) : base(service, null, file, null) { }

        public override bool CanExecute(object parameter)
        {
            // Enabled only when a project is loaded and has a chip selected.
            if (this.Service.IsNull) { return false; }

            bool result = false;
            this.Service.GetData((project, e) =>
            {
                result = project.CurrentChip != null;
            });
            return result;
        }

        public override void Run(IProject current)
        {
            // Unsaved edits are saved and the export stops here, so Export must be run again on
            // the saved file.
            if (LayoutManager.Content?.IsDirty ?? false)
            {
                SaveFile(current);
                return;
            }

            // A cancelled dialog ends the export; the suggested name is just the project file's
            // name, in the last export directory.
            if (!ShowDialogService.SaveFileDialog(new SaveFileInfo
            {
                InitialDirectory = ApplicationSetting.QcExportDirectory,
                Multiselect = false,
                Filter = FileService.FileFilters,
                DefaultExt = "qc",
                OverwritePrompt = true,
                AddExtension = true,
                FileName = Path.GetFileName(current.FileName), // Default use filename only
            }, out var file)) { return; }

            var exportFile = file[0];
            // The directory is remembered before the same-directory check, so it is kept even when
            // the export is refused.
            ApplicationSetting.QcExportDirectory = Path.GetDirectoryName(exportFile);
            // Compare the source and export directories
            if (string.Equals(Path.GetFullPath(current.Directory).TrimEnd(Path.DirectorySeparatorChar), Path.GetDirectoryName(exportFile).TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
            {
                // Exporting into the project's own directory is refused. For example, project
                // directory C:\Work\ trims to C:\Work and target C:\work\Demo.qc gives C:\work,
                // which match when case is ignored.
                MessageService.Show("M0053");
                return;
            }

            // The exporter type comes from the current chip's template, and it exports the
            // editor's current text together with the project.
            var exporter = FileCommand_New.Template.CreateExporter(current.CurrentChip.Template.Exporter);
            exporter.Export(current, LayoutManager.Content.Document.Text, exportFile);

            return;
        }
    }

    internal class FileCommand_IxbeZoConverter : FileCommand
    {
        public FileCommand_IxbeZoConverter(DataService service, DebugService debug, FileService file, ExternalToolService tool, BuildService builder) : base(service, debug, file)
        {
            Tool = tool;
            Builder = builder;
        }

        public ExternalToolService Tool { get; }
        protected BuildService Builder { get; }

        public override bool CanExecute(object parameter)
        {
            if (this.Service.IsNull) { return false; }

            bool result = false;
            this.Service.GetData((project, e) =>
            {
                // Enabled only for projects whose chip is in the IxbeZo family; a null chip gives
                // false.
                result = project.CurrentChip?.Family == Quaneno.Core.ChipFamily.IxbeZo;
            });
            return result;
        }

        public override void Run(IProject current)
        {
            // The converter opens only after a clean project or a successful save.
            if (!SaveCurrentProject(current)) return;

            ShowDialogService.ShowDialog<View.IxbezoConverterWindow>(new ViewModel.QCConverter.IxbeZoConverterViewModel(this.Service, Tool, Builder));
        }

        /// <summary>
        /// Unlike SaveFile, this asks Yes/No only and checks data.FileName rather than the editor
        /// content's name. No, a failed save or a cancelled Save As returns false and blocks the
        /// converter, while a clean editor returns true.
        /// </summary>
        public bool SaveCurrentProject(IProject data)
        {
            if (LayoutManager.Content?.IsDirty ?? false)
            {
                if (MessageService.ShowDialog(
                           MessageService.GetMessage(MessageService.MessageId.SaveAllowDenyCancel),
                           System.Windows.MessageBoxButton.YesNo,
                           System.Windows.MessageBoxImage.Exclamation,
                           Application.Current.MainWindow) == MessageBoxResult.Yes)
                {
                    if (File.Exists(data.FileName))
                    {
                        return (FileService.SaveFile(data.FileName, data));
                    }
                    else
                    {
                        if (FileService.SaveAs(data))
                        {
                            Debugger.SaveDBG();
                            return true;
                        }
                    }
                }
                return false;
            }
            return true;
        }
    }

    internal class FileCommand_NX1Converter : FileCommand_IxbeZoConverter
    {
        public FileCommand_NX1Converter(DataService service, DebugService debug, FileService file, ExternalToolService tool, BuildService build, Core.Service.ChipService chips) : base(service, debug, file, tool, build)
        {
            Chips = chips;
        }

        Core.Service.ChipService Chips { get; }

        public override bool CanExecute(object parameter) => false;

        public override void Run(IProject current)
        {
            if (!SaveCurrentProject(current)) return;

            // Without a DomainAPI no dialog is shown, even though the save has already happened.
            if (FileService.DomainAPI == null) { return; }
            // The converter view model is given the NX1M32 chip id.
            ShowDialogService.ShowDialog<View.NY5ConveterView>(new ViewModel.QCConverter.ConverterViewModel(this.Service, Tool, Builder, Chips, Quaneno.Core.MaskRomId.NX1M32), true);
        }
    }
}
