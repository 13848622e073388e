/*
 * Number base for shown values: Decimal is 0 and Hex is 1.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Section
{
    enum DigiType : int
    {
        Decimal, Hex
    }
}
