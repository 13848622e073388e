/*
 * Combines the two sources of tool information. Portable lookups are tried first, with registry
 * lookups as the fallback, so a portable result hides a registry entry for the same tool. The
 * helpers either skip the portable source or describe an arbitrary executable path.
 */
namespace Quaneno.Tools
{
	public sealed class ToolInfoManager
	{
        public static bool CheckToolInstalled(ToolId id)
        {
            return PortableToolInfoManager.CheckToolInstalled(id) || RegistryToolInfoManager.CheckToolInstalled(id);
        }

        public static IToolInfo GetInfo(ToolId appId)
		{
            var info = PortableToolInfoManager.GetInfo(appId);

            if (null != info)
                return info;

			return RegistryToolInfoManager.GetInfo(appId);
		}

        /// <summary>
        /// Ignores portable installations even when one exists.
        /// </summary>
        public static IToolInfo GetInfoFromRegistryOnly(ToolId appId)
        {
            return RegistryToolInfoManager.GetInfo(appId);
        }

        public static IToolInfo GetNonInstalledToolInfo(ToolId appId, string executablePath, string installDir = null)
        {
            return RegistryToolInfoManager.GetNonInstalledToolInfo(appId, executablePath, installDir);
        }

        /// <summary>
        /// True exactly when GetInfo returns non-null.
        /// </summary>
        public static bool TryGetInfo(ToolId toolId, out IToolInfo toolInfo)
        {
            toolInfo = GetInfo(toolId);
            return toolInfo != null;
        }
    }

}
