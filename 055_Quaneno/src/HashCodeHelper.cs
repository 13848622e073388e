using System.Collections;

namespace Quaneno
{
    /// <summary>
    /// Combines the hash codes of several values into one, for GetHashCode overrides. Null
    /// values count as 0; the order of the values matters.
    /// </summary>
    public static class HashCodeHelper
    {
        public static int GetHashCode(params object[] values)
        {
            unchecked
            {
                int hash = 17;
                if (values != null)
                {
                    foreach (object value in values)
                    {
                        hash = hash * 31 + (value == null ? 0 : value.GetHashCode());
                    }
                }
                return hash;
            }
        }

        /// <summary>
        /// The combined hash code of the items of the sequence; 0 for a null sequence.
        /// </summary>
        public static int GetHashCodeForEnumerable(IEnumerable items)
        {
            if (items == null)
            {
                return 0;
            }
            var values = new System.Collections.Generic.List<object>();
            foreach (object item in items)
            {
                values.Add(item);
            }
            return GetHashCode(values.ToArray());
        }
    }
}
