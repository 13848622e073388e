/*
 * Declares a build step that turns project info and a config into a build result, reports progress
 * and stage text through events, and can be cancelled.
 */
namespace Quaneno.Bin.UpdateableResource.Build
{
    using Config;
    using Quaneno.Bin.UpdateableResource.File.Project;
    using Result;
    using System.Threading;

    internal interface IBuild
    {
        event ProgressValueChangedEventHandler ProgressValueChanged;

        event PresentStageChangedEventHandler PresentStageChanged;

        IBuildResult Build(ProjectFileInfo projectInfo, IBuildConfig config, CancellationTokenSource tokenSource = null);

        void Cancel();
    }

    /// <summary>
    /// A same-named pair of delegates is declared in the Download namespace; these are distinct
    /// types, so an instance of one cannot be added to the other's event.
    /// </summary>
    public delegate void PresentStageChangedEventHandler(object sender, string value);

    public delegate void ProgressValueChangedEventHandler(object sender, double value);
}
