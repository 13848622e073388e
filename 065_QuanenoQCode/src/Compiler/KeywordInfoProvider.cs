/*
 * Tracks the chip body being edited and picks the keyword-info provider for it, starting from a
 * default provider. Setting Body looks the body id up in a cache of providers. On a miss, it asks
 * the plugin for the body's family to build an IntelliSense factory and caches the provider that
 * factory creates. SetBody resolves a body by name, switches provider, then passes the text on
 * unless the default provider is still in use.
 */
#region Using Directives


using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IntelliSense;
using Quaneno.QCode.Compiler.Plugins;

#endregion

namespace Quaneno.QCode.Compiler
{
    public class KeywordInfoProvider
    {
        private IMaskRom targetBody = null;
        private IKeywordInfoProvider currentProvider = null;
        private string currentSection = string.Empty;
        /// <summary>
        /// Keyed by body id, so each body's provider is created once per instance and reused when
        /// that body is set again.
        /// </summary>
        private readonly Dictionary<MaskRomId, IKeywordInfoProvider> providers = new Dictionary<MaskRomId, IKeywordInfoProvider>();

        public KeywordInfoProvider()
        {
            currentProvider = new DefaultKeywordInfoProvider();
        }

        public IMaskRom Body
        {
            get { return targetBody; }
            set
            {
                targetBody = value;
                getProvider();
            }
        }

        private void getProvider()
        {
            // A null body, family All, an unsupported family or a null plugin all return early,
            // which keeps whatever provider was current: the default one or one picked for an
            // earlier body.
            if (targetBody == null)
                return;
            if (targetBody.Family == ChipFamily.All)
                return;
            if (providers.ContainsKey(targetBody.Id))
            {
                currentProvider = providers[targetBody.Id];
            }
            else
            {
                // GetPlugin throws for a family with no plugin, so that family is checked first.
                if (!PluginController.Instance.SupportedFamilies.Contains(targetBody.Family)) return;
                var plugin = PluginController.Instance.GetPlugin(targetBody.Family);
                if (plugin == null) return;
                var factory = plugin.Manager.CreateIntelliSenseFactory(targetBody);
                currentProvider = factory.CreateKeywordInfoProvider();
                providers[targetBody.Id] = currentProvider;
            }
        }

        public void SetBody(string body)
        {
            Body = MaskRomManager.GetBody(body);
            // The default provider never receives the body text; only a plugin-made provider does.
            if (currentProvider != null && !(currentProvider is DefaultKeywordInfoProvider))
                currentProvider.SetBody(body);
        }
    }
}
