/*
 * Defines one symbol per chip body of this family, named CPU_ followed by the body identifier,
 * whose value is that identifier's integer value.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Core;
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.TELTENIX
{
    class TelteNixCpuSymbolMap
    {
        private List<MaskRomId> _bodies = new List<MaskRomId>();

        public TelteNixCpuSymbolMap()
        {
            foreach (var body in MaskRomManager.GetBodies(Core.ChipFamily.TELTENIX))
            {
                _bodies.Add(body.Id);
            }
        }

        /// <summary>
        /// Returns 0 for MaskRomId.None and the enum's integer value for every other identifier.
        /// </summary>
        public static int ToInteger(MaskRomId body)
        {
            if (body == MaskRomId.None)
            {
                return 0;
            }

            return (int)body;
        }

        public void AddSymbolTo(IAssemblingContext context)
        {
            ISymbolService symbolService = context.ServiceProvider.GetService<ISymbolService>();
            foreach (var body in _bodies)
            {
                // Formatting the enum gives its name, so each symbol reads CPU_ followed by that
                // name.
                string name = string.Format("CPU_{0}", body);
                DefinitionSymbol def = new DefinitionSymbol(NullSrcLoc.Instance, name, new AsmNumber((int)body));
                symbolService.AddSymbol(NullSrcLoc.Instance, def);
            }
        }
    }
}
