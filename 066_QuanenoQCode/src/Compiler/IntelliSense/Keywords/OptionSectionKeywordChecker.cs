/*
 * Recognises option keys and values in the option section. A keyword is matched against the
 * OptionAttribute name of each OptionId, ignoring case and treating any run of spaces or tabs as
 * one space. A key counts only if its option supports the current body. A value counts only if the
 * attribute's converter parses it and the body's accept checker allows the converted result.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Options;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.IntelliSense.Keywords
{
    internal class OptionSectionKeywordChecker : ISectionKeywordChecker, IOptionKeywordChecker
    {
        public IMaskRom Body { get; set; } = MaskRomManager.GetBody(MaskRomId.UNKNOWN);

        public KeywordType GetKeywordType(string keyword)
        {
            OptionId id = OptionId.UNKNOWN;
            // Both conditions must hold, so a known option name that the body does not support is
            // reported as a plain ID.
            if (tryFindOptionId(keyword, out id) && id.Supports(Body))
            {
                return KeywordType.OPTION_KEY;
            }
            return KeywordType.ID;
        }

        public KeywordType GetOptionValueType(string keyword, string value)
        {
            OptionId id = OptionId.UNKNOWN;
            // Unlike the key check, this does not call Supports; the body is used only through the
            // accept checker.
            if (tryFindOptionId(keyword, out id) && accepts(id, value))
            {
                return KeywordType.OPTION_VALUE;
            }
            return KeywordType.ID;
        }

        private static Regex spacesRegex = new Regex("[ \\t]+");

        private bool tryFindOptionId(string keyword, out OptionId result)
        {
            // Trims the keyword and turns each run of spaces or tabs into one space, so " A\t  B "
            // is compared as "A B".
            var target = spacesRegex.Replace(keyword.Trim(), " ");
            // Scans every enum value in order; the first whose first OptionAttribute name matches
            // wins.
            foreach(OptionId id in Enum.GetValues(typeof(OptionId)))
            {
                var attrs = AttributeUtils.GetAttributes<OptionAttribute>(id);
                if (attrs != null && attrs.Any() && String.Compare(attrs.First().Name, target, true) == 0)
                {
                    result = id;
                    return true;
                }
            }
            result = OptionId.UNKNOWN;
            return false;
        }

        private bool accepts(OptionId id, string value)
        {
            var attrs = AttributeUtils.GetAttributes<OptionAttribute>(id);
            if (attrs == null || !attrs.Any())
                return false;
            object converted;
            // Each call creates a new converter from ConverterType. That type needs a public
            // parameterless constructor and must implement IOptionValueConverter, or this line
            // throws.
            if (((IOptionValueConverter)Activator.CreateInstance(attrs.First().ConverterType))
                    .TryConvertFrom(value, null, null, out converted))
            {
                var checker = new OptionIdManager().GetAccept(id, Body);
                // If there is no accept checker for this option and body, the value is rejected.
                if (checker != null)
                    return checker.Accepts(converted);
            }
            return false;
        }
    }
}
