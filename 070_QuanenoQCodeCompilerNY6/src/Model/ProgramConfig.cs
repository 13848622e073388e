using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Quaneno.QCode.Compiler.NY6.Model
{
    /// <summary>
    /// The firmware features one build uses: the config ids the steps set, and the FD pins.
    /// </summary>
    internal class ProgramConfig
    {
        private readonly HashSet<ConfigId> ids = new HashSet<ConfigId>();
        private readonly List<PinName> fdPins = new List<PinName>();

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
            return ids.Any(o => IsAnySet(Expand(o)));
        }

        /// <summary>
        /// A pin is listed once, however often it is added.
        /// </summary>
        public void AddFdPin(PinName pin)
        {
            if (!fdPins.Contains(pin))
                fdPins.Add(pin);
        }

        public IEnumerable<PinName> FdPins
        {
            get { return fdPins; }
        }

        private static ConfigId[] Expand(CompositeConfigId id)
        {
            var attr = typeof(CompositeConfigId).GetField(id.ToString(), BindingFlags.Public | BindingFlags.Static)?.GetCustomAttribute<CompositeAttribute>();
            return attr == null ? new ConfigId[0] : attr.Ids.ToArray();
        }
    }
}
