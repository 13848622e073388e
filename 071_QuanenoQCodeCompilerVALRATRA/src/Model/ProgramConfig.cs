using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model
{
    /// <summary>
    /// The ConfigId flags the steps set while collecting information, and the pins used for FD
    /// output.
    /// </summary>
    internal class ProgramConfig : IProgramConfig
    {
        private readonly Dictionary<ConfigId, bool> flags = new Dictionary<ConfigId, bool>();
        private readonly List<PinName> fdPins = new List<PinName>();

        public bool Get(ConfigId id)
        {
            bool value;
            return flags.TryGetValue(id, out value) && value;
        }

        public bool IsAnySet(params ConfigId[] ids)
        {
            return ids.Any(Get);
        }

        /// <summary>
        /// A composite id is set when any flag listed in its Composite attribute is set.
        /// </summary>
        public bool IsAnySet(params CompositeConfigId[] ids)
        {
            return ids.Any(id => IsAnySet(flagsOf(id)));
        }

        public void Set(ConfigId id)
        {
            flags[id] = true;
        }

        public void Set(ConfigId id, bool value)
        {
            flags[id] = value;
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

        private static ConfigId[] flagsOf(CompositeConfigId id)
        {
            var field = typeof(CompositeConfigId).GetField(id.ToString());
            var attr = field == null ? null : field.GetCustomAttribute<CompositeAttribute>();
            return attr == null ? new ConfigId[0] : attr.Ids.ToArray();
        }
    }
}
