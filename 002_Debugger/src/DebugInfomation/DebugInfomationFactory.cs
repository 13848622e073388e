using System;
using Debugger.DebugInfomation;

namespace Debugger.DebugInfomation
{
    public static class DebugInfomationFactory
    {
        /// <summary>
        /// Picks a provider by body name, case-insensitively. The "teltenix" check must run before the
        /// broader "ny8" one. Unmatched names return null.
        /// </summary>
        public static IDebugInformationProvider CreateDebugInformationProvider(string bodyName)
        {
            bodyName = bodyName.ToLower();
            if (bodyName.Contains("ny6") || bodyName.Contains("teltenix"))
            {
                return new QuanenoElfDebugInformationProvider();
            }

            if (bodyName.Contains("ny4") || bodyName.Contains("ny5") ||
                bodyName.Contains("valratra") || bodyName.Contains("ny8") ||
                bodyName.Contains("ny9t") || bodyName.Contains("ny9u"))
            {
                return new QuanenoDebugInformationProvider(bodyName);
            }

            return null;
        }
    }
}
