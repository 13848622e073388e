/*
 * Loads the Lang.Message XML resource once, in the static constructor, into a shared
 * ResourceModeHelper. Every GetText overload passes a key string to its Replace method, and the
 * MessageCode and Enum overloads use ToString() of the value as that key.
 */
using System;
using System.IO;
using System.Xml;
using Quaneno.Bin.Html.Languages;
using Quaneno.Globalization;

namespace Quaneno.Bin.Html.Core.Util
{
    static class MessageFactory
    {
        static readonly ResourceModeHelper Collection;
        /// <summary>
        /// Runs once before first use; if the resource XML fails to parse, the type initializer
        /// fails and later calls throw TypeInitializationException.
        /// </summary>
        static MessageFactory()
        {
            Collection = new ResourceModeHelper();
            var xml = new XmlDocument();
            xml.Load(new StringReader(Lang.Message));
            Collection.AddResource(xml);
        }

        public static string GetText(MessageCode code)
        {
            return Collection.Replace(code.ToString());
        }

        public static string GetText(Enum obj)
        {
            return GetText(obj.ToString());
        }

        public static string GetText(string origText)
        {
            return Collection.Replace(origText);
        }
    }
}
