/*
 * Configuration for one encoding run: a file path, a progress event, and cancellation through a
 * token and Cancel.
 */
namespace Quaneno.Action
{
    using System;
    using System.ComponentModel;
    using System.Threading;

    public interface IActionEncodingConfigure
    {
        string FilePath { get; }
        event EventHandler<ProgressChangedEventArgs> ProgressChange;
        CancellationToken Token { get; }
        void Cancel();
    }
}
