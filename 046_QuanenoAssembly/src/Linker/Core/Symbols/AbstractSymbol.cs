/*
 * Base for linker symbols: it stores name, type and attribute flags and defines equality by name
 * and type, leaving the value and usability to subclasses.
 */
namespace Quaneno.Assembly.Linker.Core.Symbols
{
    abstract class AbstractSymbol:ISymbol
    {
        protected AbstractSymbol(string name,SymbolType type,SymbolAttr attr)
        {
            Name = name;
            Type = type;
            Attr = attr;
        }

        public SymbolAttr Attr { get; set; }

        public string Name { get; private set; }

        public SymbolType Type { get; private set; }

        public abstract bool CanUse();

        /// <summary>
        /// On its own this accepts any ISymbol, so two different symbol classes with equal name and
        /// type count as equal; subclasses narrow the check.
        /// </summary>
        public override bool Equals(object obj)
        {
            ISymbol sym = obj as ISymbol;
            if ( sym == null )
                return false;
            if ( Name != sym.Name )
            {
                return false;
            }
            if ( Type != sym.Type )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A name-only hash keeps every symbol that any subclass treats as equal in the same
        /// bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        public abstract int GetValue();

        public override string ToString()
        {
            return Name;
        }
    }
}
