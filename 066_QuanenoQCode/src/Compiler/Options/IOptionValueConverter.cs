/*
 * Try-pattern conversion of option text, given its location and an error collector.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Options
{
    interface IOptionValueConverter
    {
        bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result);
    }
}
