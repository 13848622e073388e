/*
 * Declares a download step that takes a config and download info, reports progress and stage text
 * through events, and can be cancelled.
 */
namespace Quaneno.Bin.UpdateableResource.Download
{
    using Config;
    using Information;
    using Result;
    using System.Threading;

    internal interface IDownload
    {
        #region Event

        event ProgressValueChangedEventHandler ProgressValueChanged;

        event PresentStageChangedEventHandler PresentStageChanged;

        #endregion Event

        #region Function

        /// <summary>
        /// The token source is optional, and null is its default.
        /// </summary>
        IDownloadResult Download(IDownloadConfig downloadConfig, IDownloadInfo downloadInfo, CancellationTokenSource tokenSource = null);

        void Cancel();

        #endregion Function
    }

    /// <summary>
    /// These delegates mirror the ones in the Build namespace but are distinct types, so an
    /// instance of one cannot be added to the other's event.
    /// </summary>
    public delegate void PresentStageChangedEventHandler(object sender, string value);

    public delegate void ProgressValueChangedEventHandler(object sender, double value);
}
