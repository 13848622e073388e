/*
 * Main window view model tying one Project and its ProjectModel to a bindable source list and
 * three child services for options, output and status. Changes raised by the children are
 * re-raised as "Output.X", "Option.X" or "Status.X". Edits to the bound list are copied into the
 * model's source list, while UpdateViewModelList copies the other way under a single Reset so that
 * rebuild is not copied back. The IProjectViewModel members update file status, errors, status
 * text and the IC body from outside.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using Quaneno.Assembly.UI.Core;
using Quaneno.Assembly.UI.Model;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Assembly.UI.ViewModel
{
    internal class ProjectViewModel : ViewModelBase, IProjectViewModel
    {
        private readonly Project _project;
        private readonly ProjectModel _model;

        private InputFile _selectedFile;

        private BindingList<InputFile> _sourceList = new BindingList<InputFile>();

        public ProjectViewModel(Project project, ProjectModel model)
        {
            string appDir = Path.GetDirectoryName(new System.Uri(GetType().Assembly.CodeBase).LocalPath);

            _project = project;
            _model = model;

            string logoFname = Path.Combine(appDir, "Images", "AsmLogo.png");
            // Without Images/AsmLogo.png beside the assembly, LogoImg stays null.
            if (File.Exists(logoFname))
            {
                LogoImg = new BitmapImage();
                LogoImg.BeginInit();
                LogoImg.UriSource = new System.Uri(logoFname);
                LogoImg.EndInit();
            }

            Command = new Command(this, project);
            Output = new OutputService(this, project.Data);
            Output.PropertyChanged += (sender, args) => OnPropertyChanged(string.Format("Output.{0}", args.PropertyName));
            Option = new OptionService(project.Data);
            // Option must exist before the list handler below can fire, since UpdateModelList
            // reads Option.SelectedBody.
            Option.PropertyChanged += (sender, args) => OnPropertyChanged(string.Format("Option.{0}", args.PropertyName));
            Status = new StatusService(project.Data);
            Status.PropertyChanged += (sender, args) => OnPropertyChanged(string.Format("Status.{0}", args.PropertyName));

            foreach (string s in model.SourceList)
            {
                _sourceList.Add(new InputFile(s));
            }

            SourceList.ListChanged += (sender, args) =>
            {
                OnPropertyChanged("SourceList");
                OnPropertyChanged("FirstFileName");
    
                // ItemChanged comes from an InputFile property changing and Reset from
                // UpdateViewModelList, so neither rewrites the model; adds, removes and moves do.
                if (args.ListChangedType == ListChangedType.ItemChanged || args.ListChangedType == ListChangedType.Reset)
                    return;

                UpdateModelList();

                // With exactly one file, e.g. src/main.asm, the output becomes main unless the
                // name is forced.
                if (SourceList.Count == 1 && !_model.ForceFileName)
                {
                    _model.OutputFilename = Path.GetFileNameWithoutExtension(SourceList[0].Filename);
                }
            };
        }

        public StatusService Status { get; private set;}

        public Command Command { get; private set; }

        public OutputService Output { get; private set; }

        public OptionService Option { get; private set; }

        public BitmapImage LogoImg { get; private set; }

        public void UpdateModelList()
        {
            _model.SourceList.Clear();
            foreach (InputFile i in _sourceList)
            {
                _model.SourceList.Add(i.Filename);
            }

            // While Auto is selected, any change to the list clears a body set in the model back
            // to UNKNOWN.
            if (Option.SelectedBody.Body == MaskRomId.UNKNOWN)
            {
                _model.IcBody = MaskRomId.UNKNOWN;
            }
        }

        public void UpdateViewModelList()
        {
            // Events are off during the rebuild so the handler does not copy half-built lists
            // back; ResetBindings then raises one Reset.
            _sourceList.RaiseListChangedEvents = false;
            _sourceList.Clear();
            foreach (string s in _model.SourceList)
            {
                _sourceList.Add(new InputFile(s));
            }
            _sourceList.RaiseListChangedEvents = true;
            _sourceList.ResetBindings();
        }

        public void AllFileError()
        {
            // Only files without errors get one, so counts 0 and 2 become 1 and 2.
            foreach (InputFile file in SourceList.Where(f => f.ErrorCount == 0))
            {
                file.ErrorCount++;
            }
        }

        public void SetAbortFile(int index)
        {
            SourceList[index].Status = InputFileStatus.Abort;
        }

        public void SetExecuting(bool value)
        {
            Status.Executing = value;
        }

        public void InitFileStatus()
        {
            foreach (InputFile i in SourceList)
            {
                i.Init();
            }
        }

        public InputFile GetInputFileViewModel(int index)
        {
            if (SourceList.Count > index)
                return SourceList[index];

            return null;
        }

        public void SetStatus(string text)
        {
            Status.StatusText = text;
        }

        /// <summary>
        /// Option.SetBody also writes the model through SelectedBody when a matching entry exists,
        /// keeping the shown selection in step.
        /// </summary>
        public void SetIcBody(MaskRomId body)
        {
            _model.IcBody = body;
            Option.SetBody(body);
        }

        public BindingList<InputFile> SourceList
        {
            get
            {
                return _sourceList;
            }
            set
            {
                _sourceList = value;
            }
        }

        public InputFile SelectedFile
        {
            get
            {
                return _selectedFile;
            }
            set
            {
                _selectedFile = value;
                OnPropertyChanged("SelectedFile");
            }
        }

        public void AddFile(string filename)
        {
            _project.AddFile(filename);
        }

        /// <summary>
        /// Shows the full body list, returns the selection to Auto and turns on FPGA output.
        /// </summary>
        public void Unlock()
        {
            Option.Unlock();
            Output.FpgaFile = true;
        }
    }
}
