using Quaneno.Util;
using System;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Looks up display text first by the CLR type of the value, then by ItemType. Both lookups
    /// fall back to an enum description. Nothing here fills either dictionary, so until entries are
    /// added every call takes a fallback path.
    /// </summary>
    internal class OptionTextCollection
    {
        #region Defines

        /// <summary>
        /// Storage of ITextTree subclass
        /// </summary>
        protected Dictionary<Type, ITextTree> collection = new Dictionary<Type, ITextTree>();

        /// <summary>
        /// Storage of ITextTree subclass
        /// </summary>
        protected Dictionary<ItemType, ITextTree> collection2 = new Dictionary<ItemType, ITextTree>();
        #endregion

        #region Methods
        /// <summary>
        /// Gets the character string of the designated value from ITextTree
        /// </summary>
        public String GetText<T>(T value)
        {
            // If designated value is registered in the ITextTree
            if (collection.ContainsKey(typeof(T)))
            {
                // Get designated value
                return collection[typeof(T)].GetText(value);
            }

            // If designated value is enumerator
            if (value as Enum != null)
            {
                // Get description property of the enumerator
                return (value as Enum).GetDescription();
            }

            // If designated value is not enumerator
            return value.ToString();
        }

        /// <summary>
        /// Gets the character string of the designated type and the designated value from ITextTree
        /// </summary>
        public String GetText<T>(ItemType type, T value)
        {
            // If designated type is registered in the ITextTree
            if (collection2.ContainsKey(type))
            {
                // Get designated type and designated value
                return collection2[type].GetText(value);
            }

            // If designated value is enumerator
            if (value as Enum != null)
            {
                // Get description property of the enumerator
                return (value as Enum).GetDescription();
            }
            // Like the type-keyed overload, a value that is not an enumerator shows its own text.
            return value.ToString();
        }
        #endregion
    }
}
