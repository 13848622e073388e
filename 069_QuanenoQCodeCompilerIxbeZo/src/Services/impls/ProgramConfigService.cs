using Quaneno.QCode.Compiler.IxbeZo.Model;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    /// <summary>
    /// The firmware features one build uses: config ids set by the steps, and the FD and QIO pins.
    /// </summary>
    internal class ProgramConfigService : IProgramConfigService
    {
        private readonly HashSet<ConfigId> ids = new HashSet<ConfigId>();
        private readonly List<PinName> fdPins = new List<PinName>();
        private readonly List<PinName> qioPins = new List<PinName>();

        public void Set(ConfigId id)
        {
            ids.Add(id);
        }

        public bool IsAnySet(params ConfigId[] ids)
        {
            return ids.Any(o => this.ids.Contains(o));
        }

        /// <summary>
        /// A composite id is set when any config id listed in its Composite attribute is set.
        /// </summary>
        public bool IsAnySet(params CompositeConfigId[] ids)
        {
            return ids.Any(o => IsAnySet(expand(o)));
        }

        public void AddFdPin(PinName pin)
        {
            if (!fdPins.Contains(pin))
            {
                fdPins.Add(pin);
            }
        }

        public IEnumerable<PinName> FdPins
        {
            get { return fdPins; }
        }

        public void AddQioPin(PinName pin)
        {
            if (!qioPins.Contains(pin))
            {
                qioPins.Add(pin);
            }
        }

        public IEnumerable<PinName> QioPins
        {
            get { return qioPins; }
        }

        /// <summary>
        /// Other names of a composite share its value, so the field that carries the attribute is
        /// found by value.
        /// </summary>
        private static ConfigId[] expand(CompositeConfigId id)
        {
            var attr = typeof(CompositeConfigId).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => (CompositeConfigId)f.GetValue(null) == id)
                .Select(f => f.GetCustomAttribute<CompositeAttribute>())
                .FirstOrDefault(a => a != null);
            return attr == null ? new ConfigId[0] : attr.Ids.ToArray();
        }
    }
}
