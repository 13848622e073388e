// Stand-in for the IDE host (not in this project): a property container (e.g. a project's
// preferences), typed values by key.
using System.Collections.Generic;

namespace Miviria.Core
{
    public class Properties
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public IEnumerable<string> Keys
        {
            get { return values.Keys; }
        }

        public T Get<T>(string key, T defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public void Set<T>(string key, T value)
        {
            values[key] = value;
        }

        internal object Get(string key)
        {
            return values[key];
        }
    }
}
