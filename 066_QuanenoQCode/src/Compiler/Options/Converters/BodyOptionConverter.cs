/*
 * Looks up a chip body by its trimmed name through MaskRomManager. The body is accepted only when
 * it has a family and is an IMicronMaskRom; otherwise the body is reported as invalid.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Options.Converters
{
    class BodyOptionConverter : IOptionValueConverter
    {
        public BodyOptionConverter()
        {

        }

        public bool TryConvertFrom(string value, ITextLocation location, QCode.Compiler.IErrorCollect ec, out object result)
        {
            var name = value.Trim();
            // The name nx1ev, in any letter case, is replaced by nx12p88a before the lookup.
            if (string.Compare("nx1ev", name, true) == 0)
            {
                name = "nx12p88a";
            }

            var body = MaskRomManager.GetBody(name);
            if (body.Family != ChipFamily.NIL && body is IMicronMaskRom)
            {
                result = body as IMicronMaskRom;
                return true;
            }

            // On failure the looked-up body is still returned in result.
            result = body;
            ec.Add(location, QCodeErrorId.CONFIG_ICBODY_INVALID);
            return false;
        }
    }
}
