using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Takes progress changes and drops them, for steps whose progress is not shown.
    /// </summary>
    public class NullProgressHandler : IProgressHandler
    {
        public void ProgressChange(int progress)
        {
        }

        public void ProgressChange(int progress, object userState)
        {
        }
    }
}
