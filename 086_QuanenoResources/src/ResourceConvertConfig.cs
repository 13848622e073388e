/*
 * Conversion settings; subclasses must define value equality because configs are part of cache
 * keys.
 */
#region


#endregion

namespace Quaneno.Resources
{
    public abstract class ResourceConvertConfig
    {
        public abstract override bool Equals(object obj);

        public abstract override int GetHashCode();
    }
}
