using System;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Parser;
using Quaneno.QCode.Project;

namespace Quaneno.QCode.Wpf.Model
{
    /// <summary>
    /// Holds the project of the open Q-Code file. Its content is what the last parse of the
    /// editor text found; each parse replaces it.
    /// </summary>
    public class DataService : IDataService
    {
        public DataService()
        {
            ParserService.OnParsed += (sender, e) =>
            {
                if (CurrentProject is DefaultProject project && e.ParseInfo != null)
                {
                    // The parse of an unsaved text has no file name; the project keeps its own.
                    e.ParseInfo.FileName = project.FileName;
                    project.Content = e.ParseInfo;
                }
            };
        }

        /// <summary>
        /// Raised after a project is loaded from its file.
        /// </summary>
        public event Action<IProject> OnLoad;

        /// <summary>
        /// Raised after a new project is made from a template.
        /// </summary>
        public event Action<IProject> OnNewFile;

        public IProject CurrentProject { get; private set; }

        public bool IsNull => CurrentProject == null;

        /// <summary>
        /// A project can be built once its chip is known.
        /// </summary>
        public bool CanBuild => CurrentProject?.CurrentChip != null;

        /// <summary>
        /// The callback gets the current project, null when none is open.
        /// </summary>
        public void GetData(Action<IProject, Exception> callback)
        {
            callback(CurrentProject, null);
        }

        /// <summary>
        /// Opens the project of a file; its content is filled by the next parse.
        /// </summary>
        public void LoadProject(string fileName)
        {
            CloseProject();
            CurrentProject = new DefaultProject(new ParseInformation { FileName = fileName });
            OnLoad?.Invoke(CurrentProject);
        }

        public void CloseProject()
        {
            CurrentProject?.Dispose();
            CurrentProject = null;
        }

        public void RaiseNewFile()
        {
            OnNewFile?.Invoke(CurrentProject);
        }

        /// <summary>
        /// Marks the project built when the build succeeded.
        /// </summary>
        public void UpdateBuildProperty(IBuildingResult result)
        {
            if (CurrentProject != null)
            {
                CurrentProject.HasBuild = result.Result == CompileResultCode.Success;
            }
        }
    }
}
