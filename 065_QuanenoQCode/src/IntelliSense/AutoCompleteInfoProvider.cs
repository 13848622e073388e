/*
 * Returns the autocomplete provider for a body by asking its chip family's plugin for an
 * IntelliSense factory. Null comes back for a null body, family All, a family with no plugin, a
 * null plugin or a null factory.
 */
#region

using System.Linq;
using System.Runtime.CompilerServices;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IntelliSense;
using Quaneno.QCode.Compiler.Plugins;

#endregion

namespace Quaneno.QCode.IntelliSense
{
    public class AutoCompleteInfoProvider
    {
        public IAutoCompleteInfoProvider GetProvider(IMaskRom body)
        {
            if (body == null || body.Family == ChipFamily.All) return null;
            // GetPlugin throws for a family with no plugin, so that family is checked first.
            if (!PluginController.Instance.SupportedFamilies.Contains(body.Family)) return null;
            var plugin = PluginController.Instance.GetPlugin(body.Family);
            if (plugin == null) return null;

            var factory = plugin.Manager.CreateIntelliSenseFactory(body);
            if (factory == null) return null;
            return factory.CreateAutoCompleteInfoProvider();
        }
    }
}
