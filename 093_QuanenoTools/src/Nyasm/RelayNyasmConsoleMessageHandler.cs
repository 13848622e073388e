/*
 * Adapts an error delegate and a progress delegate to the message-handler interface through
 * explicit implementations. Callers outside the class reach these methods only through the
 * interface.
 */
using System;

namespace Quaneno.Tools.Nyasm
{
    sealed class RelayNyasmConsoleMessageHandler : INyasmConsoleMessageHandler
        {
            private readonly Action<NyasmConsoleError> errorCallback;
            private readonly Action<int> progressCallback;

            public RelayNyasmConsoleMessageHandler(Action<NyasmConsoleError> errorCallback, Action<int> progressCallback)
            {
                this.errorCallback = errorCallback;
                this.progressCallback = progressCallback;
            }

			void INyasmConsoleMessageHandler.ErrorMessage(NyasmConsoleError msg)
            {
                this.errorCallback(msg);
            }

			void Quaneno.Core.IProgressHandler.ProgressChange(int progress)
            {
                this.progressCallback(progress);
            }

            /// <summary>
            /// Progress that comes with a user state is dropped, and the progress callback is not
            /// called.
            /// </summary>
            void Quaneno.Core.IProgressHandler.ProgressChange(int progress, object userState)
            {
            }
        }
}
