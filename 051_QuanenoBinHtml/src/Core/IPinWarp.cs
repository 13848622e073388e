/*
 * Contract for one pin: its short and full names, its pin type and whether its options are hidden.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Core.UiTreeInfos;

namespace Quaneno.Bin.Html.Core
{
    interface IPinWarp : IGetOptionable
    {
        string GetName();
        string GetFullName();

        PinType GetPinType();
        bool HideOption { get;}

    }
}
