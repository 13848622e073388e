/*
 * Declares one download step run at a baud rate, cancellable, with callbacks for UI work.
 */
using Quaneno.CALVAVO.Core;
using System;
using System.Runtime.CompilerServices;

namespace Quaneno.CALVAVO.Device
{
    internal interface IDownloadAction
    {
        void Run(int baudRate, System.Threading.CancellationToken cancellationToken, Action<System.Action> action, System.Action updateUiAction);
    }
}
