/*
 * Creates syntax nodes and tokens of a given type through reflection, caching each constructor
 * lookup per type so repeated creation skips the search. A failed lookup caches null, so later
 * calls go straight to the fallback. Nodes need a parameterless constructor, or a plain Node is
 * returned; tokens need a (string, Location) constructor, or an IdentifierToken is returned.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Quaneno.QCode.Syntax.Parser
{
    class CachedRefelectionCreator : ISyntaxReflectionCreator
    {
        /// <summary>
        /// CreateNode and CreateToken each keep their own map, so a type used by both gets the
        /// constructor matching each call.
        /// </summary>
        private Dictionary<Type, ConstructorInfo> _cacheMap = new Dictionary<Type, ConstructorInfo>();
        private Dictionary<Type, ConstructorInfo> _tokenCacheMap = new Dictionary<Type, ConstructorInfo>();

        public INode CreateNode(Type type)
        {
            ConstructorInfo info;
            if (!_cacheMap.TryGetValue(type, out info))
            {
                // Non-public constructors count too, so node classes can keep their constructors
                // hidden.
                info = type.GetConstructor(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, new Type[0], null);
                // Null is stored as well, recording that the type has no usable constructor.
                _cacheMap[type] = info;
            }
            if (info != null)
                return (INode)info.Invoke(new object[0]);
            return new Node();
        }

        public IToken CreateToken(Type type, string yytext, Location loc)
        {
            ConstructorInfo info;
            if (!_tokenCacheMap.TryGetValue(type, out info))
            {
                info = type.GetConstructor(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance, null,
                    new Type[] { typeof(string), typeof(Location) }, null);
                _tokenCacheMap[type] = info;
            }
            if (info != null)
                return (IToken)info.Invoke(new object[] { yytext, loc });
            // The fallback keeps the text and location, so input still yields a token even for a
            // type without the expected constructor.
            return new IdentifierToken(yytext, loc);
        }
    }
}
