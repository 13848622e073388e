/*
 * Reads and writes per-tool registry values. The tool name's GetDescription text is used as the
 * key and the RegKey member's GetDescription text as the value name, and both are passed to the
 * Windows.Registry helper at the given location.
 */
using Quaneno.Util;
using Quaneno.Windows;

namespace Quaneno.QSound.Util
{
    class RegistryClass
    {
        public static void SetRegistryValue(RegistryLocation location, ToolName name, RegKey key, string value)
        {
            // Uses GetDescription directly, which is the same text RegKeyFactory.GetString returns
            // in GetRegistryValue, so reads and writes address the same key.
            Windows.Registry.SetValue(location, name.GetDescription(), RegValueFactory.GetString(key), value);
        }

        public static object GetRegistryValue(RegistryLocation location, ToolName name, RegKey key)
        {
            // The returned object is whatever the registry helper yields for that key and value
            // name.
            return Windows.Registry.GetValue(location, RegKeyFactory.GetString(name), RegValueFactory.GetString(key));
        }

        internal class RegKeyFactory
        {
            public static string GetString(ToolName name)
            {
                return name.GetDescription();
            }
        }

        internal class RegValueFactory
        {
            public static string GetString(RegKey key)
            {
                return key.GetDescription();
            }
        }
    }
}
