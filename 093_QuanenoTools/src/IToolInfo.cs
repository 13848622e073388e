using System;

namespace Quaneno.Tools
{
    /// <summary>
    /// An installed tool and the process it runs in once invoked.
    /// </summary>
    public interface IToolInfo
    {
        /// <summary>
        /// Raised when the invoked process ends; a handler can only be added after Invoke.
        /// </summary>
        event EventHandler ProcessExited;

        string ExecutableName { get; }

        ToolId Id { get; }

        string InstallDir { get; }

        Core.ProductVersion Version { get; }

        bool HasExited { get; }

        bool Invoke();

        bool Invoke(AbstractInvokeParameter config);

        void Kill();

        void WaitForExit();
    }
}
